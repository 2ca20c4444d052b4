/*
 * An activity that shows a list view and a bottom navigation bar under a toolbar whose title comes
 * from the launching intent's sat extra. When the device is online, tapping a row passes that
 * row's positive TID as a string extra to InfoTransCommentTab and stores the row's patient in
 * GlobalSession; when offline, a tap shows an alert instead. The sort button opens a single-choice
 * dialog over items, and logout clears the session and starts MainActivity.
 */
using Android.App;
using Android.Content;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Android.OS;
using eRecordBusiness.Model;
using Plugin.Connectivity;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using BottomNavigationView = Android.Support.Design.Widget.BottomNavigationView;
using System.Collections.Generic;
using AlertDialog = Android.App.AlertDialog;

namespace BrideTia
{
    [Activity(Label = "TranscriptionList", Theme = "@style/Theme.DesignDemo")]
    public class TranscriptionList : AppCompatActivity
    {
        private ListView lvCustomListView;
        /// <summary>
        /// ItemClick indexes these rows by the clicked position, so the list must hold the same
        /// rows in the same order as the list view's adapter.
        /// </summary>
        List<tranndDeliverdManagement> lstSource;
        ProgressDialog progress;
        /// <summary>
        /// The builder and the dialog are kept in fields so the Cancel delegate can reach the
        /// dialog that Sorting creates later.
        /// </summary>
        AlertDialog.Builder builder;
        AlertDialog alert;
        /// <summary>
        /// The sort choices that Sorting shows, in display order; position 0 is preselected.
        /// </summary>
        string[] items = { "Patient Name", "Transcription Id", "Appo Time" };
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.TranscriptionList);
            // The spinner is shown at once and cannot be dismissed with the back key.
            progress = new ProgressDialog(this);
            progress.Indeterminate = true;
            progress.SetProgressStyle(Android.App.ProgressDialogStyle.Spinner);
            progress.SetMessage("Loading... ");
            progress.SetCancelable(false);
            progress.Show();
            // Create your application here
            string sat = Intent.GetStringExtra("sat") ?? "Data not available";

            // The extra falls back to fixed text, so the toolbar title is never null.
            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.Title = sat;

            var navigation = FindViewById<BottomNavigationView>(Resource.Id.navigation1);
            navigation.NavigationItemSelected += (s, e) =>
            {
                switch (e.Item.ItemId)
            {
                    case Resource.Id.navigation_add:

                        Toast.MakeText(this, "Transcription Add Clicked", ToastLength.Short).Show();
                       
                        break;
                    case Resource.Id.navigation_search:
                        Toast.MakeText(this, "Transcription Add Clicked", ToastLength.Short).Show();

                        break;
                    case Resource.Id.navigation_sort:
                        Sorting();
                        break;
                    case Resource.Id.navigation_logout:
                        LogOut();
                        break;

                }
            };


            lvCustomListView = (ListView)FindViewById(Resource.Id.lvCustomList);

            lvCustomListView.ItemClick += LvCustomListView_ItemClick;
        }
        private void LvCustomListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                // TID is compared with null and then with zero, so only a present, positive ID
                // opens the detail screen; any other row does nothing.
                var tid = lstSource[e.Position].TID;

                if (tid != null)
                {
                    if (tid > 0)
                    {
                        var myIntent = new Intent(this, typeof(InfoTransCommentTab));
                        string str = tid.ToString();
                        GlobalSession.PatientName = lstSource[e.Position].Patient;

                        myIntent.PutExtra("MyData", str);

                        StartActivity(myIntent);
                    }
                }
            }
            else {

            AlertDialog.Builder alertDialog = new AlertDialog.Builder(this);
            alertDialog.SetTitle("Internet");
            alertDialog.SetMessage("Device han no internet connection");
            // The Ok handler disposes the builder, and the neutral button's default behavior
            // closes the dialog.
            alertDialog.SetNeutralButton("Ok", delegate
            {
                alertDialog.Dispose();
            });
                alertDialog.Show();
        }
        }
        
        private void Sorting() {
            builder = new AlertDialog.Builder(this);
            
            
            builder.SetTitle("Make your selection");
            builder.SetSingleChoiceItems(items, 0, ItemListClicked);
           

            // The delegate reads the alert field only when clicked, and by then Create has
            // assigned it.
            builder.SetNeutralButton("Cancel", delegate { alert.Dismiss(); });
            alert = builder.Create();
            alert.Show();
            }
        private void ItemListClicked(object sender, DialogClickEventArgs e)
        {
        }
        private void LogOut() {
            GlobalSession.ResetSessionValues();

            var myIntent = new Intent(this, typeof(MainActivity));

            StartActivity(myIntent);
        }
        }
    }
