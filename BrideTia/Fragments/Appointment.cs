/*
 * Shows the logged-in staff member's appointments for one date, fetched from the web service. It
 * passes a tapped appointment, or none for a new dictation, to RecorderInfo through GlobalSession.
 * OnCreateView builds the views, settles the date and calls GetAppointments. Picking a date in the
 * dialog stores it in Settings and fetches again. GetAppointments keeps the fetched list in
 * lstAppo and gives that same list to the adapter, because the item click looks rows up by
 * position in it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using eRecordBusiness.Model;
using eRecordBusiness.Service;
using Newtonsoft.Json;
using AlertDialog = Android.App.AlertDialog;

namespace BrideTia.Fragments
{
    /// <summary>
    /// Appointments tab: the staff member's appointments of one date. A row opens the recorder for
    /// that appointment; New Dictation opens it with no appointment.
    /// </summary>
    public class Appointment : Android.App.Fragment
    {
        AppCompatActivity activit;
        ListView lvAppointments;
        TextView txtAppoListDate;
        ProgressDialog progress;
        List<Appointments> lstAppo;
        /// <summary>
        /// The listed date. It is kept in Settings as text with no time, so after a restart it
        /// parses back to midnight of that day.
        /// </summary>
        DateTime appoDate;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_appointment, container, false);
            GlobalSession.pageName = "Appointment";
            // The tabs opened again (after a delete or from the recorder) land on this tab.
            GlobalSession.ForLanding = "Login";
            activit = (AppCompatActivity)this.Activity;
            activit.SupportActionBar.Title = "Evlerix";
            activit.SupportActionBar.SetDisplayHomeAsUpEnabled(false);
            GlobalSession.isAbleToDelte = true;
            progress = new ProgressDialog(Activity);
            progress.Indeterminate = true;
            progress.SetProgressStyle(ProgressDialogStyle.Spinner);
            progress.SetMessage("Loading... ");
            // Not cancelable, so the spinner closes only through the Hide calls in
            // GetAppointments, on success or in the catch.
            progress.SetCancelable(false);

            // A new login starts on today; later the last date picked here or in Info is kept.
            if (GlobalSession.SaveAppoDtLogin || string.IsNullOrEmpty(Helpers.Settings.LastAppoDtSetting))
            {
                GlobalSession.SaveAppoDtLogin = false;
                Helpers.Settings.LastAppoDtSetting = DateTime.Now.ToString("MMMM dd, yyyy");
            }
            appoDate = DateTime.Parse(Helpers.Settings.LastAppoDtSetting);

            txtAppoListDate = view.FindViewById<TextView>(Resource.Id.txtAppoListDate);
            view.FindViewById<ImageView>(Resource.Id.imgAppoListDate).Click += (s, e) =>
            {
                // DatePickerDialog counts months from zero.
                new DatePickerDialog(Activity, OnDateSet, appoDate.Year, appoDate.Month - 1, appoDate.Day).Show();
            };
            view.FindViewById<Button>(Resource.Id.btnNewDictation).Click += (s, e) => StartRecorder(null);
            lvAppointments = view.FindViewById<ListView>(Resource.Id.lvAppointments);
            // e.Position indexes lstAppo directly, which holds only while the adapter shows that
            // same list in the same order.
            lvAppointments.ItemClick += (s, e) => StartRecorder(lstAppo[e.Position]);
            GetAppointments();
            return view;
        }

        void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            appoDate = e.Date;
            Helpers.Settings.LastAppoDtSetting = appoDate.ToString("MMMM dd, yyyy");
            GetAppointments();
        }

        /// <summary>
        /// async void, so callers can't await it. All of its work sits in the try, and any failure
        /// ends in the error dialog rather than leaving the method.
        /// </summary>
        private async void GetAppointments()
        {
            try
            {
                txtAppoListDate.Text = appoDate.ToString("MMMM dd, yyyy");
                progress.Show();
                var client = new HttpClient();
                // The date goes out month first, as MM/dd/yyyy in the invariant culture, whatever
                // the device's language.
                var response = await client.GetAsync(ServiceEndPoints.ServiceAt("https://transcription.example") + "/EnableMobileService/api/eRecord/GetAppointmentUsingDate?ClientStaffId=" + GlobalSession.ClientStaffID + "&AppointmentDate=" + appoDate.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture));
                // The body is read whatever the HTTP status. Text that is not valid JSON makes
                // DeserializeObject throw and ends in the catch below.
                var jsonString = await response.Content.ReadAsStringAsync();
                // Rows are indexed by list position on a tap, so the adapter gets this same list.
                lstAppo = JsonConvert.DeserializeObject<List<Appointments>>(jsonString);
                lvAppointments.Adapter = new CustomAdapter(lstAppo, Activity);
                progress.Hide();
            }
            catch (Exception ex)
            {
                Log.Error("Get Appointments", ex.Message);
                progress.Hide();
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                alertDialog.SetTitle("Error");
                alertDialog.SetMessage(ex.Message);
                alertDialog.SetNeutralButton("Ok", (a, c) =>
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
            }
        }

        // Fills what Info reads; appo null is a dictation with no appointment and no patient.
        private void StartRecorder(Appointments appo)
        {
            GlobalSession.CallingFromAppo = appo != null;
            // 0 stands for no appointment. RecorderInfo titles the screen New Dictation unless
            // this is positive.
            GlobalSession.AppointmentID = appo?.AppointmentID ?? 0;
            GlobalSession.PatientName = appo?.PatientName;
            GlobalSession.PatientID = appo?.PatientID ?? 0;
            GlobalSession.InfoPtGender = appo?.Gender;
            GlobalSession.InfoPtDob = appo?.DOB?.ToString("MMMM dd, yyyy");
            // Referrer choices are cleared on every start, so those of an earlier dictation don't
            // carry over.
            GlobalSession.InfoReffererId = null;
            GlobalSession.InfoReffererName = null;
            GlobalSession.reffrs = null;
            GlobalSession.AppointmentTime = appo?.AppointmentTime;
            // Day first here (dd/MM/yyyy), unlike the month-first request date. With no
            // appointment, the listed date appoDate is used.
            GlobalSession.AppointmentDate = (appo?.AppointmentDate ?? appoDate).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
            GlobalSession.IsUploaded = appo?.Uploaded ?? false;
            GlobalSession.AudioPath = appo?.Path;
            StartActivity(new Intent(Activity, typeof(RecorderInfo)));
        }
    }
}
