/*
 * Lets the user edit one referrer record held in the in-memory session list
 * `GlobalSession.reffrs`, chosen by `GlobalSession.TransInfoSelectedRefId`. `OnCreate` finds the
 * views, hooks up the save and cancel handlers, and then calls `PopulateData` to fill the form
 * from the matching `RefferDetailsVM`. On save, a non-empty email must pass `Help.isEmailValid`;
 * the form values are then written back into each matching record and `InfoTransCommentTab` is
 * started. Only the shared session objects change here; no request is made.
 */
using System;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Widget;
using Android.Util;

using Android.Support.V7.App;
using Android.Support.V7.Widget;
using eRecordBusiness.Model;
using BrideTia.Helpers;
using System.Net.Http;
using Newtonsoft.Json;
using Android.Views.InputMethods;
using Android.Support.V4.Widget;
using AlertDialog = Android.App.AlertDialog;

namespace BrideTia.Fragments
{
    [Activity(Icon = "@drawable/elogo", Theme = "@style/Theme.DesignDemo")]
    public class EditRefferer : AppCompatActivity
    {
        /// <summary>
        /// `etCountry` is bound to the record's `CompanyName` in both directions, not to a country
        /// field.
        /// </summary>
        EditText etFirstName, etLastName, etGreeting, etSpeciality,
            etAddress1, etAddress2, etSuburb, etCountry, etState,
            etPostCode, etEmail, etPhone, etFax;
        Button BtnSave;
        Button BtnCancle;

        CheckBox cbAddToDb;
        LinearLayout llAddToDb;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.EditRefferer);

            Android.Support.V7.Widget.Toolbar atoolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(atoolbar);
            SupportActionBar.Title = "Edit Associates";
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            llAddToDb = FindViewById<LinearLayout>(Resource.Id.llAddToDb);

            etFirstName = FindViewById<EditText>(Resource.Id.etFirstName);
            etLastName = FindViewById<EditText>(Resource.Id.etLastName);
            etGreeting = FindViewById<EditText>(Resource.Id.etGreeting);
            etSpeciality = FindViewById<EditText>(Resource.Id.etSpeciality);
            etAddress1 = FindViewById<EditText>(Resource.Id.etAddress1);
            etAddress2 = FindViewById<EditText>(Resource.Id.etAddress2);
            etSuburb = FindViewById<EditText>(Resource.Id.etSuburb);
            etCountry = FindViewById<EditText>(Resource.Id.etCountry);
            etState = FindViewById<EditText>(Resource.Id.etState);
            etPostCode = FindViewById<EditText>(Resource.Id.etPostCode);
            etEmail = FindViewById<EditText>(Resource.Id.etEmail);
            etPhone = FindViewById<EditText>(Resource.Id.etPhone);
            etFax = FindViewById<EditText>(Resource.Id.etFax);

            cbAddToDb = FindViewById<CheckBox>(Resource.Id.cbAddToDb);
            // The hidden row keeps the user from changing the checkbox, so `IsAddToDB` is saved as
            // true only if it was loaded as true; null becomes false.
            llAddToDb.Visibility = Android.Views.ViewStates.Gone;

            BtnSave = FindViewById<Button>(Resource.Id.BtnSave);
            BtnSave.Click += BtnSave_click;

            BtnCancle = FindViewById<Button>(Resource.Id.BtnCancle);
            BtnCancle.Click += BtnCancle_Click;

            // Runs last so that every field it fills has already been found.
            PopulateData();
        }

        private void BtnCancle_Click(object sender, EventArgs e)
        {
            // Leaves the session record untouched and returns to the previous screen.
            Finish();
        }

        private void BtnSave_click(object sender, EventArgs e)
        {
            // A blank email skips validation; an invalid one shows a dialog and returns before any
            // field is copied.
            if (!string.IsNullOrEmpty(etEmail.Text))
            {
                if (!Help.isEmailValid(etEmail.Text))
                {
                    var alertDialog = new AlertDialog.Builder(this);
                    alertDialog.SetTitle("Invalid");
                    alertDialog.SetMessage("Email id is not valid");
                    alertDialog.SetNeutralButton("Ok", (c, ev) =>
                    {
                        alertDialog.Dispose();
                    });
                    alertDialog.Show();
                    return;
                }
            }

            // Every referrer with the selected ID is updated. With no match, nothing is written,
            // but the next screen still opens.
            foreach (RefferDetailsVM r in GlobalSession.reffrs)
            {
                if (r.ReffererID == GlobalSession.TransInfoSelectedRefId)
                {
                    r.FirstName = etFirstName.Text;
                    r.LastName = etLastName.Text;
                    r.Greeting = etGreeting.Text;
                    r.speciality = etSpeciality.Text;
                    r.Address1 = etAddress1.Text;
                    r.Address2 = etAddress2.Text;
                    r.Suburb = etSuburb.Text;
                    // Mirrors `PopulateData`, which loads `CompanyName` into this same field.
                    r.CompanyName = etCountry.Text;
                    r.State = etState.Text;
                    r.PostCode = etPostCode.Text;
                    r.Email = etEmail.Text;
                    r.Phone = etPhone.Text;
                    r.Fax = etFax.Text;
                    if (cbAddToDb.Checked) { r.IsAddToDB = true; } else { r.IsAddToDB = false; }
                }
            }

            // The flag is cleared before the transition. This activity stays open beneath
            // `InfoTransCommentTab`.
            GlobalSession.callFromTabbPage = false;
            Intent intent = new Intent(this, typeof(InfoTransCommentTab));
            StartActivity(intent);

        }


        public override bool OnSupportNavigateUp()
        {
            // Up navigation is handled as a Back press.
            OnBackPressed();
            return true;
        }


        public void PopulateData()
        {
            // A zero or negative selected ID, a missing record, or a record with a non-positive ID
            // leaves the form blank.
            if (GlobalSession.TransInfoSelectedRefId > 0)
            {
                var rf = GlobalSession.reffrs.Where(r => r.ReffererID == GlobalSession.TransInfoSelectedRefId).FirstOrDefault();

                if (rf != null)
                {
                    if (rf.ReffererID > 0)
                    {
                        etFirstName.Text = rf.FirstName;
                        etLastName.Text = rf.LastName;
                        etGreeting.Text = rf.Greeting;
                        etSpeciality.Text = rf.speciality;
                        etAddress1.Text = rf.Address1;
                        etAddress2.Text = rf.Address2;
                        etSuburb.Text = rf.Suburb;
                        etCountry.Text = rf.CompanyName;
                        etState.Text = rf.State;
                        etPostCode.Text = rf.PostCode;
                        etEmail.Text = rf.Email;
                        etPhone.Text = rf.Phone;
                        etFax.Text = rf.Fax;
                        // Only a stored true checks the box; null or false leaves it as the layout
                        // set it.
                        if (rf.IsAddToDB != null) { if (rf.IsAddToDB == true) { cbAddToDb.Checked = true; } }
                    }

                }
            }

        }


    }
}
