/*
 * Feeds a list of RefferDetailsVM records to a list view using refrowchoose rows that show the
 * referrer's ID, name and postcode. The name of a primary addressee gets a leading "*". GetItemId
 * returns the referrer ID, and GetItem returns null.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using eRecordBusiness.Model;

namespace BrideTia
{
    public class ViewHolderRef : Java.Lang.Object
    {
        public TextView txtRefName { get; set; }
        public TextView txtRefId { get; set; }
        public TextView txtPtPoCode { get; set; }
    }
    public class ReffererListCustomAdptr : BaseAdapter
    {
        public List<RefferDetailsVM> refferers;
        Activity activity;
        public bool check = true;
        public ReffererListCustomAdptr(List<RefferDetailsVM> _refferers, Activity _activity) : base()
        {
          this.refferers = _refferers;
            this.activity = _activity;
        }

        public override int Count
        {
            get { return refferers.Count; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            // Reading Value throws InvalidOperationException when a referrer has no ID, so every
            // entry needs one.
            return refferers[position].ReffererID.Value;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            // A recycled row is refilled, and each of its text views is set below, so nothing from
            // a previous referrer remains.
            View view = convertView ?? activity.LayoutInflater.Inflate(Resource.Layout.refrowchoose, parent, false);
            TextView txtRefName = view.FindViewById<TextView>(Resource.Id.txtRefName);
            TextView txtRefId = view.FindViewById<TextView>(Resource.Id.txtRefId);
            TextView txtPtPoCode = view.FindViewById<TextView>(Resource.Id.txtPtPoCode);

            // Convert.ToString turns a null ID into an empty string here.
            txtRefId.Text = Convert.ToString(refferers[position].ReffererID);
            // For example, IsPrimaryAddressee true shows "*First Last", while false or null show
            // the name without the star.
            if (refferers[position].IsPrimaryAddressee.HasValue)
            {
                if (refferers[position].IsPrimaryAddressee.Value)
                    txtRefName.Text = "*" + refferers[position].FirstName + " " + refferers[position].LastName;
                else
                    txtRefName.Text = refferers[position].FirstName + " " + refferers[position].LastName;
            }
            else
                txtRefName.Text = refferers[position].FirstName + " " + refferers[position].LastName;
             txtPtPoCode.Text = refferers[position].PostCode; 
            return view;
        }
    }
}
