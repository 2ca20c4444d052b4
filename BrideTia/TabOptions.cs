/*
 * Declares one enum of five tab members, given explicit values from zero to four.
 */
using Android.Content.Res;
using Android.OS;
using Android.Support.Design.Internal;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Support.V7.App;
using ActionBar = Android.Support.V7.App.ActionBar;
using static Android.Support.Design.Widget.BottomNavigationView;
using Android.Runtime;
using eRecordBusiness;

namespace BrideTia
{
    public enum TabOptions
    {
        /// <summary>
        /// OPTION is zero, so an unassigned TabOptions field defaults to OPTION rather than HOME.
        /// </summary>
        OPTION = 0,
        DEVICE = 1,
        RECORDER = 2,
        LOG = 3,
        HOME = 4
    }
}
