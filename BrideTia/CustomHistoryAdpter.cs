/*
 * Binds ErecorderHistory records to rows that show the patient name and id, the appointment date
 * and the transcription id.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using eRecordBusiness.Model;
using Java.Lang;

namespace BrideTia
{
    /// <summary>
    /// Holds the four text views of a history row.
    /// </summary>
    public class ViewHolderHistory : Java.Lang.Object
    {
        public TextView txtPtName { get; set; }

        public TextView txtPtId { get; set; }

        public TextView txtAppoDate { get; set; }

        public TextView txtTranscId { get; set; }

    }

    class CustomHistoryAdpter : BaseAdapter
    {
        public List<ErecorderHistory> history;
        private Android.App.Activity activity;

        public CustomHistoryAdpter(List<ErecorderHistory> _history, Android.App.Activity _activity)
        {
            history = _history;
            activity = _activity;
        }

        public override int Count
        {
            get { return history.Count; }
        }

        public override Java.Lang.Object GetItem(int position) { return null; }

        /// <summary>
        /// The row id is the TranscriptionID. GetItem returns null, so this id is how callers tell
        /// rows apart.
        /// </summary>
        public override long GetItemId(int position) { return history[position].TranscriptionID; }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            //The parent makes it possible to get inflate the view outside the Main View       
            var view = convertView ?? activity.LayoutInflater.Inflate(Resource.Layout.AppoPtHistList, parent, false);
            var txtPtName = view.FindViewById<TextView>(Resource.Id.AppPtHisName);
            var txtPId = view.FindViewById<TextView>(Resource.Id.AppPHisId);
            var txtAppoDate = view.FindViewById<TextView>(Resource.Id.AppPHisAppoDate);
            var txtTranscriptionId = view.FindViewById<TextView>(Resource.Id.AppPHisTranscId);

            // All four fields are set on every call, because convertView may be a recycled row
            // still showing another record.
            txtPtName.Text = history[position].PatientName;
            txtPId.Text = history[position].PatientID.ToString();
            // Uses the value's parameterless ToString with no format pattern, unlike the fixed
            // date pattern in CustomTransListAdptr.
            txtAppoDate.Text = history[position].AppointmentDate.ToString();
            txtTranscriptionId.Text = history[position].TranscriptionID.ToString();

            return view;
        }
    }
}
