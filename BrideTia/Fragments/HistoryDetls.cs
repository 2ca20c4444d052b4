using System;

using Android.App;

using Android.OS;
using Android.Views;
using Android.Widget;
using eRecordBusiness.Model;
using System.Net.Http;
using Newtonsoft.Json;
using System.Collections.Generic;
using Android.Webkit;
using Android.Support.V7.App;

namespace BrideTia.Fragments
{
    /// <summary>
    /// Shows a single past transcription, fetched by ID from the web service, with its HTML body in
    /// a WebView.
    /// </summary>
    public class HistoryDetls : Android.App.Fragment
    {
        AppCompatActivity activit;


        int tid;

        TextView txtTrnsId, txtPtId, txtPtName, txtDocType, txtClinician;
        WebView webview;
        List<ErecorderHistory> ErHistory;
        ProgressDialog progress;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// The ID is passed only through this constructor, with no Bundle arguments, so the
        /// fragment shows a transcription only when created by this call.
        /// </summary>
        public HistoryDetls(int _tid)
        {
            tid = _tid;
        }

        public HistoryDetls()
        {
            // The platform recreates a fragment (rotation, process restore) through an empty
            // public constructor.
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.fragHistoryDetls, container, false);
            GlobalSession.pageName = "History Details";
            activit = (AppCompatActivity)Activity;

            activit.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            activit.SupportActionBar.Title = GlobalSession.PatientName;

            txtTrnsId = v.FindViewById<TextView>(Resource.Id.txtTrsId);
            txtPtId = v.FindViewById<TextView>(Resource.Id.txtPtId);
            txtPtName = v.FindViewById<TextView>(Resource.Id.txtPtName);
            txtDocType = v.FindViewById<TextView>(Resource.Id.txtDocType);
            txtClinician = v.FindViewById<TextView>(Resource.Id.txtClinician);
            webview = v.FindViewById<WebView>(Resource.Id.webView1);

            GetPatientHistryDetailsByTransriptionId(tid);

            return v;
        }


        /// <summary>
        /// Runs as async void, so nothing outside sees an error: a failed request, an error status
        /// or a body that does not parse is shown in a dialog here, and the progress dialog is
        /// hidden either way.
        /// </summary>
        public async void GetPatientHistryDetailsByTransriptionId(int TranscriptionId)
        {

            progress = new ProgressDialog(Activity);
            progress.Indeterminate = true;
            progress.SetProgressStyle(ProgressDialogStyle.Spinner);
            progress.SetMessage("Loading... ");
            // The dialog cannot be cancelled, so the user is blocked until the request finishes.
            progress.SetCancelable(false);
            progress.Show();


            ErHistory = new List<ErecorderHistory>();
            try
            {
                HttpClient client = new HttpClient();
                HttpResponseMessage response = await client.GetAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://records.example") + "/EnableMobileService/api/eRecord/GetPatientHistryDetailsByTranscriptionId?transcriptionId=" + TranscriptionId);
                string responseContent = await response.Content.ReadAsStringAsync();
                client.Dispose();
                response.EnsureSuccessStatusCode();

                // Only the first record is shown; an empty list or a null body leaves the labels
                // and the WebView blank.
                ErHistory = JsonConvert.DeserializeObject<List<ErecorderHistory>>(responseContent);

                if (ErHistory?.Count > 0)
                {
                    txtTrnsId.Text = ErHistory[0].TranscriptionID + "";
                    txtPtId.Text = ErHistory[0].PatientID + "";
                    txtPtName.Text = ErHistory[0].PatientName;
                    txtDocType.Text = ErHistory[0].DocType;
                    txtClinician.Text = ErHistory[0].FirstName + " " + ErHistory[0].LastName;

                    // The HTML is loaded directly, with no base URL, as UTF-8 text (LoadData would
                    // read a # or % in it as a URL fragment or escape).
                    webview.LoadDataWithBaseURL(null, ErHistory[0].Transcription, "text/html", "utf-8", null);
                }
            }
            catch (Exception ex)
            {
                Android.App.AlertDialog.Builder alertDialog = new Android.App.AlertDialog.Builder(Activity);
                alertDialog.SetTitle("Error");
                alertDialog.SetMessage(ex.Message);
                alertDialog.SetNeutralButton("Ok", delegate {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
            }

            progress.Hide();
        }
    }
}
