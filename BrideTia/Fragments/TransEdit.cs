/*
 * Shows a patient's letter as HTML and lets the user edit the transcription text and save it back.
 * OnCreateView shows a spinner, takes the transcription id from GlobalSession and starts two
 * requests without waiting for either. GetTranscription fills the text that the editor opens with,
 * and GetLetter loads the letter into the web view and closes the spinner. The edit menu item runs
 * ShowTEditor, which saves through UpdateTranscriptionByTranscriptionId and, on a result of 1,
 * swaps in the Transcription page.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Com.Github.Aakira.Expandablelayout;
using eRecordBusiness.Model;
using Newtonsoft.Json;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using TEditor;
using AlertDialog = Android.App.AlertDialog;

namespace BrideTia.Fragments
{
    [Activity(Label = "TransEdit")]
    public class TransEdit : Android.App.Fragment
    {
        ProgressDialog progress;
        /// <summary>
        /// Starts empty, so an editor opened before GetTranscription finishes shows no text. Each
        /// save with HTML replaces it.
        /// </summary>
        string transcription = string.Empty;
        /// <summary>
        /// tId is the session's transcription id, taken in OnCreateView. It stays 0 when that id is
        /// not positive, and the save in ShowTEditor is then skipped by its tId &gt; 0 check.
        /// </summary>
        int tId;
        WebView webview;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_transcription_edit, container, false);
            Android.Support.V7.Widget.Toolbar toolbar = view.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            // The spinner cannot be cancelled, so the page stays blocked until a request hides it.
            // GetLetter hides it on success, and either request hides it on failure.
            progress = new ProgressDialog(Activity);
            progress.Indeterminate = true;
            progress.SetProgressStyle(ProgressDialogStyle.Spinner);
            progress.SetMessage("Loading... ");
            progress.SetCancelable(false);
            progress.Show();
            AppCompatActivity activity = (AppCompatActivity)this.Activity;
            // The fragment's own toolbar becomes the activity's action bar, titled with the
            // patient's name.
            activity.SetSupportActionBar(toolbar);
            activity.SupportActionBar.Title = GlobalSession.PatientName;
            SetHasOptionsMenu(true);
            webview = (WebView)view.FindViewById(Resource.Id.webview_content);
            if (GlobalSession.TID > 0)
            {
                tId = (int)GlobalSession.TID;
            }
            // Both methods are async void, so they run side by side and OnCreateView returns at
            // once. When TID is not positive, both are sent with an id of 0.
            GetTranscription();
            GetLetter();
            return view;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            menu.Clear();
            inflater.Inflate(Resource.Menu.edit, menu);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_edit)
            {
                // ShowTEditor is started without being awaited, so true is returned at once to
                // mark the item handled while the editor is still open.
                ShowTEditor();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Only a save with non-null HTML changes anything; a cancel leaves both the field and the
        /// server untouched. The new text is kept locally even when tId is 0 and no request is
        /// sent, so reopening the editor shows it.
        /// </summary>
        private async System.Threading.Tasks.Task ShowTEditor()
        {
            var editorResponse = await CrossTEditor.Current.ShowTEditor(transcription);
            if (editorResponse.IsSave)
            {
                if (editorResponse.HTML != null)
                {
                    transcription = editorResponse.HTML;
                    if (tId > 0)
                    {
                        var result = await UpdateTranscriptionByTranscriptionId(tId, transcription);
                        // Only a reply of 1 counts as saved. In that case the Transcription page
                        // replaces this one in contentFrame.
                        if (result == 1)
                        {
                            var ft = this.FragmentManager.BeginTransaction();
                            ft.Replace(Resource.Id.contentFrame, new Transcription());
                            ft.Commit();
                        }
                    }
                }
            }
        }

        public async void GetTranscription()
        {
            try
            {
                var client = new HttpClient();
                var response = await client.GetAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://records.example") + "/EnableMobileService/api/eRecord/GetTranscription?tid=" + tId);
                var jsonString = await response.Content.ReadAsStringAsync();
                // The service replies with a JSON string, and DeserializeObject<string> strips its
                // quotes and escapes: a body of "\"<p>Hi</p>\"" becomes <p>Hi</p>. On success, the
                // spinner is left for GetLetter to hide.
                this.transcription = JsonConvert.DeserializeObject<string>(jsonString);
            }
            catch (Exception ex)
            {
                progress.Hide();
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(this.Activity);
                alertDialog.SetTitle("Error");
                alertDialog.SetMessage(ex.Message.ToString());
                alertDialog.SetNeutralButton("Ok", (a, c) =>
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
                Log.Error("Get Transcription", ex.Message);
            }
        }
        public async void GetLetter()
        {
            try
            {
                var client = new HttpClient();
                var response = await client.GetAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://records.example") + "/emanage/api/DeliverManagementAPI/GethtmlPath?id=" + tId);
                var jsonString = await response.Content.ReadAsStringAsync();
                // The reply is a JSON string holding the letter's HTML, unwrapped the same way as
                // in GetTranscription.
                string letterHtml = JsonConvert.DeserializeObject<string>(jsonString);
                // The service reply is loaded as the page's HTML markup itself, not opened as a
                // path or URL. With a base URL the markup is taken as UTF-8 text, so a # or % in
                // the letter is not read as a URL fragment or escape, as LoadData would.
                webview.LoadDataWithBaseURL(null, letterHtml, "text/html", "utf-8", null);
                progress.Hide();
            }
            catch (Exception ex)
            {
                progress.Hide();
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(this.Activity);
                alertDialog.SetTitle("Error");
                alertDialog.SetMessage(ex.Message.ToString());
                alertDialog.SetNeutralButton("Ok", (a, c) =>
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
                Log.Error("Get Transcription", ex.Message);
            }
        }
        /// <summary>
        /// Returns the service's integer reply. ShowTEditor treats only 1 as success, so any other
        /// value leaves the edit page in place.
        /// </summary>
        public async System.Threading.Tasks.Task<int> UpdateTranscriptionByTranscriptionId(int transcriptionId, string transcription)
        {
            try
            {
                var client = new HttpClient();
                // The text is percent-escaped, as the Transcription tab sends it to the same call. A
                // very large transcription lengthens the GET URL to match.
                var response = await client.GetAsync(eRecordBusiness.Service.ServiceEndPoints.ServiceAt("https://records.example") + "/EnableMobileService/api/eRecord/UpdateTransctiptionByTranscriptionId?transId=" + transcriptionId + "&Transcription=" + Uri.EscapeDataString(transcription ?? string.Empty));
                var jsonString = await response.Content.ReadAsStringAsync();
                // A body that is not a JSON integer throws here and is handled below like a failed
                // request.
                return JsonConvert.DeserializeObject<int>(jsonString);
            }
            catch (Exception ex)
            {
                // A failed request or an unreadable reply is shown, and 0 keeps the user here.
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(this.Activity);
                alertDialog.SetTitle("Error");
                alertDialog.SetMessage(ex.Message.ToString());
                alertDialog.SetNeutralButton("Ok", (a, c) =>
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
                return 0;
            }
        }
    }
}
