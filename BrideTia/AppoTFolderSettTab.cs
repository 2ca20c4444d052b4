/*
 * Hosts a three-tab screen (Appointments, Transcriptions, Settings) in which one frame layout
 * shows one fragment at a time. OnCreate builds the tabs and picks the first fragment from
 * GlobalSession.ForLanding. Only after that does it attach the TabSelected handler, which swaps
 * fragments by tab position. OnBackPressed and the toolbar up arrow both read
 * GlobalSession.pageName to take a sub-page back to its parent fragment. Every swap is a Replace
 * on simpleFrameLayout that is not added to the back stack, and each swap overwrites fm, ft and
 * fragment.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using BrideTia.Fragments;

namespace BrideTia
{
    [Activity(Icon = "@drawable/elogo", Theme = "@style/Theme.DesignDemo")]
    public class AppoTFolderSettTab : AppCompatActivity
    {
        FrameLayout simpleFrameLayout;

        TabLayout tabLayout;

        /// <summary>
        /// OnCreate, the tab handler and OnBackPressed all share these three fields. Each swap
        /// reassigns all of them, so they only hold the most recent manager, transaction and
        /// fragment.
        /// </summary>
        public FragmentManager fm;
        public FragmentTransaction ft;
        public Android.App.Fragment fragment;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.AppoTFoldSttTab);

            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.Title = "Evlerix";

            simpleFrameLayout = FindViewById<FrameLayout>(Resource.Id.simpleFrameLayout);

            tabLayout = FindViewById<TabLayout>(Resource.Id.simpleTabLayout);

            // Tab positions follow the AddTab order: 0 is Appointments, 1 is Transcriptions and 2
            // is Settings. The TabSelected switch below depends on that order.
            TabLayout.Tab firstTab = tabLayout.NewTab();
            firstTab.SetText("Appointments");
            tabLayout.AddTab(firstTab);

            TabLayout.Tab secondTab = tabLayout.NewTab();
            secondTab.SetText("Transcriptions");

            tabLayout.AddTab(secondTab);

            // Attach all tabs to tablayout
            TabLayout.Tab settingsTab = tabLayout.NewTab();
            settingsTab.SetText("Settings");
            tabLayout.AddTab(settingsTab);

            // This runs before the TabSelected handler is attached, so the Select() calls below
            // only move the tab highlight and trigger no swap. Each branch therefore commits the
            // fragment for that tab itself.
            if (GlobalSession.ForLanding == "Login")
            {
                fragment = new Appointment();
                fm = this.FragmentManager;
                ft = fm.BeginTransaction();
                ft.Replace(Resource.Id.simpleFrameLayout, fragment);
                ft.Commit();
            }

            else if (GlobalSession.ForLanding == "TransInfo")
            {
                // Convert.ToInt32 yields 0 for a null value and throws on text that is not a
                // number.
                int statusId = Convert.ToInt32(GlobalSession.tStatusId);
                tabLayout.GetTabAt(1).Select();
                fragment = new ListTranscription(GlobalSession.ClientStaffID, null, null, null, null, null, null, null, null, null, statusId);
                fm = this.FragmentManager;
                ft = fm.BeginTransaction();
                ft.Replace(Resource.Id.simpleFrameLayout, fragment);
                ft.Commit();
            }
            else
            {
                tabLayout.GetTabAt(1).Select();
                fragment = new TranscriptionFolderList();
                fm = this.FragmentManager;
                ft = fm.BeginTransaction();
                ft.Replace(Resource.Id.simpleFrameLayout, fragment);
                ft.Commit();
            }


            // Selecting the tab that is already selected does not raise TabSelected. For example,
            // after landing on ListTranscription under the Transcriptions tab, tapping that tab
            // again keeps ListTranscription and does not load the folder list.
            tabLayout.TabSelected += (object sender, TabLayout.TabSelectedEventArgs e) =>
            {
                var tab = e.Tab;
                switch (tab.Position)
                {
                    case 0:
                        fragment = new Appointment();
                        break;
                    case 1:
                        fragment = new TranscriptionFolderList();
                        break;
                    case 2:
                        fragment = new Settings();
                        break;
                }
                fm = this.FragmentManager;
                ft = fm.BeginTransaction();
                ft.Replace(Resource.Id.simpleFrameLayout, fragment);
                ft.Commit();
            };

        }

        /// <summary>
        /// base.OnBackPressed is never called, so the back key never closes this activity. It only
        /// swaps fragments for the three page names below and does nothing for any other value.
        /// </summary>
        public override void OnBackPressed()
        {
            // The checks are separate ifs, but pageName holds one value, so at most one branch
            // runs.
            if (GlobalSession.pageName == "TranscriptionList")
            {
                fragment = new TranscriptionFolderList();
                fm = this.FragmentManager;
                ft = fm.BeginTransaction();

                ft.Replace(Resource.Id.simpleFrameLayout, fragment);
                ft.Commit();
            }
            if (GlobalSession.pageName == "ChangePassword")
            {
                fragment = new Settings();
                fm = this.FragmentManager;
                ft = fm.BeginTransaction();

                ft.Replace(Resource.Id.simpleFrameLayout, fragment);
                ft.Commit();
            }

            if (GlobalSession.pageName == "SearchTranscription")
            {
                fragment = new TranscriptionFolderList();
                fm = this.FragmentManager;
                ft = fm.BeginTransaction();

                ft.Replace(Resource.Id.simpleFrameLayout, fragment);
                ft.Commit();
            }
        }

        /// <summary>
        /// Sends the toolbar up arrow through the same pageName logic and returns true to report
        /// the navigation as handled.
        /// </summary>
        public override bool OnSupportNavigateUp()
        {
            OnBackPressed();
            return true;
        }
    }
}
