/*
 * Shows the status folders of the current staff member's transcriptions, loaded for
 * GlobalSession.ClientStaffID, and opens a folder's transcription list when one is tapped. A
 * bottom bar reloads the list, opens search, logs out or starts a guided tour. The loaded list is
 * kept in lstSource, which backs the list adapter and is indexed by tap position, so
 * GetTranscFolderFromServer replaces both together. The tour runs refresh, search, logout, with
 * OnDismiss moving the shared builder from one target to the next.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using eRecordBusiness.Model;
using Newtonsoft.Json;
using Plugin.Connectivity;
using AlertDialog = Android.App.AlertDialog;


namespace BrideTia.Fragments
{
    public class TranscriptionFolderList : Android.App.Fragment, SmartDevelop.Ir.Eram.ShowCaseViewLib.Listeners.IGuideListener
    {
        AppCompatActivity activit;
        ListView listView;
        private List<ProductionVM> lstSource;
        ProgressDialog progress;
        /// <summary>
        /// These are the bottom bar's item views, saved once in OnCreateView as targets for the
        /// tour's three steps.
        /// </summary>
        private View refreshView, searchView, logoutView;
        private SmartDevelop.Ir.Eram.ShowCaseViewLib.GuideView mGuideView;
        SmartDevelop.Ir.Eram.ShowCaseViewLib.GuideView.Builder buildr;
        bool shown = true;
        /// <summary>
        /// This is the logout dialog's only check item. It starts unchecked each time because
        /// checkedItems is all false.
        /// </summary>
        private string[] option = new string[] { "Do not ask me this again" };
        private bool[] checkedItems = new bool[1];
        AlertDialog.Builder logoutbuilder;
        /// <summary>
        /// Held in a field so the button handlers, which are created before the dialog exists, can
        /// dismiss it.
        /// </summary>
        AlertDialog logoutalert;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_transfolder, container, false);
            GlobalSession.pageName = "TranscriptionFolderList";
            // The spinner is shown only here, so a later refresh from the bottom bar reloads
            // without it. GetTranscFolderFromServer hides it on success or failure.
            progress = new ProgressDialog(Activity);
            progress.Indeterminate = true;
            progress.SetProgressStyle(ProgressDialogStyle.Spinner);
            progress.SetMessage("Loading... ");
            progress.SetCancelable(false);
            progress.Show();
            activit = (AppCompatActivity)this.Activity;
            activit.SupportActionBar.Title = "Evlerix";
            activit.SupportActionBar.SetDisplayHomeAsUpEnabled(false);
            SetHasOptionsMenu(true);
            var bnve = view.FindViewById<BottomNavigationView>(Resource.Id.navigation);
            Helpers.BottomNavigationViewHelper.removeShiftMode(bnve);
            // Refresh reloads in place, search and logout leave this page, and info starts the
            // tour at the refresh item.
            bnve.NavigationItemSelected += (s, e) =>
            {

                switch (e.Item.ItemId)
                {
                    case Resource.Id.navigation_new:
                        GetTranscFolderFromServer();
                        break;
                    case Resource.Id.action_search:
                        Search();
                        break;
                    case Resource.Id.navigation_logout:
                        LogOut();
                        break;
                    case Resource.Id.navigation_info:
                        shown = true;
                        ShowShowCaseView();
                        break;
                }
            };
            refreshView = bnve.FindViewById(Resource.Id.navigation_new);
            searchView = bnve.FindViewById(Resource.Id.action_search);
            logoutView = bnve.FindViewById(Resource.Id.navigation_logout);
            listView = (ListView)view.FindViewById(Resource.Id.Productionlistview);
            // The load is async void and returns at its first await, so the click handler below is
            // attached before any data arrives. Until then, the list has no adapter and no items
            // to tap.
            GetTranscFolderFromServer();
            listView.ItemClick += listView_ItemClick;
            return view;
        }
        public void ShowShowCaseView()
        {

            buildr = new SmartDevelop.Ir.Eram.ShowCaseViewLib.GuideView.Builder(Activity)
                .SetTitle("Refresh")
                .SetContentText("Refresh folder from \n  here")
                .SetTargetView(refreshView)
                .SetGravity(SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs.Gravity.Center)
                .SetDismissType(SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs.DismissType.Outside)
              .SetGuideListener(this);
            mGuideView = buildr.Build();
            mGuideView.Show();
        }
        /// <summary>
        /// Requires a network connection; offline, an alert is shown and nothing else changes.
        /// Online, the tapped folder's status id (as text) and status name go to GlobalSession, and
        /// ListTranscription opens with the staff id and that status id.
        /// </summary>
        private void listView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (CrossConnectivity.Current.IsConnected)
            {

                // ********** Set global variable ************** //
                GlobalSession.tStatusId = lstSource[e.Position].TranscriptionStatusID.ToString();
                GlobalSession.tStatus = lstSource[e.Position].Status;

                var ft = this.FragmentManager.BeginTransaction();
                // e.Position indexes lstSource directly, which works because the adapter was built
                // from that same list.
                ft.Replace(Resource.Id.contentFrame, new Fragments.ListTranscription(GlobalSession.ClientStaffID, null, null, null, null, null, null, null, null, null, lstSource[e.Position].TranscriptionStatusID));
                ft.Commit();
            }
            else
            {
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(activit);
                alertDialog.SetTitle("Internet");
                alertDialog.SetMessage("Device han no internet connection");
                alertDialog.SetNeutralButton("Ok", (a, c) =>
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
            }
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // The menu is not cleared first, so homeMenu's items are added to whatever the menu
            // already holds.
            inflater.Inflate(Resource.Menu.homeMenu, menu);
            base.OnCreateOptionsMenu(menu, inflater);
        }
        /// <summary>
        /// The body is read and the client disposed before the status check. A non-success status
        /// therefore throws into the catch, where its message is logged and shown.
        /// </summary>
        protected async void GetTranscFolderFromServer()
        {
            try
            {
                #region using httpclient
                var client = new System.Net.Http.HttpClient();
                var response = await client.GetAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://records.example") + "/EnableMobileService/api/eRecord/GetTransStatusForDVM1?csid=" + GlobalSession.ClientStaffID);
                var jsonString = await response.Content.ReadAsStringAsync();
                client.Dispose();
                response.EnsureSuccessStatusCode();

                // The list is replaced only when the status is a success and deserialization
                // succeeds; otherwise the previous list and adapter stay as they were.
                lstSource = JsonConvert.DeserializeObject<List<ProductionVM>>(jsonString);
                listView.Adapter = new CustomTransFolderAdptr(lstSource, this.Activity);
                // The spinner is hidden only after the adapter is in place, so it covers the whole
                // first load.
                progress.Hide();
                #endregion
            }
            catch (Exception ex)
            {
                Log.Error("Get Transcription Folder", ex.Message);
                progress.Hide();
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(this.Activity);
                alertDialog.SetTitle("Error");
                alertDialog.SetMessage(ex.Message);
                alertDialog.SetNeutralButton("Ok", (a, c) =>
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
            }
        }
        /// <summary>
        /// Asks before logging out only when the stored setting is exactly "Yes". Confirming, or
        /// taking the no-dialog path, clears the session and starts MainActivity; No just closes
        /// the dialog.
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
        /// Checking the item empties the setting, so later logouts go straight through; unchecking
        /// restores "Yes". The choice is saved on the tap, before either button is pressed.
        /// </summary>
        private void OnMultiChoiceClickListener(object sender, DialogMultiChoiceClickEventArgs e)
        {
            var isChecked = e.IsChecked;
            if (isChecked)
            {
                Helpers.Settings.SaveSkipPtSetting = "";
            }
            else
            {
                Helpers.Settings.SaveSkipPtSetting = "Yes";
            }
        }

        /// <summary>
        /// Logs out at once, without checking the confirm setting.
        /// </summary>
        private void LogOut1()
        {
            GlobalSession.ResetSessionValues();
            var intent = new Intent(this.Activity, typeof(MainActivity));
            StartActivity(intent);
        }

        /// <summary>
        /// Opens SearchTranscriptions in place of this page, passing null to its constructor.
        /// </summary>
        public void Search()
        {
            var ft = this.FragmentManager.BeginTransaction();
            ft.Replace(Resource.Id.contentFrame, new SearchTranscriptions(null));
            ft.Commit();


        }

        /// <summary>
        /// Tour order is refresh item, then search, then logout, where the tour ends. Each case
        /// sets the target and text on the shared builder, and the Build at the bottom creates the
        /// next step from all of them.
        /// </summary>
        public void OnDismiss(View view)
        {
            switch (view.Id)
            {
                case Resource.Id.navigation_new:
                    buildr.SetTargetView(searchView).Build();
                    buildr.SetTitle("Search");
                    buildr.SetContentText("Search transcription \n from here");
                    buildr.SetGravity(SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs.Gravity.Center);
                    break;
                case Resource.Id.action_search:
                    buildr.SetTargetView(logoutView).Build();
                    buildr.SetTitle("Logout");
                    buildr.SetContentText("Go to new login \n from here");
                    buildr.SetGravity(SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs.Gravity.Center);
                    break;
                case Resource.Id.navigation_logout:
                    // This is the last step: return skips the Build below, so no further guide
                    // appears.
                    return;
            }
            mGuideView = buildr.Build();
            mGuideView.Show();
        }
    }
}
