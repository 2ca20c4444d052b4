/*
 * Lets the user search associates by name and add one to the session's list of associates.
 * GetReffererList fetches matches from the records service and drops any associate already in
 * GlobalSession.reffrs, so the list shows only ones not yet added. Tapping a row adds that
 * associate to the session list and opens InfoTransCommentTab.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Widget;
using eRecordBusiness.Model;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net.Http;
using System.Collections.Generic;
using Android.Content.PM;
using AlertDialog = Android.App.AlertDialog;

namespace BrideTia.Fragments
{
	[Activity(Icon = "@drawable/elogo", Theme = "@style/Theme.DesignDemo")]
	public class AddRefferer : AppCompatActivity
	{
		private ListView listViewRef;
		private ProgressDialog progress;
		EditText etRefFirstname;
		EditText etRefLstname;
		ImageView imgRefSearch;
		public List<RefferDetailsVM> ReffererList { get; set; }
		public List<RefferDetailsVM> newListRef { get; set; }

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.SearchReferer);

			Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(toolbar);
			SupportActionBar.Title = "Search Associates";
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);

			listViewRef = FindViewById<ListView>(Resource.Id.list);
			listViewRef.ItemClick += LvCustomListView_ItemClick;

			etRefFirstname = FindViewById<EditText>(Resource.Id.etRefFirstname);
			etRefLstname = FindViewById<EditText>(Resource.Id.etRefLstname);
			imgRefSearch = FindViewById<ImageView>(Resource.Id.imgRefSearch);

			imgRefSearch.Click += imgRefSearch_Click;

			progress = new ProgressDialog(this);
			progress.Indeterminate = true;
			progress.SetProgressStyle(ProgressDialogStyle.Spinner);
			progress.SetMessage("Loading... ");
			progress.SetCancelable(false);
		}

		void imgRefSearch_Click(object sender, EventArgs e)
		{
			GetReffererList(GlobalSession.ClientStaffID);
		}

		void LvCustomListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
		{
			// Row positions match newListRef because it is the same list object the adapter was
			// built from.
			var item = newListRef[e.Position];

			// A null or empty session list is replaced with a new list, and the item is added
			// either way, unless that associate is in the list already.
			if(GlobalSession.reffrs != null && GlobalSession.reffrs.Count() > 0)
            {
				if (!GlobalSession.reffrs.Any(r => r.ReffererID == item.ReffererID))
				{
					GlobalSession.reffrs.Add(item);
				}
            }
			else
            {
				GlobalSession.reffrs = new List<RefferDetailsVM>();
				GlobalSession.reffrs.Add(item);
			}

			// The flag is cleared before InfoTransCommentTab opens.
			GlobalSession.callFromTabbPage = false;

			Intent newpageintent = new Intent(this, typeof(InfoTransCommentTab));
			StartActivity(newpageintent);
		}

		private async void GetReffererList(int ClientStaffID)
		{
			try
			{
				progress.Show();
				var fnm = etRefFirstname.Text;
				var lnm = etRefLstname.Text;
				HttpClient client = new HttpClient();
				var requestUri = eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://records.example") + "/EnableMobileService/api/eRecord/GetFilteredRefferers?csid=" + GlobalSession.ClientStaffID + "&fnm=" + Uri.EscapeDataString(fnm) + "&lnm=" + Uri.EscapeDataString(lnm);
				HttpResponseMessage response = await client.GetAsync(requestUri);

				var DtlsResponseStr = await response.Content.ReadAsStringAsync();
				client.Dispose();

				ReffererList = JsonConvert.DeserializeObject<List<RefferDetailsVM>>(DtlsResponseStr);

				if (GlobalSession.reffrs != null && GlobalSession.reffrs.Count > 0)
				{
					foreach (var item in GlobalSession.reffrs)
					{
						// Example: with session IDs 3 and 7 and server results 3, 5 and 7, only
						// associate 5 is left to show.
						ReffererList.RemoveAll(x => x.ReffererID == item.ReffererID);
					}
				}

				newListRef = null;
				// newListRef refers to the same filtered list as ReffererList, not a copy.
				newListRef = ReffererList;


				ReffererListCustomAdptr adapter = new ReffererListCustomAdptr(ReffererList, this);
				listViewRef.Adapter = adapter;

				progress.Hide();
			}
			catch (Exception ex)
			{
				// Errors from the request, read, parse or filtering all end here; the spinner is
				// hidden and the exception message is shown.
				progress.Hide();
				var alertDialog = new AlertDialog.Builder(this);
				alertDialog.SetTitle("Error");
				alertDialog.SetMessage("" + ex.Message);
				alertDialog.SetNeutralButton("Ok", (c, ev) =>
				{
					alertDialog.Dispose();
				});
				alertDialog.Show();
			}
		}

		public override bool OnSupportNavigateUp()
		{
			OnBackPressed();
			return true;
		}
	}
}
