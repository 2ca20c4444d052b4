/*
 * Shows the transcriptions that match a set of search filters, fetched as JSON from a web service,
 * and lets the user sort them, open one, go to search, log out or step through a guide of the
 * bottom bar buttons. The constructor stores the filters. OnCreateView shows a spinner, wires the
 * bottom bar and starts the load, which sorts the rows by the saved sort index and binds a new
 * adapter. lstSource1 is shared by the load, the sort methods and the row click handler, so each
 * sort replaces it with the list the adapter shows. Values for the next screen and the logout go
 * through GlobalSession and the Settings strings.
 */
using Android.App;
using Android.OS;
using Android.Views;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Runtime;
using Android.Widget;
using Android.Support.V7.App;
using Android.Content;
using eRecordBusiness.Model;
using Android.Util;
using System.Net.Http;
using Newtonsoft.Json;
using Android.Graphics;
using Android.Support.Design.Widget;
using SmartDevelop.Ir.Eram.ShowCaseViewLib;
using SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs;
using SmartDevelop.Ir.Eram.ShowCaseViewLib.Listeners;
using AlertDialog = Android.App.AlertDialog;

namespace BrideTia.Fragments
{
    public class ListTranscription : Fragment,IGuideListener
    {

        /// <summary>
        /// The hosting activity, cast once so the action bar title and up button can be set; the
        /// cast needs an AppCompatActivity host.
        /// </summary>
        private AppCompatActivity activit;

        ListView lvCustomListView;
        /// <summary>
        /// Rows in on-screen order: the click handler reads it by list position, so it must always
        /// be the list the current adapter was built from.
        /// </summary>
        public List<eRecordBusiness.Model.SearchTranscriptions> lstSource1;

        /// <summary>
        /// Spinner shown for the first load; the load hides it on success and on failure alike.
        /// </summary>
        ProgressDialog progress;
        int csId;
        /// <summary>
        /// Search filters sent as query parameters by the load; a null value gives an empty
        /// parameter, because concatenating a null int? and Convert.ToString of a null date both
        /// give an empty string.
        /// </summary>
        string ptName;
        int? ptId;
        int? DocTypeId;
        int? LocId;
        int? TID;
        DateTime? Appo1;
        DateTime? Appo2;
        DateTime? CreatedON;
        DateTime? CreatedON1;
        int? statID;
        /// <summary>
        /// Index of the current sort key in items: 0 date, 1 patient name, 2 transcription id, and
        /// in the load any other value sorts by audio id.
        /// </summary>
        private int sortIndex;
        /// <summary>
        /// Labels of the sort dialog, in the order of sortIndex; ItemListClicked compares against
        /// these exact strings, so a renamed label must be changed there as well.
        /// </summary>
        string[] items = { "Date", "Patient Name", "Transcription Id", "Audio id"};
        /// <summary>
        /// The only entry of the logout dialog's check list; checkedItems holds one flag for it.
        /// </summary>
        string[] option = { "Do not ask me this again" };
        GuideView mGuideView;
        /// <summary>
        /// Kept so OnDismiss can retarget the same builder from one bottom bar button to the next.
        /// </summary>
        GuideView.Builder buildr;
        /// <summary>
        /// Bottom bar item views, used only as targets of the guide.
        /// </summary>
        View refreshView;
        View searchView;
        View sortView;
        View logoutView;
        AlertDialog.Builder builder;
        /// <summary>
        /// Dialogs are kept in fields so their button delegates can dismiss them.
        /// </summary>
        AlertDialog alert;
        AlertDialog.Builder logoutbuilder;
        AlertDialog logoutalert;
        /// <summary>
        /// Initial checked state of the logout option, false until set.
        /// </summary>
        bool[] checkedItems = new bool[1];

        /// <summary>
        /// Only stores the filters; nothing is fetched until OnCreateView runs.
        /// </summary>
        public ListTranscription(int _csId, string _ptName,int? _ptId,int? _DocTypeId,int? _LocId,int? _TID,DateTime? _Appo1,
            DateTime? _Appo2,DateTime? _CreatedON,DateTime? _CreatedON1,int? _statusID)
        {
            csId = _csId;
            ptName = _ptName;
            ptId = _ptId;
            DocTypeId = _DocTypeId;
            LocId = _LocId;
            TID = _TID;
            Appo1 = _Appo1;
            Appo2 = _Appo2;
            CreatedON = _CreatedON;
            CreatedON1 = _CreatedON1;
            statID = _statusID;
        }

        public ListTranscription()
        {
            // The platform recreates a fragment (rotation, process restore) through an empty
            // public constructor.
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Create your fragment here
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            // Use this to return your custom view for this Fragment
            var view = inflater.Inflate(Resource.Layout.transcriptionList, container, false);
            // The status text from the session becomes the action bar title and is handed to every
            // adapter this fragment builds.
            string status = GlobalSession.tStatus;

            GlobalSession.pageName = "TranscriptionList";
            // create ProgressDialog
            progress = new ProgressDialog(Activity);
            // Cancelable is off, so the spinner stays until the load hides it.
            progress.Indeterminate = true;
            // set the style as a spinner
            progress.SetProgressStyle(ProgressDialogStyle.Spinner);
            // set the message to be displayed
            progress.SetMessage("Loading... ");
            // disable the back button from dismissing the dialog
            progress.SetCancelable(false);
            // finally display the progress dialog
            progress.Show();
            activit = (AppCompatActivity)Activity;
            activit.SupportActionBar.Title = status;
            activit.SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            //Bottom Navigation

            BottomNavigationView navigation = view.FindViewById<BottomNavigationView>(Resource.Id.navigation);
            // Helper call on the bottom bar, made before its items are used.
            BrideTia.Helpers.BottomNavigationViewHelper.removeShiftMode(navigation);

            // Each bottom bar item maps to one action; the swipe item has no action here.
            navigation.NavigationItemSelected
            += (s, e) =>
            {
                switch (e.Item.ItemId)
                {
                    case Resource.Id.action_refresh:
                        GetTranscriptionStatusUsingClientClientStaff1();
                        break;
                    case Resource.Id.action_search:
                        Search();

                        break;

                    case Resource.Id.action_sort:
                        Sorting();
                        break;
                    case Resource.Id.action_logout:
                        LogOut();
                        break;
                    case Resource.Id.help:
                        ShowShowCaseView();
                        break;
                    case Resource.Id.swipe:
                        break;

                }

            };


            // Item views are looked up now and kept so the guide can point at them later.
            refreshView = navigation.FindViewById(Resource.Id.action_refresh);
            searchView = navigation.FindViewById(Resource.Id.action_search);
            sortView = navigation.FindViewById(Resource.Id.action_sort);
            logoutView = navigation.FindViewById(Resource.Id.action_logout);
            lvCustomListView = (ListView)view.FindViewById(Resource.Id.myList);

            // Starts the async load; it returns at its first await, so the lines below run before
            // any rows arrive.
            GetTranscriptionStatusUsingClientClientStaff1();

            lvCustomListView.ItemClick += LvCustomListView_ItemClick;

            // The saved sort choice is stored as the index text "0" to "3"; the load started above
            // reads sortIndex only after its request has been awaited.
            if (!string.IsNullOrEmpty(BrideTia.Helpers.Settings.LastSortTransListIndxSetting))
            {
                sortIndex = Convert.ToInt32(BrideTia.Helpers.Settings.LastSortTransListIndxSetting);
            }

            return view;
        }

        /// <summary>
        /// Starts the guide at the refresh button; passing this as listener makes OnDismiss run as
        /// each step is closed, chaining the steps.
        /// </summary>
        public void ShowShowCaseView()
        {
            buildr = new GuideView.Builder(Activity)
                .SetTitle("Refresh")
                .SetContentText("Refresh transcription list \n from here")
                .SetTargetView(refreshView)
                .SetGravity(SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs.Gravity.Center)
                .SetDismissType(SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs.DismissType.Outside)
                .SetGuideListener(this);
            mGuideView = buildr.Build();
            mGuideView.Show();
        }

        /// <summary>
        /// Called with the view of the step just closed; it moves the builder to the next target in
        /// the order refresh, search, sort, logout, and ends after logout. An id not in the switch
        /// shows the unchanged builder again.
        /// </summary>
        public void OnDismiss(View view)
        {
            switch (view.Id)
            {
                case Resource.Id.action_refresh:
                    buildr.SetTargetView(searchView).Build();
                    buildr.SetTitle("Search");
                    buildr.SetContentText("Search transcription \n from here");
                    buildr.SetGravity(SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs.Gravity.Center);
                    break;
                case Resource.Id.action_search:
                    buildr.SetTargetView(sortView).Build();
                    buildr.SetTitle("Sort");
                    buildr.SetContentText("Sort transcription list \n from here");
                    buildr.SetGravity(SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs.Gravity.Center);
                    break;
                case Resource.Id.action_sort:
                    buildr.SetTargetView(logoutView).Build();
                    buildr.SetTitle("Logout");
                    buildr.SetContentText("Go to new login \n from here");
                    buildr.SetGravity(SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs.Gravity.Center);
                    break;

                case Resource.Id.action_logout:
                    return;
            }

            mGuideView = buildr.Build();
            mGuideView.Show();
        }

        /// <summary>
        /// Opens the tapped transcription only when the device is online, reading the row by
        /// position from lstSource1.
        /// </summary>
        private void LvCustomListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var connected = Plugin.Connectivity.CrossConnectivity.Current.IsConnected;
            if (connected)
            {
                var tid = lstSource1[e.Position].TID;
                var audioId = lstSource1[e.Position].AudioId;

                Intent intent = new Intent(Activity, typeof(InfoTransCommentTab));
                // The row's values reach the next screen through GlobalSession, so they are all
                // set before StartActivity.
                GlobalSession.tStatusId = lstSource1[e.Position].TransStatusid.ToString();
                GlobalSession.callFromTabbPage = true;
                GlobalSession.AdoID = audioId;
                GlobalSession.TID = tid;
                GlobalSession.PatientName = lstSource1[e.Position].Patient;
                StartActivity(intent);
            
            }
            else
            {

                // Offline taps only get a message; nothing is opened.
                var alertDialog = new AlertDialog.Builder(Activity);
                alertDialog.SetTitle("Internet");
                alertDialog.SetMessage("Device han no internet connection");
                alertDialog.SetNeutralButton("Ok", delegate {
                    alertDialog.Dispose();
                });

                alertDialog.Show();

            }

        }

        /// <summary>
        /// Loads the rows, sorts them by sortIndex and binds them. It is async void, so every
        /// failure is caught here, logged and shown in a dialog rather than passed on.
        /// </summary>
        protected async void GetTranscriptionStatusUsingClientClientStaff1()
        {
            try
            {
                // The list is reset before the request, and the rows shown with it, so a tap made
                // during loading (or after a failed load) finds no row of the old list.
                lstSource1 = new List<eRecordBusiness.Model.SearchTranscriptions>(); 
                // The list is reset before the request, and the rows shown with it, so a tap made
                // during loading (or after a failed load) finds no row of the old list.
                lvCustomListView.Adapter = new CustomTransListAdptr(lstSource1, Activity, statID, GlobalSession.tStatus);

                var client = new HttpClient();

                // The patient name is URL encoded, and the nullable dates take the invariant
                // culture's form, whatever the device culture.
                HttpResponseMessage httpResponse = await client.GetAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://records-api.example") + "/EnableMobileService/api/eRecord/SearchTranscription?csId="
                    + GlobalSession.ClientStaffID + "&ptName=" + Uri.EscapeDataString(ptName ?? string.Empty) + "&ptId=" + ptId + "&DocTypeId=" + DocTypeId
                    + "&LocId=" + LocId + "&TID=" + TID + "&Appo1=" + Convert.ToString(Appo1, CultureInfo.InvariantCulture) + "&Appo2=" + Convert.ToString(Appo2, CultureInfo.InvariantCulture)
                    + "&CreatedON=" + Convert.ToString(CreatedON, CultureInfo.InvariantCulture)
                    + "&CreatedON1=" + Convert.ToString(CreatedON1, CultureInfo.InvariantCulture) + "&statusID=" + statID + "");
                string httpJsonResponse = await httpResponse.Content.ReadAsStringAsync();
                // The client is disposed once the body has been read; it is created for each load.
                client.Dispose();

                // A body that isn't a JSON array of rows makes this throw into the catch; a body
                // of null yields null, and the OrderBy below then throws there too.
                lstSource1 = Newtonsoft.Json.JsonConvert.DeserializeObject<List<eRecordBusiness.Model.SearchTranscriptions>>(httpJsonResponse);

               
                List<eRecordBusiness.Model.SearchTranscriptions> dataL;

                dataL = lstSource1.OrderBy(x => x.ApointmentDate).ToList();

                // sortIndex picks the key, for example a saved "2" orders by TID; OrderBy is
                // stable, so rows with equal keys keep the order the service sent.
                if (sortIndex == 0)
                {
                    dataL = lstSource1.OrderBy(x => x.ApointmentDate).ToList();
                }
                else if (sortIndex == 1)
                {
                    dataL = lstSource1.OrderBy(x => x.Patient).ToList();
                }
                else if (sortIndex == 2)
                {
                    dataL = lstSource1.OrderBy(x => x.TID).ToList();
                }
                else
                {
                    dataL = lstSource1.OrderBy(x => x.AudioId).ToList();
                }
                // lstSource1 now points at the sorted list the adapter shows, keeping click
                // positions in step with the screen.
                lstSource1 = null;
                lstSource1 = dataL;

                CustomTransListAdptr adapter = new CustomTransListAdptr(dataL, Activity, statID, GlobalSession.tStatus);




                lvCustomListView.Adapter = adapter;
                // The spinner is hidden only after the new adapter is in place.
                progress.Hide();
            }
            catch (Exception exception)
            {
                // The spinner is hidden on failure too, so the screen isn't left blocked.
                progress.Hide();
                // The exception message is both logged and shown to the user.
                Log.Error("Get Transcription", exception.Message);
                var alertDialog = new AlertDialog.Builder(Activity);
                alertDialog.SetTitle("Invalid");
                alertDialog.SetMessage(exception.Message);
                alertDialog.SetNeutralButton("Ok", delegate {
                    alertDialog.Dispose();
                });

                alertDialog.Show();

            }
        }

        /// <summary>
        /// Shows the sort choices with the saved one preselected; the setting is reread so the
        /// dialog matches the last stored choice.
        /// </summary>
        private void Sorting()
        {
            if (!string.IsNullOrEmpty(BrideTia.Helpers.Settings.LastSortTransListIndxSetting))
            {
                sortIndex = Convert.ToInt32(BrideTia.Helpers.Settings.LastSortTransListIndxSetting);
            }
            builder = new AlertDialog.Builder(Activity);
            builder.SetTitle("Currently visible by");

            // Picking an entry calls ItemListClicked at once, which sorts and closes the dialog;
            // no confirm button is needed.
            builder.SetSingleChoiceItems(items, sortIndex, ItemListClicked);
            
            // Cancel closes the dialog and leaves order and setting unchanged.
            builder.SetNeutralButton("Cancel", delegate {
                alert.Dismiss();

            });
            //Create and Assign the alert dialog to our Alert Object above
            alert = builder.Create();
            //Show the dialog
            alert.Show();
        }

        /// <summary>
        /// Sorts the rows already loaded without a new request, builds a new adapter for them and
        /// swaps lstSource1 to the sorted list so click positions match.
        /// </summary>
        private void SortByPatientName()
        {
            List<eRecordBusiness.Model.SearchTranscriptions> dataL;

            dataL = lstSource1.OrderBy(x => x.Patient).ToList();
            CustomTransListAdptr adapter = new CustomTransListAdptr(dataL, Activity, statID, GlobalSession.tStatus);
            lstSource1 = null;
            lstSource1 = dataL;
            lvCustomListView.Adapter = adapter;
        }
        /// <summary>
        /// Same pattern as SortByPatientName, keyed on AudioId.
        /// </summary>
        private void SortByAudioid()
        {
            List<eRecordBusiness.Model.SearchTranscriptions> dataL;

            dataL = lstSource1.OrderBy(x => x.AudioId).ToList();
            CustomTransListAdptr adapter = new CustomTransListAdptr(dataL, Activity, statID, GlobalSession.tStatus);
            lstSource1 = null;
            lstSource1 = dataL;
            lvCustomListView.Adapter = adapter;
        }
        /// <summary>
        /// Same pattern, keyed on TID.
        /// </summary>
        private void SortByTid()
        {
            List<eRecordBusiness.Model.SearchTranscriptions> dataL;

            dataL = lstSource1.OrderBy(x => x.TID).ToList();
            CustomTransListAdptr adapter = new CustomTransListAdptr(dataL, Activity, statID, GlobalSession.tStatus);
            lstSource1 = null;
            lstSource1 = dataL;
            lvCustomListView.Adapter = adapter;
        }
        /// <summary>
        /// Same pattern, keyed on ApointmentDate, the load's default order.
        /// </summary>
        private void SortByDate()
        {
            List<eRecordBusiness.Model.SearchTranscriptions> dataL;

            dataL = lstSource1.OrderBy(x => x.ApointmentDate).ToList();
            CustomTransListAdptr adapter = new CustomTransListAdptr(dataL, Activity, statID, GlobalSession.tStatus);
            lstSource1 = null;
            lstSource1 = dataL;
            lvCustomListView.Adapter = adapter;
        }

        /// <summary>
        /// e.Which is the index in items; it updates sortIndex and the saved text, which holds the
        /// same index, so the next load and the next dialog use it. For example, choosing
        /// "Transcription Id" (Which 2) saves "2" and sorts by TID.
        /// </summary>
        private void ItemListClicked(object sender, DialogClickEventArgs e)
        {

            string choosedItem = items[e.Which];
            sortIndex = e.Which;

            if (choosedItem == "Date")
            {
                BrideTia.Helpers.Settings.LastSortTransListIndxSetting = "0";
                SortByDate();
                alert.Dismiss();

            }
            else if (choosedItem == "Patient Name")
            {
                BrideTia.Helpers.Settings.LastSortTransListIndxSetting = "1";
                SortByPatientName();
                alert.Dismiss();

            }
            else if (choosedItem == "Transcription Id")
            {
                BrideTia.Helpers.Settings.LastSortTransListIndxSetting = "2";
                SortByTid();
                alert.Dismiss();

            }
            else if (choosedItem == "Audio id")
            {
                BrideTia.Helpers.Settings.LastSortTransListIndxSetting = "3";
                SortByAudioid();
                alert.Dismiss();

            }
        }

        /// <summary>
        /// Replaces this fragment in content_frame with the search fragment, passing the current
        /// status id; no back stack entry is added.
        /// </summary>
        public void Search()
        {
            var ft = FragmentManager.BeginTransaction();
            ft.Replace(Resource.Id.content_frame, new SearchTranscriptions(statID));
            ft.Commit();
        }

        //Logout
        private void LogOut()
        {
            // The confirm dialog appears only while the setting is "Yes"; otherwise the session is
            // reset and the login screen opened at once.
            if (BrideTia.Helpers.Settings.SaveSkipPtSetting == "Yes")
            {
                logoutbuilder = new AlertDialog.Builder(Activity);
                logoutbuilder.SetTitle("Are you sure you want to logout ?");
                logoutbuilder.SetMultiChoiceItems(option, checkedItems, OnMultiChoiceClickListener);

                logoutbuilder.SetPositiveButton("Yes", delegate {
                    logoutalert.Dismiss();
                    // Session values are reset before MainActivity starts.
                    GlobalSession.ResetSessionValues();
                    Intent intent = new Intent(Activity, typeof(MainActivity));
                    StartActivity(intent);
                });


                logoutbuilder.SetNeutralButton("No", delegate {
                    logoutalert.Dismiss();
                });
                //Create and Assign the alert dialog to our Alert Object above
                logoutalert = logoutbuilder.Create();
                //Show the dialog
                logoutalert.Show();

            }
            else
            {
                GlobalSession.ResetSessionValues();
                Intent intent = new Intent(Activity, typeof(MainActivity));
                StartActivity(intent);
            }
        }

        /// <summary>
        /// Ticking the option clears the setting, so later logouts skip the dialog; unticking
        /// restores "Yes". The setting changes as soon as the box is clicked, even if the user then
        /// answers No.
        /// </summary>
        private void OnMultiChoiceClickListener(object sender, DialogMultiChoiceClickEventArgs e)
        {
            var isChecked = e.IsChecked;
            if (isChecked == true)
            {
                BrideTia.Helpers.Settings.SaveSkipPtSetting = "";

            }
            else
            {
                BrideTia.Helpers.Settings.SaveSkipPtSetting = "Yes";
            }
        }
    }
}
