/*
 * Shows the comment text of one transcription, chosen by GlobalSession.TID, lets the user edit it
 * and save it through the web service, and steps through a sorted list of transcriptions.
 * OnCreateView reads the id, starts GetComments to fill the read-only text box, and starts
 * GetTranscriptionListByFolder to fill newList. Previous, Next and Complete-and-next search
 * newList for the current tId. Moving to another transcription writes its id to GlobalSession and
 * replaces this fragment with a new instance, which reads that id in its own OnCreateView. The
 * bottom bar can refresh, log out or start a guide tour, which shows refresh, logout and edit
 * hints in turn through OnDismiss and the shown flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using eRecordBusiness.Model;
using System.Net.Http;
using BrideTia.Fragments;
using eRecordBusiness;
using SmartDevelop.Ir.Eram.ShowCaseViewLib;
using SmartDevelop.Ir.Eram.ShowCaseViewLib.Shape;
using SmartDevelop.Ir.Eram.ShowCaseViewLib.Content;
using SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs;
using SmartDevelop.Ir.Eram.ShowCaseViewLib.Listeners;
using Configs = SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs;
using TEditor;
using Android.Graphics;
using Android.Text.Style;
using BrideTia.Helpers;
using Android.Media;
using TagLib;
using Plugin.Connectivity;
using Plugin.Settings;
using Android.Support.V7.App;
using BrideTia;

namespace BrideTia.Fragments
{
    [Activity(Label = "Comments")]
    public class Comments : Android.App.Fragment, IGuideListener
    {
        /// <summary>
        /// Blocking spinner shown while the comment loads. GetComments hides it, and
        /// GetTranscriptionListByFolder also hides it when the list request fails.
        /// </summary>
        ProgressDialog progress;

        /// <summary>
        /// Current transcription id. It stays null until set from GlobalSession.TID, and a null id
        /// makes every "tId &gt; 0" check false, so no comment request is made.
        /// </summary>
        private int? tId;
        private EditText txtComments;
        private GuideView mGuideView;
        private GuideView.Builder buildr;
        View refreshView;
        View logoutView;
        View editView;
        /// <summary>
        /// Set when the tour starts. While it is true, the next options item chosen shows the edit
        /// hint instead of running its action; the tour itself fires that item.
        /// </summary>
        bool shown = false;
        IMenu optionsMenu;
        IMenu imenu;
        private AppCompatActivity activit;
        /// <summary>
        /// Search result as returned by the service; newList holds the same items in the chosen
        /// order.
        /// </summary>
        public List<eRecordBusiness.Model.SearchTranscriptions> lstSource1;

        /// <summary>
        /// Starts empty, so Previous or Next used before the list loads finds no position and shows
        /// the not-found alert.
        /// </summary>
        public List<eRecordBusiness.Model.SearchTranscriptions> newList = new List<eRecordBusiness.Model.SearchTranscriptions>();

        /// <summary>
        /// 0 orders by appointment date, 1 by patient, 2 by TID, and any other value by AudioId.
        /// OnCreateView loads it from settings before the list request.
        /// </summary>
        private int sortIndex ;

        // tab icon changes
        bool edit = false;
        // alert declaration
        private Android.App.AlertDialog.Builder logoutbuilder;
        private Android.App.AlertDialog logoutalert;

        //val set to 1 to show by default
        int val = 1;

        // select items declaration for log out prompt
        string[] option = new string[] { "Do not ask me this again" };
        /// <summary>
        /// Initial checked state of the single entry in option; all false, so the box starts
        /// unchecked.
        /// </summary>
        bool[] checkedItems = new bool[1];

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater,ViewGroup container,Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.comments, container, false);
            txtComments = view.FindViewById<EditText>(Resource.Id.txtComments);
            // The box stays disabled until the edit action enables it, so the text can only change
            // during an edit.
            txtComments.Enabled = false;

            // show proper indicator loading...
            progress = new ProgressDialog(Activity);
            progress.Indeterminate = true;
            progress.SetProgressStyle(ProgressDialogStyle.Spinner);
            progress.SetMessage("Loading... ");
            // The spinner can't be cancelled. GetComments hides it on success and on error, and it
            // is hidden at once when there is no transcription to load.
            progress.SetCancelable(false);
            progress.Show();

            // The host must be an AppCompatActivity with a support action bar; the cast throws
            // otherwise.
            activit = (AppCompatActivity)Activity;
            activit.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            // Without this, the options menu callbacks below are not called for this fragment.
            SetHasOptionsMenu(true);

            var navigation = view.FindViewById<Android.Support.Design.Widget.BottomNavigationView>(Resource.Id.bottom_nevigation_View);
            Helpers.BottomNavigationViewHelper.removeShiftMode(navigation);
            // Refresh reloads only when an id is known. The tool item sets shown before the tour
            // starts, so the edit hint can follow later.
            navigation.NavigationItemSelected += (s, e) =>
            {
                switch (e.Item.ItemId)
                {
                    case Resource.Id.bot_menu_items_transinfo_comm_ref:
                        if (tId > 0) GetComments();
                        break;

                    case Resource.Id.bot_menu_items_transinfo_comm_logout:

                        LogOut();
                        break;
                    case Resource.Id.bot_menu_items_transinfo_comm_tool:
                        shown = true;
                        ShowShowCaseView();
                        break;
                }
            };
            //Child View
            refreshView = navigation.FindViewById(Resource.Id.bot_menu_items_transinfo_comm_ref);
            logoutView = navigation.FindViewById(Resource.Id.bot_menu_items_transinfo_comm_logout);

            // Only a positive session id is taken. For example, a TID of 0 leaves tId null, so the
            // spinner is hidden at once and no comment is requested.
            if (GlobalSession.TID > 0)
            {
                tId = GlobalSession.TID;
            }
            if (tId > 0) GetComments(); else progress.Hide();

            GlobalSession.ForLanding = "TransInfo";

            // Read before GetTranscriptionListByFolder, which uses sortIndex when ordering. An
            // empty setting keeps 0, the date order.
            if (!string.IsNullOrEmpty(BrideTia.Helpers.Settings.LastSortTransListIndxSetting))
            {
                this.sortIndex = Convert.ToInt32(BrideTia.Helpers.Settings.LastSortTransListIndxSetting);
            }

            // Runs without await, so OnCreateView returns while the list loads. newList stays
            // empty until the request completes.
            GetTranscriptionListByFolder();

            return view;
        }

        /// <summary>
        /// First hint of the tour, placed on the refresh item. This fragment is the listener, so a
        /// tap outside calls OnDismiss, which moves on to the logout hint.
        /// </summary>
        public void ShowShowCaseView()
        {
            //guie1
            buildr = new GuideView.Builder(Activity);
            buildr.SetTitle("Refresh");
            buildr.SetContentText("Refresh comment data \n from here");
            buildr.SetTargetView(refreshView);
            buildr.SetGravity(Configs.Gravity.Center);
            buildr.SetDismissType(Configs.DismissType.Outside);
            buildr.SetGuideListener(this);

            mGuideView = buildr.Build();
            mGuideView.Show();
        }

        /// <summary>
        /// Asks the service to complete transcription tid for staff csid and reads an integer back.
        /// A positive value shows a success alert whose Ok opens AppoTFolderSettTab; zero or less
        /// shows nothing and is only returned.
        /// </summary>
        public async Task<int> CompleteTranscription(int? tid,int csid)
        {
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.GetAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://records-api.example") + "/EnableMobileService/api/eRecord/CompleteTranscription?tid=" + tid + "&csid=" + csid);
            // processes responses
            string content = await response.Content.ReadAsStringAsync();

            int cs = JsonConvert.DeserializeObject<int>(content);
           
            if (cs > 0)
            {
                var alertDialog = new Android.App.AlertDialog.Builder(Activity);
                alertDialog.SetTitle("Success");
                alertDialog.SetMessage("Transcription Completed");
                alertDialog.SetNeutralButton("Ok", delegate
                {

                    alertDialog.Dispose();
                    GlobalSession.ForLanding = "TransInfo";
                    Intent intent = new Intent(Activity, typeof(AppoTFolderSettTab));

                    StartActivity(intent);
                });
                alertDialog.Show();
            }

            return cs;
        }

        /// <summary>
        /// Moves to the item after the current tId in newList. FindIndex returns -1 when tId is
        /// absent, so Next then opens the first item in the list. Until the list has loaded (or if
        /// it failed), newList is empty and the end-of-list alert shows.
        /// </summary>
        private void GetnextTranscription()
        {
            var count = newList.Count;
            // With TIDs [5, 8, 9] in newList and tId 8, position is 1 and 3 > 2, so TID 9 opens.
            // With tId 9, 3 > 3 fails and the alert shows.
            var position = newList.FindIndex(nd => nd.TID == tId);
            if (count > position + 1)
            {
                tId = newList.ElementAtOrDefault(position + 1).TID.Value;
                GlobalSession.TID = tId;
                GlobalSession.AdoID = newList.ElementAtOrDefault(position + 1).AudioId;
                // The new instance reloads everything for the id just written to
                // GlobalSession.TID, because its OnCreateView reads the id there.
                var ft = FragmentManager.BeginTransaction();
                ft.Replace(Resource.Id.transContentFrame, new Comments());
                ft.Commit();
            }
            else
            {
                var alertDialog = new Android.App.AlertDialog.Builder(Activity);
                alertDialog.SetTitle("Not Found");
                alertDialog.SetMessage("No further transcriptions");
                alertDialog.SetNeutralButton("Ok", delegate
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
            }
        }

        /// <summary>
        /// Mirror of GetnextTranscription. With TIDs [5, 8, 9] and tId 8, position 1 opens TID 5. A
        /// tId at index 0, or one absent from the list (position -1), shows the no-previous alert.
        /// </summary>
        private void GetPreviousTranscription()
        {
            var count = newList.Count;
            var position = newList.FindIndex(nd => nd.TID == tId);

            if (position - 1 >= 0)
            {
                tId = newList.ElementAtOrDefault(position - 1).TID.Value;
                GlobalSession.TID = tId;
                GlobalSession.AdoID = newList.ElementAtOrDefault(position - 1).AudioId;
                var ft = FragmentManager.BeginTransaction();
                ft.Replace(Resource.Id.transContentFrame, new Comments());
                ft.Commit();
            }
            else
            {
                var alertDialog = new Android.App.AlertDialog.Builder(Activity);
                alertDialog.SetTitle("Not Found");
                alertDialog.SetMessage("No previous transcriptions");
                alertDialog.SetNeutralButton("Ok", delegate
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
            }
        }

        /// <summary>
        /// Fetches the transcriptions for the current staff member and status and stores them in
        /// newList, ordered by sortIndex. It is async void, so callers can't await it, and failures
        /// are reported here with an alert.
        /// </summary>
        protected async void GetTranscriptionListByFolder()
        {
            try
            {
                //Need parameters
                var ptName = string.Empty;

                int? ptId = null;
                int? docTypeId = null;
                int? locId = null;
                int? tid = null;
                DateTime? appDate = null;
                DateTime? appDate1 = null;
                DateTime? createdOn = null;
                DateTime? createdOn1 = null;

                int? statusId = Convert.ToInt32(GlobalSession.tStatusId);
                lstSource1 = new List<eRecordBusiness.Model.SearchTranscriptions>();
                HttpClient client = new HttpClient();
                // Null filters concatenate as nothing, so the query carries for example
                // "&ptId=&DocTypeId=", and only csId and statusID hold values.
                HttpResponseMessage response = await client.GetAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://records-api.example") + "/EnableMobileService/api/eRecord/SearchTranscription?csId=" + GlobalSession.ClientStaffID + "&ptName=" + ptName + "&ptId=" + ptId + "&DocTypeId=" + docTypeId + "&LocId=" + locId + "&TID=" + tid + "&Appo1=" + appDate + "&Appo2=" + appDate1 + "&CreatedON=" + createdOn + "&CreatedON1=" + createdOn1 + "&statusID=" + statusId);
                // processes responses
                string content = await response.Content.ReadAsStringAsync();

                // A JSON null body would leave lstSource1 null, so the OrderBy below would throw
                // into the catch.
                lstSource1 = JsonConvert.DeserializeObject<List<eRecordBusiness.Model.SearchTranscriptions>>(content);

                newList = lstSource1.OrderBy(x => x.ApointmentDate).ToList();

                // For example, a stored setting of "1" orders by Patient, while any value above 2
                // or below 0 falls to AudioId.
                if (sortIndex == 0)
                {
                    newList = lstSource1.OrderBy(x => x.ApointmentDate).ToList();
                }
                else if (sortIndex == 1)
                {
                    newList = lstSource1.OrderBy(x => x.Patient).ToList();
                }
                else if (sortIndex == 2)
                {
                    newList = lstSource1.OrderBy(x => x.TID).ToList();
                }
                else
                {
                    newList = lstSource1.OrderBy(x => x.AudioId).ToList();
                }
            }
            catch (Exception ex)
            {
                // The spinner may still be showing for GetComments, so it is hidden here too.
                progress.Hide();
                Android.Util.Log.Error("Get Transcription", ex.Message);
                var alertDialog = new Android.App.AlertDialog.Builder(Activity);
                alertDialog.SetTitle("Invalid");
                alertDialog.SetMessage(ex.Message);
                alertDialog.SetNeutralButton("Ok", delegate
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
            }
        }

        /// <summary>
        /// Sends the same complete request as CompleteTranscription, but a positive result moves
        /// straight on to the next transcription instead of showing a success alert.
        /// </summary>
        public async Task<int> CompleteViewNextTranscription(int? tid,int csid)
        {
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.GetAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://records-api.example") + "/EnableMobileService/api/eRecord/CompleteTranscription?tid=" + tid + "&csid=" + csid);
            // processes responses
            string content = await response.Content.ReadAsStringAsync();

            int cs = JsonConvert.DeserializeObject<int>(content);

            if (cs > 0)
            {
                GlobalSession.ForLanding = "TransInfo";

                GetnextTranscriptionForCompleteNext();
            }

            return cs;
        }

        /// <summary>
        /// Like GetnextTranscription, but at the end of the list the alert's Ok leaves for
        /// AppoTFolderSettTab, because the current transcription has just been completed.
        /// </summary>
        private void GetnextTranscriptionForCompleteNext()
        {
            var count = newList.Count;
            var position = newList.FindIndex(nd => nd.TID == tId);
            if (count > position + 1)
            {
                tId = newList.ElementAtOrDefault(position + 1).TID.Value;
                GlobalSession.TID = tId;
                GlobalSession.AdoID = newList.ElementAtOrDefault(position + 1).AudioId;
                var ft = FragmentManager.BeginTransaction();
                ft.Replace(Resource.Id.transContentFrame, new Comments());
                ft.Commit();
            }
            else
            {
                var alertDialog = new Android.App.AlertDialog.Builder(Activity);
                alertDialog.SetTitle("Not Found");
                alertDialog.SetMessage("No further transcriptions");
                alertDialog.SetNeutralButton("Ok", delegate
                {
                    alertDialog.Dispose();
                    GlobalSession.ForLanding = "TransInfo";
                    Intent intent = new Intent(Activity, typeof(AppoTFolderSettTab));

                    StartActivity(intent);
                });
                alertDialog.Show();
            }
        }

        public override void OnCreateOptionsMenu(IMenu menu, Android.Views.MenuInflater inflater)
        {
            // Clearing first keeps items from being added twice when the menu is rebuilt.
            menu.Clear();
            inflater.Inflate(BrideTia.Resource.Menu.transcriptioninfo_actions, menu);

            // Items are fetched by position, so these indexes follow the item order in
            // transcriptioninfo_actions. Reordering the resource changes which item gets the edit
            // icon and which items are hidden.
            var editItem = menu.GetItem(4);
            editItem.SetIcon(Resource.Drawable.edit1);

            optionsMenu = menu;

            int? statusId = Convert.ToInt32(GlobalSession.tStatusId);

            // Status ids above 22 hide the items at positions 2 and 3. For example, 23 hides them
            // and 22 keeps them.
            if (statusId > 22)
            {
                var completeItem = menu.GetItem(2);
                var nextItem = menu.GetItem(3);
                completeItem.SetVisible(false);
                nextItem.SetVisible(false);
            }

            // imenu and optionsMenu hold the same menu. Edit handling uses imenu, and OnDismiss
            // uses optionsMenu to fire the edit item.
            imenu = menu;
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The tour consumes this call: it arrives from OnDismiss firing the edit item.
            // Clearing shown lets later taps act normally, and the edit hint is shown on the
            // action bar item.
            if (shown == true)
            {
                shown = false;
                if (val == 1)
                {
                    editView = Activity.FindViewById(Resource.Id.action_edit);

                    var editGuide = new GuideView.Builder(Activity);
                    editGuide.SetTitle("Edit/Update");
                    editGuide.SetContentText("Edit comments \n  from here");
                    editGuide.SetTargetView(editView);
                    editGuide.SetGravity(Configs.Gravity.Center);
                    editGuide.SetDismissType(Configs.DismissType.Outside);

                    editGuide.Build().Show();
                }
            }
            else
            {
                if (item.ItemId == Resource.Id.action_edit)
                {
                    // Saving re-enables navigation and completion, which were disabled while
                    // editing so tId can't change under unsaved text. The trimmed text is then
                    // sent without waiting for the result.
                    if (edit == true)
                    {
                        imenu.FindItem(Resource.Id.action_previous).SetEnabled(true);
                        imenu.FindItem(Resource.Id.action_next).SetEnabled(true);
                        imenu.FindItem(Resource.Id.action_complete).SetEnabled(true);
                        imenu.FindItem(Resource.Id.action_completenext).SetEnabled(true);
                        edit = false;
                        string comments = txtComments.Text.Trim();
                        //edit now has to save data; UpdateCommentByTId tells whether it was saved
                        UpdateCommentByTId(tId, comments);
                        txtComments.Enabled = false;
                        item.SetIcon(Resource.Drawable.edit1);
                    }
                    else
                    {
                        // Entering edit mode disables navigation and completion until the second
                        // tap saves.
                        imenu.FindItem(Resource.Id.action_previous).SetEnabled(false);
                        imenu.FindItem(Resource.Id.action_next).SetEnabled(false);
                        imenu.FindItem(Resource.Id.action_complete).SetEnabled(false);
                        imenu.FindItem(Resource.Id.action_completenext).SetEnabled(false);
                        edit = true;
                        txtComments.Enabled = true;
                        item.SetIcon(Resource.Drawable.editActive1);
                        //change the image and allow text
                    }

                    return true;
                }
                else if (item.ItemId == Resource.Id.action_previous)
                {
                    GetPreviousTranscription();
                    return true;
                }
                else if (item.ItemId == Resource.Id.action_next)
                {
                    GetnextTranscription();
                    return true;
                }
                else if (item.ItemId == Resource.Id.action_complete)
                {
                    // Not awaited; the method shows its own alert and navigates on success.
                    CompleteTranscription(tId, GlobalSession.ClientStaffID);
                    return true;
                }
                else if (item.ItemId == Resource.Id.action_completenext)
                {
                    CompleteViewNextTranscription(tId, GlobalSession.ClientStaffID);
                }
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Loads the stored comment for tId into the text box and hides the spinner. The body is
        /// read as a JSON string, so a body that isn't one, or a network failure, ends in the error
        /// alert.
        /// </summary>
        public async void GetComments()
        {
            try
            {
                HttpClient client = new HttpClient();
                HttpResponseMessage response = await client.GetAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://records-api.example") + "/EnableMobileService/api/eRecord/GetComment?tid="+tId);
                // processes responses
                string content = await response.Content.ReadAsStringAsync();

                var comment = JsonConvert.DeserializeObject<string>(content);
                txtComments.Text = comment;
                progress.Hide();
            }
            catch (Exception ex)
            {
                //hide alert
                progress.Hide();

                // alert message
                var alertDialog1 = new Android.App.AlertDialog.Builder(Activity);
                alertDialog1.SetTitle("Error");
                alertDialog1.SetMessage(ex.Message);
                alertDialog1.SetNeutralButton("Ok", delegate
                {
                    alertDialog1.Dispose();
                });
                alertDialog1.Show();
                Android.Util.Log.Error("Get Transcription", ex.Message);
            }
        }

        /// <summary>
        /// Sends the comment as a query value. EscapeDataString keeps spaces and "&amp;" from
        /// breaking the URL; for example, "a &amp; b" becomes "a%20%26%20b". Returns the service's
        /// integer, or 0 after an error alert.
        /// </summary>
        public async Task<int> UpdateCommentByTId(int? tid,string comment)
        {
            try
            {
                HttpClient client = new HttpClient();
                HttpResponseMessage response = await client.GetAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://records-api.example") + "/EnableMobileService/api/eRecord/UpdateCommentByTId?transId=" + tid + "&comment=" + Uri.EscapeDataString(comment ?? string.Empty));
                // processes responses
                string content = await response.Content.ReadAsStringAsync();

                int cs = JsonConvert.DeserializeObject<int>(content);
                // A positive result means the comment was stored.
                if (cs > 0) Toast.MakeText(Activity, "Comments Saved", ToastLength.Short).Show();
                return cs;
            }
            catch (Exception ex)
            {
                var alertDialog1 = new Android.App.AlertDialog.Builder(Activity);
                alertDialog1.SetTitle("Error");
                alertDialog1.SetMessage(ex.Message);
                alertDialog1.SetNeutralButton("Ok", delegate
                {
                    alertDialog1.Dispose();
                });
                alertDialog1.Show();
                return 0;
            }
        }

        /// <summary>
        /// Resets the session and opens MainActivity without asking, like the no-prompt branch of
        /// LogOut.
        /// </summary>
        private void LogOut1()
        {

            GlobalSession.ResetSessionValues();
            Intent intent = new Intent(Activity, typeof(MainActivity));

            StartActivity(intent);
        }

        /// <summary>
        /// A setting of "Yes" means ask before logging out; any other value logs out at once.
        /// </summary>
        private void LogOut()
        {
            if (BrideTia.Helpers.Settings.SaveSkipPtSetting == "Yes")
            {
                logoutbuilder = new Android.App.AlertDialog.Builder(Activity);

                logoutbuilder.SetTitle("Are you sure you want to logout ?");
                logoutbuilder.SetMultiChoiceItems(option, checkedItems, OnMultiChoiceClickListener);
                logoutbuilder.SetPositiveButton("Yes", delegate
                {
                    logoutalert.Dismiss();
                    GlobalSession.ResetSessionValues();

                    Intent intent = new Intent(Activity, typeof(MainActivity));
                    StartActivity(intent);
                });
                logoutbuilder.SetNeutralButton("No", delegate
                {

                    logoutalert.Dismiss();

                });
                // logoutalert is created before Show because the Yes and No handlers dismiss the
                // dialog through this field.
                logoutalert = logoutbuilder.Create();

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
        /// Writes the setting as soon as the box changes, even if the user then taps No. Checking
        /// clears it, so later logouts skip the prompt; unchecking restores "Yes".
        /// </summary>
        private void OnMultiChoiceClickListener(object sender, DialogMultiChoiceClickEventArgs e)
        {
            bool isChecked = e.IsChecked;
            if (isChecked)
            {
                BrideTia.Helpers.Settings.SaveSkipPtSetting = "";
            }
            else
            {
                BrideTia.Helpers.Settings.SaveSkipPtSetting = "Yes";
            }
        }

        /// <summary>
        /// Advances the tour. Dismissing the refresh hint retargets buildr at the logout item, and
        /// dismissing that hint fires the edit action, where the shown flag turns the call into the
        /// edit hint.
        /// </summary>
        public void OnDismiss(View view)
        {
            switch (view.Id)
            {
                case Resource.Id.bot_menu_items_transinfo_comm_ref:
                    buildr.SetTargetView(logoutView).Build();
                    buildr.SetTitle("Logout");
                    buildr.SetContentText("Go to new login \n from here");
                    buildr.SetGravity(Configs.Gravity.Center);
                    break;
                case Resource.Id.bot_menu_items_transinfo_comm_logout:
                    optionsMenu.PerformIdentifierAction(Resource.Id.action_edit, MenuPerformFlags.None);
                    return;
            }

            // Built after the setters above, so the guide shown carries the logout title and text.
            // buildr keeps this fragment as its listener, so dismissing the guide calls back here.
            mGuideView = buildr.Build();
            mGuideView.Show();
        }




        /// <summary>
        /// Navigation creates new instances with no arguments; each one reads its transcription id
        /// from GlobalSession.TID.
        /// </summary>
        public Comments()
        {
            // Required empty public constructor

        }
    }
}
