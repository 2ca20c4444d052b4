/*
 * Binds a list of Cosigne records to list rows, each showing the person's full name and
 * ClientStaffID.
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
    /// <summary>
    /// Holds the two text views of a co-author row.
    /// </summary>
    public class ViewHolderCoAuth : Java.Lang.Object
    {
        public TextView txtCoAName { get; set; }

        public TextView txtCoAId { get; set; }

    }

    public class CoAuthCostomAdptr : BaseAdapter
    {

        public List<Cosigne> coauths;
        private Android.App.Activity activity;

        public CoAuthCostomAdptr(List<Cosigne> _coauth, Android.App.Activity _activity)
        {
            coauths = _coauth;
            activity = _activity;
        }

        public override int Count
        {
            get { return coauths.Count; }
        }

        /// <summary>
        /// Returns null for every position, so callers identify a row through GetItemId, which
        /// gives the ClientStaffID.
        /// </summary>
        public override Java.Lang.Object GetItem(int position) { return null; }

        public override long GetItemId(int position) { return coauths[position].ClientStaffID; }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            //The parent makes it possible to get inflate the view outside the Main View       
            var view = convertView ?? activity.LayoutInflater.Inflate(Resource.Layout.CoAuthDsNList, parent, false);
            var txtCoAName = view.FindViewById<TextView>(Resource.Id.txtCoAuthName);
            var txtCoAId = view.FindViewById<TextView>(Resource.Id.txtCoAId);

            // A recycled convertView is reused as it is, so both fields are rewritten on every
            // call. The names are joined with one space: a first name A and last name B give "A
            // B".
            txtCoAName.Text = coauths[position].FirstName + " " + coauths[position].LastName;
            txtCoAId.Text = coauths[position].ClientStaffID.ToString();

            return view;
        }
    }
}
