/*
 * Runs an Android screen for creating or editing a patient record against the eRecord web service.
 * OnCreate binds the form and, when the session holds a positive patient id, starts GetPatient to
 * fetch that patient and fill the fields once the reply arrives. The birth date is picked through
 * a DatePickerDialog capped at today and kept as MM/dd/yyyy text in tvDob, which save parses back.
 * Save checks the names and email, builds a PatientVM from the fields, posts it with the staff id
 * through UpdatePtInfo, and on a positive returned id writes id, name, gender and birth date into
 * GlobalSession before opening RecorderInfo. Cancel, back and the toolbar up arrow all finish the
 * activity.
 */
using System;
using System.Globalization;
using System.Text;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Graphics;

using eRecordBusiness.Model;
using Newtonsoft.Json;
using System.Net.Http;
using Android.Support.V7.App;
using AlertDialog = Android.App.AlertDialog;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace BrideTia.Fragments
{
    [Activity(Icon = "@drawable/elogo", Theme = "@style/Theme.DesignDemo")]
    public class EditNewPatient : AppCompatActivity
    {
        Button BtnSave;
        Button BtnCancle;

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
        /// <summary>
        /// Holds the birth date as MM/dd/yyyy text. The picker handlers and GetPatient write it,
        /// and BtnSave_click parses it with that same pattern.
        /// </summary>
        private TextView tvDob;
        private RadioButton rbMale;
        private RadioButton rbFemale;
        private ImageView imgCalender;
        /// <summary>
        /// Kept as a field so OnCancel can hide the dialog that imgCalender_click created.
        /// </summary>
        private DatePickerDialog dtDialog;
        private CheckBox cbAddToDb;
        private ProgressDialog progress;
        /// <summary>
        /// dt holds the last picked date as "MMMM dd, yyyy" text. ValidateUser rebuilds _message
        /// from scratch on each call, so text from an earlier attempt never carries over.
        /// </summary>
        string dt, _message = string.Empty;
        string _newLine = System.Environment.NewLine;

        /// <summary>
        /// Set by save to "M" or "F" and copied to GlobalSession.InfoPtGender only after a
        /// successful post.
        /// </summary>
        string gender = string.Empty;

        private LinearLayout llAddToDb;
        /// <summary>
        /// Filled by GetPatient from the service reply, then replaced by a new object built from
        /// the form on each save.
        /// </summary>
        public PatientVM Patient { get; set; }

        /// <summary>
        /// Every view is found before GetPatient starts, because the fetch continuation writes
        /// straight into these fields.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.NewPtLayout);

            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            if (!string.IsNullOrEmpty(GlobalSession.PatientName))
            {
                SupportActionBar.Title = GlobalSession.PatientName;
            }
            else
            {
                SupportActionBar.Title = "New Patient";
            }

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            llAddToDb = FindViewById<LinearLayout>(Resource.Id.ll_addtodb);

            BtnSave = FindViewById<Button>(Resource.Id.btnSave);
            BtnSave.Click += BtnSave_click;
            BtnCancle = FindViewById<Button>(Resource.Id.btnCancle);
            BtnCancle.Click += BtnCancle_Click;
            rbMale = FindViewById<RadioButton>(Resource.Id.rbMale);
            rbFemale = FindViewById<RadioButton>(Resource.Id.rbFemale);
            imgCalender = FindViewById<ImageView>(Resource.Id.imgCalender);
            imgCalender.Click += imgCalender_click;

            cbAddToDb= FindViewById<CheckBox>(Resource.Id.cb_addtodb);

            etPtId = FindViewById<EditText>(Resource.Id.etPatientId);
            etFirstName = FindViewById<EditText>(Resource.Id.etFirstName);
            etLastName = FindViewById<EditText>(Resource.Id.etLastName);
            tvDob = FindViewById<TextView>(Resource.Id.tvDob);
            etHomePhone = FindViewById<EditText>(Resource.Id.etHomePhone);
            etWorkPhone = FindViewById<EditText>(Resource.Id.etWorkPhone);
            etEmail = FindViewById<EditText>(Resource.Id.etEmail);
            etAddress1 = FindViewById<EditText>(Resource.Id.etAddress1);
            etAddress2 = FindViewById<EditText>(Resource.Id.etAddress2);
            etSuburb = FindViewById<EditText>(Resource.Id.etSubUrb);
            etCountry = FindViewById<EditText>(Resource.Id.etCountry);
            etState = FindViewById<EditText>(Resource.Id.etState);
            etPostCode = FindViewById<EditText>(Resource.Id.etPostCode);

            // The id box only displays the server id; the id that is saved comes from
            // GlobalSession.PatientID.
            etPtId.Enabled = false;

            // The spinner cannot be cancelled, so the form stays covered until GetPatient hides it
            // on success or on error.
            progress = new ProgressDialog(this);
            progress.Indeterminate = true;
            progress.SetProgressStyle(ProgressDialogStyle.Spinner);
            progress.SetMessage("Loading... ");
            progress.SetCancelable(false);

            // Only a positive id starts a fetch; a null or 0 id leaves the form empty for a new
            // patient. GetPatient is async void and not awaited, so the lines below run before the
            // reply arrives.
            if (GlobalSession.PatientID != null)
            {
                if (GlobalSession.PatientID > 0)
                {
                    GetPatient(GlobalSession.ClientStaffID, GlobalSession.PatientID);
                }
            }

            // The add-to-database box is always checked, disabled and hidden, so save always sends
            // IsAddToDB as true.
            cbAddToDb.Checked = true;
            cbAddToDb.Enabled = false;
            llAddToDb.Visibility = ViewStates.Gone;

        }

        /// <summary>
        /// Opens the picker on today's date. DatePickerDialog counts months from zero, so 5 March
        /// starts it with month 2.
        /// </summary>
        private void imgCalender_click(object sender, EventArgs e)
        {
            Java.Util.Calendar calendar = Java.Util.Calendar.Instance;
            Java.Util.Date today = calendar.Time;

            dt = DateTime.Now.ToString("MMMM dd, yyyy");

            DateTime startDate = DateTime.Parse(dt);

            dtDialog = new DatePickerDialog(this, OnDateSet, startDate.Year, startDate.Month - 1, startDate.Day);
            // "Today" fills in the current date through OnSetTodate, and "Cancel" hides the dialog
            // through OnCancel.
            dtDialog.SetButton2("Today", OnSetTodate);
            dtDialog.SetButton3("Cancel", OnCancel);
            // MaxDate takes milliseconds since the epoch, and Java's Date.Time gives exactly that,
            // so no future birth date can be picked.
            dtDialog.DatePicker.MaxDate = today.Time;
            dtDialog.Show();
        }

        /// <summary>
        /// e.Date is a DateTime with the month already corrected, so it is formatted directly in
        /// both the long form and the form that save parses.
        /// </summary>
        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            dt = e.Date.ToString("MMMM dd, yyyy");
            tvDob.Text = e.Date.ToString("MM/dd/yyyy");
        }

        private void OnSetTodate(object sender, DialogClickEventArgs e)
        {
            dt = DateTime.Now.ToString("MMMM dd, yyyy");
            tvDob.Text = DateTime.Now.ToString("MM/dd/yyyy");
        }

        private void OnCancel(object sender, DialogClickEventArgs e)
        {
            dtDialog.Hide();
        }

        /// <summary>
        /// Fetches one patient and fills the form. The query takes csid from
        /// GlobalSession.ClientStaffID and piId from the argument, so csid 12 and piId 7 give
        /// "…GetFilteredPatient?csid=12&amp;piId=7". A failure in the request, the read or the JSON
        /// parsing lands in the catch.
        /// </summary>
        private async void GetPatient(int ClientStaffID, int? piId)
        {
            
            
            try
            {
                progress.Show();
                 var httpClient = new HttpClient();

                var response = await httpClient.GetAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://records.example") + "/EnableMobileService/api/eRecord/GetFilteredPatient?csid="
                    + GlobalSession.ClientStaffID + "&piId=" + piId);
                var responseContent = await response.Content.ReadAsStringAsync();
                httpClient.Dispose();

                this.Patient = JsonConvert.DeserializeObject<PatientVM>(responseContent);

                // Fields are filled only for a patient with a positive id; any other reply leaves
                // the form as it was, though the spinner is still hidden.
                if (Patient != null)
                {
                    if (Patient.PatientID > 0)
                    {
                        etPtId.Text = Patient.PatientID.ToString();
                        etFirstName.Text = Patient.FirstName;
                        etLastName.Text = Patient.LastName;

                        if (Patient.DOB.HasValue)
                        {
                            tvDob.Text = Patient.DOB.Value.ToString("MM/dd/yyyy");
                        }

                        // Only "M" checks the male button; any other value, null included, checks
                        // the female one.
                        if (Patient.Gender != null)
                        {
                            if (Patient.Gender == "M")
                            {
                                rbMale.Checked = true;
                            }
                            else
                            {
                                rbFemale.Checked = true;
                            }
                        }
                        else
                        {
                            rbFemale.Checked = true;
                        }

                        // The home phone box shows Mobile, and save writes that box back to
                        // Mobile, so the value round-trips.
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
                }

                progress.Hide();
            }
            catch (Exception e)
            {
                // The spinner is hidden before the alert so the alert is not left behind a modal
                // spinner.
                progress.Hide();
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(this);
                alertDialog.SetTitle("Error");
                alertDialog.SetMessage(e.Message.ToString());
                alertDialog.SetNeutralButton("Ok", delegate
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
            }
        }

        /// <summary>
        /// Validates the form, builds and posts the patient, then reports the result. The handler
        /// is async void, so it returns to the UI thread at the await and resumes when UpdatePtInfo
        /// finishes.
        /// </summary>
        async void BtnSave_click(object sender, EventArgs e)
        {
            if (ValidateUser())
            {
                if (rbMale.Checked)
                {
                    gender = "M";
                }
                else
                {
                    gender = "F";
                }

                // Email is optional. It is checked only when something was typed, and an invalid
                // entry stops the save before any request is made.
                if (!string.IsNullOrEmpty(etEmail.Text))
                {
                    if (!BrideTia.Helpers.Help.isEmailValid(etEmail.Text))
                    {
                        AlertDialog.Builder alertDialog = new AlertDialog.Builder(this);
                        alertDialog.SetTitle("Invalid");
                        alertDialog.SetMessage("Email id is not valid");
                        alertDialog.SetNeutralButton("Ok", delegate
                        {
                            alertDialog.Dispose();
                        });
                        alertDialog.Show();
                        return;
                    }
                }

                Patient = new PatientVM();
                // A screen opened without a patient (a null id) saves a new one, as with an id of 0.
                Patient.PatientID = GlobalSession.PatientID ?? 0;
                Patient.FirstName = etFirstName.Text;
                Patient.LastName = etLastName.Text;

                // When no date was picked, DOB is left unset, and the success branch then stores
                // null as InfoPtDob.
                if (!string.IsNullOrEmpty(tvDob.Text) && tvDob.Text != "")
                {
                    // The text is MM/dd/yyyy, so it is read with the invariant culture; the
                    // device's culture would read "03/04/2020" as 3 April on a day-first phone.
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

                // The box is fixed checked in OnCreate, so this always sets true. Nothing here
                // ever sets the flag to false.
                if (cbAddToDb.Checked)
                {
                    Patient.IsAddToDB = true;
                }

                // PtUpdate pairs the patient with the staff id and is sent as the JSON body.
                PtUpdate inf = new PtUpdate();
                inf.ptVm = Patient;
                inf.ClientStaffID = GlobalSession.ClientStaffID;

                // The post is awaited, so the UI thread stays free until the service replies. A
                // result of 0 means the save failed.
                int pid = await UpdatePtInfo(inf);

                // On success the session is updated for later screens. First name A and last name
                // B give PatientName "A B", and a DOB of 4 March 1990 gives InfoPtDob "March 04,
                // 1990".
                if (pid > 0)
                {
                    GlobalSession.PatientID = pid;
                    GlobalSession.PatientName = etFirstName.Text + " " + etLastName.Text;
                    GlobalSession.InfoPtGender = gender;
                    GlobalSession.InfoPtDob = Patient.DOB?.ToString("MMMM dd, yyyy");

                    AlertDialog.Builder alertDialog = new AlertDialog.Builder(this);
                    alertDialog.SetTitle("Success");
                    alertDialog.SetMessage("Patent Info Updated");
                    // Navigation happens only when OK is tapped. This activity is not finished
                    // here, so it stays beneath RecorderInfo.
                    alertDialog.SetNeutralButton("Ok", delegate
                    {
                        alertDialog.Dispose();
                        GlobalSession.CallingFromAppo = false;
                        Intent recorderInfo = new Intent(this, typeof(RecorderInfo));
                                    this.StartActivity(recorderInfo);
                    });
                    alertDialog.Show();
                }
                else
                {
                    AlertDialog.Builder alertDialog = new AlertDialog.Builder(this);
                    alertDialog.SetTitle("Error");
                    alertDialog.SetMessage("Some error occured");
                    alertDialog.SetNeutralButton("Ok", delegate
                    {
                        alertDialog.Dispose();
                    });
                    alertDialog.Show();
                }

            }
        }

        private void BtnCancle_Click(object sender, EventArgs e)
        {
            this.Finish();
        }

        /// <summary>
        /// Posts the update as UTF-8 JSON and reads the reply body as an integer id, so a body of
        /// "42" returns 42. Any exception returns 0, which the caller treats as failure: an error
        /// status from WebClient, a network fault, or a body that is not a number (a
        /// FormatException).
        /// </summary>
        public static async Task<int> UpdatePtInfo(PtUpdate inf)
        {
            try
            {
                using (var webClient = new System.Net.WebClient())
                {
                    webClient.Headers["Content-type"] = "application/json; charset=utf-8";
                    webClient.Encoding = System.Text.Encoding.UTF8;
                    var result = await webClient.UploadStringTaskAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://records.example") + "/EnableMobileService/api/eRecord/UpdatePatientInfo",
                       "POST", JsonConvert.SerializeObject(inf));
                    return Convert.ToInt32(result);
                }
            }
            catch (Exception)
            {
                return 0;
            }

        }

        /// <summary>
        /// Only first and last name are required. Each empty one adds a bullet line to _message, so
        /// with both empty errorCount is 2 and the alert lists both before returning false.
        /// </summary>
        bool ValidateUser()
        {
            _message = "Please provide required information." + _newLine + _newLine;

            int errorCount = 0;


            if (string.IsNullOrEmpty(etFirstName.Text))
            {
                errorCount = errorCount + 1;
                _message = _message + "* First Name." + _newLine;
            }

            if (string.IsNullOrEmpty(etLastName.Text))
            {
                errorCount = errorCount + 1;
                _message = _message + "* Last Name." + _newLine;
            }

          

            if (errorCount > 0)
            {
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(this);
                alertDialog.SetTitle("Info");
                alertDialog.SetMessage(_message);
                alertDialog.SetNeutralButton("Ok", delegate
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Removes double quotes, single quotes, ?, &gt; and square brackets, so "a[b]?" becomes
        /// "ab". A null line would throw on the first Replace.
        /// </summary>
        public static string FormatString(string line)
        {
            return line.Replace("\"", "").Replace("'", "").Replace("?", "").Replace(">", "").Replace("[", "").Replace("]", "");
        }

        /// <summary>
        /// Finishes the activity directly, with no confirmation and no save.
        /// </summary>
        public override void OnBackPressed()
        {
            this.Finish();
        }

        /// <summary>
        /// Sends the toolbar up arrow through OnBackPressed and returns true to mark it handled.
        /// </summary>
        public override bool OnSupportNavigateUp()
        {
            OnBackPressed();
            return true;
        }
    }
}
