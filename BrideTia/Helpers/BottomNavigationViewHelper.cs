/*
 * Turns off the shifting mode of a support-library BottomNavigationView. It takes the view's first
 * child as the menu view and clears that view's private mShiftingMode field through Java
 * reflection. It then turns shifting off on each item view.
 */
using System;

using Android.Support.Design.Widget;
using Android.Support.Design.Internal;
using Android.Views;
using Java.Lang.Reflect;
using Android.Util;
using Java.Lang;
using Android.Content.Res;
using Android.Graphics;

namespace BrideTia.Helpers
{
    public class BottomNavigationViewHelper
    {
        public static void removeShiftMode(BottomNavigationView view)
        {
            var menuview = (BottomNavigationMenuView)view.GetChildAt(0);
            try
            {
                var shiftingModeField = menuview.Class.GetDeclaredField("mShiftingMode");
                shiftingModeField.Accessible=(true);
                
                
                shiftingModeField.SetBoolean(menuview, false);
                shiftingModeField.Accessible=(false);

                // Each item gets its own checked state back after shifting is turned off, so the
                // selected item stays marked. Any exception from the casts or the reflection is
                // caught inside the method.
                for (int index = 0; index<menuview.ChildCount;index++)
                {
                    var itemView = (BottomNavigationItemView)menuview.GetChildAt(index);
                    itemView.SetShiftingMode(false);
                    itemView.SetChecked(itemView.ItemData.IsChecked);
                }
            }
            catch (System.Exception e)
            {
                
            }
        }
    }
}
