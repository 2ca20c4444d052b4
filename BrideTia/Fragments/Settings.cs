/*
 * Builds the settings page: a check box that decides whether logout asks for confirmation, an
 * image that opens the change-password page, and a bottom bar with a guided tour and logout. The
 * confirm choice is stored in Helpers.Settings.SaveSkipPtSetting as "Yes" or empty, and LogOut
 * reads it each time. The check box, the hidden patient switch and the logout dialog's own check
 * item all write that same value. The tour is a chain: ShowShowCaseView points at the logout item,
 * and each OnDismiss callback moves the shared builder to the next target.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using AlertDialog = Android.App.AlertDialog;


namespace BrideTia.Fragments
{
    public class Settings : Android.App.Fragment, SmartDevelop.Ir.Eram.ShowCaseViewLib.Listeners.IGuideListener
    {
        AppCompatActivity activit;
        Switch swPatient, swAssociates;
        CheckBox chkConfirmLogout;
        private ImageView imgChangPass;
        /// <summary>
        /// buildr is created in ShowShowCaseView and reused by OnDismiss for each later step.
        /// mGuideView holds whichever step was built last.
        /// </summary>
        private SmartDevelop.Ir.Eram.ShowCaseViewLib.GuideView mGuideView;
        SmartDevelop.Ir.Eram.ShowCaseViewLib.GuideView.Builder buildr;
        View logoutItemView;
        /// <summary>
        /// This is the logout dialog's only check item. checkedItems gives its starting state,
        /// which is all false, so the box opens unchecked.
        /// </summary>
        private string[] option = new string[] { "Do not ask me this again" };
        private bool[] checkedItems = new bool[1];
        AlertDialog.Builder logoutbuilder;
        AlertDialog logoutalert;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_settings, container, false);
            GlobalSession.pageName = "Settings";
            activit = (AppCompatActivity)this.Activity;
            activit.SupportActionBar.Title = "Evlerix";
            activit.SupportActionBar.SetDisplayHomeAsUpEnabled(false);
            SetHasOptionsMenu(true);
            imgChangPass = view.FindViewById<ImageView>(Resource.Id.imgChangPass);

            imgChangPass.Click += ImgChangPass_Click;
            chkConfirmLogout = view.FindViewById<CheckBox>(Resource.Id.chkConfirmLogout);
            chkConfirmLogout.CheckedChange += ChkConfirmLogout_CheckedChange;
            swPatient = view.FindViewById<Switch>(Resource.Id.swPatient);
            swAssociates = view.FindViewById<Switch>(Resource.Id.swAssociates);
            swPatient.CheckedChange += SwPatient_CheckedChange;
            swAssociates.CheckedChange += SwAssociates_CheckedChange;
            // Both settings are read once, here. Only the exact text "Yes" counts as on; null,
            // empty or any other text counts as off.
            var patientSetting = Helpers.Settings.SaveSkipPtSetting;
            var assosSetting = Helpers.Settings.SaveSkipAssosSetting;
            // A stored "Yes" checks the confirm box. Otherwise the box is left as the layout made
            // it, and only the hidden patient switch is set off.
            if (!String.IsNullOrEmpty(patientSetting) && patientSetting == "Yes")
            {
                // This raises CheckedChange, which is attached above, so the handler writes "Yes"
                // straight back to the same setting.
                chkConfirmLogout.Checked = true;
            }
            else
            {
                swPatient.Checked = false;
            }
            if (!String.IsNullOrEmpty(assosSetting) && assosSetting == "Yes")
            {
                swAssociates.Checked = true;
            }
            else
            {
                swAssociates.Checked = false;
            }
            var bnve = view.FindViewById<BottomNavigationView>(Resource.Id.navigation);
            Helpers.BottomNavigationViewHelper.removeShiftMode(bnve);
            bnve.NavigationItemSelected += (s, e) =>
            {
                switch (e.Item.ItemId)
                {
                    case Resource.Id.navigation_info:
                        ShowShowCaseView();
                        break;
                    case Resource.Id.navigation_logout:
                        LogOut();
                        break;
                }
            };
            logoutItemView = bnve.FindViewById(Resource.Id.navigation_logout);
            // The switches keep the state set above and their handlers stay attached, but the user
            // cannot see them.
            swPatient.Visibility = ViewStates.Gone;
            swAssociates.Visibility = ViewStates.Gone;
            return view;
        }
        /// <summary>
        /// Starts the tour at the logout item. A touch outside dismisses the guide, and the
        /// listener set here passes that dismissal to OnDismiss.
        /// </summary>
        public void ShowShowCaseView()
        {
            buildr = new SmartDevelop.Ir.Eram.ShowCaseViewLib.GuideView.Builder(Activity)
                .SetTitle("Logout")
                .SetContentText("Go to new login \n from here")
                .SetTargetView(logoutItemView)
                .SetGravity(SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs.Gravity.Center)
                .SetDismissType(SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs.DismissType.Outside)
                .SetGuideListener(this);
            mGuideView = buildr.Build();
            mGuideView.Show();
        }
        /// <summary>
        /// Swaps the change-password page into contentFrame. The transaction is not added to the
        /// back stack.
        /// </summary>
        private void ImgChangPass_Click(object sender, EventArgs e)
        {
            var ft = this.FragmentManager.BeginTransaction();
            ft.Replace(Resource.Id.contentFrame, new Fragments.ChangePassword());
            ft.Commit();
        }

        /// <summary>
        /// When checked, this stores "Yes", which makes LogOut ask for confirmation. When
        /// unchecked, it stores an empty string, so LogOut proceeds at once.
        /// </summary>
        private void ChkConfirmLogout_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (chkConfirmLogout.Checked)
            {
                Helpers.Settings.SaveSkipPtSetting = "Yes";
            }
            else
            {
                Helpers.Settings.SaveSkipPtSetting = "";
            }
        }

        /// <summary>
        /// Writes the same setting as the confirm box, so whichever control changes last decides
        /// it.
        /// </summary>
        private void SwPatient_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (swPatient.Checked)
            {
                Helpers.Settings.SaveSkipPtSetting = "Yes";
            }
            else
            {
                Helpers.Settings.SaveSkipPtSetting = String.Empty;
            }
        }

        private void SwAssociates_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (swAssociates.Checked)
            {
                Helpers.Settings.SaveSkipAssosSetting = "Yes";
            }
            else
            {
                Helpers.Settings.SaveSkipAssosSetting = String.Empty;
            }
        }
        /// <summary>
        /// Clear removes any items already in the menu, so homeMenu is not inflated on top of them.
        /// </summary>
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            menu.Clear();
            inflater.Inflate(Resource.Menu.homeMenu, menu);
            base.OnCreateOptionsMenu(menu, inflater);
        }
        /// <summary>
        /// When the setting is "Yes", a dialog asks first: Yes clears the session and starts
        /// MainActivity, and No only closes the dialog. With any other value, the same reset and
        /// start happen immediately.
        /// </summary>
        private void LogOut()
        {
            if (Helpers.Settings.SaveSkipPtSetting == "Yes")//Check if Log out should show confirm message
            {
                #region Logout Dialog
                logoutbuilder = new AlertDialog.Builder(this.Activity);
                logoutbuilder.SetTitle("Are you sure you want to logout ?");
                logoutbuilder.SetMultiChoiceItems(option, checkedItems, OnMultiChoiceClickListener);
                logoutbuilder.SetPositiveButton("Yes", (a, c) =>
                {
                    logoutalert.Dismiss();
                    GlobalSession.ResetSessionValues();
                    var intentt = new Intent(this.Activity, typeof(MainActivity));
                    StartActivity(intentt);
                });
                logoutbuilder.SetNeutralButton("No", (a, c) =>
                {
                    logoutalert.Dismiss();
                });
                logoutalert = logoutbuilder.Create();
                logoutalert.Show();
                #endregion
            }
            else//Else Logout
            {
                GlobalSession.ResetSessionValues();
                var intent = new Intent(this.Activity, typeof(MainActivity));
                StartActivity(intent);
            }
        }

        /// <summary>
        /// Checking "Do not ask me this again" empties the setting, so the next LogOut skips the
        /// dialog; unchecking it restores "Yes". The choice is saved on the tap itself, even if No
        /// is pressed afterwards.
        /// </summary>
        private void OnMultiChoiceClickListener(object sender, DialogMultiChoiceClickEventArgs e)
        {
            if (e.IsChecked)
            {
                Helpers.Settings.SaveSkipPtSetting = "";
            }
            else
            {
                Helpers.Settings.SaveSkipPtSetting = "Yes";
            }
        }
        /// <summary>
        /// Called when a tour step closes, with the view that step pointed at. The order is logout
        /// item, then confirm box, then change-password image. Each case sets target, title, text
        /// and gravity on the shared builder, and the Build at the end creates the next step from
        /// all of them.
        /// </summary>
        public void OnDismiss(View view)
        {
            switch (view.Id)
            {
                case Resource.Id.chkConfirmLogout:
                    buildr.SetTargetView(imgChangPass).Build();
                    buildr.SetTitle("Info");
                    buildr.SetContentText("Go to change password \n from here");
                    buildr.SetGravity(SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs.Gravity.Center);
                    break;
                case Resource.Id.imgChangPass:
                    // This is the last step: return skips the Build below, so no further guide
                    // appears.
                    return;
                case Resource.Id.navigation_logout:
                    buildr.SetTargetView(chkConfirmLogout).Build();
                    buildr.SetTitle("Info");
                    buildr.SetContentText("Check to get confirm logout \n message from here");
                    buildr.SetGravity(SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs.Gravity.Center);
                    break;
            }
            mGuideView = buildr.Build();
            mGuideView.Show();
        }
    }
}
