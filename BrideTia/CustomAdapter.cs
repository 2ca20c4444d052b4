/*
 * Binds appointments to list rows and makes the two server calls tied to an appointment: removing
 * it, and checking whether it may be updated before patient search. Each row shows the patient
 * name, a five-character time, the id, an uploaded marker, and a delete icon shown only while the
 * appointment is still open. GlobalSession.isAbleToDelte is a gate shared by both calls and the
 * row tap handler. It is cleared when a request starts and set again on error or when the server
 * refuses. The server answers each call with a JSON boolean.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Runtime;
using eRecordBusiness.Model;
using Java.Lang;
using Newtonsoft.Json;

namespace BrideTia
{
    /// <summary>
    /// Holds the text views of an appointment row.
    /// </summary>
    public class ViewHolder : Java.Lang.Object
    { 
        public TextView txtName { get; set; }

        public TextView txtApoTime { get; set; }

        public TextView txtAppoId { get; set; }
    }

    class CustomAdapter : BaseAdapter
    {
        private Android.App.Activity activity;

        /// <summary>
        /// GetView, GetItemId and the delete handler all index this list by position, so it must
        /// keep the order the list view shows.
        /// </summary>
        public List<Appointments> appointments;
        public CustomAdapter(List<Appointments> _appointments, Android.App.Activity _activity)
        {

            appointments = _appointments;
            activity = _activity;
        }

        public override int Count
        {
            get
            {
                return appointments.Count;
            }
        }

        public override Java.Lang.Object GetItem(int position) { return null; }

        /// <summary>
        /// GetItem returns null, so the AppointmentID returned here is how a caller identifies the
        /// tapped row.
        /// </summary>
        public override long GetItemId(int position) { return appointments[position].AppointmentID; }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            //The parent makes it possible to get inflate the view outside the Main View       
            var view = convertView ?? activity.LayoutInflater.Inflate(Resource.Layout.AppoNList, parent, false);
            var txtPtName = view.FindViewById<TextView>(Resource.Id.AppoName);
            var txtTime = view.FindViewById<TextView>(Resource.Id.AppoTime);         
            var txtAppoId = view.FindViewById<TextView>(Resource.Id.AppoId);
            var imgedit = view.FindViewById<ImageView>(Resource.Id.AppoEdit);
            var imgDelete = view.FindViewById<ImageView>(Resource.Id.appoDelete);
            var imgUploaded = view.FindViewById<ImageView>(Resource.Id.AppoUploaded);


            // Uploaded is nullable, and only an explicit true shows the marker; false and null
            // both hide it. Invisible keeps the marker's space so rows stay aligned. Both outcomes
            // are set because a recycled row may still carry the previous row's state.
            if (appointments[position].Uploaded != null)
            {
                if (appointments[position].Uploaded == true)
                {
                    imgUploaded.Visibility = ViewStates.Visible;
                }
                else
                {
                    imgUploaded.Visibility = ViewStates.Invisible;
                }
            }
            else
            {
                imgUploaded.Visibility = ViewStates.Invisible;
            }



            // A null or empty patient name is shown as the placeholder text.
            if (string.IsNullOrEmpty(appointments[position].PatientName))
            {

                txtPtName.Text = "New Appo";

            }
            else
            {
                txtPtName.Text = appointments[position].PatientName;
            }

            // Delete is hidden once the status id is above 1 or the appointment is checked out to
            // someone. The edit icon ends up invisible in both branches.
            if (appointments[position].Transcriptionstatusid > 1 || !string.IsNullOrEmpty(appointments[position].CheckedOutTo))
            {
                imgDelete.Visibility = ViewStates.Invisible;
                imgedit.Visibility = ViewStates.Invisible;
            }
            else
            {
                imgDelete.Visibility = ViewStates.Visible;
                imgedit.Visibility = ViewStates.Invisible;
            }

            // Keeps the first five characters, so "09:30:00" becomes "09:30". A value shorter than
            // five characters throws.
            txtTime.Text = appointments[position].AppointmentTime.Substring(0, 5);
            txtAppoId.Text = appointments[position].AppointmentID.ToString();

            // The tag is rewritten on every bind, so a recycled view's handler reads the row it
            // now shows, not the row it was created for.
            imgDelete.Tag = position;
            // The handler is attached only when the view is first inflated. Recycled views keep
            // it, so one icon never ends up with several handlers.
            if (convertView == null)
            {
                imgDelete.Click += (a, o) =>
                {
                    // Taps are ignored while another delete or update request is still running.
                    if (GlobalSession.isAbleToDelte)
                    {
                        DeleteAppo(appointments[(int)imgDelete.Tag].AppointmentID);
                    }
                };
            }

            return view;
        }

        /// <summary>
        /// This is async void, so the caller gets no task and the user sees results only through
        /// the dialogs below. The gate is cleared first. A failed request, or a body that is not a
        /// JSON boolean, lands in the catch, which restores the gate and shows the exception
        /// message.
        /// </summary>
        public async void DeleteAppo(int appoid)
        {
            GlobalSession.isAbleToDelte = false;
            bool result1;
            try
            {
                using (var client = new HttpClient())
                {

                    // The id is appended as the Appoid query value: 42 gives
                    // ...RemoveAppointment?Appoid=42. The HTTP status is not checked; only the
                    // boolean in the body decides the outcome.
                    HttpResponseMessage response = await client.GetAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://transcription.example") + "/EnableMobileService/api/eRecord/RemoveAppointment?Appoid=" + appoid + "");
                    var content = response.Content;
                    string result = await content.ReadAsStringAsync();


                    result1 = JsonConvert.DeserializeObject<bool>(result);
                }
            }
            catch (System.Exception ex)
            {
                GlobalSession.isAbleToDelte = true;
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(activity);
                alertDialog.SetTitle("Error");
                alertDialog.SetMessage(ex.Message);
                alertDialog.SetNeutralButton("Ok", (c, ev) => { alertDialog.Dispose(); });
                alertDialog.Show();
                return;
            }

            // On true the gate is not restored here. Pressing Ok starts a new AppoTFolderSettTab
            // instead.
            if (result1)
            {
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(activity);
                alertDialog.SetTitle("Success");
                alertDialog.SetMessage("Appointment deleted successfully");
                alertDialog.SetNeutralButton("Ok", (c, ev) =>
                {
                    alertDialog.Dispose();
                    var intent = new Intent(activity, typeof(AppoTFolderSettTab));
                    activity.StartActivity(intent);
                });
                alertDialog.Show();
            }
            else
            {
                // False means the server refused the delete. The gate reopens only when the user
                // dismisses the dialog.
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(activity);
                alertDialog.SetTitle("Invalid");
                alertDialog.SetMessage("This appointment is being processed and cannot be deleted");
                alertDialog.SetNeutralButton("Ok", (c, ev) =>
                {
                    GlobalSession.isAbleToDelte = true;
                    alertDialog.Dispose();
                });
                alertDialog.Show();
            }
        }

        /// <summary>
        /// Asks the server whether the appointment may be updated and, if so, opens patient search
        /// for it. When both skip settings equal "Yes", no request is made; only an info dialog is
        /// shown, and the gate reopens when it is dismissed.
        /// </summary>
        public async void AddPtRefferer(int appoid, string appotime)
        {
            GlobalSession.isAbleToDelte = false;

            var savedSkipPt = Helpers.Settings.SaveSkipPtSetting;
            var savedSkipAssos = Helpers.Settings.SaveSkipAssosSetting;

            if (!string.IsNullOrEmpty(savedSkipPt) && savedSkipPt == "Yes" && !string.IsNullOrEmpty(savedSkipAssos) && savedSkipAssos == "Yes")
            {

                AlertDialog.Builder alertDialog = new AlertDialog.Builder(activity);
                alertDialog.SetTitle("Info");
                alertDialog.SetMessage("Patient or Associates are skiped");
                alertDialog.SetNeutralButton("Ok", (c, ev) =>
                {
                    GlobalSession.isAbleToDelte = true;
                    alertDialog.Dispose();
                });
                alertDialog.Show();
            }
            else
            {

                bool result1;
                try
                {
                    using (var client = new HttpClient())
                    {
                        HttpResponseMessage response = await client.GetAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://transcription.example") + "/EnableMobileService/api/eRecord/CheckAppointmentForUpdate?appoid=" + appoid + "");

                        var content = response.Content;
                        string result = await content.ReadAsStringAsync();


                        result1 = JsonConvert.DeserializeObject<bool>(result);
                    }
                }
                catch (System.Exception ex)
                {
                    GlobalSession.isAbleToDelte = true;
                    AlertDialog.Builder alertDialog = new AlertDialog.Builder(activity);
                    alertDialog.SetTitle("Error");
                    alertDialog.SetMessage(ex.Message);
                    alertDialog.SetNeutralButton("Ok", (c, ev) => { alertDialog.Dispose(); });
                    alertDialog.Show();
                    return;
                }

                // The id and time travel through GlobalSession rather than the intent, so they are
                // set before SearchPatient starts. The gate stays closed on this path.
                if (result1)
                {
                    GlobalSession.CustomAdptAppoid = appoid;
                    GlobalSession.AppointmentTime = appotime;
                    var intent = new Intent(activity, typeof(Fragments.SearchPatient));
                    activity.StartActivity(intent);
                }
                else
                {
                    AlertDialog.Builder alertDialog = new AlertDialog.Builder(activity);
                    alertDialog.SetTitle("Invalid");
                    alertDialog.SetMessage("This appointment is being processed and cannot be updated");
                    alertDialog.SetNeutralButton("Ok", (c, ev) =>
                    {
                        GlobalSession.isAbleToDelte = true;
                        alertDialog.Dispose();
                    });
                    alertDialog.Show();
                }

            }
        }
    }
}
