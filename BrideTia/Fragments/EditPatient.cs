/*
 * Lets the user edit one patient record held in the in-memory session list `GlobalSession.ptDtls`,
 * chosen by `GlobalSession.TransInfoSelectedPtId`. `OnCreate` finds every view and hooks up the
 * handlers, then calls `PopulateData`, which copies the matching record into the form. The
 * calendar icon opens a date picker that writes the date of birth into `tvDob` as MM/dd/yyyy. On
 * save, the email is checked first, then the form values are written back into each matching
 * `PatientVM` object, and `InfoTransCommentTab` is opened. Nothing is sent over the network here;
 * only the objects in the shared session list change.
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
    public class EditPatient : AppCompatActivity
    {


        Button BtnSave;
        Button BtnCancle;
        /// <summary>
        /// These fields are written back to the `PatientVM` by `BtnSave_click`, with `etHomePhone`
        /// stored as `Mobile`.
        /// </summary>
        EditText etPtId, etFirstName, etLastName, etHomePhone, etWorkPhone, etEmail, etAddress1, etAddress2, etSuburb, etCountry, etState, etPostCode;
        /// <summary>
        /// `tvDob` holds the date of birth as MM/dd/yyyy, the exact format that `BtnSave_click`
        /// parses.
        /// </summary>
        TextView tvDob;

        RadioButton rbMale, rbFemale;
        ImageView imgCalender;
        DatePickerDialog dtDialog;
        CheckBox cbAddToDb;
        /// <summary>
        /// Long-form date string, "MMMM dd, yyyy". The date handlers set it, and
        /// `imgCalender_click` overwrites it with today's date before reading it.
        /// </summary>
        string dt;

        LinearLayout llAddToDb;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.EditPatient);

            Android.Support.V7.Widget.Toolbar atoolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(atoolbar);
            SupportActionBar.Title = "Edit Patient";
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            llAddToDb = FindViewById<LinearLayout>(Resource.Id.llAddToDb);

            BtnSave = FindViewById<Button>(Resource.Id.BtnSave);
            BtnSave.Click += BtnSave_click;

            BtnCancle = FindViewById<Button>(Resource.Id.BtnCancle);
            BtnCancle.Click += BtnCancle_Click;

            rbMale = FindViewById<RadioButton>(Resource.Id.rbMale);
            rbFemale = FindViewById<RadioButton>(Resource.Id.rbFemale);

            imgCalender = FindViewById<ImageView>(Resource.Id.imgCal);
            imgCalender.Click += imgCalender_click;

            cbAddToDb = FindViewById<CheckBox>(Resource.Id.cbAddToDb);

            etPtId = FindViewById<EditText>(Resource.Id.etPtId);
            etFirstName = FindViewById<EditText>(Resource.Id.etFirstName);
            etLastName = FindViewById<EditText>(Resource.Id.etLastName);
            tvDob = FindViewById<TextView>(Resource.Id.tvDob);
            etHomePhone = FindViewById<EditText>(Resource.Id.etHomePhone);
            etWorkPhone = FindViewById<EditText>(Resource.Id.etWorkPhone);
            etEmail = FindViewById<EditText>(Resource.Id.etEmail);
            etAddress1 = FindViewById<EditText>(Resource.Id.etAddress1);
            etAddress2 = FindViewById<EditText>(Resource.Id.etAddress2);
            etSuburb = FindViewById<EditText>(Resource.Id.etSuburb);
            etCountry = FindViewById<EditText>(Resource.Id.etCountry);
            etState = FindViewById<EditText>(Resource.Id.etState);
            etPostCode = FindViewById<EditText>(Resource.Id.etPostCode);

            // The ID field is read-only because the record is found by the session ID, and
            // `BtnSave_click` never reads `etPtId`.
            etPtId.Enabled = false;
            // With the add-to-DB row hidden, the user can't change the checkbox, so a record whose
            // `IsAddToDB` was true stays true on save, while a null or false value is saved as
            // false.
            llAddToDb.Visibility = Android.Views.ViewStates.Gone;

            // Must run after all the views above are found, since it writes into them.
            PopulateData();
        }

        private void imgCalender_click(object sender, EventArgs e)
        {
            var cal = Java.Util.Calendar.Instance;
            Java.Util.Date today = cal.Time;
            // Formatting today as a date-only string and parsing it back, both in the current
            // culture, gives a `DateTime` at midnight today. The picker therefore always opens on
            // today, not on the stored date of birth.
            dt = DateTime.Now.ToString("MMMM dd, yyyy");
            DateTime startDate = DateTime.Parse(dt);


            // The dialog takes a zero-based month, so March (3) is passed as 2.
            dtDialog = new DatePickerDialog(this,
                   OnDateSet, startDate.Year, (startDate.Month - 1), startDate.Day);
            // "Today" sets the date to today whatever the picker shows; "Cancel" only hides the
            // dialog.
            dtDialog.SetButton2("Today", OnSetTodate);
            dtDialog.SetButton3("Cancel", OnCancel);
            // `MaxDate` is today's time in epoch milliseconds, so no future date of birth can be
            // picked.
            dtDialog.DatePicker.MaxDate = today.Time;
            dtDialog.Show();
        }

        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            dt = (e.Date.ToString("MMMM dd, yyyy"));
            // For example, 5 March 1990 is shown as "03/05/1990".
            tvDob.Text = e.Date.ToString("MM/dd/yyyy");
        }
        private void OnSetTodate(object sender, DialogClickEventArgs e)
        {
            dt = DateTime.Now.ToString("MMMM dd, yyyy");
            tvDob.Text = DateTime.Now.ToString("MM/dd/yyyy");
        }
        private void OnCancel(object sender, DialogClickEventArgs e)
        {
            dtDialog.Hide();
        }

        private void BtnCancle_Click(object sender, EventArgs e)
        {

            // Closes without writing anything, so the session record keeps its loaded values.
            Finish();
        }

        private void BtnSave_click(object sender, EventArgs e)
        {
            // An empty email is allowed; only a non-empty one must pass `Help.isEmailValid`, and a
            // failure stops the save before any field is written.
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

            // Every entry with the selected ID is updated. If none match, nothing changes, but
            // navigation still happens.
            foreach (PatientVM p in GlobalSession.ptDtls)
            {
                if (p.PatientID == GlobalSession.TransInfoSelectedPtId)
                {
                    p.FirstName = etFirstName.Text;
                    p.LastName = etLastName.Text;
                    // The date of birth is replaced only when `tvDob` has text, so a blank field
                    // keeps the stored DOB.
                    if (!string.IsNullOrEmpty(tvDob.Text))
                    {

                        if (tvDob.Text != "")
                        {
                            p.DOB = DateTime.ParseExact(tvDob.Text, "MM/dd/yyyy", null);
                        }
                    }
                    // Any state other than male checked, including neither button checked, saves
                    // "F".
                    if (rbMale.Checked) { p.Gender = "M"; } else { p.Gender = "F"; }
                    p.Mobile = etHomePhone.Text;
                    p.WorkPhone = etWorkPhone.Text;
                    p.Email = etEmail.Text;
                    p.Address1 = etAddress1.Text;
                    p.Address2 = etAddress2.Text;
                    p.Suburb = etSuburb.Text;
                    p.Country = etCountry.Text;
                    p.State = etState.Text;
                    p.PostalCode = etPostCode.Text;
                    if (cbAddToDb.Checked) { p.IsAddToDB = true; } else { p.IsAddToDB = false; }
                }
            }
            // This activity is not finished, so it stays on the back stack under
            // `InfoTransCommentTab`.
            GlobalSession.callFromTabbPage = false;
            Intent intent = new Intent(this, typeof(InfoTransCommentTab));
            StartActivity(intent);


        }


        public override bool OnSupportNavigateUp()
        {
            // The toolbar's Up arrow behaves like the Back key; returning true marks the event as
            // handled.
            OnBackPressed();
            return true;
        }


        public void PopulateData()
        {
            // With no positive selected ID, or no matching record, the form is left empty.
            if (GlobalSession.TransInfoSelectedPtId > 0)
            {
                var pt = GlobalSession.ptDtls.Where(p => p.PatientID == GlobalSession.TransInfoSelectedPtId).FirstOrDefault();
                if (pt != null)
                {
                    if (pt.PatientID > 0)
                    {
                        etPtId.Text = pt.PatientID.ToString();
                        etFirstName.Text = pt.FirstName;
                        etLastName.Text = pt.LastName;
                        if (pt.DOB != null)
                        {
                            tvDob.Text = pt.DOB.Value.ToString("MM/dd/yyyy");
                        }
                        // A null gender or any value other than "M" checks the female button.
                        if (pt.Gender != null && pt.Gender == "M")
                        {
                            rbMale.Checked = true;
                        }
                        else
                        {
                            rbFemale.Checked = true;
                        }
                        etHomePhone.Text = pt.Mobile;
                        etWorkPhone.Text = pt.WorkPhone;
                        etEmail.Text = pt.Email;
                        etAddress1.Text = pt.Address1;
                        etAddress2.Text = pt.Address2;
                        etSuburb.Text = pt.Suburb;
                        etCountry.Text = pt.Country;
                        etState.Text = pt.State;
                        etPostCode.Text = pt.PostalCode;
                        // The checkbox is only ever set to checked here; a null or false value
                        // leaves it at its layout default.
                        if (pt.IsAddToDB != null) { if (pt.IsAddToDB == true) { cbAddToDb.Checked = true; } }
                    }

                }
            }
        }


    }
}
