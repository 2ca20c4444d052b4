/*
 * Shows one transcription: its letter is rendered as HTML in a web view, and its editable text is
 * loaded for an in-app editor. From the menus the user can edit and save, mark it complete, step
 * to the previous or next item of a sorted search list, log out, or run a guided tour. State
 * passes through GlobalSession. OnCreateView reads the transcription id, staff id and status from
 * it, and every navigation writes the new id back and then replaces the fragment with a fresh
 * Transcription, which reads the session again. Each server call is an HTTP GET whose JSON body is
 * deserialized, and most failures end in an error dialog. A small tabbed activity with a
 * fragment-and-title pager adapter follows.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using Android.Util;

using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Android.Content;
using static Android.App.ActionBar;
using static Android.Support.V4.Widget.SwipeRefreshLayout;
using Plugin.Connectivity;
using Android.Speech.Tts;
using Android.Text;
using Java.Util;
using TEditor;
using TEditor.Abstractions;
using Android.Support.V7.Widget;
using SmartDevelop.Ir.Eram.ShowCaseViewLib;
using SmartDevelop.Ir.Eram.ShowCaseViewLib.Listeners;
using Android.Graphics;
using ShowcaseView = SmartDevelop.Ir.Eram.ShowCaseViewLib.GuideView;
using Gravity = SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs.Gravity;
using DismissType = SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs.DismissType;
using AlertDialog = Android.App.AlertDialog;
using System.IO;
using Android.Media;
using System.Linq;
using Android.Support.V4.Content;
using Android.Support.V4.App;
using Android.Support.V4.View;
using eRecordBusiness.Model;
using BrideTia.Helpers;
using Android.Support.Design.Widget;
using AppoTFolderSettTab = BrideTia.AppoTFolderSettTab;
using Android.Support.V7.App;
using Android.Content.Res;
using Android.Support.V4.Widget;

namespace BrideTia
{
    [Android.App.ActivityAttribute(Label = "Transcription")]
    public class Transcription : global::Android.App.Fragment, IGuideListener
    {
        global::Android.Webkit.WebView webview;
        /// <summary>
        /// Id of the transcription on screen. It is copied from GlobalSession.TID only when that is
        /// positive, so a fresh instance otherwise keeps 0. It must be set before the first
        /// fetches, which put it in their queries.
        /// </summary>
        int tId;
        /// <summary>
        /// Staff id taken from the session at creation. Only CompleteViewNextTranscription sends
        /// this field; the plain complete action reads GlobalSession.ClientStaffID directly.
        /// </summary>
        int csid;
        /// <summary>
        /// Status of the transcription list. OnCreateOptionsMenu hides two completion items when it
        /// is above 22, and the list search filters by the same session value.
        /// </summary>
        int? statID;
        /// <summary>
        /// Non-cancelable spinner shown in OnCreateView. Only code hides it: a successful
        /// GetLetter, or the error path of any of the three loaders.
        /// </summary>
        ProgressDialog progress;
        /// <summary>
        /// Text handed to the editor. A save replaces it with the edited HTML before that HTML is
        /// sent to the server.
        /// </summary>
        string transcription = string.Empty;
        /// <summary>
        /// Makes OnCreateOptionsMenu inflate the menu only on its first call for this fragment
        /// instance; later calls leave the menu untouched.
        /// </summary>
        bool hasChecked = true;
        public List<SearchTranscriptions> lstSource1;
        /// <summary>
        /// The search result in the chosen sort order, used by previous and next. It stays null
        /// until the list response has been processed.
        /// </summary>
        public List<SearchTranscriptions> newList;
        int sortIndex;
        GuideView mGuideView;
        /// <summary>
        /// Kept so OnDismiss can retarget the same builder for the next tour step.
        /// </summary>
        private GuideView.Builder buildr;
        private View refreshView;
        private View logoutView;
        /// <summary>
        /// Set by the Help button. While it is true, the next options item shows the edit guide
        /// instead of running its action.
        /// </summary>
        bool shown;
        /// <summary>
        /// Saved so the tour can trigger the edit item programmatically from OnDismiss.
        /// </summary>
        IMenu optionsMenu;
        private AppCompatActivity activit;

        private AlertDialog.Builder logoutbuilder;
        /// <summary>
        /// Kept in a field so the Yes and No handlers can dismiss the dialog that the builder
        /// created.
        /// </summary>
        private AlertDialog logoutalert;


        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
       
         /// <summary>
         /// The session values are read before GetTranscription and GetLetter start, because both
         /// put tId in their URLs. The three loaders are async void and are not awaited, so their
         /// requests run side by side after this method returns.
         /// </summary>
         public override global::Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
           
            var view = inflater.Inflate(Resource.Layout.Fragment_Transcription, container, false);
            activit = (AppCompatActivity)this.Activity;
            activit.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            // Without this call the fragment's OnCreateOptionsMenu and OnOptionsItemSelected are
            // not invoked.
            SetHasOptionsMenu(true);
            var bottomNav = view.FindViewById<BottomNavigationView>(Resource.Id.bottom_nav);
            BottomNavigationViewHelper.removeShiftMode(bottomNav);
            bottomNav.NavigationItemSelected += (s, e) =>
            {
                switch (e.Item.ItemId)
                {
                    // Refresh reloads both the text and the letter. It does not show the progress
                    // dialog again.
                    case Resource.Id.bar_Refresh:
                        GetTranscription();
                        GetLetter();

                        break;

                    case Resource.Id.bar_Logout:
                        LogOut();

                        break;

                        // Setting shown first lets the last tour step route the edit menu item
                        // into the edit guide.
                        case Resource.Id.bar_Help:
                        shown = true;
                            ShowShowCaseView();

                        break;

                }
            };
            // These are the bottom-bar item views, looked up by menu id; they serve as targets for
            // the tour.
            refreshView = bottomNav.FindViewById(Resource.Id.bar_Refresh);
            logoutView = bottomNav.FindViewById(Resource.Id.bar_Logout);

            webview = (WebView)view.FindViewById(Resource.Id.webView);
            progress = new ProgressDialog(this.Activity);
            progress.Indeterminate = true;
            progress.SetProgressStyle(ProgressDialogStyle.Spinner);
            progress.SetMessage("Loading... ");
            progress.SetCancelable(false);
            progress.Show();

            // A non-positive TID leaves tId at 0, so the requests ask for id 0.
            if (GlobalSession.TID > 0)
            {
                tId = (int)GlobalSession.TID;
            }
              if (GlobalSession.ClientStaffID > 0)
            {
                csid = GlobalSession.ClientStaffID;
            }
            statID = Convert.ToInt32(GlobalSession.tStatusId);

            GetTranscription();
            GetLetter();

            // The sort choice saved in the settings has to be read before
            // GetTranscriptionListByFolder, so that previous and next follow the same order. An
            // empty setting leaves sortIndex at 0, which sorts by date.
            if (!String.IsNullOrEmpty(Settings.LastSortTransListIndxSetting))
            {

                sortIndex = Convert.ToInt32(Settings.LastSortTransListIndxSetting);


            }

            GetTranscriptionListByFolder();
            // The same value is also set before leaving for AppoTFolderSettTab after a completion.
            GlobalSession.ForLanding = "TransInfo";
            return view;

        }

        /// <summary>
        /// First tour step, pointing at the Refresh button. Registering this fragment as the
        /// listener makes OnDismiss run when the step closes, and OnDismiss chains the later steps
        /// from buildr.
        /// </summary>
        public void ShowShowCaseView()
        {
            buildr = new GuideView.Builder(this.Activity)
         .SetTitle("Refresh").SetContentText("Refresh transcription data \n from here")
             .SetTargetView(refreshView).SetGravity(Gravity.Center)
             .SetDismissType(DismissType.Outside)
             .SetGuideListener(this);


            mGuideView = buildr.Build();
            mGuideView.Show();
        }
        /// <summary>
        /// Builds the same Refresh step as ShowShowCaseView and replaces both buildr and
        /// mGuideView.
        /// </summary>
        public void ShowShowCaseView1()
        {
            buildr = new GuideView.Builder(this.Activity)
          .SetTitle("Refresh").SetContentText("Refresh transcription data \n from here")
              .SetTargetView(refreshView).SetGravity(Gravity.Center)
              .SetDismissType(DismissType.Outside)
              .SetGuideListener(this);


            mGuideView = buildr.Build();
            mGuideView.Show();
        }


        /// <summary>
        /// Items are addressed by position in Eram_menu, so reordering that resource changes which
        /// items get the icon or are hidden. For example, status 23 hides positions 2 and 3, while
        /// status 22 keeps them.
        /// </summary>
        public  override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            if (hasChecked)
            {
                hasChecked = false;
                menu.Clear();

                inflater.Inflate(Resource.Menu.Eram_menu, menu);
                var editItem = menu.GetItem(4);
                editItem.SetIcon(Resource.Drawable.honeycomb_tab_active);
                optionsMenu = menu;
                base.OnCreateOptionsMenu(menu, inflater);
                if (statID > 22 )
                {
                    IMenuItem completeItem = menu.GetItem(2);
                    IMenuItem completeNextItem = menu.GetItem(3);
                    completeItem.SetVisible(false);
                    completeNextItem.SetVisible(false);
                }

            }
        }
        /// <summary>
        /// While a tour is running, any item tap shows the edit guide anchored on action_edit and
        /// then clears shown, so the next tap performs the action. The edit, previous, next and
        /// complete items return true; complete-and-view-next and unknown ids fall through to the
        /// base call.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (shown)
            {
                shown = false;
                View view = this.Activity.FindViewById(Resource.Id.action_edit);
                // This builder has no guide listener, so dismissing the edit guide does not reach
                // OnDismiss and the tour ends here.
                GuideView.Builder builder = new GuideView.Builder(this.Activity)
       .SetTitle("Edit").SetContentText("Edit Transcription \n  from here")
           .SetTargetView(view).SetGravity(Gravity.Center)
           .SetDismissType(DismissType.Outside);

                builder.Build().Show();
            }
            else
            {
                if (item.ItemId == Resource.Id.action_edit)
                {
                    // The returned Task is not awaited; the handler returns while the editor is
                    // still open.
                    ShowTEditor();
                    return true;
                }
                if (item.ItemId == Resource.Id.action_show_previous_transcription)
                { 
                    GetPreviousTranscription();

                    return true;
                }

                if (item.ItemId == Resource.Id.action_show_next_transcription)
                {


                    GetnextTranscription();


                    return true;
                }
                if (item.ItemId == Resource.Id.action_complete)
                { 
                    
                    // The returned count is ignored here, because CompleteTranscription shows its
                    // own success dialog.
                    CompleteTranscription(tId, GlobalSession.ClientStaffID);
                    
                   
                    return true;
                }
                if (item.ItemId == Resource.Id.action_complete_view_next)
                {
                    CompleteViewNextTranscription(); //added for next and view next functionality
                }
            }

            return base.OnOptionsItemSelected(item);

        }


        /// <summary>
        /// Fetches the editable text for tId. On success it only stores the text and leaves the
        /// spinner to GetLetter. On failure it hides the spinner, shows the message and logs it.
        /// </summary>
        public async void GetTranscription()
        {
            
                try
                {
                    HttpClient client = new HttpClient();
                    HttpResponseMessage response = await client.GetAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://records.example") + "/EnableMobileService/api/eRecord/GetTranscription?tid=" + tId);
                    var content = await response.Content.ReadAsStringAsync();
                    client.Dispose();

                    // The body is a JSON string literal, so deserializing it as string removes the
                    // quotes and unescapes its characters.
                    var contentobj = JsonConvert.DeserializeObject<string>(content);

                    transcription = contentobj;

            }
                catch (Exception e)
                {
                    progress.Hide();
                    AlertDialog.Builder alertDialog1 = new AlertDialog.Builder(this.Activity);
                    alertDialog1.SetTitle("Error");
                    alertDialog1.SetMessage(e.Message);
                    alertDialog1.SetNeutralButton("Ok", (s, ee) =>
                    {
                        alertDialog1.Dispose();
                    });
                    alertDialog1.Show();
                    Android.Util.Log.Error("Get Transcription", e.Message);
                }
            
        }

        /// <summary>
        /// Clears the web view's history, form data and cache, then fetches the letter HTML for tId
        /// and renders it. This is the only success path that hides the progress spinner.
        /// </summary>
        public async void GetLetter()
        {

            try
            {
                // Clearing first keeps back navigation, form entries and cached resources of a
                // previously shown letter from carrying over to this one.
                webview.ClearHistory();
                webview.ClearFormData();
                webview.ClearCache(true);

                HttpClient client = new HttpClient();
                HttpResponseMessage response = await client.GetAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://records.example") + "/emanage/api/DeliverManagementAPI/GethtmlPath?id=" + tId);
                var content = await response.Content.ReadAsStringAsync();
                client.Dispose();

                var contentobj = JsonConvert.DeserializeObject<string>(content);

                // The HTML is loaded inline. The deserialized string is the HTML itself, not a path
                // to it; with a base URL it is taken as UTF-8 text, so a # or % in the letter is not
                // read as a URL fragment or escape, as LoadData would.
                webview.LoadDataWithBaseURL(null, contentobj, "text/html", "utf-8", null);
               
                progress.Hide();

            }
            catch (Exception e)
            {
                progress.Hide();
                AlertDialog.Builder alertDialog1 = new AlertDialog.Builder(this.Activity);
                alertDialog1.SetTitle("Error");
                alertDialog1.SetMessage(e.Message);
                alertDialog1.SetNeutralButton("Ok", (s, ee) =>
                {
                    alertDialog1.Dispose();
                });
                alertDialog1.Show();
                Android.Util.Log.Error("Get Transcription", e.Message);
            }
        }

        /// <summary>
        /// Opens the editor on the current text. Nothing changes unless the user saved and the
        /// returned HTML is non-null. With a positive tId, the update is awaited before the
        /// fragment is swapped for a new Transcription, which reloads the text from the server. If
        /// the update throws, the method ends before the swap.
        /// </summary>
        async Task ShowTEditor()
        {
            TEditorResponse response = await CrossTEditor.Current.ShowTEditor(transcription); //TEditor.CrossTEditor
            if (response.IsSave && response.HTML != null)
            {
                transcription = response.HTML;
                if (tId > 0)
                {
                    await UpdateTranscriptionByTranscriptionId(tId, transcription);
                    var ft = this.FragmentManager.BeginTransaction();
                    ft.Replace(Resource.Id.content_frame, new Transcription());
                    ft.Commit();
                }
            }
        }

        /// <summary>
        /// Logs out without asking: it clears the session and starts MainActivity.
        /// </summary>
        private  void LogOut1()
        {
            GlobalSession.ResetSessionValues();
            var mainAct = new Intent(this.Activity, typeof(MainActivity));
            StartActivity(mainAct);
        }


        /// <summary>
        /// The confirmation dialog appears only while SaveSkipPtSetting is exactly "Yes". Any other
        /// value, including empty, logs out at once.
        /// </summary>
        private void LogOut()
        {
            if (Settings.SaveSkipPtSetting == "Yes")
            {
                logoutbuilder = new AlertDialog.Builder(this.Activity);
                logoutbuilder.SetTitle("Are you sure you want to logout ?");
                
                // The checkbox state comes from checkedItems, which starts false. Ticking it
                // changes the setting immediately, even if the user then answers No.
                logoutbuilder.SetMultiChoiceItems(option, checkedItems, OnMultiChoiceClickListener);
                logoutbuilder.SetPositiveButton("Yes", (s, e) =>
                {
                    logoutalert.Dismiss();
                    GlobalSession.ResetSessionValues();   //getting reset here. 
                    var mainAct = new Intent(this.Activity, typeof(MainActivity));

                    StartActivity(mainAct);
                });


                logoutbuilder.SetNeutralButton("No", (s, e) => { logoutalert.Dismiss(); });
                logoutalert = logoutbuilder.Create();
                logoutalert.Show();
            }
            else {
               
                GlobalSession.ResetSessionValues();   //getting reset here. 
                var mainAct = new Intent(this.Activity, typeof(MainActivity));

                StartActivity(mainAct);
            }
        }

        private string[] option = { "Do not ask me this again" };
        /// <summary>
        /// One flag per entry in option; the array lengths must match for SetMultiChoiceItems.
        /// </summary>
        bool[] checkedItems = new bool[1];


        /// <summary>
        /// Ticking the box stores an empty setting, so the next LogOut skips the dialog. Unticking
        /// it stores "Yes" again and restores the prompt.
        /// </summary>
        private void OnMultiChoiceClickListener(object sender, DialogMultiChoiceClickEventArgs e)
        {

            var isChecked = e.IsChecked;
            if (isChecked)
            {
                Settings.SaveSkipPtSetting = "";
            }
            else
            {
                Settings.SaveSkipPtSetting = "Yes";
            }
        }

        /// <summary>
        /// Sends the whole text as an escaped query parameter of a GET and returns the integer the
        /// server sends back. Null text is sent as empty. For example, "a b&amp;c" is sent as
        /// "a%20b%26c". Exceptions are rethrown to the caller.
        /// </summary>
        public async  Task<int> UpdateTranscriptionByTranscriptionId(int transcriptionId, string transcription) // added for cleanup functionality
        
        {
            try
            {

                HttpClient client = new HttpClient();
                HttpResponseMessage response = await client.GetAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://records.example") + "/EnableMobileService/api/eRecord/UpdateTransctiptionByTranscriptionId?transId=" + transcriptionId + "&Transcription=" + Uri.EscapeDataString(transcription ?? string.Empty));
                var content = await response.Content.ReadAsStringAsync();
                client.Dispose();

                var contentobj = JsonConvert.DeserializeObject<int>(content);

                return contentobj;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Sends the text to a different endpoint and wraps the escaped value in single quotes,
        /// which are not escaped themselves. It returns the server's string, or an empty string
        /// when anything throws.
        /// </summary>
        public async Task<string> TranscriptionUpdate(int transcriptionId, string transcription)
        {
            string result="";
            try
            {

                HttpClient client = new HttpClient();
                HttpResponseMessage response = await client.GetAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://records.example") + "/EnableMobileService/api/eRecord/UpdateTranscription?transId=" + transcriptionId+ "&Transcription='" + Uri.EscapeDataString(transcription ?? string.Empty) + "'");
                var content = await response.Content.ReadAsStringAsync();
                client.Dispose();

                var contentobj = JsonConvert.DeserializeObject<string>(content);
                result = contentobj;
            }
            catch (Exception)
            {
                result = "";
            }

            return result;
        }

        /// <summary>
        /// Receives the target view of the guide that was just dismissed. After Refresh, buildr is
        /// retargeted at Logout and shown below. After Logout, the edit item is performed while
        /// shown is still true, so OnOptionsItemSelected shows the edit guide, and this method
        /// returns without building another step. Any other id rebuilds and shows buildr unchanged.
        /// </summary>
        public void OnDismiss(View view)
        {
            switch (view.Id)
            {
                //In here (Switch - case) You can build your own sequence for the viewing order of showcase buttons:

                case Resource.Id.bar_Refresh:
                    // The guide built here is discarded; only the settings changed on buildr
                    // matter, and the code below rebuilds from them.
                    buildr.SetTargetView(logoutView).Build();
                    buildr.SetTitle("Logout");
                    buildr.SetContentText("Go to new login \n from here");
                    buildr.SetGravity(Gravity.Center);

                    break;
                case Resource.Id.bar_Logout:
                    optionsMenu.PerformIdentifierAction(Resource.Id.action_edit, MenuPerformFlags.None);
                    return;
            }
            //Now after the button click we have Built the GuideView and Show to the user
            mGuideView = buildr.Build();
               mGuideView.Show();
        }


        /// <summary>
        /// A result above 0 shows a success dialog whose Ok opens AppoTFolderSettTab. A result of 0
        /// or less returns with no message. Errors are not caught here, so they end up in the
        /// returned Task.
        /// </summary>
        public async Task<int> CompleteTranscription(int tid, int csid)
        {

            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.GetAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://records.example") + "/EnableMobileService/api/eRecord/CompleteTranscription?tid=" + tid + "&csid=" + csid);
            var content = await response.Content.ReadAsStringAsync();
            client.Dispose();
            var contentobj = JsonConvert.DeserializeObject<int>(content);
            if(contentobj > 0)
            {
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(this.Activity);
                alertDialog.SetTitle("Success");
                alertDialog.SetMessage("Transcription Completed");
               
                alertDialog.SetNeutralButton("Ok", (s, e) =>
                {
                    alertDialog.Dispose();
                    GlobalSession.ForLanding = "TransInfo";
                    var transactivity = new Intent(this.Activity, typeof(AppoTFolderSettTab));
                    StartActivity(transactivity);
                });
                alertDialog.Show();
            }
            return contentobj;

       
        }


        /// <summary>
        /// Replaces the content frame with the folder list fragment.
        /// </summary>
        public void Back()
        {
            var ft = this.FragmentManager.BeginTransaction();
            ft.Replace(Resource.Id.content_frame, new BrideTia.Fragments.TranscriptionFolderList());
            ft.Commit();
        }


        /// <summary>
        /// Searches with only the staff id and status filled in. The null nullable values
        /// concatenate as empty text, so the query carries empty parameters such as
        /// "&amp;ptId=&amp;DocTypeId=". The result is then ordered for previous and next
        /// navigation.
        /// </summary>
        protected async void GetTranscriptionListByFolder()
        {
            try
            {
                string ptname = string.Empty;

                int? ptid = null;
                int? doctypeid = null;
                int? locateid = null;
                int? tid = null;
                DateTime? appo1 = null;
                DateTime? appo2 = null;
                DateTime? rep1 = null;
                DateTime? rep2 = null;
                int? statusid = Convert.ToInt32(GlobalSession.tStatusId);
                // The list is reset before the request, so if the call fails, lstSource1 is an
                // empty list.
                lstSource1 = new List<SearchTranscriptions>();
                HttpClient client = new HttpClient();
                HttpResponseMessage response = await client.GetAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://records.example") + "/EnableMobileService/api/eRecord/SearchTranscription?csId=" + GlobalSession.ClientStaffID + "&ptName=" + ptname + "&ptId=" + ptid + "&DocTypeId=" + doctypeid + "&LocId=" + locateid + "&TID=" + tid + "&Appo1=" + appo1 + "&Appo2=" + appo2 + "&CreatedON=" + rep1 + "&CreatedON1=" + rep2 + "&statusID=" + statusid);
                var content = await response.Content.ReadAsStringAsync();
                client.Dispose();

                lstSource1 = JsonConvert.DeserializeObject<List<SearchTranscriptions>>(content);

                // The first ordering by AudioId is always replaced by the sortIndex branch below:
                // 0 sorts by date, 1 by patient, 2 by TID, and any other value by AudioId.
                newList = lstSource1.OrderBy(x => x.AudioId).ToList();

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
                progress.Hide();
                Android.Util.Log.Error("Get Transcription", ex.Message);
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(this.Activity);
                alertDialog.SetTitle("Invalid");
                alertDialog.SetMessage(ex.Message);
                alertDialog.SetNeutralButton("Ok", (s, e) =>
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
            }

        }

        /// <summary>
        /// Finds tId in newList and moves one step forward. For example, with 5 items and the
        /// current one at index 2, it opens index 3; at index 4, 5 &gt; 5 is false and "No further"
        /// is shown. If tId is absent, FindIndex gives -1, so a non-empty list opens index 0.
        /// </summary>
        private void GetnextTranscription()
        {
            int tidcount = newList.Count();
            int positn =newList.FindIndex(nd=>nd.TID==tId);

            if (tidcount > (positn + 1))
            {

            
                tId = (int)newList.ElementAtOrDefault((positn + 1)).TID;

                GlobalSession.TID = tId;
                // The audio id travels with the transcription id, so the new fragment instance
                // gets both from the session.
                GlobalSession.AdoID = newList.ElementAtOrDefault((positn + 1)).AudioId;
                var ft = this.FragmentManager.BeginTransaction();
                ft.Replace(Resource.Id.content_frame, new Transcription());
                ft.Commit();
            }
            else
            {
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(this.Activity);
                alertDialog.SetTitle("Not Found");
                alertDialog.SetMessage("No further transcriptions");
                alertDialog.SetNeutralButton("Ok", (s, e) =>
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
            }
        }



        /// <summary>
        /// Same forward step as GetnextTranscription, used after a completion. At the end of the
        /// list, the dialog's Ok also leaves for AppoTFolderSettTab instead of staying on the
        /// finished item.
        /// </summary>
        private void GetnextTranscriptionForCompleteNext()
        {
            int tidcount = newList.Count();
            int positn = newList.FindIndex(nd => nd.TID == tId);

            if (tidcount > (positn + 1))
            {


                tId = (int)newList.ElementAtOrDefault((positn + 1)).TID;

                GlobalSession.TID = tId;
                GlobalSession.AdoID = newList.ElementAtOrDefault((positn + 1)).AudioId;
                var ft = this.FragmentManager.BeginTransaction();
                ft.Replace(Resource.Id.content_frame, new Transcription());
                ft.Commit();
            }
            else
            {
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(this.Activity);
                alertDialog.SetTitle("Not Found");
                alertDialog.SetMessage("No further transcriptions");
                alertDialog.SetNeutralButton("Ok", (s, e) =>
                {
                    alertDialog.Dispose();
                    GlobalSession.ForLanding = "TransInfo";
                    var transactivity = new Intent(this.Activity, typeof(AppoTFolderSettTab));
                    StartActivity(transactivity);
                });
                alertDialog.Show();
            }
        }


        /// <summary>
        /// Moves one step back in newList. At index 0, or when tId is absent (-1 - 1 = -2), the
        /// check fails and "No previous transcriptions" is shown.
        /// </summary>
        private void GetPreviousTranscription()
        {
            int tidcount = newList.Count();
            int positn = newList.FindIndex(nd => nd.TID == tId);

            if ((positn - 1) >= 0)
            {


                tId = (int)newList.ElementAtOrDefault((positn - 1)).TID;
                GlobalSession.TID = tId;
                GlobalSession.AdoID = newList.ElementAtOrDefault((positn - 1)).AudioId;
                
                var ft = this.FragmentManager.BeginTransaction();
                ft.Replace(Resource.Id.content_frame, new Transcription());
                ft.Commit();
            }
            else
            {
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(this.Activity);
                alertDialog.SetTitle("Not Found");
                alertDialog.SetMessage("No previous transcriptions");
                alertDialog.SetNeutralButton("Ok", (s, e) =>
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
            }
        }
        /// <summary>
        /// Completes tId with the csid field, then moves on. The list loaded before the completion
        /// is still used, so the finished item is found and the next one opens. A result of 0 or
        /// less does nothing visible.
        /// </summary>
        public async Task<int> CompleteViewNextTranscription() // added for complete view next functionality
        {
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.GetAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://records.example") + "/EnableMobileService/api/eRecord/CompleteTranscription?tid=" + tId + "&csid=" + csid);
            var content = await response.Content.ReadAsStringAsync();
            client.Dispose();
            var contentobj = JsonConvert.DeserializeObject<int>(content);
            if (contentobj > 0)
            {
                GlobalSession.ForLanding = "TransInfo";
                GetnextTranscriptionForCompleteNext();
            }
            return contentobj;


        }

      

    }



    /// <summary>
    /// Activity with a tab layout linked to a view pager; after linking, the tab at index 1 is
    /// selected.
    /// </summary>
    [Android.App.ActivityAttribute(Icon = "@drawable/logo", Theme = "@style/Theme.DesignDemo")]
    public class TranscriptionFolderTabb : AppCompatActivity
    {


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);



            SetContentView(Resource.Layout.TranscFolderTabbed);
            TabLayout tabLayout = FindViewById<TabLayout>(Resource.Id.tabs);
            ViewPager viewPager = FindViewById<ViewPager>(Resource.Id.viewpager);
            SetUpViewPager(viewPager);
            tabLayout.SetupWithViewPager(viewPager);
            TabLayout.Tab tab = tabLayout.GetTabAt(1);
            tab.Select();
        }

        private void SetUpViewPager(ViewPager viewPager)
        {
        }

        /// <summary>
        /// Pager adapter over two parallel lists. AddFragment appends to both, so index i gives a
        /// fragment and its title, and Count follows the fragment list.
        /// </summary>
        public class TabAdapter : FragmentPagerAdapter
        {
            public List<Android.Support.V4.App.Fragment> Fragments { get; set; }
            public List<string> FragmentNames { get; set; }

            public TabAdapter(Android.Support.V4.App.FragmentManager sfm) : base(sfm)
            {
                Fragments = new List<Android.Support.V4.App.Fragment>();
                FragmentNames= new List<string>();
            }

            public void AddFragment(Android.Support.V4.App.Fragment fragment, string name)
            {
                Fragments.Add(fragment);
                FragmentNames.Add(name);
            }

            public override int Count
            {
                get
                {
                    return Fragments.Count;
                }
            }

            public override Android.Support.V4.App.Fragment GetItem(int position)
            {
                return Fragments[position];
            }

            public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
            {
               
                // The tab title is wrapped in a Java string because the pager expects an
                // ICharSequence.
                return new Java.Lang.String(FragmentNames[position]);
            }
        }
    }
}
