/*
 * Shows a patient form, fills it from the cached patient list in GlobalSession when a patient id
 * is set, and saves edits or a new patient through a web service. OnCreate must bind every view
 * before PopulateData runs, because PopulateData writes straight into those views. A save runs
 * ValidateUser, builds a PatientVM from the fields and updates the matching cached entry. It then
 * posts the data through UpdatePtInfo and, when the reply is a positive id, moves GlobalSession to
 * that patient and offers a jump to SearchPatient. The date picker writes the birth date label as
 * MM/dd/yyyy, and saving parses that same format back.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Support.V4.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using eRecordBusiness.Model;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json;


using System.Text;
using System.Threading.Tasks;
using BrideTia;
using Java.Util;
using Plugin.Connectivity;
using System.Globalization;
namespace BrideTia.Fragments
{
    /// <summary>
    /// Activity holding the add/edit patient form; its fields are bound once in OnCreate and read
    /// or written by every handler below.
    /// </summary>
    [Activity(Icon = "@drawable/elogo", Theme = "@style/Theme.DesignDemo")]
    public class AddEditNewPatient:AppCompatActivity
    {
        private Button BtnSave;
        private Button BtnCancle;
        private EditText etPtId;
        private EditText etFirstName;
        private EditText etLastName;
        private EditText etHomePhone;
        private EditText etWorkPhone;
        private EditText etEmail;
        private EditText etAddress1;
        private EditText etAddress2;
        private EditText etSuburb;
        private EditText etCountry;
        private EditText etState;
        private EditText etPostCode;
        private TextView tvDob;
        private RadioButton rbMale;
        private RadioButton rbFemale;
        private ImageView imgCalender;
        private DatePickerDialog dtDialog;
        private CheckBox cbAddToDb;
        /// <summary>
        /// Long-form date text ("MMMM dd, yyyy") set by the date handlers; imgCalender_click parses
        /// it back to get the picker's start date.
        /// </summary>
        private String dt;
        /// <summary>
        /// Non-cancelable spinner built in OnCreate; GetPatient shows it around its request and
        /// hides it on both success and error.
        /// </summary>
        private ProgressDialog progress;
        /// <summary>
        /// Replaced with a fresh PatientVM on each save; GetPatient also assigns it from the
        /// service reply.
        /// </summary>
        public PatientVM Patient { get; set; }
        /// <summary>
        /// Rebuilt from scratch on every ValidateUser call, so earlier messages never build up.
        /// </summary>
        string _message = string.Empty;
        string _newLine = System.Environment.NewLine;

        /// <summary>
        /// Binds views before PopulateData runs, since PopulateData writes into them and would fail
        /// on unbound fields.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Create your application here
            SetContentView(Resource.Layout.addeditnewpatient);
            Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);

            SetSupportActionBar(toolbar);
            // The session name set after a successful save becomes the title; with no name, the
            // title is "New Patient".
            if (!string.IsNullOrEmpty(GlobalSession.PatientName))
            {
                SupportActionBar.Title = GlobalSession.PatientName;
            }
            else
            {
                SupportActionBar.Title = "New Patient";
            }
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            BtnSave = FindViewById<Button>(Resource.Id.btnSave);
            BtnSave.Click += BtnSave_click;

            BtnCancle = FindViewById<Button>(Resource.Id.btnCancel);
            BtnCancle.Click += BtnCancle_Click;


            rbMale = FindViewById<RadioButton>(Resource.Id.rbMale);
            rbFemale = FindViewById<RadioButton>(Resource.Id.rbFemale);
            imgCalender = FindViewById<ImageView>(Resource.Id.imgCalender);
            imgCalender.Click += imgCalender_click;
            cbAddToDb = FindViewById<CheckBox>(Resource.Id.cbInfoAddToDb);
            etPtId = FindViewById<EditText>(Resource.Id.etPtId);
            etFirstName = FindViewById<EditText>(Resource.Id.etPtFirstName);
            etLastName = FindViewById<EditText>(Resource.Id.etPtLastName);
            tvDob = FindViewById<TextView>(Resource.Id.etPtDob);

            etHomePhone = FindViewById<EditText>(Resource.Id.etPtHomePhone);
            etWorkPhone = FindViewById<EditText>(Resource.Id.etPtWorkPhone);
            etEmail = FindViewById<EditText>(Resource.Id.etPtEmail);
            etAddress1 = FindViewById<EditText>(Resource.Id.etPtAddress1);
            etAddress2 = FindViewById<EditText>(Resource.Id.etPtAddress2);
            etSuburb = FindViewById<EditText>(Resource.Id.etPtSuburb);
            etCountry = FindViewById<EditText>(Resource.Id.etPtCountry);
            etState = FindViewById<EditText>(Resource.Id.etPtState);
            etPostCode = FindViewById<EditText>(Resource.Id.etPtPostCode);
            // The id box is display only; it is filled by PopulateData or GetPatient and never
            // read back on save.
            etPtId.Enabled = false;

            progress = new ProgressDialog(this);
            progress.Indeterminate = true;
            progress.SetProgressStyle(ProgressDialogStyle.Spinner);
            progress.SetMessage("Loading... ");
            progress.SetCancelable(false);
            // A positive session id means editing an existing patient. Null, zero or a negative id
            // leaves the form empty for a new one.
            if (GlobalSession.PatientID != null && GlobalSession.PatientID > 0)
            {
                PopulateData();
            }
            // Set after population, so the box is always checked and locked, and every save marks
            // the patient IsAddToDB.
            cbAddToDb.Checked = true;
            cbAddToDb.Enabled = false;
        }

        /// <summary>
        /// The start date is today, reached by formatting and parsing back. DatePickerDialog takes
        /// zero-based months, so March (3) is passed as 2. MaxDate is today in milliseconds since
        /// the epoch, so future birth dates can't be chosen.
        /// </summary>
        private void imgCalender_click(object sender, EventArgs e)
        {
            Java.Util.Calendar c = Java.Util.Calendar.Instance;
            Java.Util.Date today = c.Time;


            dt = DateTime.Now.ToString("MMMM dd, yyyy");
            DateTime startDate = DateTime.Parse(dt);
            dtDialog = new DatePickerDialog(this,
               OnDateSet
               , startDate.Year
               , (startDate.Month - 1)
               , startDate.Day);
            // Replaces the dialog's extra buttons with "Today" and "Cancel", wired to the handlers
            // below.
            dtDialog.SetButton2("Today", OnSetTodate);
            dtDialog.SetButton3("Cancel", OnCancel);
            dtDialog.DatePicker.MaxDate = today.Time;
            dtDialog.Show();
        }

        /// <summary>
        /// Writes the label month-first. For example, 7 March 1990 becomes "03/07/1990", which
        /// BtnSave_click parses with the invariant culture.
        /// </summary>
        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            dt = e.Date.ToString("MMMM dd, yyyy");
            (tvDob).Text = e.Date.ToString("MM/dd/yyyy");
        }
        /// <summary>
        /// Sets the birth date to today whatever date the picker is showing.
        /// </summary>
        private void OnSetTodate(object sender, DialogClickEventArgs e)
        {
            dt = DateTime.Now.ToString("MMMM dd, yyyy");
            (tvDob).Text = DateTime.Now.ToString("MM/dd/yyyy");
        }
        private void OnCancel(object sender, DialogClickEventArgs e)
        {
            dtDialog.Hide();
        }
        private void BtnCancle_Click(object sender, EventArgs e)
        {
            this.Finish();
        }

        /// <summary>
        /// Async void handler: nothing runs unless both names are present. The form becomes a
        /// PatientVM, the cached copy is updated when editing, and the result of the post decides
        /// between the success and error dialogs.
        /// </summary>
        private async void BtnSave_click(object sender, EventArgs e)
        {
            if (ValidateUser())
            {
                string sGender = string.Empty;
                // If rbMale is not checked the result is "F", even when neither button is checked.
                if (rbMale.Checked)
                {
                    sGender = "M";
                }
                else
                {
                    sGender = "F";
                }
                // Each save builds a new model. The id comes from the session, and for a new
                // patient the id returned by the service is put into it later.
                Patient = new PatientVM();
                Patient.PatientID = GlobalSession.PatientID.Value;
                Patient.FirstName = etFirstName.Text;
                Patient.LastName = etLastName.Text;
                // An empty label leaves DOB unset. Non-empty text is month-first, so it is parsed
                // with the invariant culture whatever the device's locale.
                if (!string.IsNullOrEmpty(tvDob.Text) && tvDob.Text != "")
                {
                    Patient.DOB = Convert.ToDateTime(tvDob.Text, CultureInfo.InvariantCulture);
                }
                if (rbMale.Checked)
                {
                    Patient.Gender = "M";
                }
                else
                {
                    Patient.Gender = "F";
                }

                Patient.Mobile = etHomePhone.Text;
                Patient.WorkPhone = etWorkPhone.Text;
                Patient.Email = etEmail.Text;
                Patient.Address1 = etAddress1.Text;
                Patient.Address2 = etAddress2.Text;
                Patient.Suburb = etSuburb.Text;
                Patient.Country = etCountry.Text;
                Patient.State = etState.Text;
                Patient.PostalCode = etPostCode.Text;
                // Only ever sets true; when unchecked the model's default is left.
                if (cbAddToDb.Checked)
                {
                    Patient.IsAddToDB = true;
                }

                // When editing, the cached entry with the same id gets the form values in place,
                // so lists built from ptDtls show them without a refetch. This runs before the
                // post, so the cache keeps the edits even when the service reports failure.
                if (GlobalSession.PatientID != null && GlobalSession.PatientID > 0)
                {

                    foreach (var pVm in GlobalSession.ptDtls)
                    {
                        if (pVm.PatientID == GlobalSession.PatientID)
                        {
                            pVm.FirstName = etFirstName.Text;
                            pVm.LastName = etLastName.Text;
                            if (!string.IsNullOrEmpty(tvDob.Text) && tvDob.Text != "")
                            {
                                pVm.DOB = Convert.ToDateTime(tvDob.Text, CultureInfo.InvariantCulture);
                            }
                            if (rbMale.Checked)
                            {
                                pVm.Gender = "M";
                            }
                            else
                            {
                                pVm.Gender = "F";
                            }
                            pVm.Mobile = etHomePhone.Text;
                            pVm.WorkPhone = etWorkPhone.Text;
                            pVm.Email = etEmail.Text;
                            pVm.Address1 = etAddress1.Text;
                            pVm.Address2 = etAddress2.Text;
                            pVm.Suburb = etSuburb.Text;
                            pVm.Country = etCountry.Text;
                            pVm.State = etState.Text;
                            pVm.PostalCode = etPostCode.Text;
                            if (cbAddToDb.Checked)
                            {
                                pVm.IsAddToDB = true;
                            }
                        }
                    }
                }
                // Wraps the model with the current staff id as the request body.
                PtUpdate ptd = new PtUpdate();
               
                ptd.ptVm = Patient;
                ptd.ClientStaffID = GlobalSession.ClientStaffID;
                // The post is awaited, so the UI thread stays free meanwhile. A return of zero or
                // less means failure.
                int ptid = await UpdatePtInfo(ptd);
                if (ptid > 0)
                {
                    // New-patient path: the returned id is stored on the model, which is then
                    // added to the cache so later PopulateData calls can find it.
                    if (GlobalSession.PatientID <= 0)
                    {
                        Patient.PatientID = ptid;
                        GlobalSession.ptDtls.Add(Patient);
                    }
                    // The session now points at the saved patient. The name is "First Last", and
                    // InfoPtDob is long-form or null when no birth date was set.
                    GlobalSession.PatientID = ptid;
                    GlobalSession.PatientName = etFirstName.Text + " " + etLastName.Text;
                    GlobalSession.InfoPtGender = sGender;
                    GlobalSession.InfoPtDob = Patient.DOB?.ToString("MMMM dd, yyyy");
                    Android.App.AlertDialog.Builder alertDialog = new Android.App.AlertDialog.Builder(this);
                    alertDialog.SetTitle("Success");
                    alertDialog.SetMessage("Patent Info Updated");
                    // Ok opens SearchPatient; this activity is not finished here, so it stays on
                    // the back stack.
                    alertDialog.SetNeutralButton("Ok", (senderAlert, args) =>
                    {
                        alertDialog.Dispose();
                        Intent searchPt = new Intent(this, typeof(SearchPatient));
                        this.StartActivity(searchPt);

                    });
                    alertDialog.Show();
                }
                else
                {
                    Android.App.AlertDialog.Builder alertDialog = new Android.App.AlertDialog.Builder(this);
                    alertDialog.SetTitle("Error");
                    alertDialog.SetMessage("Some error occured");
                    alertDialog.SetNeutralButton("Ok", (senderAlert, args) =>
                    {
                        alertDialog.Dispose();

                    });
                    alertDialog.Show();
                }
            }
        }

        /// <summary>
        /// Fetches one patient as JSON and fills the form the same way PopulateData does. The csid
        /// query value is taken from GlobalSession, and piId is appended as given.
        /// </summary>
        private async void GetPatient(int ClientStaffID, int? piId)
        {
            try
            {
                progress.Show();
                HttpClient httpClient = new HttpClient();
                var response = await httpClient.GetAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://mobile.example") + "/EnableMobileService/api/eRecord/GetFilteredPatient?csid=" + GlobalSession.ClientStaffID + "&piId=" + piId);
                var stringContent = await response.Content.ReadAsStringAsync();
                Patient = JsonConvert.DeserializeObject<PatientVM>(stringContent);
                // A null result or a non-positive id leaves every field as it was, but the spinner
                // is still hidden.
                if (Patient != null && Patient.PatientID > 0)
                {
                    etPtId.Text = Patient.PatientID.ToString();
                    etFirstName.Text = Patient.FirstName;
                    etLastName.Text = Patient.LastName;
                    if (Patient.DOB != null)
                    {
                        (tvDob).Text = Patient.DOB.Value.ToString("MM/dd/yyyy");
                    }
                    // Any gender other than "M", including null, selects female.
                    if (Patient.Gender != null && Patient.Gender == "M")
                    {
                        rbMale.Checked = true;
                    }
                    else
                    {
                        rbFemale.Checked = true;
                    }
                    etHomePhone.Text = Patient.Mobile;
                    etWorkPhone.Text = Patient.WorkPhone;
                    etEmail.Text = Patient.Email;
                    etAddress1.Text = Patient.Address1;
                    etAddress2.Text = Patient.Address2;
                    etSuburb.Text = Patient.Suburb;
                    etCountry.Text = Patient.Country;
                    etState.Text = Patient.State;
                    etPostCode.Text = Patient.PostalCode;
                }
                progress.Hide();
            }
            catch (Exception ex)
            {
                progress.Hide();
                Android.App.AlertDialog.Builder alertDialog = new Android.App.AlertDialog.Builder(this);
                alertDialog.SetTitle("Error");
                alertDialog.SetMessage(ex.Message.ToString());
                alertDialog.SetNeutralButton("Ok", (sender, e) =>
                {
                    alertDialog.Dispose();

                });
                alertDialog.Show();
            }
        }

        /// <summary>
        /// Looks up the first cached patient whose id matches the session id; with no match, the
        /// form stays empty.
        /// </summary>
        public void PopulateData()
        {
            var pt = GlobalSession.ptDtls.Where(p => p.PatientID == GlobalSession.PatientID)
                    .FirstOrDefault();
            if (pt != null && pt.PatientID > 0)
            {
                etPtId.Text = pt.PatientID.ToString();
                etFirstName.Text = pt.FirstName;
                etLastName.Text = pt.LastName;
                if (pt.DOB != null)
                {
                    (tvDob).Text = pt.DOB.Value.ToString("MM/dd/yyyy");
                }
                // As in GetPatient, only "M" selects male; everything else selects female.
                if (pt.Gender != null && pt.Gender == "M")
                {
                    rbMale.Checked = true;
                }
                else
                {
                    rbFemale.Checked = true;
                }
                etHomePhone.Text = pt.Mobile;
                etWorkPhone.Text = pt.WorkPhone;
                etEmail.Text = pt.Email;
                etAddress1.Text = pt.Address1;
                etAddress2.Text = pt.Address2;
                etSuburb.Text = pt.Suburb;
                etCountry.Text = pt.Country;
                etState.Text = pt.State;
                etPostCode.Text = pt.PostalCode;
            }
        }
        /// <summary>
        /// Serializes the request as UTF-8 JSON, POSTs it and expects the body to be a bare
        /// integer. For example, a reply of "42" returns 42. A network error, an HTTP error or a
        /// non-numeric body returns 0, which BtnSave_click treats as failure. It is static and
        /// touches no views.
        /// </summary>
        public static async Task<int> UpdatePtInfo(PtUpdate inf)
        {
            try
            {
                using (var client = new WebClient())
                {
                        client.Headers["Content-type"] = "application/json; charset=utf-8";
                    client.Encoding = Encoding.UTF8;
                    string dataToSend = JsonConvert.SerializeObject(inf);
                    var response = await client.UploadStringTaskAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://mobile.example") + "/EnableMobileService/api/eRecord/UpdatePatientInfo", "POST", dataToSend);
                    return Convert.ToInt32(response);
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }
        /// <summary>
        /// Only first and last name are required. Each empty one adds a bullet line, so with both
        /// empty the dialog lists both and the result is false. Whitespace-only text passes, since
        /// only null or empty is checked.
        /// </summary>
        private bool ValidateUser()
        {
            _message = "Please provide required information." + _newLine + _newLine;
            var iCount = 0;
            if (string.IsNullOrEmpty(etFirstName.Text))
            {
                iCount = iCount + 1;
                _message = _message + "* First Name." + _newLine;
            }
            if (string.IsNullOrEmpty(etLastName.Text))
            {
                iCount = iCount + 1;
                _message = _message + "* Last Name." + _newLine;
            }
            // The dialog is only shown when something is missing; a true result shows nothing.
            if (iCount > 0)
            {
                Android.App.AlertDialog.Builder alertDialog = new Android.App.AlertDialog.Builder(this);
                alertDialog.SetTitle("Info");
                alertDialog.SetMessage(_message);
                alertDialog.SetNeutralButton("Ok", (sender, e) =>
                {
                    alertDialog.Dispose();

                });
                alertDialog.Show();
                return false;
            }
            return true;
        }
        /// <summary>
        /// Removes double quotes, single quotes, question marks, greater-than signs and square
        /// brackets. For example, "O'Brien [x]?" becomes "OBrien x".
        /// </summary>
        public static string FormatString(string line)
        {
            return line.Replace("\"", "").Replace("'", "").Replace("?", "").Replace(">", "").Replace("[", "").Replace("]", "");
        }
        /// <summary>
        /// Back simply closes this activity without saving or asking.
        /// </summary>
        public override void OnBackPressed()
        {
            this.Finish();
        }
        /// <summary>
        /// Sends the toolbar's up arrow through the same close path as the back key.
        /// </summary>
        public override bool OnSupportNavigateUp()
        {
            OnBackPressed();
            return true;
        }


    }
}
