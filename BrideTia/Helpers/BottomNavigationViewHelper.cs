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
                var item = menuview.Class.GetDeclaredField("mShiftingMode");
                item.Accessible=(true);
                
                
                item.SetBoolean(menuview, false);
                item.Accessible=(false);

                for (int index = 0; index<((ViewGroup)menuview).ChildCount;index++)
                {
                    var childs = ((ViewGroup)menuview).GetChildAt(index);
                    var items = (BottomNavigationItemView)childs;
                    items.SetShiftingMode(false);
                    items.SetChecked(items.ItemData.IsChecked);
                }
            }
            catch (System.Exception e)
            {
                
            }
        }
    }
}
