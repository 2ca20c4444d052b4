/*
 * Lets staff search patients by first and last name and pick one to work with. A tap on the search
 * image reads both name fields, queries the filtered patient service, deserializes the JSON reply
 * into PatientList and binds it to the list view through PatientListCustomAdptr. Tapping a row
 * copies that patient's ID, name, gender and formatted birth date into GlobalSession, then opens
 * RecorderInfo. Failures in either step are shown in an alert dialog instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Android.OS;
using Android.Support.V7.App;
using Android.Graphics;
using Android.Widget;
using Android.App;
using Android.Content;
using eRecordBusiness.Model;
using Newtonsoft.Json;
using AlertDialog = Android.App.AlertDialog;

namespace BrideTia.Fragments
{
    [Activity(Icon = "@drawable/elogo", Theme = "@style/Theme.DesignDemo")]
    public class SearchPatient : AppCompatActivity
    {
        /// <summary>
        /// Shared spinner for the length of each search; it is built once in OnCreate and only
        /// shown or hidden afterwards.
        /// </summary>
        ProgressDialog progress;
        ListView lvCustomListView;
        EditText etPtFirstname;
        EditText etPtLstname;
        ImageView imgPtSearch;
        /// <summary>
        /// Latest search result; list view row positions index straight into it, so it must be the
        /// same list the adapter was given.
        /// </summary>
        public List<PatientVM> PatientList { get; set; }
        public List<PatientVM> newList { get; set; }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.SearchPatientLayout);
            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.Title = "Search Patients";
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            lvCustomListView = FindViewById<ListView>(Resource.Id.ptListView);
            lvCustomListView.ItemClick += LvCustomListView_ItemClick;

            etPtFirstname = FindViewById<EditText>(Resource.Id.etPtFirstname);
            etPtLstname = FindViewById<EditText>(Resource.Id.etPtLstname);
            imgPtSearch = FindViewById<ImageView>(Resource.Id.imgPtSearch);
            imgPtSearch.Click += imgPtSearch_Click;
            // Not cancelable, so the spinner stays up until the search ends in either the success
            // or the error branch.
            progress = new ProgressDialog(this);
            progress.Indeterminate = true;
            progress.SetProgressStyle(ProgressDialogStyle.Spinner);
            progress.SetMessage("Loading... ");
            progress.SetCancelable(false);
        }

        private void imgPtSearch_Click(object sender, EventArgs e)
        {
            GetPatientList(GlobalSession.ClientStaffID);
        }

        /// <summary>
        /// Every await sits inside the try, so connection, read and JSON errors all reach the catch
        /// rather than escaping this async void method.
        /// </summary>
        private async void GetPatientList(int ClientStaffID)
        {
            try
            {
                progress.Show();               
                string firstName = etPtFirstname.Text;
                string lastname = etPtLstname.Text;
                HttpClient client = new HttpClient();

                // Names are URL-encoded; an empty field is sent as an empty parameter.
                HttpResponseMessage response = await client.GetAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://evlerix.example") + "/EnableMobileService/api/eRecord/GetFilteredPatientList?csid=" + GlobalSession.ClientStaffID + "&fnm=" + Uri.EscapeDataString(firstName) + "&lnm=" + Uri.EscapeDataString(lastname) + "");
                var result = await response.Content.ReadAsStringAsync();
                client.Dispose();
                // A reply body that isn't a JSON array of patients makes this throw, which ends in
                // the error dialog.
                PatientList = JsonConvert.DeserializeObject<List<PatientVM>>(result);
                newList = null;
                // newList refers to the same list object as PatientList, not a copy.
                newList = PatientList;
                // A new adapter replaces the previous results entirely; an empty array leaves the
                // list view empty.
                PatientListCustomAdptr adapter = new PatientListCustomAdptr(PatientList, this);
                lvCustomListView.Adapter = adapter;
                progress.Hide();
            }
            catch(Exception ex)
            {
                progress.Hide();
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(this);
                alertDialog.SetTitle("Error");
                alertDialog.SetMessage(ex.Message.ToString());
                alertDialog.SetNeutralButton("Ok", delegate
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
            }
        }
        private void LvCustomListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                
                // e.Position indexes PatientList directly, which holds because the adapter was
                // built from this same list.
                GlobalSession.PatientID = PatientList[e.Position].PatientID;
                GlobalSession.PatientName = PatientList[e.Position].FirstName + " " + PatientList[e.Position].LastName;

                GlobalSession.InfoPtGender = PatientList[e.Position].Gender;
                // A null DOB becomes an empty string; otherwise 5 March 1990 is stored as "March
                // 05, 1990", with the month name from the current culture.
                GlobalSession.InfoPtDob = PatientList[e.Position].DOB != null ? Convert.ToDateTime(PatientList[e.Position].DOB).ToString("MMMM dd, yyyy") : string.Empty;
                GlobalSession.CallingFromAppo = false;

                Intent intent = new Intent(this, typeof(RecorderInfo));
                StartActivity(intent);
            }
            catch (Exception ex)
            {
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(this);
                alertDialog.SetTitle("Search Patient Error");
                alertDialog.SetMessage(ex.Message.ToString());
                alertDialog.SetNeutralButton("Ok", delegate
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
            }
        }
        /// <summary>
        /// Back only finishes this activity, returning to whichever activity started it.
        /// </summary>
        public override void OnBackPressed()
        {
            Finish();
        }
        /// <summary>
        /// The toolbar up arrow follows the same path as Back; returning true marks the navigation
        /// as handled.
        /// </summary>
        public override bool OnSupportNavigateUp()
        {
            OnBackPressed();
            return true;
        }
    }
}
