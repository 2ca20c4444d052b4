/*
 * Runs an Android screen for creating or editing an associate (referrer) record against the
 * eRecord web service. OnCreate binds the form and, when the session holds a positive referrer id,
 * starts GetRefferer to fetch that record and fill the fields. Save checks the names and email,
 * builds a RefferDetailsVM from every field, and posts it with the staff id through UpdateRefInfo.
 * A positive returned id is stored with the full name in GlobalSession, and RecorderInfo opens
 * once the success alert is dismissed. Cancel, back and the toolbar up arrow all finish the
 * activity.
 */
using System;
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
using System.Net.Http;
using Newtonsoft.Json;
using Android.Support.V7.App;
using AlertDialog = Android.App.AlertDialog;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace BrideTia.Fragments
{
    [Activity(Icon = "@drawable/elogo", Theme = "@style/Theme.DesignDemo")]
    public class EditNewRefferer : AppCompatActivity
    {
        private EditText etFirstName;
        private EditText etLastName;
        private EditText etGreeting;
        private EditText etSpeciality;
        private EditText etAddress1;
        private EditText etAddress2;
        private EditText etSuburb;
        private EditText etCountry;
        private EditText etState;
        private EditText etPostCode;
        private EditText etEmail;
        private EditText etPhone;
        private EditText etFax;

        private Button BtnSave;
        private Button BtnCancle;
        private CheckBox cbAddToDb;

        /// <summary>
        /// The spinner shown while GetRefferer waits for the service. It cannot be cancelled by the
        /// user.
        /// </summary>
        private ProgressDialog progress;

        /// <summary>
        /// Rebuilt from scratch by ValidateUser on every call, so it never keeps text from an
        /// earlier attempt.
        /// </summary>
        private string _message = string.Empty;
        string _newLine = System.Environment.NewLine;

        private LinearLayout llAddToDb;

        /// <summary>
        /// Filled by GetRefferer from the service reply, then replaced by a new object built from
        /// the form on each save.
        /// </summary>
        public RefferDetailsVM Refferer { get; set; }
      
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.NewReffererLayout);

            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            // The title shows the session's referrer name, set here after a successful save, and
            // "New Associate" otherwise.
            if (!string.IsNullOrEmpty(GlobalSession.InfoReffererName))
            {
                SupportActionBar.Title = GlobalSession.InfoReffererName;
            }
            else
            {
                SupportActionBar.Title = "New Associate";
            }

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            etFirstName = FindViewById<EditText>(Resource.Id.etFirstName);
            etLastName = FindViewById<EditText>(Resource.Id.etLastName);
            etGreeting = FindViewById<EditText>(Resource.Id.etGreeting);
            etSpeciality = FindViewById<EditText>(Resource.Id.etSpeciality);

            etAddress1 = FindViewById<EditText>(Resource.Id.etAddress1);
            etAddress2 = FindViewById<EditText>(Resource.Id.etAddress2);
            etSuburb = FindViewById<EditText>(Resource.Id.etSubUrb);
            etCountry = FindViewById<EditText>(Resource.Id.etCountry);
            etState = FindViewById<EditText>(Resource.Id.etState);
            etPostCode = FindViewById<EditText>(Resource.Id.etPostCode);
            etEmail = FindViewById<EditText>(Resource.Id.etEmail);
            etPhone = FindViewById<EditText>(Resource.Id.etPhone);
            etFax = FindViewById<EditText>(Resource.Id.etFax);

            cbAddToDb = FindViewById<CheckBox>(Resource.Id.cb_addtodb);

            llAddToDb = FindViewById<LinearLayout>(Resource.Id.ll_addtodb);

            BtnSave = FindViewById<Button>(Resource.Id.btnSave);
            BtnSave.Click += BtnSave_click;
            BtnCancle = FindViewById<Button>(Resource.Id.btnCancle);
            BtnCancle.Click += BtnCancle_Click;

            progress = new ProgressDialog(this);
            progress.Indeterminate = true;
            progress.SetProgressStyle(ProgressDialogStyle.Spinner);
            progress.SetMessage("Loading... ");
            progress.SetCancelable(false);

            // Only a positive id starts a fetch. Both branches leave the add-to-database box
            // checked and disabled, and it is hidden below either way.
            if (GlobalSession.InfoReffererId != null && GlobalSession.InfoReffererId > 0)
            {
                // GetRefferer is async void and not awaited, so OnCreate finishes before the form
                // is filled.
                GetRefferer(GlobalSession.ClientStaffID, GlobalSession.InfoReffererId);
                cbAddToDb.Checked = true;
                cbAddToDb.Enabled = false;
            }
            else
            {
                cbAddToDb.Checked = true;
                cbAddToDb.Enabled = false;
            }

            llAddToDb.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Fetches one referrer and fills the form. The query uses GlobalSession.ClientStaffID and
        /// refid, so 12 and 30 give "…GetFilteredRefferer?csid=12&amp;refId=30". Any exception from
        /// the request, the read or the JSON parsing lands in the catch and is shown in an alert.
        /// </summary>
        private async void GetRefferer(int ClientStaffID, int? refid)
        {
            
            try
            {
                progress.Show();
                 var httpClient = new HttpClient();

                var response = await httpClient.GetAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://records.example") + "/EnableMobileService/api/eRecord/GetFilteredRefferer?csid="
                    + GlobalSession.ClientStaffID + "&refId=" + refid);
                var responseContent = await response.Content.ReadAsStringAsync();
                httpClient.Dispose();

                this.Refferer = JsonConvert.DeserializeObject<RefferDetailsVM>(responseContent);

                if (Refferer != null)
                {
                    // Fields are filled only for a record with a positive id; otherwise the form
                    // keeps its current values.
                    if (Refferer.ReffererID > 0)
                    {

                        etFirstName.Text = Refferer.FirstName;
                        etLastName.Text = Refferer.LastName;
                        etGreeting.Text = Refferer.Greeting;
                        etSpeciality.Text = Refferer.speciality;
                        etAddress1.Text = Refferer.Address1;
                        etAddress2.Text = Refferer.Address2;
                        etSuburb.Text = Refferer.Suburb;
                        // The country box shows CompanyName, and save writes that box back to
                        // CompanyName, so the value round-trips.
                        etCountry.Text = Refferer.CompanyName;
                        etState.Text = Refferer.State;
                        etPostCode.Text = Refferer.PostCode;
                        etEmail.Text = Refferer.Email;
                        etPhone.Text = Refferer.Phone;
                        etFax.Text = Refferer.Fax;
                    }
                }

                progress.Hide();
            }
            catch (Exception e)
            {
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
        /// Validates, builds the record from every field, and posts it. As an async void handler,
        /// it frees the UI thread at the await and resumes on it to show the result.
        /// </summary>
        async void BtnSave_click(object sender, EventArgs e)
        {
            if (ValidateUser())
            {

                // An empty email is allowed. A non-empty one must pass Help.isEmailValid, or the
                // save stops before any request.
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

                Refferer = new RefferDetailsVM();
                // The id comes from the session, so a screen opened for an existing referrer
                // updates that record rather than making a new one.
                Refferer.ReffererID = GlobalSession.InfoReffererId;
                Refferer.FirstName = etFirstName.Text;
                Refferer.LastName = etLastName.Text;
                Refferer.Greeting = etGreeting.Text;
                Refferer.speciality = etSpeciality.Text;
                Refferer.Address1 = etAddress1.Text;
                Refferer.Address2 = etAddress2.Text;
                Refferer.Suburb = etSuburb.Text;
                Refferer.CompanyName = etCountry.Text;
                Refferer.State = etState.Text;
                Refferer.PostCode = etPostCode.Text;
                Refferer.Email = etEmail.Text;
                Refferer.Phone = etPhone.Text;
                Refferer.Fax = etFax.Text;

                // The flag follows the box, which OnCreate always leaves checked, so this sends
                // true in practice.
                if (cbAddToDb.Checked)
                {
                    Refferer.IsAddToDB = true;
                }
                else
                {
                    Refferer.IsAddToDB = false;
                }


                // RefUpdate pairs the record with the staff id and is serialized as the JSON body.
                RefUpdate inf = new RefUpdate();
                inf.rfVm = Refferer;
                inf.ClientStaffID = GlobalSession.ClientStaffID;

                // The post is awaited, so the UI thread stays free meanwhile. Only a positive id
                // counts as success.
                int refid = await UpdateRefInfo(inf);

                // Only a positive id counts as success. It becomes the session's current referrer,
                // and the joined name, such as "A B", becomes the title the next time this screen
                // opens.
                if (refid > 0)
                {
                    GlobalSession.InfoReffererId = refid;
                    GlobalSession.InfoReffererName = etFirstName.Text + " " + etLastName.Text;

                    AlertDialog.Builder alertDialog = new AlertDialog.Builder(this);
                    alertDialog.SetTitle("Success");
                    alertDialog.SetMessage("Associate Info Updated");
                    alertDialog.SetNeutralButton("Ok", delegate
                    {
                        // On OK the calling flag is cleared and RecorderInfo is started. This
                        // activity is not finished, so it stays beneath the new one.
                        GlobalSession.CallingFromAppo = false;
                        alertDialog.Dispose();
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

        /// <summary>
        /// Requires only first and last name. Each empty one adds a bullet line, and any error
        /// shows one alert listing them all and returns false.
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
        /// Posts the record as UTF-8 JSON and converts the reply body to an int, so "30" gives 30.
        /// Any failure, including an error status, a network fault or a non-numeric body, returns
        /// 0, which the save handler reports as an error.
        /// </summary>
        public static async Task<int> UpdateRefInfo(RefUpdate inf)
        {
            try
            {
                using (var webClient = new System.Net.WebClient())
                {
                    webClient.Headers["Content-type"] = "application/json; charset=utf-8";
                    webClient.Encoding = System.Text.Encoding.UTF8;
                    var result = await webClient.UploadStringTaskAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://records.example") + "/EnableMobileService/api/eRecord/UpdateRefInfo",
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
        /// Strips double quotes, single quotes, ?, &gt; and square brackets, so "x&gt;y'" becomes
        /// "xy". A null line throws on the first Replace.
        /// </summary>
        public static string FormatString(string line)
        {
            return line.Replace("\"", "").Replace("'", "").Replace("?", "").Replace(">", "").Replace("[", "").Replace("]", "");
        }

        private void BtnCancle_Click(object sender, EventArgs e)
        {
            this.Finish();
        }

        /// <summary>
        /// Closes the screen without saving; anything typed since the last save is dropped.
        /// </summary>
        public override void OnBackPressed()
        {
            this.Finish();
        }

        /// <summary>
        /// Routes the toolbar up arrow through OnBackPressed and reports it handled by returning
        /// true.
        /// </summary>
        public override bool OnSupportNavigateUp()
        {
            OnBackPressed();
            return true;
        }
    }
}
