/*
 * Shows a form for creating or editing one associate and saving it to the records service.
 * OnCreate picks the mode from GlobalSession.InfoReffererId. A positive ID fills the form from the
 * matching entry in GlobalSession.reffrs, and any other value leaves the form empty. On save,
 * ValidateUser checks the two name fields, and BtnSave_click copies the fields into a new
 * RefferDetailsVM and into the session entry. UpdateRefInfo then posts that model with the staff
 * ID. A positive returned ID becomes the session's current associate, and the success dialog then
 * leads to SearchPatient.
 */
using Android.App;
using Android.Content;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.OS;
using Android.Widget;
using eRecordBusiness.Model;
using Android.Content.PM;
using System;
using System.Net.Http;
using Newtonsoft.Json;
using System.Text;
using System.Net;
using System.Linq;
using System.Threading.Tasks;
using AlertDialog = Android.App.AlertDialog;

namespace BrideTia.Fragments
{
	[Activity(Icon = "@drawable/elogo", Theme = "@style/Theme.DesignDemo")]
	public class AddEditNewRefferer : AppCompatActivity
	{
		EditText etFirstName;
		EditText etLastName;
		EditText etGreeting;
		EditText etSpeciality;
		EditText etAddress1;
		EditText etAddress2;
		EditText etSuburb;
		EditText etCountry;
		EditText etState;
		EditText etPostCode;
		EditText etEmail;
		EditText etPhone;
		EditText etFax;
		Button BtnSave;
		Button BtnCancle;
		CheckBox cbAddToDb;
		/// <summary>
		/// Rebuilt from the start by each ValidateUser call and shown in its dialog.
		/// </summary>
		string _message = string.Empty;
		string _newLine = System.Environment.NewLine;
		/// <summary>
		/// Replaced by a fresh object on every save; for a new associate this same object is also
		/// added to GlobalSession.reffrs after the server assigns its ID.
		/// </summary>
		public RefferDetailsVM Refferer { get; set; }
		private ProgressDialog progress;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.AddEditNewRefferer);

			Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(toolbar);
			// An existing associate's name becomes the title, and an empty or null name falls back
			// to the fixed new-associate title.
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
			etSuburb = FindViewById<EditText>(Resource.Id.etSuburb);
			etCountry = FindViewById<EditText>(Resource.Id.etCountry);
			etState = FindViewById<EditText>(Resource.Id.etState);
			etPostCode  = FindViewById<EditText>(Resource.Id.etPostCode);
			etEmail = FindViewById<EditText>(Resource.Id.etEmail);
			etPhone = FindViewById<EditText>(Resource.Id.etPhone);
			etFax = FindViewById<EditText>(Resource.Id.etFax);

			cbAddToDb = FindViewById<CheckBox>(Resource.Id.cbAddToDb);

			BtnSave = FindViewById<Button>(Resource.Id.btnRefSave);
			BtnSave.Click += BtnSave_click;
			BtnCancle = FindViewById<Button>(Resource.Id.btnRefCancle);
			BtnCancle.Click += BtnCancle_Click;

			progress = new ProgressDialog(this);
			progress.Indeterminate = true;
			progress.SetProgressStyle(ProgressDialogStyle.Spinner);
			progress.SetMessage("Loading... ");
			progress.SetCancelable(false);

			// Both checks are needed because the ID is nullable: null, zero and negative IDs all
			// count as a new associate here and in BtnSave_click.
			if (GlobalSession.InfoReffererId != null && GlobalSession.InfoReffererId > 0) 
			{
				PopulateData();
			}
			else
			{
				// A new associate can't opt out, so BtnSave_click always sends IsAddToDB as true
				// for it.
				cbAddToDb.Checked = true;
				cbAddToDb.Enabled = false;
			}
		}

		private async void GetRefferer(int ClientStaffID, int? refid)
		{
			try
			{
				progress.Show();
				HttpClient client = new HttpClient();
				var requestUri = eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://records.example") + "/EnableMobileService/api/eRecord/GetFilteredRefferer?csid=" + GlobalSession.ClientStaffID + "&refId=" + refid;
				HttpResponseMessage response = await client.GetAsync(requestUri);

				var DtlsResponseStr = await response.Content.ReadAsStringAsync();

				Refferer = JsonConvert.DeserializeObject<RefferDetailsVM>(DtlsResponseStr);
				if (Refferer != null && Refferer.ReffererID > 0)
				{
					etFirstName.Text = Refferer.FirstName;
					etLastName.Text = Refferer.LastName;
					etGreeting.Text = Refferer.Greeting;
					etSpeciality.Text = Refferer.speciality;
					etAddress1.Text = Refferer.Address1;
					etAddress2.Text = Refferer.Address2;
					etSuburb.Text = Refferer.Suburb;
					etCountry.Text = Refferer.CompanyName;
					etState.Text = Refferer.State;
					etPostCode.Text = Refferer.PostCode;
					etEmail.Text = Refferer.Email;
					etPhone.Text = Refferer.Phone;
					etFax.Text = Refferer.Fax;
				}
				progress.Hide();
			}
			catch (Exception ex)
			{
				progress.Hide();
				var alertDialog = new AlertDialog.Builder(this);
				alertDialog.SetTitle("Error");
				alertDialog.SetMessage("" + ex.Message);
				alertDialog.SetNeutralButton("Ok", (c, ev) =>
				{
					alertDialog.Dispose();
				});
				alertDialog.Show();
			}
		}

		public void PopulateData()
		{
			// FirstOrDefault yields null when no session entry has this ID, and the form then
			// stays empty.
			var rf = GlobalSession.reffrs.Where(r => r.ReffererID == GlobalSession.InfoReffererId).FirstOrDefault();
			if (rf != null && rf.ReffererID > 0)
			{
				etFirstName.Text = rf.FirstName;
				etLastName.Text = rf.LastName;
				etGreeting.Text = rf.Greeting;
				etSpeciality.Text = rf.speciality;
				etAddress1.Text = rf.Address1;
				etAddress2.Text = rf.Address2;
				etSuburb.Text = rf.Suburb;
				// The field named etCountry shows CompanyName, and BtnSave_click reads it back
				// into CompanyName, so the round trip is consistent.
				etCountry.Text = rf.CompanyName;
				etState.Text = rf.State;
				etPostCode.Text = rf.PostCode;
				etEmail.Text = rf.Email;
				etPhone.Text = rf.Phone;
				etFax.Text = rf.Fax;
			}
		}

		void BtnCancle_Click(object sender, EventArgs e)
		{
			Finish();
		}

		/// <summary>
		/// Builds a fresh model from the form and mirrors the edits into the session entry. It then
		/// awaits the post, and adds new associates to the session list only after the server
		/// returns an ID.
		/// </summary>
		async void BtnSave_click(object sender, EventArgs e)
		{
			if (ValidateUser())
			{
				Refferer = new RefferDetailsVM();

				// For a new associate this is null or not positive, and the server's returned ID
				// replaces it after a successful post.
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
				if (cbAddToDb.Checked)
				{
					Refferer.IsAddToDB = true;
				}
				else
				{
					Refferer.IsAddToDB = false;
				}

				if (GlobalSession.InfoReffererId != null && GlobalSession.InfoReffererId > 0)
				{
					// The session objects are edited in place, so other screens that read
					// GlobalSession.reffrs see the new values even before the post finishes.
					foreach (var item in GlobalSession.reffrs)
					{
						if (item.ReffererID == GlobalSession.InfoReffererId)
						{
							item.FirstName = etFirstName.Text;
							item.LastName = etLastName.Text;
							item.Greeting = etGreeting.Text;
							item.speciality = etSpeciality.Text;
							item.Address1 = etAddress1.Text;
							item.Address2 = etAddress2.Text;
							item.Suburb = etSuburb.Text;
							item.CompanyName = etCountry.Text;
							item.State = etState.Text;
							item.PostCode = etPostCode.Text;
							item.Email = etEmail.Text;
							item.Phone = etPhone.Text;
							item.Fax = etFax.Text;
							// Only a checked box changes the session entry here; an unchecked box
							// leaves that entry's previous IsAddToDB value as it was.
							if (cbAddToDb.Checked)
							{
								item.IsAddToDB = true;
							}
						}
					}
				}

				// The server receives the model wrapped together with the staff ID of the current
				// session.
				RefUpdate refUpdateDtls = new RefUpdate();
				refUpdateDtls.rfVm = Refferer;
				refUpdateDtls.ClientStaffID = GlobalSession.ClientStaffID;

				// The POST is awaited, so the UI thread stays free meanwhile. A result of zero means
				// failure, because UpdateRefInfo turns every exception into zero.
				var rslt = await UpdateRefInfo(refUpdateDtls);
				if (rslt > 0)
				{
					// A null InfoReffererId is a new associate too, as in OnCreate, so it is added
					// to the session list as well.
					if (GlobalSession.InfoReffererId == null || GlobalSession.InfoReffererId <= 0 )
					{
						Refferer.ReffererID = rslt;
						GlobalSession.reffrs.Add(Refferer);
					}
					// From here on the session treats this associate as existing, so a later visit
					// to this form opens it in edit mode via PopulateData.
					GlobalSession.InfoReffererId = rslt;
					GlobalSession.InfoReffererName = etFirstName.Text + " " + etLastName.Text;
					var alertDialog = new AlertDialog.Builder(this);
					alertDialog.SetTitle("Success");
					alertDialog.SetMessage("Associate Info Updated");
					alertDialog.SetNeutralButton("Ok", (c, ev) =>
					{
						alertDialog.Dispose();
						// The new activity opens only when the success dialog's button is pressed,
						// not when the dialog first appears.
						Intent intntInfo = new Intent(this, typeof(SearchPatient));
						StartActivity(intntInfo);
					});
					alertDialog.Show();
				}
				else
				{
					var alertDialog = new AlertDialog.Builder(this);
					alertDialog.SetTitle("Error");
					alertDialog.SetMessage("Some error occured");
					alertDialog.SetNeutralButton("Ok", (c, ev) =>
					{
						alertDialog.Dispose();
					});
					alertDialog.Show();
				}
			}
		}

		bool ValidateUser()
		{
			// Example: with both names empty, the message holds the header, a blank line and two
			// starred lines, _errorCount is 2, and the method returns false.
			_message = "Please provide required information." + _newLine + _newLine;
			int _errorCount = 0;

			if (string.IsNullOrEmpty(etFirstName.Text))
			{
				_errorCount += 1;
				_message = _message + "* First Name." + _newLine;
			}
			 if (string.IsNullOrEmpty(etLastName.Text))
			{
				_errorCount += 1;
				_message = _message + "* Last Name." + _newLine;
			}
			// Only the two name fields are required; every other field may be empty.
			if (_errorCount > 0)
			{
				var alertDialog = new AlertDialog.Builder(this);
				alertDialog.SetTitle("Info");
				alertDialog.SetMessage(_message);
				alertDialog.SetNeutralButton("Ok", (c, ev) =>
				{
					alertDialog.Dispose();
				});
				alertDialog.Show();
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Sends the model as UTF-8 JSON and reads the response body as an integer ID. For example,
		/// a body of "57" gives 57.
		/// </summary>
		public static async Task<int> UpdateRefInfo(RefUpdate inf)
		{
			try
			{
				using (WebClient client = new WebClient())
				{
					client.Headers["Content-type"] = "application/json; charset=utf-8";
					client.Encoding = Encoding.UTF8;

					var data = await client.UploadStringTaskAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://records.example") + "/EnableMobileService/api/eRecord/UpdateRefInfo", "POST", JsonConvert.SerializeObject(inf));
					// A body that isn't a plain integer makes Convert throw, and the catch below
					// turns that into 0 as well.
					return Convert.ToInt32(data);
				}
			}
			catch (Exception)
			{
				return 0;
			}
		}

		/// <summary>
		/// Removes double quotes, single quotes, question marks, '&gt;' and square brackets. For
		/// example, ["a?b"] becomes a b with nothing between them, so "ab".
		/// </summary>
		public static string FormatString(string line)
		{
			return line.Replace("\"", "").Replace("'", "").Replace("?", "").Replace(">", "").Replace("[", "").Replace("]", "");
		}

		public override void OnBackPressed()
		{
			// Finish closes the form at once, so unsaved edits are dropped with no prompt.
			Finish();
		}

		public override bool OnSupportNavigateUp()
		{
			// The toolbar's up arrow behaves like back and closes this activity.
			OnBackPressed();
			return true;
		}
	}
}
