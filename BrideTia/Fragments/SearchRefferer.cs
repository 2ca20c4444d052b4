/*
 * Searches associates by first and last name and offers only those not already chosen. The search
 * image triggers GetReffererList, which queries the filtered referrer service, deserializes the
 * JSON reply into ReffererList, removes every entry whose ID is already in GlobalSession.reffrs
 * and binds the rest through ReffererListCustomAdptr. A row tap stores that referrer's ID and full
 * name in GlobalSession and opens RecorderInfo.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Android.OS;
using Android.Support.V7.App;
using Android.Graphics;
using Android.Widget;
using Android.App;
using Android.Content;
using eRecordBusiness.Model;
using Newtonsoft.Json;
using AlertDialog = Android.App.AlertDialog;

namespace BrideTia.Fragments
{
    [Activity(Icon = "@drawable/elogo", Theme = "@style/Theme.DesignDemo")]
    public class SearchRefferer : AppCompatActivity
    {
        ListView listViewRef;
        ProgressDialog progress;
        EditText etRefFirstname;
        EditText etRefLstname;
        ImageView imgRefSearch;
        public List<RefferDetailsVM> ReffererList { get; set; }
        /// <summary>
        /// Points to ReffererList after filtering; item clicks index into it, so positions line up
        /// with the rows the adapter shows.
        /// </summary>
        public List<RefferDetailsVM> newListRef { get; set; }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.SearchReferrerLayout);
            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.Title = "Search Associates";
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            listViewRef = FindViewById<ListView>(Resource.Id.ptListView);
            listViewRef.ItemClick += LvCustomListView_ItemClick;

            etRefFirstname = FindViewById<EditText>(Resource.Id.etRefFirstname);
            etRefLstname = FindViewById<EditText>(Resource.Id.etRefLstname);
            imgRefSearch = FindViewById<ImageView>(Resource.Id.imgRefSearch);
            imgRefSearch.Click += imgRefSearch_Click;
            // Same spinner setup as the patient search: created once, not cancelable, shown and
            // hidden around each request.
            progress = new ProgressDialog(this);
            progress.Indeterminate = true;
            progress.SetProgressStyle(ProgressDialogStyle.Spinner);
            progress.SetMessage("Loading... ");
            progress.SetCancelable(false);
        }

        private void imgRefSearch_Click(object sender, EventArgs e)
        {
            GetReffererList(GlobalSession.ClientStaffID);
        }
        /// <summary>
        /// Position maps straight into newListRef because the adapter was given that same filtered
        /// list; the name is first and last joined by one space.
        /// </summary>
        private void LvCustomListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {

            GlobalSession.InfoReffererId = newListRef[e.Position].ReffererID;
            GlobalSession.InfoReffererName = newListRef[e.Position].FirstName + " " + newListRef[e.Position].LastName;

            GlobalSession.CallingFromAppo = false;

            Intent intent = new Intent(this, typeof(RecorderInfo));
            StartActivity(intent);
        }
        /// <summary>
        /// All awaits are inside the try, so network, read and deserialization errors surface as
        /// the error dialog.
        /// </summary>
        private async void GetReffererList(int ClientStaffID)
        {
            try
            {
                progress.Show();               
                string firstName = etRefFirstname.Text;
                string lastname = etRefLstname.Text;
                HttpClient client = new HttpClient();

                // Names are URL-encoded; empty fields are sent as empty parameters.
                HttpResponseMessage response = await client.GetAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://evlerix.example") + "/EnableMobileService/api/eRecord/GetFilteredRefferers?csid=" + GlobalSession.ClientStaffID + "&fnm=" + Uri.EscapeDataString(firstName) + "&lnm=" + Uri.EscapeDataString(lastname) + "");

                var result = await response.Content.ReadAsStringAsync();
                client.Dispose();
                ReffererList = JsonConvert.DeserializeObject<List<RefferDetailsVM>>(result);

                // Filtering is skipped when nothing is stored yet. Otherwise each stored referrer
                // removes all matches by ID, e.g. stored IDs [7] turn results [5, 7, 9] into [5,
                // 9], so an associate already chosen never appears again.
                if (GlobalSession.reffrs != null && GlobalSession.reffrs.Count > 0)
                {
                    foreach (var item in GlobalSession.reffrs)
                    {
                        ReffererList.RemoveAll(x => x.ReffererID == item.ReffererID);
                    }
                }

                // Set only after filtering so item positions follow the rows actually displayed.
                newListRef = null;
                newListRef = ReffererList;
                ReffererListCustomAdptr adapter = new ReffererListCustomAdptr(ReffererList, this);
                listViewRef.Adapter = adapter;
                progress.Hide();
            }
            catch (Exception ex)
            {
                progress.Hide();
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(this);
                alertDialog.SetTitle("Error");
                alertDialog.SetMessage(ex.Message.ToString());
                alertDialog.SetNeutralButton("Ok", delegate
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
            }
        }
        /// <summary>
        /// Back only finishes this activity, returning to the one that started it.
        /// </summary>
        public override void OnBackPressed()
        {
            Finish();
        }

        /// <summary>
        /// Routes the toolbar up arrow through OnBackPressed; returning true marks the navigation
        /// as handled.
        /// </summary>
        public override bool OnSupportNavigateUp()
        {
            OnBackPressed();
            return true;
        }
    }
}
