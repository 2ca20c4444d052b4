/*
 * Shows the details of one transcription, identified by GlobalSession.TID, as up to three tabs:
 * Info, Transcription and Comments. Each tab is backed by a fragment swapped into
 * simpleFrameLayout. The status read from GlobalSession.tStatusId decides how many tabs appear,
 * and GlobalSession.callFromTabbPage decides which one opens first. Back and Up both return to
 * AppoTFolderSettTab and finish this activity.
 */
using Android.App;
using Android.Content;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Widget;
using BrideTia.Fragments;
using System;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace BrideTia
{
    [Activity(Icon = "@drawable/elogo", Theme = "@style/Theme.DesignDemo")]
    public class InfoTransCommentTab : AppCompatActivity
    {
        FrameLayout simpleFrameLayout;
        TabLayout tabLayout;
       public FragmentManager fm;
       public FragmentTransaction ft;
       public Android.App.Fragment fragment;
 
        /// <summary>
        /// Starts at 0 so that an empty tStatusId keeps the status at or below 16, and only the
        /// Info tab is shown.
        /// </summary>
        private int? statusId=0;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.tab_layout);

            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            SupportActionBar.Title = "Tid: " + GlobalSession.TID;

            if (!string.IsNullOrEmpty(GlobalSession.tStatusId))
            {
                // Throws FormatException if the stored text is not a whole number.
                statusId = Convert.ToInt32(GlobalSession.tStatusId);
            }
            GlobalSession.check = false;
             simpleFrameLayout = FindViewById<FrameLayout>(Resource.Id.simpleFrameLayout);

             tabLayout = FindViewById<TabLayout>(Resource.Id.simpleTabLayout);
            TabLayout.Tab tab1 = tabLayout.NewTab();
            tab1.SetText("Info");
            TabLayout.Tab tab2 = tabLayout.NewTab();
            tab2.SetText("Transcription");
            TabLayout.Tab tab3 = tabLayout.NewTab();
            tab3.SetText("Comments");
            GlobalSession.ForLanding = "Transcription";
            // For example, a stored status of "17" gives all three tabs, while "16" or an empty
            // value gives the Info tab alone.
            if (statusId > 16)
            {
                if (GlobalSession.callFromTabbPage)
                {
                    tabLayout.AddTab(tab1);
                    tabLayout.AddTab(tab2);
                    tabLayout.AddTab(tab3);
                    // The TabSelected handler is attached only at the end of OnCreate, so this
                    // selection loads nothing. The fragment for the first tab is committed
                    // explicitly below.
                    tabLayout.GetTabAt(1).Select();

                

                    fragment = new Transcription();
                    fm = FragmentManager;
                    ft = fm.BeginTransaction();
                    ft.Replace(Resource.Id.simpleFrameLayout, fragment);
                    ft.Commit();
                }
                else
                {
                    tabLayout.AddTab(tab1);
                    tabLayout.AddTab(tab2);
                    tabLayout.AddTab(tab3);
                    tabLayout.GetTabAt(0).Select();
                    fragment = new Fragments.TransInfo();
                    fm = FragmentManager;
                    ft = fm.BeginTransaction();
                    ft.Replace(Resource.Id.simpleFrameLayout, fragment);
                    ft.Commit();
                }
            }
            else
            {
                // With the Info tab alone, users cannot reach the Transcription or Comments
                // fragments from this screen.
                tabLayout.AddTab(tab1);
                fragment = new Fragments.TransInfo();
                fm = FragmentManager;
                ft = fm.BeginTransaction();
                ft.Replace(Resource.Id.simpleFrameLayout, fragment);
                ft.Commit();
            }
            // Each selection creates a fresh fragment instance and replaces the current one, so
            // fragment state is not kept between tab switches. Positions follow the order in which
            // the tabs were added.
            tabLayout.TabSelected += (sender, e) =>
            {
                TabLayout.Tab tab = e.Tab;
                switch (tab.Position)
                {
                    case 0:
                        fragment = new Fragments.TransInfo();
                        break;
                    case 1:
                        fragment = new Transcription();
                        break;
                    case 2:
                        fragment = new Fragments.Comments();
                        break;
                }


                fm = FragmentManager;
                ft = fm.BeginTransaction();
                ft.Replace(Resource.Id.simpleFrameLayout, fragment);
                ft.Commit();
            };
        }

        public override void OnBackPressed()
        {
            // Both branches start AppoTFolderSettTab and finish this activity, so ForLanding does
            // not change where Back leads.
            if (GlobalSession.ForLanding == "TranscriptionEdit")
            {
                Intent intent = new Intent(this, typeof(AppoTFolderSettTab));
                this.StartActivity(intent);
                this.Finish();
                return;
            }
            Intent i = new Intent(this, typeof(AppoTFolderSettTab));
            this.StartActivity(i);
            this.Finish();
        }

        public override bool OnSupportNavigateUp()
        {
            // Routes the toolbar Up arrow through the same navigation as the Back button.
            OnBackPressed();
            return true;
        }
    }
}
