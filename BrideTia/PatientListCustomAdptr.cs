/*
 * Feeds a list of PatientVM records to a list view, inflating ptrow for each row and filling in
 * full name, patient ID, gender, date of birth and postal code. Item IDs are patient IDs. GetItem
 * returns null, so callers that need a record index into patients by position.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using eRecordBusiness.Model;
namespace BrideTia
{
    public class ViewHolderPT : Java.Lang.Object
    {
        public TextView txtPtName { get; set; }
        public TextView txtPtId { get; set; }
        public TextView txtPtGender { get; set; }
        public TextView txtPtDob { get; set; }
        public TextView txtPtPoCode { get; set; }
        public CheckBox chkboxpt { get; set; }
    }
    public class PatientListCustomAdptr : BaseAdapter
    {
        /// <summary>
        /// Public and read on every call, so changes to it appear once the list view is told the
        /// data has changed.
        /// </summary>
        public List<PatientVM> patients;
        Activity activity;

        public PatientListCustomAdptr(List<PatientVM> _patients, Activity _activity) : base()
        {
          
            this.patients = _patients; 
            this.activity = _activity;
        }

        public override int Count
        {
            get { return patients.Count; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
             return patients[position].PatientID;

        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            // A recycled row from the list view is refilled instead of a new one being inflated.
            View view = convertView ?? activity.LayoutInflater.Inflate(Resource.Layout.ptrow, parent, false);
            TextView txtPtName = view.FindViewById<TextView>(Resource.Id.txtPtName);
            TextView txtPtId = view.FindViewById<TextView>(Resource.Id.txtPtId);
            TextView txtPtGender = view.FindViewById<TextView>(Resource.Id.txtPtGender);
            TextView txtPtDob = view.FindViewById<TextView>(Resource.Id.txtPtDob);
            TextView txtPtPoCode = view.FindViewById<TextView>(Resource.Id.txtPtPoCode);


            txtPtName.Text = patients[position].FirstName + " " + patients[position].LastName;
            txtPtId.Text = Convert.ToString(patients[position].PatientID);
            txtPtGender.Text = patients[position].Gender;
            if (patients[position].DOB.HasValue)
            {
                // For example, a birth date of 5 March 1980 shows as "03/05/1980", where "/" is
                // the current culture's date separator.
                txtPtDob.Text = patients[position].DOB.Value.ToString("MM/dd/yyyy");
            }
            else
            {
                // Cleared explicitly, because a recycled row could still show the previous
                // patient's date.
                txtPtDob.Text = string.Empty;
            }
            txtPtPoCode.Text = patients[position].PostalCode;

            return view;
        }
    }
}
