/*
 * Binds SearchTranscriptions records to rows showing the patient, transcription id, patient id,
 * audio id, appointment date and a folder-status line. The status line is shown only when the
 * adapter was built with the page title "Search Result"; otherwise it is removed from the layout.
 * GetItemId returns the AudioId.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using eRecordBusiness.Model;
using Java.Lang;

namespace BrideTia
{
    public class ViewHolderTR : Java.Lang.Object
    {
        public TextView txtPtName { get; set; }

        public TextView txtTranscId { get; set; }

        public TextView txtPtId { get; set; }

        public TextView txtAudioid { get; set; }

        public TextView txtAppoDate { get; set; }

        public TextView txtFolderStatus { get; set; }

    }

    public class CustomTransListAdptr : BaseAdapter
    {

        public List<SearchTranscriptions> transcriptions;

        private Android.App.Activity activity;

        private int? statID;
        /// <summary>
        /// Fixed at construction; on every row, the status line's visibility depends on this value.
        /// </summary>
        private string pageTitle;

        public CustomTransListAdptr(List<SearchTranscriptions> _transcriptions, Android.App.Activity _activity, int? _statID,string _pageTitle)
        {
            transcriptions = _transcriptions;
            activity = _activity;
            statID = _statID;
            pageTitle = _pageTitle;
        }

        public override int Count
        {
            get { return transcriptions.Count; }
        }

        public override Java.Lang.Object GetItem(int position) { return null; }

        /// <summary>
        /// GetItem returns null, so the AudioId here is what identifies a tapped row.
        /// </summary>
        public override long GetItemId(int position) { return transcriptions[position].AudioId; }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            var view = convertView ?? activity.LayoutInflater.Inflate(Resource.Layout.TransListView, parent, false);
            var txtPtName = view.FindViewById<TextView>(Resource.Id.AppPtHisName);
            var txtTransId = view.FindViewById<TextView>(Resource.Id.AppPHisTranscId);
            var txtPId = view.FindViewById<TextView>(Resource.Id.AppPHisId);
            var txtAudioId = view.FindViewById<TextView>(Resource.Id.AudioID); ;
            var txtAppoDate = view.FindViewById<TextView>(Resource.Id.AppPHisAppoDate);
            var txtFolderStatus = view.FindViewById<TextView>(Resource.Id.TransFolderStat);

            txtPtName.Text = transcriptions[position].Patient;
            txtTransId.Text = transcriptions[position].TID.ToString();
            txtPId.Text = transcriptions[position].PatientId.ToString();
            txtAudioId.Text = transcriptions[position].AudioId.ToString();
            // A missing date leaves the field empty. Otherwise it shows a two-digit month and day
            // and a four-digit year.
            txtAppoDate.Text = transcriptions[position].ApointmentDate.HasValue ? transcriptions[position].ApointmentDate.Value.ToString("MM/dd/yyyy") : "" ;

            // Status ids above 8 show "Folder " followed by the record's own Status text. Ids of 8
            // or below all read "Folder Sent".
            if (transcriptions[position].TransStatusid > 8)
            {
                txtFolderStatus.Text = "Folder " + transcriptions[position].Status;
            }
            else
            {
                txtFolderStatus.Text = "Folder Sent";
            }

            // The title must match exactly, including case. Gone, unlike Invisible, also frees the
            // line's space.
            if (pageTitle == "Search Result")
            {
                txtFolderStatus.Visibility = ViewStates.Visible;
            }
            else
            {
                txtFolderStatus.Visibility = ViewStates.Gone;
            }
            

            return view;
        }

    }
}
