/*
 * Binds ProductionVM folder summaries to rows that show a status name, its id, a bracketed count
 * and an icon chosen by the status id. GetItemId returns the TranscriptionStatusID, so a tapped
 * folder is identified by its status.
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
    public class ViewHolderTF : Java.Lang.Object
    {
        public TextView txtStatus { get; set; }

        public TextView txtStatusId { get; set; }

        public TextView txtCount { get; set; }


    }

    class CustomTransFolderAdptr : BaseAdapter
    {

        public List<ProductionVM> folders;

        private Android.App.Activity activity;

        public CustomTransFolderAdptr(List<ProductionVM> _folders, Android.App.Activity _activity)
        {
            folders = _folders;
            activity = _activity;
        }

        public override int Count
        {
            get
            {
                return folders.Count;
            }
        }

        public override Java.Lang.Object GetItem(int position) { return null; }

        /// <summary>
        /// GetItem returns null, so callers get the folder's status id from here.
        /// </summary>
        public override long GetItemId(int position) { return folders[position].TranscriptionStatusID; }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            var view = convertView ?? activity.LayoutInflater.Inflate(Resource.Layout.TranscFoldList, parent, false);

            TextView txtStatus = view.FindViewById<TextView>(Resource.Id.lbl_item_TranscFold);
            TextView txtStatusId = view.FindViewById<TextView>(Resource.Id.txtStatusId);
            TextView txtCount = view.FindViewById<TextView>(Resource.Id.lbl_item_TranscFoldCount);
            ImageView img = view.FindViewById<ImageView>(Resource.Id.TFolderImg);

            txtStatus.Text = folders[position].Status;
            txtStatusId.Text = folders[position].TranscriptionStatusID.ToString();
            // Wraps the count in brackets with a space on each side, so a count of 5 shows as "( 5
            // )".
            txtCount.Text = "( " + folders[position].Count.ToString() + " )";


            // Ids 17 to 23 each map to their own drawable, and any other id falls through to the
            // sent-folder icon. Every branch sets an image, so a recycled row never keeps the
            // previous folder's icon.
            if (folders[position].TranscriptionStatusID == 17) //Queued 
            {
                img.SetImageResource(Resource.Drawable.TFolderQueued);
            }
            else if (folders[position].TranscriptionStatusID == 18) //Transcribing
            {
                img.SetImageResource(Resource.Drawable.TFolderTranscribing);
            }
            else if (folders[position].TranscriptionStatusID == 19)
            {
                img.SetImageResource(Resource.Drawable.charts);
            }
            else if (folders[position].TranscriptionStatusID == 20) //Medico Legal
            {
                img.SetImageResource(Resource.Drawable.TlegalMedico);
            }
            else if (folders[position].TranscriptionStatusID == 21) //On Hold
            {
                img.SetImageResource(Resource.Drawable.TFolderOnHold);
            }
            else if (folders[position].TranscriptionStatusID == 22) //Deferred
            {
                img.SetImageResource(Resource.Drawable.TFolderDeferred);
            }
            else if (folders[position].TranscriptionStatusID == 23) //Complete
            {
                img.SetImageResource(Resource.Drawable.TFolderCompleted);
            }
            else
            {
                img.SetImageResource(Resource.Drawable.TFolderSent);
            }


            return view;
        }

    }
}
