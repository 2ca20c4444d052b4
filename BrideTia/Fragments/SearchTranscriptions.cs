/*
 * Collects transcription search filters and, on Search, replaces itself with a ListTranscription
 * built from them. The filters are patient name, patient ID, transcription ID, document type,
 * location, and appointment and dictation date ranges. OnCreateView wires every view and fetches
 * the location and document-type lists synchronously from the service, each ending with a "None"
 * entry (ID 0) that is preselected. The four calendar icons share the Today and Clear handlers,
 * which pick their target field from calenderName. Each date is kept as an "MM/dd/yyyy" string
 * used for emptiness checks and an "MMMM dd, yyyy" string that Search parses. The bottom
 * navigation goes back, runs a two-step guide (back, then logout) through OnDismiss, or logs out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using BrideTia.Helpers;
using Newtonsoft.Json;
using SmartDevelop.Ir.Eram.ShowCaseViewLib;
using SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs;
using SmartDevelop.Ir.Eram.ShowCaseViewLib.Listeners;
using eRecordBusiness.Model;
using eRecordBusiness.Service;
using Android.Support.Design.Widget;
using AlertDialog = Android.App.AlertDialog;
using Gravity = SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs.Gravity;

namespace BrideTia.Fragments
{
    /// <summary>
    /// Implements IGuideListener so that OnDismiss is called each time a GuideView shown by this
    /// fragment is dismissed, which is how the guide moves on to its next step.
    /// </summary>
    public class SearchTranscriptions : Android.App.Fragment,IGuideListener
    {
        private ProgressDialog progress;
        AppCompatActivity activit;
        Spinner spinner;
        Spinner spinnerLocation;
        Dictionary<string, string> param;
        /// <summary>
        /// Hold the ID behind the current spinner selection; null until ItemSelected fires. Search
        /// treats null and 0 (the appended "None" entry) alike as no filter.
        /// </summary>
        int? selectedDoc = null;
        int? selectedLoc = null;
        ImageView imgCalender;
        ImageView imgCalenderAppoEnd;
        ImageView imgCalenderDictSt;
        ImageView imgCalenderDictEnd;
        TextView textAppoDtSt;
        TextView txtAppoDtEnd;
        TextView txtDictDtSt;
        TextView txtDictDtEnd;
        EditText txtPtid;
        EditText txtPtname;
        EditText txtTid;
        Button btnSearch;
        /// <summary>
        /// Each date bound uses a pair of strings: the plain one ("MM/dd/yyyy") is tested for
        /// emptiness in Search, and the "New" one ("MMMM dd, yyyy") is what gets parsed into a
        /// DateTime. Both are null when never set or after Clear.
        /// </summary>
        string appodtSt;
        string appodtStNew;
        string appodtEnd;
        string appodtEndNew;
        string dictdtSt;
        string dictdtStNew;
        string dictdtEnd;
        string dictdtEndNew;
        /// <summary>
        /// Set true when a calendar dialog opens and cleared by that dialog's date callback, Today
        /// or Clear, so a date-set callback writes its field only once per opening.
        /// </summary>
        bool appoDtStSet = false;
        bool appoDtEndSet = false;
        bool CreatDtStSet = false;
        bool CreatDtEndSet = false;
        /// <summary>
        /// Names the calendar opened last ("AppoSt", "AppoEnd", "DictSt" or "DictEnd"); the shared
        /// Today and Clear handlers branch on it, so it must be set before the dialog is shown.
        /// </summary>
        string calenderName = string.Empty;
        private GuideView mGuideView;
        private GuideView.Builder buildr;
        private View backView,logoutView;

        /// <summary>
        /// Null means the search is not tied to a status, and the title reads "Search All";
        /// otherwise the value is handed unchanged to ListTranscription.
        /// </summary>
        int? statID = null;
        /// <summary>
        /// Single checkbox for the logout confirmation dialog; checkedItems starts false, so the
        /// box is unchecked the first time.
        /// </summary>
        string[] option = new string[] { "Do not ask me this again" };
        bool[] checkedItems = new bool[1];
        AlertDialog.Builder logoutbuilder;
        AlertDialog logoutalert;

        /// <summary>
        /// Opens the search for a particular status; pass null to search across all statuses.
        /// </summary>
        public SearchTranscriptions(int? _statID)
        {
            statID = _statID;
        }

        public SearchTranscriptions()
        {
            // The platform recreates a fragment (rotation, process restore) through an empty
            // public constructor.
        }
        /// <summary>
        /// Filled by GetLocations with a trailing "None" entry; its indices match the spinner
        /// positions, which spinnerLocation_ItemSelected relies on.
        /// </summary>
        public List<ClientLocations> LocationList
        {
            get;
            set;
        }

        /// <summary>
        /// Filled by GetDocumentTypes in the same way, ending in a "None" entry with ID 0, and
        /// indexed by spinner position.
        /// </summary>
        public List<ClientDocumentsType> DocTypeList
        {
            get;
            set;
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflate the layout for this fragment

            View view = inflater.Inflate(Resource.Layout.PtSearch, container, false);
            BrideTia.GlobalSession.pageName = "SearchTranscription";
            activit = (AppCompatActivity)Activity;

            // With a status, the title is whatever GlobalSession.tStatus holds at this point.
            if (!statID.HasValue)
            {
                activit.SupportActionBar.Title = "Search All";
            }
            else
            {
                activit.SupportActionBar.Title = GlobalSession.tStatus;
            }
            activit.SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            btnSearch = view.FindViewById<Button>(Resource.Id.btnSearchPt);
            btnSearch.Click += btnSearch_Click;
            spinner = view.FindViewById<Spinner>(Resource.Id.DocTypeList);
            spinnerLocation = view.FindViewById<Spinner>(Resource.Id.LocationList);
            // Both lists are fetched on the UI thread before the ItemSelected handlers are
            // attached. A failed fetch shows an error dialog and leaves that spinner without an
            // adapter.
            GetLocations(GlobalSession.ClientStaffID);
            GetDocumentTypes(GlobalSession.ClientStaffID);
            spinner.ItemSelected += spinner_ItemSelected;
            spinnerLocation.ItemSelected += spinnerLocation_ItemSelected;
            imgCalender = view.FindViewById<ImageView>(Resource.Id.imgCalender);
            textAppoDtSt = view.FindViewById<TextView>(Resource.Id.txtApptSt);
            imgCalender.Click += imgCalender_Click;
            imgCalenderAppoEnd = view.FindViewById<ImageView>(Resource.Id.imgCalenderAppoEnd);
            txtAppoDtEnd = view.FindViewById<TextView>(Resource.Id.txtApptEnd);
            imgCalenderAppoEnd.Click += imgCalenderAppoEnd_Click;
            imgCalenderDictSt = view.FindViewById<ImageView>(Resource.Id.imgCalenderDictSta);
            txtDictDtSt = view.FindViewById<TextView>(Resource.Id.txtDictSt);
            imgCalenderDictSt.Click += imgCalenderDictSt_Click;
            imgCalenderDictEnd = view.FindViewById<ImageView>(Resource.Id.imgCalenderDictEnd);
            txtDictDtEnd = view.FindViewById<TextView>(Resource.Id.txtDictEnd);
            imgCalenderDictEnd.Click += imgCalenderDictEnd_Click;
            txtPtid = view.FindViewById<EditText>(Resource.Id.txtPtId);
            txtPtname = view.FindViewById<EditText>(Resource.Id.txtFname);
            txtTid = view.FindViewById<EditText>(Resource.Id.txtTScriptID);

            BottomNavigationView bottomView = view.FindViewById<BottomNavigationView>(Resource.Id.BottomNavigationView);
            BottomNavigationViewHelper.removeShiftMode(bottomView);
            // Routes the three bottom menu items; any other item ID is ignored.
            bottomView.NavigationItemSelected += (s, e) =>
            {
                switch (e.Item.ItemId)
                {
                    case Resource.Id.menu_back:
                        Back();
                        break;
                    case Resource.Id.menu_tip:
                        ShowShowCaseView();
                        break;
                    case Resource.Id.menu_logout:
                        LogOut();
                        break;
                }
            };
            // Kept as target views for the two-step guide started from ShowShowCaseView.
            backView = bottomView.FindViewById(Resource.Id.menu_back);
            logoutView = bottomView.FindViewById(Resource.Id.menu_logout);

            return view;
        }
        /// <summary>
        /// Exceptions thrown inside Search surface here as an error dialog and no navigation
        /// happens. For example, a patient ID of "12a" or "2147483648" makes Convert.ToInt32 throw,
        /// and the dialog shows that exception's message.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            try
            {
                Search();
            }
            catch (Exception ex)
            {
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(Context);
                alertDialog.SetTitle("Error");
                alertDialog.SetMessage(ex.Message);
                alertDialog.SetNeutralButton("Ok", delegate
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
            }
        }
        /// <summary>
        /// Shows the first guide step on the back item. Dismissing it by tapping outside calls
        /// OnDismiss, which retargets the same builder at the logout item.
        /// </summary>
        public void ShowShowCaseView()
        {
            buildr = new GuideView.Builder(this.Activity)
             .SetTitle("Back")
             .SetContentText("Go to previous page\n from here")
             .SetTargetView(backView)
             .SetGravity(Gravity.Center)
             .SetDismissType(DismissType.Outside)
             .SetGuideListener(this);
            mGuideView = buildr.Build();
            mGuideView.Show();
        }

        /// <summary>
        /// Opens the dictation end-date picker. Both stored strings are overwritten with today's
        /// date when the dialog opens, before any pick; the TextView changes only in a callback.
        /// </summary>
        private void imgCalenderDictEnd_Click(object sender, EventArgs e)
        {
            try
            {
                calenderName = "DictEnd";
                CreatDtEndSet = true;
                dictdtEnd = DateTime.Now.ToString("MM/dd/yyyy");
                dictdtEndNew = DateTime.Now.ToString("MMMM dd, yyyy");
                // Round-trips today through the long format to seed the picker. The picker takes a
                // zero-based month, hence Month - 1, so month 3 is passed as 2.
                DateTime creDt = DateTime.Parse(dictdtEndNew);
                DatePickerDialog dialog = new DatePickerDialog(this.Activity, OnDateSetDictEnd,
                    creDt.Year, creDt.Month - 1, creDt.Day);
                // Today and Clear go to shared handlers, which pick the field to update from
                // calenderName set above.
                dialog.SetButton2("Today", OnSetTodate);
                dialog.SetButton3("Clear", OnSetClear);
                dialog.Show();
            }
            catch (Exception comex)
            {
                CustomLog.WriteToFile("Appointment Strat Date Set Error : " + comex.Message);
            }
        }

        /// <summary>
        /// Writes the chosen date in three forms: for day 7 of month 2 it stores "02/07/yyyy" and
        /// the long "February 07, yyyy", and displays "07/02/yyyy". The flag gate makes it a no-op
        /// if Today or Clear already handled this opening.
        /// </summary>
        void OnDateSetDictEnd(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            if (CreatDtEndSet)
            {
                dictdtEnd = e.Date.ToString("MM/dd/yyyy");
                dictdtEndNew = e.Date.ToString("MMMM dd, yyyy");
                txtDictDtEnd.Text = e.Date.ToString("dd/MM/yyyy");
                CreatDtEndSet = false;
            }
        }

        /// <summary>
        /// Same flow as the dictation end picker, but for the dictation start field and the
        /// "DictSt" branch of the shared handlers.
        /// </summary>
        private void imgCalenderDictSt_Click(object sender, EventArgs e)
        {
            try
            {
                calenderName = "DictSt";
                CreatDtStSet = true;
                dictdtSt = DateTime.Now.ToString("MM/dd/yyyy");
                dictdtStNew = DateTime.Now.ToString("MMMM dd, yyyy");
                DateTime creDt = DateTime.Parse(dictdtStNew);
                DatePickerDialog dialog = new DatePickerDialog(this.Activity, OnDateSetDictSt,
                    creDt.Year, creDt.Month - 1, creDt.Day);
                dialog.SetButton2("Today", OnSetTodate);
                dialog.SetButton3("Clear", OnSetClear);
                dialog.Show();
            }
            catch (Exception comex)
            {
                CustomLog.WriteToFile("Appointment Strat Date Set Error : " + comex.Message);
            }
        }

        /// <summary>
        /// Stores the picked dictation start date in the stored, long and displayed formats, then
        /// clears the gate flag.
        /// </summary>
        void OnDateSetDictSt(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            if (CreatDtStSet)
            {
                dictdtSt = e.Date.ToString("MM/dd/yyyy");
                dictdtStNew = e.Date.ToString("MMMM dd, yyyy");
                txtDictDtSt.Text = e.Date.ToString("dd/MM/yyyy");
                CreatDtStSet = false;
            }
        }

        /// <summary>
        /// Same flow for the appointment end date, routed to OnDateSetAppoEnd and the "AppoEnd"
        /// branch.
        /// </summary>
        private void imgCalenderAppoEnd_Click(object sender, EventArgs e)
        {
            try
            {
                calenderName = "AppoEnd";
                appoDtEndSet = true;
                appodtEnd = DateTime.Now.ToString("MM/dd/yyyy");
                appodtEndNew = DateTime.Now.ToString("MMMM dd, yyyy");
                DateTime appoDt = DateTime.Parse(appodtEndNew);
                DatePickerDialog dialog = new DatePickerDialog(this.Activity, OnDateSetAppoEnd,
                    appoDt.Year, appoDt.Month - 1, appoDt.Day);
                dialog.SetButton2("Today", OnSetTodate);
                dialog.SetButton3("Clear", OnSetClear);
                dialog.Show();
            }
            catch (Exception comex)
            {
                CustomLog.WriteToFile("Appointment Strat Date Set Error : " + comex.Message);
            }
        }

        /// <summary>
        /// Stores the picked appointment end date in all three forms once per opening.
        /// </summary>
        void OnDateSetAppoEnd(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            if (appoDtEndSet)
            {
                appodtEnd = e.Date.ToString("MM/dd/yyyy");
                appodtEndNew = e.Date.ToString("MMMM dd, yyyy");
                txtAppoDtEnd.Text = e.Date.ToString("dd/MM/yyyy");
                appoDtEndSet = false;
            }
        }

        /// <summary>
        /// Same flow for the appointment start date; its callback is OnDateSet and its calenderName
        /// is "AppoSt".
        /// </summary>
        private void imgCalender_Click(object sender, EventArgs e)
        {
            try
            {
                calenderName = "AppoSt";
                appoDtStSet = true;
                appodtSt = DateTime.Now.ToString("MM/dd/yyyy");
                appodtStNew = DateTime.Now.ToString("MMMM dd, yyyy");
                DateTime appoDt = DateTime.Parse(appodtStNew);
                DatePickerDialog dialog = new DatePickerDialog(this.Activity, OnDateSet,
                    appoDt.Year, appoDt.Month - 1, appoDt.Day);
                dialog.SetButton2("Today", OnSetTodate);
                dialog.SetButton3("Clear", OnSetClear);
                dialog.Show();
            }
            catch (Exception comex)
            {
                CustomLog.WriteToFile("Appointment Strat Date Set Error : " + comex.Message);
            }
        }

        /// <summary>
        /// Empties the field named by calenderName: both strings become null and the TextView is
        /// blanked, so Search treats that bound as unset and its pair check applies.
        /// </summary>
        void OnSetClear(object sender, DialogClickEventArgs e)
        {
            if (calenderName == "AppoSt")
            {
                appoDtStSet = false;
                appodtSt = null;
                appodtStNew = null;
                textAppoDtSt.Text = "";
            }
            if (calenderName == "AppoEnd")
            {
                appoDtEndSet = false;
                appodtEnd = null;
                appodtEndNew = null;
                txtAppoDtEnd.Text = "";
            }
            if (calenderName == "DictSt")
            {
                CreatDtStSet = false;
                dictdtSt = null;
                dictdtStNew = null;
                txtDictDtSt.Text = "";
            }
            if (calenderName == "DictEnd")
            {
                dictdtEnd = null;
                dictdtEndNew = null;
                txtDictDtEnd.Text = "";
                CreatDtEndSet = false;
            }
        }

        /// <summary>
        /// Sets the field named by calenderName to the current date without reading the picker, and
        /// clears the gate flag so the date-set callback that may follow does not overwrite it.
        /// </summary>
        void OnSetTodate(object sender, DialogClickEventArgs e)
        {
            if (calenderName == "AppoSt")
            {
                appoDtStSet = false;
                appodtSt = DateTime.Now.ToString("MM/dd/yyyy");
                appodtStNew = DateTime.Now.ToString("MMMM dd, yyyy");
                textAppoDtSt.Text = DateTime.Now.ToString("dd/MM/yyyy");
            }
            if (calenderName == "AppoEnd")
            {
                appoDtEndSet = false;
                appodtEnd = DateTime.Now.ToString("MM/dd/yyyy");
                appodtEndNew = DateTime.Now.ToString("MMMM dd, yyyy");
                txtAppoDtEnd.Text = DateTime.Now.ToString("dd/MM/yyyy");
            }
            if (calenderName == "DictSt")
            {
                CreatDtStSet = false;
                dictdtSt = DateTime.Now.ToString("MM/dd/yyyy");
                dictdtStNew = DateTime.Now.ToString("MMMM dd, yyyy");
                txtDictDtSt.Text = DateTime.Now.ToString("dd/MM/yyyy");
            }
            if (calenderName == "DictEnd")
            {
                dictdtEnd = DateTime.Now.ToString("MM/dd/yyyy");
                dictdtEndNew = DateTime.Now.ToString("MMMM dd, yyyy");
                txtDictDtEnd.Text = DateTime.Now.ToString("dd/MM/yyyy");
                CreatDtEndSet = false;
            }
        }
        /// <summary>
        /// Appointment-start counterpart of the other date-set callbacks, gated by appoDtStSet.
        /// </summary>
        void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            if (appoDtStSet)
            {
                appodtSt = e.Date.ToString("MM/dd/yyyy");
                appodtStNew = e.Date.ToString("MMMM dd, yyyy");
                textAppoDtSt.Text = e.Date.ToString("dd/MM/yyyy");
                appoDtStSet = false;
            }
        }

        /// <summary>
        /// Maps the spinner position to its LocationID; the last position is the appended "None"
        /// entry with ID 0.
        /// </summary>
        void spinnerLocation_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            int locId = LocationList[e.Position].LocationID;
            selectedLoc = locId;
        }


        /// <summary>
        /// Maps the spinner position to its DocumentTypeID in the same way, with "None" giving 0.
        /// </summary>
        void spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            int DocId = DocTypeList[e.Position].DocumentTypeID;
            selectedDoc = DocId;
        }
        /// <summary>
        /// Queries "GetDocumentTypes" with the staff ID, deserializes the JSON list, appends "None"
        /// (ID 0) and selects it. For example, three returned types give four entries and selection
        /// index 3, so the default is no document-type filter.
        /// </summary>
        private void GetDocumentTypes(int ClientStaffID)
        {
            try
            {
                // The shared param dictionary is replaced on each call, so the two fetch methods
                // never mix their query values.
                param = new Dictionary<string, string>();
                param.Add("ClientStaffID", Convert.ToString(ClientStaffID));
                DocTypeList = JsonConvert.DeserializeObject<List<ClientDocumentsType>>(ServiceEndPoints.EnableGetServiceEndPoint
                    (ServiceEndPoints.EndPointGetQueryString("GetDocumentTypes", param)));
                DocTypeList.Add(
                    new ClientDocumentsType { DocumentType = "None", DocumentTypeID = 0 }
                );
                CustomDocTypeSpinnerAdpter docTypeSpinnerAdapter = new CustomDocTypeSpinnerAdpter(DocTypeList, this.Activity);
                spinner.Adapter = docTypeSpinnerAdapter;
                int selposition = DocTypeList.Count - 1;
                spinner.SetSelection(selposition);
            }
            catch (Exception ex)
            {
                progress?.Hide();
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(this.Activity);
                alertDialog.SetTitle("Error");
                alertDialog.SetMessage(ex.Message);
                alertDialog.SetNeutralButton("Ok", delegate
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
                Log.Error("Get DocumentType", ex.Message);
            }
        }
        /// <summary>
        /// Same pattern as GetDocumentTypes for locations: it fetches "GetLocations", appends
        /// "None" with ID 0 and preselects that last entry.
        /// </summary>
        private void GetLocations(int ClientStaffID)
        {
            try
            {
                param = new Dictionary<string, string>();
                param.Add("ClientStaffID", Convert.ToString(ClientStaffID));
                LocationList = JsonConvert.DeserializeObject<List<ClientLocations>>(ServiceEndPoints.EnableGetServiceEndPoint
                    (ServiceEndPoints.EndPointGetQueryString("GetLocations", param)));
                LocationList.Add(
                    new ClientLocations { Location = "None", LocationID = 0 }
                );
                CustomLocationSpinnerAdpter locationSpinnerAdapter = new CustomLocationSpinnerAdpter(LocationList, this.Activity);
                spinnerLocation.Adapter = locationSpinnerAdapter;
                int selposition = LocationList.Count - 1;
                spinnerLocation.SetSelection(selposition);
            }
            catch (Exception ex)
            {
                progress?.Hide();
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(this.Activity);
                alertDialog.SetTitle("Error");
                alertDialog.SetMessage(ex.Message);
                alertDialog.SetNeutralButton("Ok", delegate
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
                Log.Error("Get Location", ex.Message);
            }
        }

        /// <summary>
        /// Swaps the folder list into the shared placeholder without adding a back-stack entry.
        /// </summary>
        public void Back()
        {
            var ft = FragmentManager.BeginTransaction();
            ft.Replace(Resource.Id.FragmentPlaceHolder, new TranscriptionFolderList());
            ft.Commit();
        }
        /// <summary>
        /// Builds the filter set from the inputs and navigates to the result list. It returns
        /// early, without navigating, when only one bound of a date range is set.
        /// </summary>
        public void Search()
        {
            // This is the value OnCreateView uses as the title when a status is given.
            GlobalSession.tStatus = "Search Result";
            string ptName = string.Empty;
            int? ptId = null;
            if (!string.IsNullOrEmpty(txtPtname.Text))
            {
                ptName = txtPtname.Text;
            }
            if (!string.IsNullOrEmpty(txtPtid.Text))
            {
                // Convert.ToInt32 throws on non-numeric or out-of-range text; the exception
                // propagates to btnSearch_Click.
                ptId = Convert.ToInt32(txtPtid.Text);
            }
            int? TranscriptionID = null;
            if (!string.IsNullOrEmpty(txtTid.Text))
            {
                TranscriptionID = Convert.ToInt32(txtTid.Text);
            }
            int? doctypeID = null;
            // A lifted comparison with null yields false, so both an unset selection and the
            // "None" entry (0) leave doctypeID null.
            if (selectedDoc > 0)
            {
                doctypeID = selectedDoc;
            }
            int? locationID = null;
            if (selectedLoc > 0)
            {
                locationID = selectedLoc;
            }
            DateTime? ApptDtStart = null;
            DateTime? ApptDtEnd = null;
            // A bound is parsed only when both the stored string and the visible text are
            // non-empty; otherwise it stays null.
            if (!string.IsNullOrEmpty(appodtSt))
            {
                if (!string.IsNullOrEmpty(textAppoDtSt.Text))
                {
                    try
                    {
                        // A parse failure shows an error dialog but the search still proceeds,
                        // with this bound left null.
                        ApptDtStart = DateTime.Parse(appodtStNew);
                    }

                    catch (Exception ex)
                    {
                        AlertDialog.Builder alertDialog = new AlertDialog.Builder(Context);
                        alertDialog.SetTitle("Error1");
                        alertDialog.SetMessage(ex.Message);
                        alertDialog.SetNeutralButton("Ok", delegate
                        {
                            alertDialog.Dispose();
                        });
                        alertDialog.Show();
                    }
                }
            }

            if (!string.IsNullOrEmpty(appodtEnd))
            {
                if (!string.IsNullOrEmpty(txtAppoDtEnd.Text))
                {
                    try
                    {
                        ApptDtEnd = DateTime.Parse(appodtEndNew);
                    }

                    catch (Exception ex)
                    {
                        AlertDialog.Builder alertDialog = new AlertDialog.Builder(Context);
                        alertDialog.SetTitle("Error2");
                        alertDialog.SetMessage(ex.Message);
                        alertDialog.SetNeutralButton("Ok", delegate
                        {
                            alertDialog.Dispose();
                        });
                        alertDialog.Show();
                    }
                }
            }

            // Exactly one appointment bound set, for example a start date with the end cleared,
            // shows "Invalid" and stops. Both set or neither set passes.
            if (!string.IsNullOrEmpty(appodtSt) || !string.IsNullOrEmpty(appodtEnd))
            {
                if (string.IsNullOrEmpty(appodtSt) || string.IsNullOrEmpty(appodtEnd))
                {
                    AlertDialog.Builder alertDialog = new AlertDialog.Builder(activit);
                    alertDialog.SetTitle("Invalid");
                    alertDialog.SetMessage("Select start and end appointment date");
                    alertDialog.SetNeutralButton("Ok", delegate
                    {
                        alertDialog.Dispose();
                    });
                    alertDialog.Show();
                    return;
                }
            }

            // The same pair rule for dictation dates. It runs after the appointment dates are
            // parsed but before the dictation dates are.
            if (!string.IsNullOrEmpty(dictdtSt) || !string.IsNullOrEmpty(dictdtEnd))
            {
                if (string.IsNullOrEmpty(dictdtSt) || string.IsNullOrEmpty(dictdtEnd))
                {
                    AlertDialog.Builder alertDialog = new AlertDialog.Builder(activit);
                    alertDialog.SetTitle("Invalid");
                    alertDialog.SetMessage("Select start and end dictation date");
                    alertDialog.SetNeutralButton("Ok", delegate
                    {
                        alertDialog.Dispose();
                    });
                    alertDialog.Show();
                    return;
                }
            }

            DateTime? DictDtStart = null;
            DateTime? DictDtEnd = null;
            if (!string.IsNullOrEmpty(dictdtSt))
            {
                if (!string.IsNullOrEmpty(txtDictDtSt.Text))
                {
                    try
                    {
                        DictDtStart = DateTime.Parse(dictdtStNew);
                    }

                    catch (Exception ex)
                    {
                        AlertDialog.Builder alertDialog = new AlertDialog.Builder(Context);
                        alertDialog.SetTitle("Error3");
                        alertDialog.SetMessage(ex.Message);
                        alertDialog.SetNeutralButton("Ok", delegate
                        {
                            alertDialog.Dispose();
                        });
                        alertDialog.Show();
                    }
                }
            }
            if (!string.IsNullOrEmpty(dictdtEnd))
            {
                if (!string.IsNullOrEmpty(txtDictDtEnd.Text))
                {
                    try
                    {
                        DictDtEnd = DateTime.Parse(dictdtEndNew);
                    }

                    catch (Exception ex)
                    {
                        AlertDialog.Builder alertDialog = new AlertDialog.Builder(Context);
                        alertDialog.SetTitle("Error4");
                        alertDialog.SetMessage(ex.Message);
                        alertDialog.SetNeutralButton("Ok", delegate
                        {
                            alertDialog.Dispose();
                        });
                        alertDialog.Show();
                    }
                }
            }
            // All filters go to the result fragment, together with statID; null values mean no
            // filter. The fragment is replaced without a back-stack entry.
            var ft = FragmentManager.BeginTransaction();
            ft.Replace(Resource.Id.FragmentPlaceHolder, new ListTranscription(GlobalSession.ClientStaffID, ptName, ptId, doctypeID, locationID, TranscriptionID,
                ApptDtStart, ApptDtEnd, DictDtStart, DictDtEnd, statID));
            ft.Commit();
        }
        /// <summary>
        /// A confirmation dialog is shown only while SaveSkipPtSetting is "Yes"; any other value
        /// logs out at once. Logging out resets the session values and starts MainActivity.
        /// </summary>
        private void LogOut()
        {
            if (BrideTia.Helpers.Settings.SaveSkipPtSetting == "Yes")
            {
                logoutbuilder = new AlertDialog.Builder(Activity);
                logoutbuilder.SetTitle("Are you sure you want to logout ?");
                logoutbuilder.SetMultiChoiceItems(option, checkedItems, OnMultiChoiceClickListener);
                // logoutalert is assigned from Create() before the dialog is shown, so the button
                // handlers can dismiss it.
                logoutbuilder.SetPositiveButton("Yes", (a, c) =>
                {
                    logoutalert.Dismiss();
                    GlobalSession.ResetSessionValues();
                    Intent intent = new Intent(Activity, typeof(MainActivity));
                    StartActivity(intent); ;
                });
                logoutbuilder.SetNeutralButton("No", (a, c) =>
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
                StartActivity(intent); ;
            }
        }

        /// <summary>
        /// Writes the setting as soon as the box is toggled, even if the user then taps No.
        /// Checking it stores "" so later logouts skip the dialog; unchecking restores "Yes".
        /// </summary>
        void OnMultiChoiceClickListener(object sender, Android.Content.DialogMultiChoiceClickEventArgs e)
        {
            var currentItemChecked = e.IsChecked;
            if (currentItemChecked)
            {
                Helpers.Settings.SaveSkipPtSetting = "";
            }
            else
            {
                Helpers.Settings.SaveSkipPtSetting = "Yes";
            }
        }
        /// <summary>
        /// Chains the guide steps. After the back step, the same builder is retargeted at the
        /// logout item and shown. After the logout step the method returns, which ends the guide.
        /// Any other target rebuilds and reshows the builder as it stands.
        /// </summary>
        public void OnDismiss(View view)
        {
            switch (view.Id)
            {
                case Resource.Id.menu_logout:
                    return;
                case Resource.Id.menu_back:
                    // The builder is changed in place; the Build call at the end of the method
                    // picks up this target and the title, text and gravity set below.
                    buildr.SetTargetView(logoutView).Build();
                    buildr.SetTitle("Logout");
                    buildr.SetContentText("Go to new login \n from here");
                    buildr.SetGravity(Gravity.Center);
                    break;
            }
            mGuideView = buildr.Build();
            mGuideView.Show();
        }
    }
}
