/*
 * Lets the user search patients by first and last name and open one of them. Tapping the search
 * icon calls GetPatientList, which asks the records service for matches, keeps them in PatientList
 * and binds them to the list view. Tapping a row puts that patient alone into GlobalSession.ptDtls
 * and opens InfoTransCommentTab.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Android.Widget;
using eRecordBusiness.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using AlertDialog = Android.App.AlertDialog;

namespace BrideTia.Fragments
{
	[Activity(Icon = "@drawable/elogo", Theme = "@style/Theme.DesignDemo")]
	public class AddPatient : AppCompatActivity
	{
		private ProgressDialog progress;
		ListView lvCustomListView;
		EditText etPtFirstname;
		EditText etPtLstname;
		ImageView imgPtSearch;

		public List<PatientVM> PatientList { get; set; }
		public List<PatientVM> newList { get; set; }

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.SearchPatient);

			Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(toolbar);
			SupportActionBar.Title = "Search Patients";
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);

			lvCustomListView = FindViewById<ListView>(Resource.Id.list);
			lvCustomListView.ItemClick += LvCustomListView_ItemClick;

			etPtFirstname = FindViewById<EditText>(Resource.Id.etPtFirstname);
			etPtLstname = FindViewById<EditText>(Resource.Id.etPtLstname);
			imgPtSearch = FindViewById<ImageView>(Resource.Id.imgPtSearch);

			imgPtSearch.Click += imgPtSearch_Click;

			// The spinner can't be dismissed by the user, and GetPatientList hides it on both its
			// success and error paths.
			progress = new ProgressDialog(this);
			progress.Indeterminate = true;
			progress.SetProgressStyle(ProgressDialogStyle.Spinner);
			progress.SetMessage("Loading... ");
			progress.SetCancelable(false);
		}

		void imgPtSearch_Click(object sender, EventArgs e)
		{
			GetPatientList(GlobalSession.ClientStaffID);
		}

		void svPatientName_QueryTextChange(object sender, SearchView.QueryTextChangeEventArgs e)
		{
			if (e.NewText != null)
			{
				string input = e.NewText.ToLower();
				newList = null;
				newList = PatientList.FindAll(x => x.FirstName.ToLower().Contains(input)).ToList();
				var adapter = new PatientListCustomAdptr(newList, this);
				lvCustomListView.Adapter = adapter;
			}
			else
			{
				var adapter = new PatientListCustomAdptr(PatientList, this);
				lvCustomListView.Adapter = adapter;
			}
		}

		void LvCustomListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
		{
			// Row positions match PatientList because the adapter in GetPatientList is built from
			// that same list.
			var item = PatientList[e.Position];
			// The session gets a new one-item list, so the patient opened earlier is replaced
			// rather than added to.
			GlobalSession.ptDtls = new List<PatientVM>();
			GlobalSession.ptDtls.Add(item);

			GlobalSession.callFromTabbPage = false;

			Intent newpageintent = new Intent(this, typeof(InfoTransCommentTab));
			StartActivity(newpageintent);
		}

		private async void GetPatientList(int ClientStaffID)
		{
			try
			{
				progress.Show();
				var fnm = etPtFirstname.Text;
				var lnm = etPtLstname.Text;
				HttpClient client = new HttpClient();
				// The names are URL-encoded, so an '&' or space in them stays part of the name.
				var requestUri = eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://records.example") + "/EnableMobileService/api/eRecord/GetFilteredPatientList?csid=" + GlobalSession.ClientStaffID + "&fnm=" + Uri.EscapeDataString(fnm) + "&lnm=" + Uri.EscapeDataString(lnm);
				HttpResponseMessage response = await client.GetAsync(requestUri);

				var DtlsResponseStr = await response.Content.ReadAsStringAsync();
				client.Dispose();

				// The whole previous result is replaced, and newList points at the same list
				// object rather than a copy.
				PatientList = JsonConvert.DeserializeObject<List<PatientVM>>(DtlsResponseStr);
				newList = null;
				newList = PatientList;
				var adapter = new PatientListCustomAdptr(PatientList, this);
				lvCustomListView.Adapter = adapter;

				progress.Hide();
			}
			catch (Exception ex)
			{
				// Errors from the request, the read or the JSON parse all end here and show the
				// exception message.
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

		public override bool OnSupportNavigateUp()
		{
			OnBackPressed();
			return true;
		}
	}
}
