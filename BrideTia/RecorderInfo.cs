/*
 * Shows the recorder fragment under a toolbar and turns the menu into trips to the patient and
 * referrer search, add and edit screens. OnCreate reads GlobalSession, titles the bar, and commits
 * Info into recorderFrame. The add items reset the GlobalSession patient or referrer fields first.
 * Back and up both start the tab activity anew and finish this one.
 */
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using BrideTia.Fragments;
using eRecordBusiness.Model;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace BrideTia
{
    /// <summary>
    /// Hosts the recorder (Fragments.Info). A pick from a search or a patient/associate save
    /// (CallingFromAppo false) makes a dictation with no appointment.
    /// </summary>
    [Activity(Icon = "@drawable/elogo", Theme = "@style/Theme.DesignDemo")]
    public class RecorderInfo : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.RecorderInfoLayout);
            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            if (!GlobalSession.CallingFromAppo)
            {
                GlobalSession.AppointmentID = 0;
                GlobalSession.IsUploaded = false;
            }
            // For example, AppointmentID 57 gives the title "Appointment 57". An id of 0, which a
            // start without an appointment always leaves here, gives New Dictation.
            SupportActionBar.Title = GlobalSession.AppointmentID > 0 ? "Appointment " + GlobalSession.AppointmentID : "New Dictation";
            var ft = FragmentManager.BeginTransaction();
            // The fragment is added by a committed transaction, so its view and menu items appear
            // after OnCreate returns.
            ft.Replace(Resource.Id.recorderFrame, new Info());
            ft.Commit();
        }

        /// <summary>
        /// Info clears the menu when it adds its own items, so these are added after it, once.
        /// </summary>
        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            if (menu.FindItem(Resource.Id.menuSearchPt) == null)
            {
                MenuInflater.Inflate(Resource.Menu.recorderMenu, menu);
            }
            return base.OnPrepareOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menuSearchPt:
                    StartActivity(typeof(SearchPatient));
                    return true;
                case Resource.Id.menuSearchRef:
                    StartActivity(typeof(SearchRefferer));
                    return true;
                case Resource.Id.menuNewPt:
                    // AddEditNewPatient treats a positive PatientID as an edit and adds a new one to ptDtls.
                    GlobalSession.PatientID = 0;
                    GlobalSession.PatientName = string.Empty;
                    // Created only when null, so entries already in the list are kept.
                    if (GlobalSession.ptDtls == null)
                    {
                        GlobalSession.ptDtls = new List<PatientVM>();
                    }
                    StartActivity(typeof(AddEditNewPatient));
                    return true;
                case Resource.Id.menuEditPt:
                    StartActivity(typeof(EditNewPatient));
                    return true;
                case Resource.Id.menuNewRef:
                    // 0 and an empty name mark a new referrer, as the patient case does above.
                    GlobalSession.InfoReffererId = 0;
                    GlobalSession.InfoReffererName = string.Empty;
                    if (GlobalSession.reffrs == null)
                    {
                        GlobalSession.reffrs = new List<RefferDetailsVM>();
                    }
                    StartActivity(typeof(AddEditNewRefferer));
                    return true;
                case Resource.Id.menuEditRef:
                    StartActivity(typeof(EditNewRefferer));
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        // Info has set ForLanding to "Login": the tabs open on Appointments.
        public override void OnBackPressed()
        {
            // A new instance of the tab activity is started, then this one is finished, so back
            // doesn't come here again.
            StartActivity(typeof(AppoTFolderSettTab));
            Finish();
        }

        public override bool OnSupportNavigateUp()
        {
            // Up behaves exactly like back.
            OnBackPressed();
            return true;
        }
    }
}
