/*
 * Shows one transcription's audio details, patient, associates and co-authors, and lets the user
 * edit them and send the changes to a web service. OnCreateView reads the audio and transcription
 * ids from GlobalSession and starts GetAudioInfo, GetAllCoAuthList and
 * GetTranscriptionListByFolder without awaiting them. The editable lists live in GlobalSession, so
 * the add and edit activities started here change them and this fragment rebuilds its views from
 * them. GlobalSession.callFromTabbPage decides whether GetAudioInfo overwrites those lists with
 * server data or keeps the edits already held there. The menu toggles edit mode, saves through
 * PreparedForUpdate, completes the transcription, and moves through the sorted folder list by
 * replacing the fragment with a new instance.
 */
using System;
using System.Threading.Tasks;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Newtonsoft.Json;
using BrideTia.Helpers;
using Android.Support.Design.Widget;
using eRecordBusiness.Model;
using System.Net.Http;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Java.Util;
using System.Linq;
using SmartDevelop.Ir.Eram.ShowCaseViewLib;
using SmartDevelop.Ir.Eram.ShowCaseViewLib.Listeners;
using BrideTia.Fragments;
using AlertDialog = Android.App.AlertDialog;



namespace BrideTia.Fragments
{
    /// <summary>
    /// Implements IGuideListener so the showcase tour can chain its steps: each GuideView built
    /// from buildr reports its dismissal to OnDismiss, which points the same builder at the next
    /// target.
    /// </summary>
    [Activity(Label = "TransInfo")]
    public class TransInfo : Android.App.Fragment, IGuideListener
    {

        #region Properties

        #region Private Properties
        /// <summary>
        /// Holds the last AudioInfo returned by the server. PreparedForUpdate compares the shown
        /// appointment date and time with it, and it stays null when GetAudioInfo never runs, for
        /// example when audioid is 0.
        /// </summary>
        private AudioInfo audioinfo;
        private Android.App.ProgressDialog progress;
        private TextView txtFolder, txtAudioId, txtptId, txtPtName, txtAppodate, txtDictDate, txtClinician, txtDob, txtDocType, txtLocation, txtGender, txtTranscId, textAppoTime;
        private EditText txtEncl;
        /// <summary>
        /// buildr is kept as a field because OnDismiss changes its target and text and builds the
        /// next step of the tour from it, so mGuideView always holds the step currently on screen.
        /// </summary>
        private GuideView mGuideView;
        private GuideView.Builder buildr;
        /// <summary>
        /// Both are the item views found inside the bottom navigation in OnCreateView, used as the
        /// targets of the first two tour steps.
        /// </summary>
        private View refreshView;
        private View logoutView;
        private AppCompatActivity activit;
        /// <summary>
        /// Captured once when the fragment instance is created, so the time picker opens at that
        /// moment's time rather than at the last picked time or the stored appointment time.
        /// </summary>
        private TimePickerDialog mTimePicker;      //Time Picker
        private DatePickerDialog dtDialog;
        private LinearLayout llPatientButton, llCosignButton, llReffererButton;

        /// <summary>
        /// lvAssociates and lvCoAuth are bound from GlobalSession.reffrs and GlobalSession.coauths,
        /// so a tapped position indexes those session lists directly. lvCoAuthSearch is created in
        /// code and reused as the body of every co-author picker dialog.
        /// </summary>
        private ListView lvAssociates;
        private ListView lvCoAuth;
        private ListView lvCoAuthSearch;

        private ImageView addRef;
        private ImageView deleteRef;
        private ImageView primaryRef;

        private ImageView addPt;

        private ImageView addCoAuth;
        private ImageView deleteCoAuth;

        private ImageView imgCalender;
        private ImageView editRef;
        private ImageView editPt;
        private ImageView imgTimer;
        private ImageView imgFolder;
        private ImageView imgDeletePt;

        /// <summary>
        /// Both start at 0 and are replaced from GlobalSession only by positive ids. Because they
        /// are never null, PreparedForUpdate can read .Value. Tid is also the key used to find the
        /// current row in newList.
        /// </summary>
        private int? audioid = 0, Tid = 0;
        /// <summary>
        /// ReffererID of the associates row tapped last, where 0 means none. Edit, delete and
        /// make-primary all refuse to act on 0, and each resets it after acting, so every action
        /// needs a fresh tap.
        /// </summary>
        private int selectedRefid = 0;
        /// <summary>
        /// ClientStaffID of the co-author row tapped last, where 0 means none. DeleteCoAuth_Click
        /// resets it after a removal.
        /// </summary>
        private int selectedCoAid = 0;
        /// <summary>
        /// Read from the saved sort setting in OnCreateView and used by
        /// GetTranscriptionListByFolder to order newList. The previous and next items walk newList
        /// in that order.
        /// </summary>
        private int sortIndex;
        private Calendar mcurrentTime = Calendar.Instance;
        /// <summary>
        /// Candidates shown in the co-author picker. lvCoAuthSearch_ItemClick reads it by list
        /// position, so it must stay the same list the picker's adapter was built from.
        /// </summary>
        public List<Cosigne> coauthsSearch = null;
        private string dt;
        /// <summary>
        /// True while the edit controls are unlocked. The edit menu item flips it, and GetAudioInfo
        /// sets it when the view is rebuilt after returning from an add or edit screen.
        /// </summary>
        private bool edit = false;
        /// <summary>
        /// Set only when the full menu is inflated, that is for status ids above 16. It stays null
        /// for lower ids.
        /// </summary>
        private IMenuItem itm;
        /// <summary>
        /// True while the showcase tour is running. While it is true, OnOptionsItemSelected shows
        /// the Edit guide instead of acting on the tapped item.
        /// </summary>
        private bool shown;
        private IMenu optionsMenu;

        public List<ReffererList> ReffererList { get; set; }
        public List<ReffererList> ReffererListSearch { get; set; }
        public List<Patient> PatientListSearch { get; set; }
        /// <summary>
        /// Filled by GetAllCoAuthList, and stays null until that request finishes or if it fails.
        /// AddCoAuth_Click builds the picker from it, so an early tap offers an empty list.
        /// </summary>
        public List<dictatorDetails> CoAuthList { get; set; }
        public List<dictatorDetails> CoAuthListNew { get; set; }

        /// <summary>
        /// lstSource1 holds the folder's transcriptions in server order. newList holds the same
        /// rows sorted by sortIndex, and it starts empty so navigation finds nothing until the list
        /// arrives.
        /// </summary>
        public List<eRecordBusiness.Model.SearchTranscriptions> lstSource1;
        public List<eRecordBusiness.Model.SearchTranscriptions> newList = new List<eRecordBusiness.Model.SearchTranscriptions>();

        /// <summary>
        /// The picker's Cancel button and lvCoAuthSearch_ItemClick both dismiss the dialog through
        /// alert, so alert must be assigned before the dialog is shown.
        /// </summary>
        private AlertDialog.Builder builder;
        private AlertDialog alert;
        private AlertDialog.Builder logoutbuilder;
        private AlertDialog logoutalert;
        /// <summary>
        /// One flag for the single "Do not ask me this again" entry in option. It gives the
        /// checkbox's starting state in the logout dialog.
        /// </summary>
        bool[] checkedItems = new bool[1];
        string[] option = new string[] { "Do not ask me this again" };
        #endregion
        #endregion

        #region Methods

        #region Public Methods
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);          
        }
      
        /// <summary>
        /// Builds the page. Every action icon starts hidden and only EnableButton shows them, so
        /// the page opens read-only. The three web requests then start in the background, and their
        /// results arrive in no fixed order.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {             
            View view = inflater.Inflate(Resource.Layout.TransInfoPage, container, false);
            // The cast throws InvalidCastException unless the host activity is an
            // AppCompatActivity, and the next line needs it to have a support action bar.
            activit = (AppCompatActivity)Activity;
            activit.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            // Without this call the fragment's OnCreateOptionsMenu and OnOptionsItemSelected are
            // never invoked, so the edit, complete and navigation items would not appear.
            SetHasOptionsMenu(true);
            GlobalSession.ForLanding = "TransInfo";

            llPatientButton = view.FindViewById<LinearLayout>(Resource.Id.llPatientButton);
            llCosignButton = view.FindViewById<LinearLayout>(Resource.Id.llCosignButton);
            llReffererButton = view.FindViewById<LinearLayout>(Resource.Id.llReffererButton);


            lvAssociates = view.FindViewById<ListView>(Resource.Id.lvAssociates);
            lvAssociates.ItemClick += lvAssociates_ItemClick;

            lvCoAuth = view.FindViewById<ListView>(Resource.Id.lvCoAuth);
            lvCoAuth.ItemClick += lvCoAuth_ItemClick;

            // The picker list is kept for the life of the fragment and reused by each co-author
            // dialog, so it is created here once and has its click handler attached only once.
            lvCoAuthSearch = new ListView(Activity);
            lvCoAuthSearch.ItemClick += lvCoAuthSearch_ItemClick;


            addRef = view.FindViewById<ImageView>(Resource.Id.addRef);
            addRef.Click += addRef_Click;
            addRef.Visibility = ViewStates.Gone;

            editRef = view.FindViewById<ImageView>(Resource.Id.editRef);
            editRef.Click += editRef_Click;
            editRef.Visibility = ViewStates.Gone;

            editPt = view.FindViewById<ImageView>(Resource.Id.editPt);
            editPt.Click += editPt_Click;
            editPt.Visibility = ViewStates.Gone;

            imgDeletePt = view.FindViewById<ImageView>(Resource.Id.imgDeletePt);
            imgDeletePt.Click += imgDeletePt_Click;
            imgDeletePt.Visibility = ViewStates.Gone;

            deleteRef = view.FindViewById<ImageView>(Resource.Id.deleteRef);
            deleteRef.Click += deleteRef_Click;
            deleteRef.Visibility = ViewStates.Gone;

            primaryRef = view.FindViewById<ImageView>(Resource.Id.primaryRef);
            primaryRef.Click += PrimaryRef_Click;
            primaryRef.Visibility = ViewStates.Gone;

            addPt =  view.FindViewById<ImageView>(Resource.Id.addPt);
            addPt.Click += AddPt_Click;
            addPt.Visibility = ViewStates.Gone;

            addCoAuth = view.FindViewById<ImageView>(Resource.Id.addCoAuth);
            addCoAuth.Click += AddCoAuth_Click;
            addCoAuth.Visibility = ViewStates.Gone;

            deleteCoAuth = view.FindViewById<ImageView>(Resource.Id.deleteCoAuth);
            deleteCoAuth.Click += DeleteCoAuth_Click;
            deleteCoAuth.Visibility = ViewStates.Gone;

            imgCalender = view.FindViewById<ImageView>(Resource.Id.imgCalender);
            imgCalender.Click += imgCalender_Click;
            imgCalender.Visibility = ViewStates.Gone;

            imgTimer = view.FindViewById<ImageView>(Resource.Id.imgTimer);
            imgTimer.Click += imgTimer_Click;
            imgTimer.Visibility = ViewStates.Gone;

            imgFolder = view.FindViewById<ImageView>(Resource.Id.imgFolder);

            // Each status id from 17 to 23 picks its own folder drawable, and any other id,
            // including 16 or below, falls back to A5. The same id also chooses the menu in
            // OnCreateOptionsMenu.
            int statusId = Convert.ToInt32(GlobalSession.tStatusId);
            if (statusId == 17)
            {
                imgFolder.SetBackgroundResource(Resource.Drawable.Transletter);
            }
            else if (statusId == 18)
            {
                imgFolder.SetBackgroundResource(Resource.Drawable.Emergency);
            }
            else if (statusId == 19)
            {
                imgFolder.SetBackgroundResource(Resource.Drawable.Emails);
            }
            else if (statusId == 20)
            {
                imgFolder.SetBackgroundResource(Resource.Drawable.Fax);
            }
            else if (statusId == 21)
            {
                imgFolder.SetBackgroundResource(Resource.Drawable.Assessment);
            }
            else if (statusId == 22)
            {
                imgFolder.SetBackgroundResource(Resource.Drawable.Agedcare);
            }
            else if (statusId == 23)
            {
                imgFolder.SetBackgroundResource(Resource.Drawable.Ambulance);
            }
            else
            {
                imgFolder.SetBackgroundResource(Resource.Drawable.A5);
            }

            progress = new Android.App.ProgressDialog(Activity);
            progress.Indeterminate = true;
            progress.SetProgressStyle(Android.App.ProgressDialogStyle.Spinner);
            progress.SetMessage("Loading... ");
            progress.SetCancelable(false);
            // The dialog cannot be cancelled, so it stays until GetAudioInfo or an error handler
            // hides it. If audioid is 0, GetAudioInfo doesn't run and it is hidden at once.
            progress.Show();

            txtFolder = view.FindViewById<TextView>(Resource.Id.txtFolder);
            txtAudioId = view.FindViewById<TextView>(Resource.Id.txtAudioId);
            txtptId = view.FindViewById<TextView>(Resource.Id.txtptId);
            txtPtName = view.FindViewById<TextView>(Resource.Id.txtPtName);
            txtAppodate = view.FindViewById<TextView>(Resource.Id.txtAppodate);
            txtDictDate = view.FindViewById<TextView>(Resource.Id.txtDictDate);
            txtClinician = view.FindViewById<TextView>(Resource.Id.txtClinician);
            txtDob = view.FindViewById<TextView>(Resource.Id.txtDob);
            txtDocType = view.FindViewById<TextView>(Resource.Id.txtDocType);
            txtLocation = view.FindViewById<TextView>(Resource.Id.txtLocation);
            txtGender = view.FindViewById<TextView>(Resource.Id.txtGender);
            textAppoTime = view.FindViewById<TextView>(Resource.Id.textAppoTime);
            txtTranscId = view.FindViewById<TextView>(Resource.Id.txtTranscId);
            txtEncl = view.FindViewById<EditText>(Resource.Id.txtEncl);
            // The enclosure field stays read-only until edit mode starts. EnableButton and
            // DisableButton switch it together with the icons.
            txtEncl.Enabled = false;        
            var bottomNavigationView = view.FindViewById<BottomNavigationView>(Resource.Id.bottomNavigationView);

            BottomNavigationViewHelper.removeShiftMode(bottomNavigationView);
            // Bottom bar: fwd reloads the record from the server, info starts the showcase tour,
            // and back logs out.
            bottomNavigationView.NavigationItemSelected += (s, e) =>
            {
                switch (e.Item.ItemId)
                {
                    case Resource.Id.fwd:     
                        // A reload needs a loaded audio id. Setting callFromTabbPage makes
                        // GetAudioInfo replace the session lists with server data, which discards
                        // unsaved local edits. selectedRefid is cleared because the associates
                        // list is rebuilt.
                        if (audioid > 0)
                        {
                            GlobalSession.callFromTabbPage = true;
                            selectedRefid = 0;
                            GetAudioInfo();
                        }
                        break;

                    case Resource.Id.info:       
                        // shown is set before the first guide appears so that a menu tap during
                        // the tour shows a guide and changes nothing.
                        shown = true;
                        ShowShowCaseView();
                        break;

                    case Resource.Id.back:
                        LogOut();
                        break;
                }
            };


            refreshView = bottomNavigationView.FindViewById(Resource.Id.fwd);
            logoutView = bottomNavigationView.FindViewById(Resource.Id.back);

            // Only positive session ids are copied. With GlobalSession.AdoID at 0, audioid stays 0
            // and no audio info is requested, so the page shows empty fields.
            if (GlobalSession.AdoID > 0)
            {
                audioid = GlobalSession.AdoID;
            }
            if (GlobalSession.TID > 0)
            {
                Tid = GlobalSession.TID;
            }
            if (audioid > 0)
            {
                GetAudioInfo();
            }
            else
            {
                progress.Hide();
            }
            // Starts the co-author lookup alongside GetAudioInfo. Neither awaits the other, so
            // CoAuthList may still be null when the user first opens the picker.
            GetAllCoAuthList(GlobalSession.ClientStaffID);
            #region Landing Page Handles
            
            GlobalSession.ForLanding = "TransInfo";
            // Clears the selection ids that editRef_Click and editPt_Click hand to the edit
            // activities, so a freshly built page starts with no associate or patient selected.
            GlobalSession.TransInfoSelectedRefId = 0;
            selectedRefid = 0;
          
            GlobalSession.TransInfoSelectedPtId = 0;

            #endregion

            // An empty setting leaves sortIndex at 0, which orders by appointment date. A
            // non-numeric setting makes Convert.ToInt32 throw FormatException.
            if (!string.IsNullOrEmpty(Helpers.Settings.LastSortTransListIndxSetting))
            {
                sortIndex = Convert.ToInt32(Helpers.Settings.LastSortTransListIndxSetting);
            }


            // Fills newList, which the previous and next menu items walk. Until this call has
            // finished (or if it fails), newList is empty and they find no other transcription.
            GetTranscriptionListByFolder();

            return view;
        }

        /// <summary>
        /// Removes the shown patient from the session list only; the server sees the removal when
        /// PreparedForUpdate next posts ptDtls. If the list holds patients but none has the shown
        /// id, nothing changes and no message appears.
        /// </summary>
        private void imgDeletePt_Click(object sender, EventArgs e)
        {
            if (GlobalSession.ptDtls != null && GlobalSession.ptDtls.Count() > 0)
            {

                PatientVM patient = GlobalSession.ptDtls.Where(p => p.PatientID == Convert.ToInt32(txtptId.Text)).FirstOrDefault();

                if (patient != null && patient.PatientID > 0)
                {
                    // RemoveAll drops every entry with that id. The buttons are then swapped so
                    // that adding a patient is the next available action, and the patient fields
                    // are blanked.
                    GlobalSession.ptDtls.RemoveAll(p => p.PatientID == Convert.ToInt32(txtptId.Text));
                    addPt.Visibility = ViewStates.Visible;
                    editPt.Visibility = ViewStates.Gone;
                    imgDeletePt.Visibility = ViewStates.Gone;

                    txtptId.Text = "";
                    txtPtName.Text = "";
                    txtGender.Text = "";
                    txtDob.Text = "";
                }

            }
            else
            {
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(Context);
                alertDialog.SetTitle("Invalid");
                alertDialog.SetMessage("No patient to delete");
                alertDialog.SetNeutralButton("Ok", delegate
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
            }

        }

        /// <summary>
        /// The dialog opens at the hour and minute stored in mcurrentTime with the 24-hour view.
        /// The chosen value is handled by OnTimeSet.
        /// </summary>
        private void imgTimer_Click(object sender, EventArgs e)
        {
            int hour = mcurrentTime.Get(CalendarField.Hour);
            int minute = mcurrentTime.Get(CalendarField.Minute);
            mTimePicker = new TimePickerDialog(Activity, OnTimeSet, hour, minute, true);
            mTimePicker.SetTitle("Select Time");
            mTimePicker.Show();
        }

        /// <summary>
        /// Hour and minute are joined without padding, so 9 hours 5 minutes becomes "9:5". The
        /// value goes both to the label and to the session, and PreparedForUpdate sends it when the
        /// date or time differs from the server's.
        /// </summary>
        void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            GlobalSession.TransInfoAppoTime = null;
            GlobalSession.TransInfoAppoTime = e.HourOfDay.ToString() + ":" + e.Minute.ToString();
            textAppoTime.Text = e.HourOfDay.ToString() + ":" + e.Minute.ToString();
        }

        /// <summary>
        /// Before leaving for EditPatient, the enclosure text is saved to the session. GetAudioInfo
        /// restores it on return, because it takes the path that keeps session data when
        /// callFromTabbPage is not set.
        /// </summary>
        private void editPt_Click(object sender, EventArgs e)
        {
            int ptid = 0;
            if (!string.IsNullOrEmpty(txtptId.Text) && txtptId.Text != "")
            {
                ptid = Convert.ToInt32(txtptId.Text);
            }
            if (ptid > 0)
            {
                GlobalSession.TransInfoEncl = txtEncl.Text;
                GlobalSession.TransInfoSelectedPtId = ptid;
                Intent intent;

                intent = new Intent(Activity, typeof(EditPatient));
                StartActivity(intent);
            }
            else
            {

                AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                alertDialog.SetTitle("Required");
                alertDialog.SetMessage("No patient selected for edit");
                alertDialog.SetNeutralButton("Ok", delegate
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
            }
        }

        /// <summary>
        /// Same hand-off as editPt_Click: the enclosure text and the selected associate id are put
        /// in the session for EditRefferer. With no row tapped, only a message is shown.
        /// </summary>
        private void editRef_Click(object sender, EventArgs e)
        {             
            if (selectedRefid > 0)
            {
                GlobalSession.TransInfoEncl = txtEncl.Text;
                GlobalSession.TransInfoSelectedRefId = selectedRefid;
                Intent intent;

                intent = new Intent(Activity, typeof(EditRefferer));
                StartActivity(intent);
            }
            else
            {                 
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                alertDialog.SetTitle("Required");
                alertDialog.SetMessage("No associates selected");
                alertDialog.SetNeutralButton("Ok", delegate
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
            }
        }

        /// <summary>
        /// Unlocks editing. The patient icons follow the session list: with a patient attached,
        /// delete shows and add hides; with none, add shows and edit and delete hide, because there
        /// is nothing to change.
        /// </summary>
        public void EnableButton()
        {
            addRef.Visibility = ViewStates.Visible;
            deleteRef.Visibility = ViewStates.Visible;
            primaryRef.Visibility = ViewStates.Visible;

            addCoAuth.Visibility = ViewStates.Visible;
            deleteCoAuth.Visibility = ViewStates.Visible;
            imgCalender.Visibility = ViewStates.Visible;
            imgTimer.Visibility = ViewStates.Visible;
            txtEncl.Enabled = true;
            editRef.Visibility = ViewStates.Visible;
            lvAssociates.Enabled = true;

            editPt.Visibility = ViewStates.Visible;
            if (GlobalSession.ptDtls != null && GlobalSession.ptDtls.Count() > 0)
            {
                addPt.Visibility = ViewStates.Gone;
                imgDeletePt.Visibility = ViewStates.Visible;
            }
            else
            {
                addPt.Visibility = ViewStates.Visible;
                editPt.Visibility = ViewStates.Gone;
                imgDeletePt.Visibility = ViewStates.Gone;
            }

        }

        /// <summary>
        /// Puts every editing control back to hidden or disabled, which is the same state
        /// OnCreateView starts in.
        /// </summary>
        public void DisableButton()
        {
            imgDeletePt.Visibility = ViewStates.Gone;

            addPt.Visibility = ViewStates.Gone;

            addRef.Visibility = ViewStates.Gone;
            deleteRef.Visibility = ViewStates.Gone;
            primaryRef.Visibility = ViewStates.Gone;

            addCoAuth.Visibility = ViewStates.Gone;
            deleteCoAuth.Visibility = ViewStates.Gone;
            imgCalender.Visibility = ViewStates.Gone;
            imgTimer.Visibility = ViewStates.Gone;
            txtEncl.Enabled = false;
            editRef.Visibility = ViewStates.Gone;
            lvAssociates.Enabled = false;

            editPt.Visibility = ViewStates.Gone;

        }

        #region Menu Settings

        /// <summary>
        /// Clear drops whatever the menu already holds, so only this fragment's items appear. The
        /// fixed indices 2, 3 and 4 rely on the order of items in top_menu.
        /// </summary>
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            menu.Clear();
            int statusId = Convert.ToInt32(GlobalSession.tStatusId);

            // Status ids above 16 get the full top menu, where item 4 is the edit toggle. Above
            // 22, items 2 and 3 (Complete and Complete & View Next) are hidden as well.
            if (statusId > 16)
            {
                inflater.Inflate(Resource.Menu.top_menu, menu);
                itm = menu.GetItem(4);
                itm.SetIcon(Resource.Drawable.pencil);
                optionsMenu = menu;
                if (statusId > 22)
                {
                    IMenuItem completeItem = menu.GetItem(2);
                    IMenuItem completeNextItem = menu.GetItem(3);
                    completeItem.SetVisible(false);
                    completeNextItem.SetVisible(false);
                }
            }
            else
            {
                inflater.Inflate(Resource.Menu.Fwd_Info_Back, menu);
            }
            base.OnCreateOptionsMenu(menu, inflater);
        }


        /// <summary>
        /// During the tour, any item tap shows the Edit guide and ends the tour instead of acting
        /// on the item. Otherwise the edit toggle and the complete-and-next item fall through to
        /// the base call, while the other handled items return true.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {

            #region Go To Info ShowCaseView Page
            if (shown)
            {
                shown = false;
                View view = Activity.FindViewById(Resource.Id.editTrans);
                new GuideView.Builder(Activity)
                            .SetTitle("Edit")
                     .SetContentText("Edit/Update Transcription \n  from here")
                           .SetTargetView(view)
                              .SetGravity(SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs.Gravity.Center)
                               .SetDismissType(SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs.DismissType.Outside)
                             .Build()
                             .Show();
            }
            else
            {
                if (item.ItemId == Resource.Id.editTrans)
                {
                    if (edit)
                    {
                        // Leaving edit mode starts the save, then locks the controls. The pencil icon
                        // marks the read-only state.
                        edit = false;
                        PreparedForUpdate();
                        DisableButton();
                        item.SetIcon(Resource.Drawable.pencil);
                    }
                    else
                    {
                        edit = true;
                        EnableButton();
                        item.SetIcon(Resource.Drawable.LockedBlue);
                    }
                }
                if (item.ItemId == Resource.Id.bkwd)
                {
                    GetPreviousTranscription();
                    return true;
                }
                if (item.ItemId == Resource.Id.frwd)
                {
                    GetnextTranscription();
                    return true;
                }
                if (item.ItemId == Resource.Id.compd)
                {
                    // The returned task is not awaited, so the handler returns at once.
                    // CompleteTranscription shows its own dialog when the request finishes.
                    CompleteTranscription(Tid, GlobalSession.ClientStaffID);
                    return true;
                }
                if (item.ItemId == Resource.Id.compnvfwd)
                {
                    CompleteViewNextTranscription(Tid, GlobalSession.ClientStaffID);
                }
            }
            #endregion

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Sends the same completion request as CompleteTranscription. Only a positive integer
        /// result moves on to the next transcription. A zero or negative result leaves the page
        /// unchanged with no message.
        /// </summary>
        public async Task<int> CompleteViewNextTranscription(int? tid, int csid)
        {
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.GetAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://records-host.example") + @"/EnableMobileService/api/eRecord/CompleteTranscription?tid=" + tid + "&csid=" + csid);
            var jsonString = await response.Content.ReadAsStringAsync();
            var result = JsonConvert.DeserializeObject<int>(jsonString);
            if (result > 0)
            {
                GlobalSession.ForLanding = "TransInfo";

                GetnextTranscriptionForCompleteNext();
            }
            return result;
        }

       
        /// <summary>
        /// Finds Tid in newList and opens the following row. For example, with 5 rows and Tid at
        /// index 4, 5 &gt; 5 fails and the dialog appears, whose Ok opens AppoTFolderSettTab. If
        /// Tid is not in the list, FindIndex gives -1 and row 0 opens.
        /// </summary>
        private void GetnextTranscriptionForCompleteNext()
        {
            int count = newList.Count;
            int currentIndx = newList.FindIndex(nd => nd.TID == Tid);

            if (count > currentIndx + 1)
            {
                // The ids are stored in GlobalSession before the replacement because the new
                // TransInfo instance reads them in its OnCreateView. callFromTabbPage keeps its
                // current value, which decides which GetAudioInfo path the new instance takes.
                Tid = newList.ElementAtOrDefault(currentIndx + 1).TID.Value;
                GlobalSession.TID = Tid;
                GlobalSession.AdoID = newList.ElementAtOrDefault(currentIndx + 1).AudioId;

                // The new instance replaces whatever fragment is in fl_container, so the host
                // layout must contain that container.
                var ft = FragmentManager.BeginTransaction();
                ft.Replace(Resource.Id.fl_container, new TransInfo());
                ft.Commit();
            }
            else
            {
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                alertDialog.SetTitle("Not Found");
                alertDialog.SetMessage("No further transcriptions");
                alertDialog.SetNeutralButton("Ok", delegate
                {
                    alertDialog.Dispose();
                    GlobalSession.ForLanding = "TransInfo";
                    Intent intent = new Intent(this.Activity, typeof(AppoTFolderSettTab));
                    this.StartActivity(intent);
                });
                alertDialog.Show();
            }
        }

        /// <summary>
        /// A positive integer from the service shows Success, and its Ok returns to
        /// AppoTFolderSettTab. Any other number shows nothing. A body that is not a JSON integer
        /// makes DeserializeObject throw, which faults the returned task.
        /// </summary>
        public async Task<int> CompleteTranscription(int? tid, int csid)
        {
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.GetAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://records-host.example") + @"/EnableMobileService/api/eRecord/CompleteTranscription?tid=" + tid + "&csid=" + csid);
            var jsonString = await response.Content.ReadAsStringAsync();
            var result = JsonConvert.DeserializeObject<int>(jsonString);
            if (result > 0)
            {
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                alertDialog.SetTitle("Success");
                alertDialog.SetMessage("Transcription Completed");
                alertDialog.SetNeutralButton("Ok", delegate
                {
                    alertDialog.Dispose();
                    GlobalSession.ForLanding = "TransInfo";
                    Intent intent = new Intent(this.Activity, typeof(AppoTFolderSettTab));
                    this.StartActivity(intent);


                });
                alertDialog.Show();
            }
            return result;
        }

        /// <summary>
        /// Moves to the row after Tid in newList. With Tid on the last row, or newList still empty
        /// (0 &gt; 0 fails), it shows "No further transcriptions" and stays on the current record.
        /// </summary>
        private void GetnextTranscription()
        {
            int count = newList.Count;
            int currentIndx = newList.FindIndex(nd => nd.TID == Tid);

            if (count > currentIndx + 1)
            {
                Tid = newList.ElementAtOrDefault(currentIndx + 1).TID.Value;
                GlobalSession.TID = Tid;
                GlobalSession.AdoID = newList.ElementAtOrDefault(currentIndx + 1).AudioId;

                var ft = FragmentManager.BeginTransaction();
                ft.Replace(Resource.Id.fl_container, new TransInfo());
                ft.Commit();
            }
            else
            {
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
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
        /// Moves to the row before Tid. Tid on row 0 gives -1, and Tid missing from the list gives
        /// -2; both fail the check and show "No previous transcriptions".
        /// </summary>
        private void GetPreviousTranscription()
        {
            int count = newList.Count;
            int currentIndx = newList.FindIndex(nd => nd.TID == Tid);

            if (currentIndx - 1 >= 0)
            {
                Tid = newList.ElementAtOrDefault(currentIndx - 1).TID.Value;
                GlobalSession.TID = Tid;
                GlobalSession.AdoID = newList.ElementAtOrDefault(currentIndx - 1).AudioId;

                var ft = FragmentManager.BeginTransaction();
                ft.Replace(Resource.Id.fl_container, new TransInfo());
                ft.Commit();
            }
            else
            {
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                alertDialog.SetTitle("Not Found");
                alertDialog.SetMessage("No previous transcriptions");
                alertDialog.SetNeutralButton("Ok", delegate
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
            }
        }
        #endregion

        /// <summary>
        /// Loads the transcriptions of the current folder for the signed-in staff member. Only the
        /// client staff id and the status id are given; every other search filter is left null. Any
        /// failure hides the progress dialog and shows the error text.
        /// </summary>
        protected async void GetTranscriptionListByFolder()
        {
            try
            {
                string sPtName = string.Empty;
                int? ptId = null;
                int? DocTypeId = null;
                int? LocId = null;
                int? TID = null;
                DateTime? Appo1 = null;
                DateTime? Appo2 = null;
                DateTime? CreatedON = null;
                DateTime? CreatedON1 = null;
                int? StatusId = Convert.ToInt32(GlobalSession.tStatusId);

                lstSource1 = new List<eRecordBusiness.Model.SearchTranscriptions>();

                HttpClient client = new HttpClient();
                // Null nullable values concatenate as empty strings, so the query carries empty
                // filters such as "&ptId=&DocTypeId=" and real values only for csId and statusID.
                HttpResponseMessage response = await client.GetAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://records-host.example") + @"/EnableMobileService/api/eRecord/SearchTranscription?csId=" + GlobalSession.ClientStaffID + "&ptName=" + sPtName + "&ptId=" + ptId + "&DocTypeId=" + DocTypeId + "&LocId=" + LocId + "&TID=" + TID + "&Appo1=" + Appo1 + "&Appo2=" + Appo2 + "&CreatedON=" + CreatedON + "&CreatedON1=" + CreatedON1 + "&statusID=" + StatusId);
                var jsonString = await response.Content.ReadAsStringAsync();
                // If the body is JSON null, lstSource1 becomes null, OrderBy throws, and the catch
                // block below shows that error.
                lstSource1 = JsonConvert.DeserializeObject<List<eRecordBusiness.Model.SearchTranscriptions>>(jsonString);

                // The sortIndex comes from the saved setting: 0 orders by date, 1 by patient, 2 by
                // TID, and any other value by AudioId.
                newList = lstSource1.OrderBy(x => x.ApointmentDate).ToList();
                if (sortIndex == 0)
                {
                    newList = lstSource1.OrderBy(x => x.ApointmentDate).ToList();
                }
                else if (sortIndex == 1)
                {
                    // OrderBy is stable, so rows with equal keys keep the order the server
                    // returned them in.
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
            catch (System.Exception ex)
            {
                progress.Hide();
                Android.Util.Log.Error("Get Transcription", ex.Message);

                AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                alertDialog.SetTitle("Invalid");
                alertDialog.SetMessage(ex.Message);
                alertDialog.SetNeutralButton("Ok", delegate
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
            }
        }
        #region Appointment date

        /// <summary>
        /// Today's date is formatted and parsed back to get year, month and day. The picker's month
        /// is zero-based, so month 3 is passed as 2.
        /// </summary>
        private void imgCalender_Click(object sender, EventArgs e)
        {
            dt = DateTime.Now.ToString("MMMM dd, yyyy");

            DateTime date = DateTime.Parse(dt);
            dtDialog = new DatePickerDialog(Activity, OnDateSet, date.Year, date.Month - 1, date.Day);

            // "Today" fills in the current date without using the picker's selection, and "Cancel"
            // only hides the dialog.
            dtDialog.SetButton2("Today", OnSetTodate);
            dtDialog.SetButton3("Cancel", OnCancel);
            dtDialog.Show();
        }
        /// <summary>
        /// The date is stored in three forms: a long form in dt, MM/dd/yyyy on screen, and
        /// dd/MM/yyyy in the session. GetAudioInfo parses the session value with exactly that
        /// pattern, so a 5th of July shows as 07/05 and is stored as 05/07.
        /// </summary>
        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            dt = e.Date.ToString("MMMM dd, yyyy");
            txtAppodate.Text = e.Date.ToString("MM/dd/yyyy");

            GlobalSession.TransInfoAppoDt = e.Date.ToString("dd/MM/yyyy");
        }

        /// <summary>
        /// Writes the same three forms as OnDateSet, using the device's current date.
        /// </summary>
        private void OnSetTodate(object sender, DialogClickEventArgs e)
        {

            dt = DateTime.Now.ToString("MMMM dd, yyyy");
            txtAppodate.Text = DateTime.Now.ToString("MM/dd/yyyy");

            GlobalSession.TransInfoAppoDt = DateTime.Now.ToString("dd/MM/yyyy");
        }

        void OnCancel(object sender, DialogClickEventArgs e)
        {
            dtDialog.Hide();
        }

        #endregion

        #region Co-Auth

        /// <summary>
        /// Dismisses the picker, copies the tapped candidate into GlobalSession.coauths and rebinds
        /// lvCoAuth. No request is sent; the new co-author reaches the server with the next
        /// PreparedForUpdate.
        /// </summary>
        private void lvCoAuthSearch_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            alert.Dismiss();

            Cosigne cos = new Cosigne();
            cos.ClientStaffID = coauthsSearch[e.Position].ClientStaffID;
            cos.FirstName = coauthsSearch[e.Position].FirstName;
            cos.LastName = coauthsSearch[e.Position].LastName;

            GlobalSession.coauths.Add(cos);
            var adapter = new CoAuthCostomAdptr(GlobalSession.coauths, Activity);
            lvCoAuth.Adapter = adapter;

        }

        #endregion

        #region CoAuth Button 
        /// <summary>
        /// Only records the tapped co-author's staff id for DeleteCoAuth_Click. Positions match
        /// because lvCoAuth is always bound to GlobalSession.coauths.
        /// </summary>
        private void lvCoAuth_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            selectedCoAid = GlobalSession.coauths[e.Position].ClientStaffID;
        }

        /// <summary>
        /// Removes every co-author with the selected id from the session list and rebinds the list
        /// view. If that id is no longer present, nothing happens and the selection stays.
        /// </summary>
        private void DeleteCoAuth_Click(object sender, EventArgs e)
        {
            if (selectedCoAid > 0)
            {

                Cosigne cosigner = GlobalSession.coauths.Where(c => c.ClientStaffID == selectedCoAid).FirstOrDefault();

                if (cosigner != null && cosigner.ClientStaffID > 0)
                {
                    GlobalSession.coauths.RemoveAll(a => a.ClientStaffID == selectedCoAid);
                    var adapter = new CoAuthCostomAdptr(GlobalSession.coauths, Activity);
                    lvCoAuth.Adapter = adapter;
                    selectedCoAid = 0;
                }
            }
            else
            {
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                alertDialog.SetTitle("Required");
                alertDialog.SetMessage("No Co-Auth selected");
                alertDialog.SetNeutralButton("Ok", delegate
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
            }
        }

        /// <summary>
        /// Builds the picker from CoAuthList minus anyone already a co-author. For example, if
        /// staff 3, 5 and 8 are listed and 5 is already added, only 3 and 8 are offered, which
        /// keeps duplicates out of GlobalSession.coauths.
        /// </summary>
        private void AddCoAuth_Click(object sender, EventArgs e)
        {
            coauthsSearch = new List<Cosigne>();
            if (CoAuthList != null && CoAuthList.Count > 0)
            {
                foreach (dictatorDetails d in CoAuthList)
                {
                    Cosigne cos = new Cosigne();
                    cos.ClientStaffID = d.ClientStaffID.Value;
                    cos.FirstName = d.FirstName;
                    cos.LastName = d.LastName;

                    coauthsSearch.Add(cos);
                }

                if (coauthsSearch != null && coauthsSearch.Count > 0 && GlobalSession.coauths != null && GlobalSession.coauths.Count > 0)
                {
                    foreach (var item in GlobalSession.coauths)
                    {
                        coauthsSearch.RemoveAll(x => x.ClientStaffID == item.ClientStaffID);
                    }
                }

               
            }
            var adapter = new CoAuthCostomAdptr(coauthsSearch, Activity);
            lvCoAuthSearch.Adapter = adapter;
            // A view can have only one parent, and the reused list is still attached to the
            // previous dialog's container. Without detaching it, SetView's later AddView would
            // throw IllegalStateException.
            ViewGroup parent = (ViewGroup)lvCoAuthSearch.Parent;
            if (parent != null)
                parent.RemoveAllViews();

            builder = new AlertDialog.Builder(Activity);
            builder.SetTitle("Make your selection");
            builder.SetView(lvCoAuthSearch);

            builder.SetNeutralButton("Cancel", delegate
            {
                alert.Dismiss();
            });
            alert = builder.Create();

            alert.Show();

        }

        /// <summary>
        /// Saves the enclosure text so that GetAudioInfo can restore it when the view is rebuilt
        /// after AddPatient returns.
        /// </summary>
        private void AddPt_Click(object sender, EventArgs e)
        {
            GlobalSession.TransInfoEncl = txtEncl.Text;
            Intent intent;

            intent = new Intent(Activity, typeof(AddPatient));
            StartActivity(intent);
        }

        #endregion Co-Auth Methods

        #region Associate
        /// <summary>
        /// Makes the selected associate the primary addressee. Every current primary is cleared
        /// first, so afterwards only entries with the selected id are primary. The list is then
        /// rebound and the selection reset.
        /// </summary>
        private void PrimaryRef_Click(object sender, EventArgs e)
        {
            if (selectedRefid > 0)
            {

                RefferDetailsVM rdt = GlobalSession.reffrs.Where(r => r.ReffererID == selectedRefid).FirstOrDefault();

                if (rdt != null && rdt.ReffererID > 0)
                {
                    // Select is lazy, so ToList is what actually runs the lambdas that change the
                    // flags. Without it, no entry would be modified.
                    GlobalSession.reffrs.Where(w => w.IsPrimaryAddressee == true).Select(w =>
                    {
                        w.IsPrimaryAddressee = false;
                        return w;
                    }).ToList();

                    GlobalSession.reffrs.Where(w => w.ReffererID == selectedRefid).Select(w =>
                    {
                        w.IsPrimaryAddressee = true;
                        return w;
                    }).ToList();

                    var adapter = new ReffererListCustomAdptr(GlobalSession.reffrs, Activity);
                    lvAssociates.Adapter = adapter;
                    selectedRefid = 0;
                }
            }
            else
            {
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                alertDialog.SetTitle("Required");
                alertDialog.SetMessage("No associates selected");
                alertDialog.SetNeutralButton("Ok", delegate
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
            }
        }

        #endregion

    

        #region Reff Button

        /// <summary>
        /// The position indexes GlobalSession.reffrs, which PopulateRefferer binds in the same
        /// order. The make-primary icon is hidden when the tapped associate is already primary,
        /// because there is nothing to change.
        /// </summary>
        private void lvAssociates_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            selectedRefid = GlobalSession.reffrs[e.Position].ReffererID.Value;
            var primaryMatches = GlobalSession.reffrs.Where(x => x.ReffererID == selectedRefid && x.IsPrimaryAddressee == true);
            if (primaryMatches != null && primaryMatches.Count() > 0)
            {
                primaryRef.Visibility = ViewStates.Gone;
            }
            else
            {
                primaryRef.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Removes the selected associate from the session list only and rebinds the list view. The
        /// server sees the change on the next PreparedForUpdate.
        /// </summary>
        private void deleteRef_Click(object sender, EventArgs e)
        {
            if (selectedRefid > 0)
            {

                RefferDetailsVM rdt = GlobalSession.reffrs.Where(r => r.ReffererID == selectedRefid).FirstOrDefault();

                if (rdt != null && rdt.ReffererID > 0)
                {
                    GlobalSession.reffrs.RemoveAll(x => x.ReffererID == selectedRefid);
                    var adapter = new ReffererListCustomAdptr(GlobalSession.reffrs, Activity);
                    lvAssociates.Adapter = adapter;
                    selectedRefid = 0;
                }
            }
            else
            {
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                alertDialog.SetTitle("Required");
                alertDialog.SetMessage("No associates selected");
                alertDialog.SetNeutralButton("Ok", delegate
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
            }
        }

        /// <summary>
        /// Saves the enclosure text before opening AddRefferer, for the same reason as AddPt_Click.
        /// </summary>
        private void addRef_Click(object sender, EventArgs e)
        {
            GlobalSession.TransInfoEncl = txtEncl.Text;
            Intent intent;

            intent = new Intent(Activity, typeof(AddRefferer));
            StartActivity(intent);
        }


        #endregion Reff Methds

        #region Get All CoAuth
        /// <summary>
        /// Fetches all dictators for the signed-in staff member into CoAuthList, which the
        /// co-author picker draws from. On failure it hides the progress dialog and shows the error
        /// text.
        /// </summary>
        private async void GetAllCoAuthList(int ClientStaffID)
        {
            try
            {
                HttpClient client = new HttpClient();
                HttpResponseMessage response = await client.GetAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://records-host.example") + @"/EnableMobileService/api/eRecord/GetAllDictators?csid=" + GlobalSession.ClientStaffID);
                var jsonString = await response.Content.ReadAsStringAsync();
                CoAuthList = JsonConvert.DeserializeObject<List<dictatorDetails>>(jsonString);
            }
            catch (System.Exception e)
            {
                progress.Hide();
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                alertDialog.SetTitle("Error");
                alertDialog.SetMessage(e.Message + "");
                alertDialog.SetNeutralButton("Ok", delegate
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
                Android.Util.Log.Error("Get DocumentType", e.Message);
            }
        }
        #endregion Get All CoAuth

        #region Update Trans
        /// <summary>
        /// Collects the on-screen fields and the session lists into one UpdateTransInfo and posts
        /// it. The method is async void, so OnOptionsItemSelected goes on to lock the controls
        /// before the post finishes.
        /// </summary>
        public async void PreparedForUpdate()
        {
            #region CoAuth Spinner

            List<Cosigne> cosigne = new List<Cosigne>();

            if (GlobalSession.coauths != null && GlobalSession.coauths.Count > 0)
            {
                foreach (Cosigne c in GlobalSession.coauths)
                {

                    cosigne.Add(c);
                }
            }

            #endregion CoAuth Spinner

            #region Associate Spinner

            // Associates are sent twice: the ReffererList items from GlobalSession.newListRef as
            // associates, and the RefferDetailsVM session list as reffrs.
            List<ReffererList> referer = new List<ReffererList>();

            if (GlobalSession.newListRef != null && GlobalSession.newListRef.Count > 0)
            {
                foreach (ReffererList r in GlobalSession.newListRef)
                {
                    referer.Add(r);
                }
            }

            #endregion Associate Spinner     

            UpdateTransInfo updattr = new UpdateTransInfo();

            updattr.ClientStaffID = GlobalSession.ClientStaffID;

            // With no patient shown, PatientId keeps its default value.
            if (!string.IsNullOrEmpty(txtptId.Text) && txtptId.Text != "")
            {
                updattr.PatientId = Convert.ToInt32(txtptId.Text);

            }

            updattr.TranscriptionId = Tid.Value;
            updattr.cosigne = cosigne;
            updattr.associates = referer;
            updattr.Encl = txtEncl.Text;
            updattr.Audioid = audioid.Value;

            // If the date and time shown still match what the server sent (empty when it sent none,
            // or no audio info was loaded), empty strings are sent for both. The server then gets
            // no appointment change.
            if (txtAppodate.Text == (audioinfo?.AppointmentDate?.ToString("MM/dd/yyyy") ?? "") && textAppoTime.Text == (audioinfo?.AppoTime ?? ""))
            {
                updattr.AppointmentDate = string.Empty;
                updattr.AppoTime = string.Empty;
            }
            else
            {
                // The appointment is sent as the session date in dd/MM/yyyy form, a space, then
                // the time. For example, 05/07 with its year and "14:30" gives the date followed
                // by " 14:30". A null time leaves only the trailing space.
                updattr.AppointmentDate = GlobalSession.TransInfoAppoDt + ' ' + Convert.ToString(GlobalSession.TransInfoAppoTime);
                updattr.AppoTime = GlobalSession.TransInfoAppoTime;
            }

            updattr.reffrs = GlobalSession.reffrs;          

            updattr.ptDtls = GlobalSession.ptDtls;
            // The post is awaited, so the UI thread stays free while it runs. A null result, which
            // comes from any exception, goes to the error dialog.
            string res = await UpdateTransInfo(updattr);

            // The service's reply is a JSON string, so the raw body "\"success\"" becomes success
            // once FormatString strips the quotes. Anything else, including null, shows the error
            // dialog.
            if (res == "success")
            {
                // Setting this makes the next refresh reload the saved record from the server
                // instead of keeping session data.
                GlobalSession.callFromTabbPage = true;
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                alertDialog.SetTitle("Success");
                alertDialog.SetMessage("Transcription Info Updated");
                alertDialog.SetNeutralButton("Ok", delegate
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
            }
            else
            {
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                alertDialog.SetTitle("Error");
                alertDialog.SetMessage("Some error occured");
                alertDialog.SetNeutralButton("Ok", delegate
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
            }


        }


        /// <summary>
        /// Posts the object as UTF-8 JSON with WebClient and returns the reply after FormatString.
        /// Any exception is logged and turned into null, which PreparedForUpdate treats as an
        /// error.
        /// </summary>
        public static async Task<string> UpdateTransInfo(UpdateTransInfo inf)
        {

            try
            {
                WebClient client = new WebClient();
                client.Headers["Content-type"] = "application/json; charset=utf-8";
                client.Encoding = Encoding.UTF8;

                var document = await client.UploadStringTaskAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://records-host.example") + @"/EnableMobileService/api/eRecord/UpdateTransInfo", "POST", JsonConvert.SerializeObject(inf));
                return FormatString(document);
            }
            catch (System.Exception ex)
            {
                Android.Util.Log.Error("EnableGetServiceEndPoint", ex.Message);
                return null;
            }


        }

        /// <summary>
        /// Removes every double quote, single quote, question mark, '&gt;' and square bracket. For
        /// example, ["ok"] becomes ok. A null argument throws NullReferenceException.
        /// </summary>
        public static string FormatString(string line)
        {
            return line.Replace("\"", "").Replace("'", "").Replace("?", "").Replace(">", "").Replace("[", "").Replace("]", "");
        }
        #endregion Update Trans

        #region ShowCaseView

        /// <summary>
        /// Starts the tour on the refresh button. Passing this as the listener sends each dismissal
        /// to OnDismiss, which chains refresh, logout, patient, co-signed and associates, and then
        /// hands over to the menu for the Edit step.
        /// </summary>
        public void ShowShowCaseView()
        {
            buildr = new GuideView.Builder(Activity)
                        .SetTitle("Refresh")
                 .SetContentText("Refresh data \n from here")
                       .SetTargetView(refreshView)
                          .SetGravity(SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs.Gravity.Center)
                           .SetDismissType(SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs.DismissType.Outside)
                         .SetGuideListener(this); //listener go to next showcase            
            mGuideView = buildr.Build();
            mGuideView.Show();
        }

        #endregion ShowCaseView

        #region common methods ...IListView binder 

        /// <summary>
        /// Binds a copy of the session associates. When the list is null or empty, an empty adapter
        /// is bound so that rows from an earlier load are cleared.
        /// </summary>
        public void PopulateRefferer()
        {

            if (GlobalSession.reffrs != null && GlobalSession.reffrs.Count() > 0)
            {
                var list = GlobalSession.reffrs.ToList<RefferDetailsVM>();
                ReffererListCustomAdptr adapter = new ReffererListCustomAdptr(list, Activity);
                lvAssociates.Adapter = adapter;
            }
            else
            {
                var list = new List<RefferDetailsVM>();
                ReffererListCustomAdptr adapter = new ReffererListCustomAdptr(list, Activity);
                lvAssociates.Adapter = adapter;
            }
        }



        /// <summary>
        /// Fills the patient fields from the session list. If it holds more than one patient, each
        /// overwrites the fields and the last one shows. With none, only edit and delete are
        /// hidden; the add icon's visibility is left as it is.
        /// </summary>
        public void PopulatePatient()
        {
            if (GlobalSession.ptDtls != null && GlobalSession.ptDtls.Count() > 0)
            {
                addPt.Visibility = ViewStates.Gone;
                foreach (var p in GlobalSession.ptDtls)
                {
                    txtptId.Text = p.PatientID.ToString();
                    txtPtName.Text = p.FirstName + " " + p.LastName;
                    txtGender.Text = p.Gender;
                    if (p.DOB.HasValue)
                    {
                        txtDob.Text = p.DOB.Value.ToString("MM/dd/yyyy");
                    }
                    else
                    {
                        txtDob.Text = "";
                    }
                }
            }
            else
            {
                editPt.Visibility = ViewStates.Gone;
                imgDeletePt.Visibility = ViewStates.Gone;
            }

        }



        #endregion common methods ...IListView binder

        #region Audio Info

        /// <summary>
        /// Loads the record for audioid and Tid. With callFromTabbPage set, server data replaces
        /// the session lists and the view stays read-only. Otherwise the session lists, enclosure,
        /// date and time are kept, because the page is being rebuilt after an add or edit screen,
        /// and edit mode resumes.
        /// </summary>
        protected async void GetAudioInfo()
        {
            try
            {
                audioinfo = new AudioInfo();
                HttpClient client = new HttpClient();
                HttpResponseMessage response = await client.GetAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://records-host.example") + @"/EnableMobileService/api/eRecord/GetAudioInFo?audioid=" + audioid + "&tid=" + Tid);
                var jsonString = await response.Content.ReadAsStringAsync();
                audioinfo = JsonConvert.DeserializeObject<AudioInfo>(jsonString);

                if (audioinfo != null)
                {
                    txtFolder.Text = "Folder " + audioinfo.Folder;
                    txtAudioId.Text = audioinfo.AudioID.ToString();
                    txtTranscId.Text = audioinfo.TranscriptionId.ToString();
                    // If the conversion throws, the exception is ignored and the dictation date
                    // keeps its previous text.
                    if (audioinfo.Createdon.HasValue)
                    {
                        try
                        {
                            var parsedDate = Convert.ToDateTime(audioinfo.Createdon);
                            txtDictDate.Text = parsedDate.ToString("MM/dd/yyyy");

                        }
                        catch (System.Exception)
                        {

                        }
                    }
                    else
                    {
                        txtDictDate.Text = "";
                    }
                    txtClinician.Text = audioinfo.Clinicion;
                    txtDocType.Text = audioinfo.DocType;
                    txtLocation.Text = audioinfo.Location;

                    if (GlobalSession.callFromTabbPage)
                    {                     
                        if (audioinfo.reffrs != null && audioinfo.reffrs.Count() > 0)
                        {
                            // Copies the server lists into new List instances, so later edits
                            // through the session do not touch audioinfo. Empty or missing lists
                            // become empty lists, never null.
                            GlobalSession.reffrs = audioinfo.reffrs.ToList<RefferDetailsVM>();
                        }
                        else
                        {
                            GlobalSession.reffrs = new List<RefferDetailsVM>();
                        }

                        if (audioinfo.ptDtls != null && audioinfo.ptDtls.Count() > 0)
                        {
                            GlobalSession.ptDtls = audioinfo.ptDtls.ToList<PatientVM>();
                        }
                        else
                        {
                            GlobalSession.ptDtls = new List<PatientVM>();
                        }

                        txtEncl.Text = audioinfo.Enclosure;
                        if (audioinfo.AppointmentDate.HasValue)
                        {
                            try
                            {
                                txtAppodate.Text = audioinfo.AppointmentDate.Value.ToString("MM/dd/yyyy");
                                GlobalSession.TransInfoAppoDt = audioinfo.AppointmentDate.Value.ToString("dd/MM/yyyy");
                            }
                            catch (System.Exception)
                            {

                            }
                        }
                        if (!string.IsNullOrEmpty(audioinfo.AppoTime))
                        {
                            textAppoTime.Text = audioinfo.AppoTime;
                            GlobalSession.TransInfoAppoTime = audioinfo.AppoTime;
                        }
                        else
                        {
                            // Setting audioinfo.AppoTime to "" keeps PreparedForUpdate's
                            // comparison treating an untouched time field as unchanged.
                            GlobalSession.TransInfoAppoTime = audioinfo.AppoTime = "";
                        }

                        // Each co-author is copied into a fresh Cosigne, so deletions and
                        // additions change only the session list.
                        GlobalSession.coauths = new List<Cosigne>();
                        if (audioinfo.cosigne != null && audioinfo.cosigne.Count() > 0)
                        {
                            foreach (var c in audioinfo.cosigne)
                            {
                                Cosigne cos = new Cosigne();
                                cos.ClientStaffID = c.ClientStaffID;
                                cos.FirstName = c.FirstName;
                                cos.LastName = c.LastName;

                                GlobalSession.coauths.Add(cos);
                            }
                        }
                        var cadapter = new CoAuthCostomAdptr(GlobalSession.coauths, Activity);
                        lvCoAuth.Adapter = cadapter;

                        lvAssociates.Enabled = false;
                        addPt.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        editPt.Visibility = ViewStates.Visible;
                        lvAssociates.Enabled = true;
                        #region Timesheet handles

                        // The session date is always stored as dd/MM/yyyy, so it is parsed with
                        // that exact pattern and shown as MM/dd/yyyy. A value in any other form
                        // throws FormatException, which the outer catch reports.
                        if (!string.IsNullOrEmpty(GlobalSession.TransInfoAppoDt))
                        {
                            txtAppodate.Text = DateTime.ParseExact(GlobalSession.TransInfoAppoDt, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture).ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                        }
                        if (!string.IsNullOrEmpty(GlobalSession.TransInfoAppoTime))
                        {
                            textAppoTime.Text = GlobalSession.TransInfoAppoTime;
                        }

                        #endregion
                        txtEncl.Text = GlobalSession.TransInfoEncl;

                        // Rebuilding after an add or edit screen puts the page back in edit mode
                        // with the locked icon, so the user saves by tapping the edit item again.
                        edit = true;
                        itm.SetIcon(Resource.Drawable.LockedBlue);


                        var adapter = new CoAuthCostomAdptr(GlobalSession.coauths, Activity);
                        lvCoAuth.Adapter = adapter;

                        EnableButton();
                        progress.Hide();
                    }
                    PopulateRefferer();
                    PopulatePatient();
                }
                // Reached on both paths and also when the reply deserialized to null, so the
                // loading dialog never stays up after a completed request.
                progress.Hide();
            }
            catch (System.Exception ex)
            {
                progress.Hide();
                Android.Util.Log.Error("Get Transcription", ex.Message);

                AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                alertDialog.SetTitle("Invalid");
                alertDialog.SetMessage(ex.Message);
                alertDialog.SetNeutralButton("Ok", delegate
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
            }

        }

        #endregion Audio Info

        #region Bottom menu for Logout

        /// <summary>
        /// With SaveSkipPtSetting equal to "Yes", the user is asked before logging out; any other
        /// value logs out at once. Logging out resets the session values and opens MainActivity.
        /// </summary>
        void LogOut()
        {
            if (Helpers.Settings.SaveSkipPtSetting == "Yes")
            {
                logoutbuilder = new AlertDialog.Builder(Activity);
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
        /// The setting changes as soon as the box is toggled, even if the user then presses No.
        /// Checking it clears SaveSkipPtSetting, so the next LogOut skips the question; unchecking
        /// it restores "Yes".
        /// </summary>
        void OnMultiChoiceClickListener(object sender, DialogMultiChoiceClickEventArgs e)
        {
            bool isChecked = e.IsChecked;
            if (isChecked)
            {
                Helpers.Settings.SaveSkipPtSetting = "";
            }
            else
            {
                Helpers.Settings.SaveSkipPtSetting = "Yes";
            }
        }


        #endregion Bottom menu for Logout

        #endregion Public Methods

        #region Guide Listener
        /// <summary>
        /// Picks the next tour step from the id of the view just dismissed. Each case points buildr
        /// at the next target, and the code after the switch builds and shows it.
        /// </summary>
        public void OnDismiss(View view)
        {
            switch (view.Id)
            {
                case Resource.Id.fwd:
                    // The GuideView built on this line is not shown. The one shown is built after
                    // the switch, so the title, text and gravity set below all apply to it.
                    buildr.SetTargetView(logoutView).Build();
                    buildr.SetTitle("Logout");
                    buildr.SetContentText("Go to new login \n from here");
                    buildr.SetGravity(SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs.Gravity.Center);
                    break;
                case Resource.Id.back:
                    buildr.SetTargetView(llPatientButton).Build();
                    buildr.SetTitle("Patient");
                    buildr.SetContentText("Patient add, edit, delete \n done from here");
                    buildr.SetGravity(SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs.Gravity.Center);
                    break;
                case Resource.Id.llPatientButton:
                    buildr.SetTargetView(llCosignButton).Build();
                    buildr.SetTitle("Co-Signed");
                    buildr.SetContentText("Cosigned add, delete \n done from here");
                    buildr.SetGravity(SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs.Gravity.Center);
                    break;
                case Resource.Id.llCosignButton:
                    buildr.SetTargetView(llReffererButton).Build();
                    buildr.SetTitle("Associates");
                    buildr.SetContentText("Associates add, edit, \n make primary, delete \n done from here");
                    buildr.SetGravity(SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs.Gravity.Center);
                    break;
                case Resource.Id.llReffererButton:
                    // The tour ends by toggling edit mode through the menu. Because shown is still
                    // true at this point, OnOptionsItemSelected shows the "Edit" guide instead of
                    // toggling. Status ids of 16 or below have no edit menu (optionsMenu is unset), so
                    // the tour ends here.
                    shown = optionsMenu != null;
                    optionsMenu?.PerformIdentifierAction(Resource.Id.editTrans, 0);
                    return;
                default:
                    break;
            }

            mGuideView = buildr.Build();
            mGuideView.Show();

        }

        #endregion Guide Listener
        #endregion Methods

        public void OnClick(IDialogInterface dialog, int which)
        {
        }

        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
        }
    }
}
