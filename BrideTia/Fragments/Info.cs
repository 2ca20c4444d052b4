/*
 * Shows one appointment's patient details and lets the user record, play back and upload a
 * dictation for it, or play back one that was already uploaded. OnCreateView wires the views,
 * loads the staff, location and document-type lists through blocking ServiceEndPoints calls, and
 * then fills the patient fields from the server by appointment ID or from GlobalSession values.
 * Recording goes from RecordAudio1 through RecordAudio and SetupMediaRecorder, and stopping
 * through StopRecord1 and StopRecorder, which sets dictComplete. The upload menu item then runs
 * UploadDictation, which hands MoveFileAndUpload and SaveChangesAndUpload to a background task.
 * Playback shares a static MediaPlayer, Handler, Runnable and widgets, and
 * GlobalSession.IsUploaded decides between record mode and playback-only mode.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using eRecordBusiness.Model;
using eRecordBusiness.Service;
using BrideTia.Helpers;
using Java.IO;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Android.Media;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using AlertDialog = Android.App.AlertDialog;

namespace BrideTia.Fragments
{
    [Activity(Label = "Info")]
    public class Info : DialogFragment, IDialogInterfaceOnClickListener, View.IOnTouchListener, MediaPlayer.IOnBufferingUpdateListener, MediaPlayer.IOnCompletionListener
    {
        /// <summary>
        /// Host activity, cast to AppCompatActivity so the support action bar can show the up
        /// arrow; the explicit cast throws InvalidCastException if the fragment sits in any other
        /// kind of activity.
        /// </summary>
        private AppCompatActivity activit;
        private View view;
        /// <summary>
        /// One progress dialog serves both the initial load and the upload; its message is changed
        /// before each Show, and every error path that can end either phase calls Hide on it.
        /// </summary>
        private ProgressDialog progress;
        private TextView txtPtName, txtPtId, txtDob, txtAge, txtGender, textAppoDt, textAppoTime;
        private TextView txtAssociates, txtStatus, txTranscriptionist;
        private LinearLayout llPatientDetails, llStatusTranscriptionist;
        private ImageView imgCalender, imgTimer;
        /// <summary>
        /// Set to "Upload" by the append menu item before UploadDictation runs; after a successful
        /// upload it decides between opening AppoTFolderSettTab and resetting this screen for a new
        /// recording.
        /// </summary>
        private string btnPress = "";
        /// <summary>
        /// Last chosen appointment date as "MMMM dd, yyyy" text; it seeds the date picker and is
        /// the date part of GlobalSession.AppointmentDateTime.
        /// </summary>
        private string dt;
        /// <summary>
        /// dictComplete is true from a successful recorder stop until a delete or a reset upload.
        /// appoDtSet is true only while the date picker was opened by imgCalender_Click, so
        /// OnDateSet ignores callbacks after Today or Cancel.
        /// </summary>
        private bool dictComplete = false, appoDtSet = false;
        /// <summary>
        /// selectedClient is captured from GlobalSession.ClientStaffID when the instance is
        /// created, so a later change to the session value is not seen here. selectedDoc and
        /// selectedLoc stay empty until a spinner item is selected, and UploadDictation refuses to
        /// run while either is empty.
        /// </summary>
        string selectedClient = GlobalSession.ClientStaffID.ToString() , selectedDoc = string.Empty, selectedLoc = string.Empty;
        Dictionary<string, string> param;
        /// <summary>
        /// Filled from the service by GetDictators; no adapter or view in this class reads it.
        /// </summary>
        public List<ClienStaff> DictatorsList { get; set; }
        /// <summary>
        /// Order must match the location adapter, because spinnerLocation_ItemSelected indexes this
        /// list with the spinner position.
        /// </summary>
        public List<ClientLocations> LocationList { get; set; }
        /// <summary>
        /// Order must match the document-type adapter, because spinner_ItemSelected indexes this
        /// list with the spinner position.
        /// </summary>
        public List<ClientDocumentsType> DocTypeList { get; set; }
        Spinner spinner, spinnerLocation;
        private ImageButton btnPlay, btnForward, btnBackward;
        /// <summary>
        /// Static because mUpdateTimeTask is a static lambda and can only reach static members;
        /// each OnCreateView overwrites these with the widgets of the newest view.
        /// </summary>
        private static SeekBar songProgressBar;
        private static TextView songCurrentDurationLabel, songTotalDurationLabel;
        private TextView lblMode, lblStatus;
        /// <summary>
        /// One player shared across instances; OnCreateView stops and resets the previous one
        /// before replacing it, and the listeners point at the newest fragment.
        /// </summary>
        public static MediaPlayer mp;
        /// <summary>
        /// Seek steps in milliseconds: each forward or backward tap moves five seconds, clamped to
        /// the track bounds.
        /// </summary>
        int seekForwardTime = 5000;
        int seekBackwardTime = 5000;
        /// <summary>
        /// Local recording file; an empty string means there is nothing recorded, and PlaySong,
        /// DeleteRecord and the seek buttons check it before acting in record mode.
        /// </summary>
        string pathSave = "";
        /// <summary>
        /// RecordAudio only creates a recorder while isGrantedPermission is true. pause tracks
        /// whether the current recorder is paused, so RecordAudio1 knows whether the next tap
        /// resumes or pauses.
        /// </summary>
        bool isGrantedPermission = true, pause;
        /// <summary>
        /// Static so the static mUpdateTimeTask can repost itself through it; OnCreateView replaces
        /// it after removing any pending callbacks from the old one.
        /// </summary>
        public static Handler mHandler;
        private Utilities utils;
        /// <summary>
        /// recording is true from the first record tap until stop, delete or reset. isPlaying means
        /// the player holds prepared audio, so Play resumes instead of reloading. seekEnabled turns
        /// on at the first Play tap and gates forward and backward.
        /// </summary>
        bool recording = false, isPlaying = false, seekEnabled = false;
        private MediaRecorder mediaRecorder;
        private ImageView btnRecord, btnDelete, btnRecordStop;
        /// <summary>
        /// Captured once when the fragment is created, so the time picker always opens at that
        /// creation time rather than at the last picked time.
        /// </summary>
        private Java.Util.Calendar mcurrentTime = Java.Util.Calendar.Instance;
        /// <summary>
        /// Appointment time text from the session or the picker; null means no time, in which case
        /// SaveChangesAndUpload leaves AppointmentDate and AppoTime unset on the upload.
        /// </summary>
        private String time;
        Android.App.TimePickerDialog mTimePicker;
        DatePickerDialog dialog;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment framework adds the returned view to the
            // container itself.
            view = inflater.Inflate(Resource.Layout.frg_info_patient_block, container, false);
            activit = (AppCompatActivity)Activity;
            activit.SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            txtPtName = view.FindViewById<TextView>(Resource.Id.txtPtName);
            txtPtId = view.FindViewById<TextView>(Resource.Id.txtPtId);
            txtDob = view.FindViewById<TextView>(Resource.Id.txtDob);
            txtAge = view.FindViewById<TextView>(Resource.Id.txtAge);
            textAppoDt = view.FindViewById<TextView>(Resource.Id.textAppoDt);
            txtGender = view.FindViewById<TextView>(Resource.Id.txtGender);
            textAppoTime = view.FindViewById<TextView>(Resource.Id.textAppoTime);
            txtAssociates = view.FindViewById<TextView>(Resource.Id.txtAssociates);
            txtStatus = view.FindViewById<TextView>(Resource.Id.txtStatus);
            txTranscriptionist = view.FindViewById<TextView>(Resource.Id.txTranscriptionist);
            llPatientDetails = view.FindViewById<LinearLayout>(Resource.Id.llPatientDetails);
            llStatusTranscriptionist = view.FindViewById<LinearLayout>(Resource.Id.llStatusTranscriptionist);
            imgCalender = view.FindViewById<ImageView>(Resource.Id.imgCalender);
            imgTimer = view.FindViewById<ImageView>(Resource.Id.imgTimer);
            // Both picker icons are hidden further down when the appointment is already uploaded,
            // so these handlers only fire in record mode.
            imgCalender.Click += imgCalender_Click;

            imgTimer.Click += imgTimer_Click;
            // Without this call the framework would not invoke OnCreateOptionsMenu, and the append
            // item that starts the upload would never appear.
            this.SetHasOptionsMenu(true);

            // The spinner dialog covers the blocking service calls below, which run on the UI
            // thread; it is hidden at the end of this method, before the async appointment fetch
            // has necessarily returned.
            progress = new Android.App.ProgressDialog(this.Activity);
            progress.Indeterminate = true;
            progress.SetProgressStyle(Android.App.ProgressDialogStyle.Spinner);
            progress.SetMessage("Loading... ");
            progress.SetCancelable(false);
            progress.Show();
            // A previous instance may have left the static runnable posted; removing it before the
            // handler is replaced stops that loop from reposting itself every 100 ms forever.
            if (mHandler != null)
            {
                mHandler.RemoveCallbacks(mUpdateTimeTask);
            }                
            mHandler = new Handler();
            btnRecord = view.FindViewById<ImageView>(Resource.Id.btnRecord);
            btnRecord.Click += btnRecord_Click;
            btnRecordStop = view.FindViewById<ImageView>(Resource.Id.btnStopRecord);
            btnRecordStop.Click += btnRecordStop_Click;
            btnDelete = view.FindViewById<ImageView>(Resource.Id.btnDelete);
            btnDelete.Click += btnDelete_Click;
            btnPlay = view.FindViewById(Resource.Id.imgPlay) as ImageButton;
            btnForward = view.FindViewById(Resource.Id.imgForward) as ImageButton;
            btnBackward = view.FindViewById(Resource.Id.imgBackward) as ImageButton;
            songCurrentDurationLabel = view.FindViewById(Resource.Id.lblTime) as TextView;
            songTotalDurationLabel = view.FindViewById(Resource.Id.lblTimeComplete) as TextView;
            songProgressBar = view.FindViewById(Resource.Id.songProgressBar) as SeekBar;
            songProgressBar.SetOnTouchListener(this);
            lblMode = view.FindViewById(Resource.Id.mode) as TextView;
            lblStatus = view.FindViewById(Resource.Id.status) as TextView;
            // Releases whatever the previous instance was playing before the static field is
            // pointed at a new player.
            if (mp != null)
            {
                mp.Stop();
                mp.Reset();
            }          
            mp = new MediaPlayer();
            // This fragment becomes the completion listener, so OnCompletion resets the play
            // button when a track ends.
            mp.SetOnBufferingUpdateListener(this);
            mp.SetOnCompletionListener(this);
            utils = new Utilities();
            btnPlay.Click += btnPlay_Click;
            btnForward.Click += btnForward_Click;
            btnBackward.Click += btnBackward_Click;

            // Uploaded appointments get playback only, streamed from the server; otherwise only
            // the record button shows, and playback, stop and delete appear as the recording steps
            // unlock them.
            if (GlobalSession.IsUploaded)
            {
                btnRecord.Visibility = ViewStates.Gone;
                btnDelete.Visibility = ViewStates.Gone;
                btnRecordStop.Visibility = ViewStates.Gone;
                lblMode.Text = "Append";
            }
            else
            {
                btnRecord.Visibility = ViewStates.Visible;
                lblMode.Text = "Insert";
                btnPlay.Visibility = ViewStates.Gone;
                btnForward.Visibility = ViewStates.Gone;
                btnBackward.Visibility = ViewStates.Gone;
                btnRecordStop.Visibility = ViewStates.Gone;
                btnDelete.Visibility = ViewStates.Gone;
            }
            spinner = view.FindViewById<Spinner>(Resource.Id.spinner1);
            spinnerLocation = view.FindViewById<Spinner>(Resource.Id.spinner2);
            // These three calls finish before the appointment fetch starts, so the adapters and
            // the lists it searches are already set; the order of GetLocations and
            // GetDocumentTypes among themselves does not matter.
            GetDictators(GlobalSession.ClientStaffID);
            GetLocations(GlobalSession.ClientStaffID);
            GetDocumentTypes(GlobalSession.ClientStaffID);
            
            // The session keeps dates as dd/MM/yyyy and the label shows MM/dd/yyyy, so
            // "07/03/2024" displays as "03/07/2024"; a value in any other form makes ParseExact
            // throw FormatException out of this method.
            if (!string.IsNullOrEmpty(GlobalSession.AppointmentDate))
            {
                textAppoDt.Text = DateTime.ParseExact(GlobalSession.AppointmentDate, "dd/MM/yyyy", CultureInfo.InvariantCulture).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            }
            else
            {
                textAppoDt.Text = "";
            }
            // A positive appointment ID means the server holds the details, fetched
            // asynchronously; otherwise the fields come from values another screen placed in
            // GlobalSession.
            if (GlobalSession.AppointmentID > 0)
            {
                GetPatientAndAppointmentData(GlobalSession.AppointmentID);
            }
            else
            {
                if (!string.IsNullOrEmpty(GlobalSession.AppointmentDate))
                {
                    textAppoDt.Text = DateTime.ParseExact(GlobalSession.AppointmentDate, "dd/MM/yyyy", CultureInfo.InvariantCulture).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                }
                // The literal "New Appo" is treated like an empty name and leaves the label blank.
                if (!string.IsNullOrEmpty(GlobalSession.PatientName) && GlobalSession.PatientName != "New Appo")
                {
                    txtPtName.Text = GlobalSession.PatientName;
                }
                else
                {
                    txtPtName.Text = string.Empty;
                }
                // Only a positive patient ID is shown; null or zero leaves the label empty.
                if (GlobalSession.PatientID != null && GlobalSession.PatientID != null && GlobalSession.PatientID > 0)
                {
                    txtPtId.Text = GlobalSession.PatientID.ToString();
                }
                else
                {
                    txtPtId.Text = string.Empty;
                }
                if (!string.IsNullOrEmpty(GlobalSession.InfoPtGender))
                {
                    txtGender.Text = GlobalSession.InfoPtGender;
                }
                else
                {
                    txtGender.Text = string.Empty;
                }
                if (!string.IsNullOrEmpty(GlobalSession.InfoPtDob))
                {
                    txtDob.Text = GlobalSession.InfoPtDob;
                    // DateTime.Parse follows the device culture here. Age is the difference of
                    // calendar years alone, so a birth year of 1990 in the year 2024 shows 34
                    // whatever the month and day.
                    var age = DateTime.Parse(GlobalSession.InfoPtDob);
                    txtAge.Text = Convert.ToString(DateTime.Now.Year - age.Year);
                }
                else
                {
                    txtDob.Text = string.Empty;
                    txtAge.Text = string.Empty;
                }
                if (!string.IsNullOrEmpty(GlobalSession.InfoReffererName))
                {
                    txtAssociates.Text = GlobalSession.InfoReffererName;
                }
                else
                {
                    txtAssociates.Text = string.Empty;
                }
            }

            // With no session time, the label shows "00:00" and time stays null until a time is
            // picked, so the upload sends no AppoTime.
            if (!string.IsNullOrEmpty(GlobalSession.AppointmentTime) && GlobalSession.AppointmentTime != "")
            {
                textAppoTime.Text = GlobalSession.AppointmentTime;
                time = GlobalSession.AppointmentTime;
            }
            else
            {
                textAppoTime.Text = "00:00";
                time = null;
            }
            // The last picked date survives restarts in Settings as "MMMM dd, yyyy"; with none
            // stored, today is used, and this value seeds the date picker.
            dt = Helpers.Settings.LastAppoDtSetting;
            if (!string.IsNullOrEmpty(dt))
            {
                dt = DateTime.Parse(dt).ToString("MMMM dd, yyyy");
            }
            else
            {
                dt = DateTime.Now.ToString("MMMM dd, yyyy");
            }
            // Once uploaded the appointment date and time can no longer be changed here, and the
            // status and transcriptionist row from the server becomes visible.
            if (GlobalSession.IsUploaded)
            {
                imgCalender.Visibility = ViewStates.Gone;
                imgTimer.Visibility = ViewStates.Gone;
                llStatusTranscriptionist.Visibility = ViewStates.Visible;
            }
            else
            {
                imgCalender.Visibility = ViewStates.Visible;
                imgTimer.Visibility = ViewStates.Visible;
                llStatusTranscriptionist.Visibility = ViewStates.Gone;
            }
                


            // Handlers are attached after the adapters are set; selectedDoc and selectedLoc stay
            // empty until these handlers run for a position.
            spinner.ItemSelected += spinner_ItemSelected;
            spinnerLocation.ItemSelected += spinnerLocation_ItemSelected;

            GlobalSession.ForLanding = "Login";
            // The mode text set above stays assigned but is never shown.
            lblMode.Visibility = ViewStates.Gone;

            progress.Hide();

            return view;
        }

        private void imgTimer_Click(object sender, EventArgs e)
        {
            // Uses the hour and minute captured when the fragment was created; the true argument
            // selects the 24-hour picker.
            int hour = mcurrentTime.Get(Java.Util.CalendarField.HourOfDay);
            int minute = mcurrentTime.Get(Java.Util.CalendarField.Minute);
            mTimePicker = new Android.App.TimePickerDialog(this.Activity, OnTimeSet, hour, minute, true);
            mTimePicker.SetTitle("Select Time");
            mTimePicker.Show();
        }
        void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            time = null;
            // Parts are not zero-padded, so 9:05 becomes "9:5"; this text goes both to the label
            // and to the upload as AppoTime.
            time = e.HourOfDay.ToString() + ":" + e.Minute.ToString();
          
            textAppoTime.Text = time;
            Toast.MakeText(this.Activity, time, ToastLength.Short).Show();
        }
        private void imgCalender_Click(object sender, EventArgs e)
        {
            // Raised before the dialog opens so OnDateSet accepts the next picked date; Today and
            // Cancel clear it again.
            appoDtSet = true;
            var tempDt = DateTime.Parse(dt);
            // Parses the "MMMM dd, yyyy" text with the device culture; the month is reduced by one
            // because the Android date picker counts months from zero.
            dialog = new DatePickerDialog(this.Activity, OnDateSet, tempDt.Year, tempDt.Month - 1, tempDt.Day);
            dialog.SetButton2("Today", OnSetTodate);
            dialog.SetButton3("Cancel", OnCancel);
            dialog.Show();
        }
        void OnSetTodate(object sender, DialogClickEventArgs e)
        {
            // Clearing the flag makes OnDateSet skip any date-set callback that follows this
            // button.
            appoDtSet = false;
            dt = DateTime.Now.ToString("MMMM dd, yyyy");
            textAppoDt.Text = DateTime.Now.ToString("MM/dd/yyyy");
            Helpers.Settings.LastAppoDtSetting = dt;
            // TimeSpan text uses the hh:mm:ss.fffffff form, so the stored value reads like the dt
            // month-name date followed by a time such as 14:25:01.1234567.
            GlobalSession.AppointmentDateTime = dt + " " + Convert.ToString(DateTime.Now.TimeOfDay);
            // Same three stores as OnDateSet, all filled with today: label, Settings and the
            // dd/MM/yyyy session value.
            GlobalSession.AppointmentDate = DateTime.Now.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
        }
        void OnCancel(object sender, DialogClickEventArgs e)
        {
            appoDtSet = false;
            dialog.Hide();
        }
        
        /// <summary>
        /// The date is saved in three places: the label as MM/dd/yyyy, Settings as "MMMM dd, yyyy"
        /// and GlobalSession.AppointmentDate as dd/MM/yyyy, the form Info reads it back in.
        /// </summary>
        void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // Only dates picked after imgCalender_Click count; the flag is cleared afterwards so a
            // repeated callback does nothing.
            if (appoDtSet)
            {
                dt = e.Date.ToString("MMMM dd, yyyy");
                textAppoDt.Text = e.Date.ToString("MM/dd/yyyy");
                Helpers.Settings.LastAppoDtSetting = dt;
                GlobalSession.AppointmentDateTime = dt + " " + Convert.ToString(DateTime.Now.TimeOfDay);
                GlobalSession.AppointmentDate = e.Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                appoDtSet = false;
            }
        }
        private void btnRecordStop_Click(object sender, EventArgs e)
        {
            StopRecord1();
        }

        /// <summary>
        /// Steps back five seconds, clamping at zero: from 12000 ms it seeks to 7000, from 3000 ms
        /// to 0. The two branches do the same work; record mode only requires a saved recording
        /// path.
        /// </summary>
        private void btnBackward_Click(object sender, EventArgs e)
        {
            if (seekEnabled)
            {
                if (GlobalSession.IsUploaded)
                {
                    // Setting isPlaying means the next Play tap resumes the prepared audio instead
                    // of loading it again.
                    isPlaying = true;
                    int currentPosition = mp.CurrentPosition;
                    if (currentPosition - seekBackwardTime >= 0)
                    {
                        mp.SeekTo(currentPosition - seekBackwardTime);
                    }
                    else
                    {
                        mp.SeekTo(0);
                    }
                    // Restarts the label and seek-bar updates 100 ms later so they show the new
                    // position.
                    updateProgressBar();
                }
                else if (!string.IsNullOrEmpty(pathSave))
                {
                    isPlaying = true;
                    int currentPosition = mp.CurrentPosition;
                    if (currentPosition - seekBackwardTime >= 0)
                    {
                        mp.SeekTo(currentPosition - seekBackwardTime);
                    }

                    else
                    {
                        mp.SeekTo(0);
                    }
                    updateProgressBar();
                }
            }
        }

        /// <summary>
        /// Steps forward five seconds, clamping at the track end: with a 60000 ms track, 52000 goes
        /// to 57000 and 57000 goes to 60000.
        /// </summary>
        private void btnForward_Click(object sender, EventArgs e)
        {
            if (seekEnabled)
            {
                if (GlobalSession.IsUploaded)
                {
                    isPlaying = true;
                    int currentPosition = mp.CurrentPosition;
                    if (currentPosition + seekForwardTime <= mp.Duration)
                    {
                        mp.SeekTo(currentPosition + seekForwardTime);
                    }
                    else
                    {
                        mp.SeekTo(mp.Duration);
                    }
                    updateProgressBar();
                }
                else if (!string.IsNullOrEmpty(pathSave))
                {
                    isPlaying = true;
                    int currentPosition = mp.CurrentPosition;
                    if (currentPosition + seekForwardTime <= mp.Duration)
                    {
                        mp.SeekTo(currentPosition + seekForwardTime);
                    }
                    else
                    {
                        mp.SeekTo(mp.Duration);
                    }
                    updateProgressBar();
                }
            }
        }

        /// <summary>
        /// Three cases: a playing track pauses; a prepared but paused track resumes; otherwise
        /// PlaySong loads the source. seekEnabled is set after any of them, even when PlaySong
        /// found nothing to play.
        /// </summary>
        private void btnPlay_Click(object sender, EventArgs e)
        {
            if (mp.IsPlaying)
            {
                mp.Pause();
                btnPlay.SetImageResource(Resource.Drawable.play);
                lblStatus.Text = "Pause";
                Toast.MakeText(Activity, "Player paused", ToastLength.Short).Show();
            }
            else
            {
                if (isPlaying)
                {
                    if (mp != null)
                    {
                        mp.Start();
                        btnPlay.SetImageResource(Resource.Drawable.pause);
                        lblStatus.Text = "Playing";
                        Toast.MakeText(Activity, "Playing", ToastLength.Short).Show();
                    }
                }
                else
                {
                    // Set before PlaySong so that PlaySong can clear it again when there is no
                    // dictation to play.
                    isPlaying = true;
                    PlaySong();
                }
            }
            seekEnabled = true;
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            DeleteRecord();
        }

        private void btnRecord_Click(object sender, EventArgs e)
        {
            RecordAudio1();
        }

       

        /// <summary>
        /// The first tap creates and starts a new recording; later taps alternate between pausing
        /// and resuming the same recorder until StopRecord1 or a reset clears recording.
        /// </summary>
        private void RecordAudio1()
        {
            if (recording)
            {
                if (pause)
                {
                    mediaRecorder.Resume();
                    btnRecord.SetImageResource(Resource.Drawable.ic_mic_active);
                    pause = false;
                    Toast.MakeText(Activity, "Recording resumed", ToastLength.Short).Show();
                    lblStatus.Text = "Recording resumed";
                }
                else
                {
                    try
                    {
                        // MediaRecorder pause and resume need Android 7.0 or later; a failed pause
                        // is only logged, and pause stays false.
                        mediaRecorder.Pause();
                        btnRecord.SetImageResource(Resource.Drawable.ic_mic);
                        pause = true;
                        Toast.MakeText(Activity, "Recording paused", ToastLength.Short).Show();
                        lblStatus.Text = "Recording paused";
                    }
                    catch (Exception e)
                    {
                        Android.Util.Log.Error("Pause Record", e.Message);
                    }

                }
                recording = true;
            }
            else
            {
                // RecordAudio catches its own errors, so the icon, flag and stop button below are
                // set whatever its result.
                RecordAudio();
                btnRecord.SetImageResource(Resource.Drawable.ic_mic_active);
                recording = true;
                btnRecordStop.Visibility = ViewStates.Visible;
            }

        }

        private void RecordAudio()
        {
            try
            {
                if (isGrantedPermission)
                {
                    // Each recording gets a fresh GUID-named file in the external storage root;
                    // the content is MPEG-4 with AAC audio despite the .mp3 extension.
                    pathSave = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath + "/" + Guid.NewGuid().ToString() + "_audio.mp3";
                    // UploadDictation reads the file from this session value, not from pathSave,
                    // so both have to stay in step.
                    GlobalSession.AudioRecordPath = pathSave;
                    SetupMediaRecorder();
                    try
                    {
                        // Prepare must follow all the setup calls in SetupMediaRecorder and
                        // precede Start, as the MediaRecorder state machine requires.
                        mediaRecorder.Prepare();
                        mediaRecorder.Start();
                        lblStatus.Text = "Recording";
                        Toast.MakeText(Activity, "Recording... ", ToastLength.Short).Show();
                    }
                    catch (Exception ex)
                    {
                        {
                            Android.App.AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                            alertDialog.SetTitle("Error");
                            alertDialog.SetMessage(ex.Message);
                            alertDialog.SetNeutralButton("Ok", delegate {
                                alertDialog.Dispose();
                            });
                            alertDialog.Show();
                        }

                        Android.Util.Log.Error("Record Audio", ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                {
                    Android.App.AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                    alertDialog.SetTitle("Error");
                    alertDialog.SetMessage(ex.Message);
                    alertDialog.SetNeutralButton("Ok", delegate {
                        alertDialog.Dispose();
                    });
                    alertDialog.Show();
                }


                Android.Util.Log.Error("Record Audio", ex.Message);
            }

        }

        /// <summary>
        /// Acts only while a recording exists. The record button is hidden afterwards, so a new
        /// recording needs a delete or a reset upload first; the playback controls and delete
        /// appear instead.
        /// </summary>
        private void StopRecord1()
        {
            if (recording)
            {
                StopRecorder();
                btnRecord.Visibility = ViewStates.Gone;
                btnRecordStop.Visibility = ViewStates.Gone;
                recording = false;
                btnPlay.Visibility = ViewStates.Visible;
                btnForward.Visibility = ViewStates.Visible;
                btnBackward.Visibility = ViewStates.Visible;
                btnDelete.Visibility = ViewStates.Visible;
                lblStatus.Text = "Dictation recorded";
            }
        }

        private void StopRecorder()
        {
            try
            {
                // dictComplete is the only gate for the upload menu item in OnOptionsItemSelected,
                // and it is set here once the recorder has stopped.
                mediaRecorder.Stop();
                // MediaRecorder throws on Stop when it received no audio data, for example a stop
                // right after start; then the catch runs and dictComplete stays false.
                dictComplete = true;
                lblStatus.Text = "R Stoped";
                Toast.MakeText(Activity, "Dictation recorded", ToastLength.Short).Show();                
            }
            catch (Exception ex)
            {
                {
                    Android.App.AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                    alertDialog.SetTitle("Error");
                    alertDialog.SetMessage(ex.Message);
                    alertDialog.SetNeutralButton("Ok", delegate {
                        alertDialog.Dispose();
                    });
                    alertDialog.Show();
                }

                Android.Util.Log.Error("Stop Recorder", ex.Message);
            }
        }

        /// <summary>
        /// Uploaded appointments stream from the server by GlobalSession.AudioPath; in record mode
        /// the local file is played. Both branches rewind the seek bar, whose 0 to 100 range
        /// matches the percentage mUpdateTimeTask writes.
        /// </summary>
        public void PlaySong()
        {
            try
            {
                if (GlobalSession.IsUploaded)
                {
                    if (GlobalSession.AudioPath != null)
                    {
                        // The server base comes from ServiceEndPoints.ServiceAt; the audio path is
                        // appended under the service's Audio folder.
                        var fullPath = ServiceEndPoints.ServiceAt("https://dictation.example") + "/EnableMobileService/Audio/" + GlobalSession.AudioPath;
                        mp.Reset();
                        mp.SetDataSource(fullPath);
                        // Prepare is synchronous, so this call waits until the stream or file is
                        // ready before Start.
                        mp.Prepare();
                        mp.Start();
                        btnPlay.SetImageResource(Resource.Drawable.pause);
                        songProgressBar.Progress = 0;
                        songProgressBar.Max = 100;
                        lblStatus.Text = "Playing";
                        Toast.MakeText(Activity, "Playing", ToastLength.Short).Show();
                        updateProgressBar();
                    }
                }
                else if (!string.IsNullOrEmpty(pathSave))
                {
                    FileInputStream fileInputStream = null;
                    // The stream is opened before the existence check, so a missing file throws
                    // FileNotFoundException here and the catch below shows the error dialog.
                    fileInputStream = new FileInputStream(pathSave);
                    if (System.IO.File.Exists(pathSave))
                    {
                        mp.Reset();
                        mp.SetDataSource(fileInputStream.FD);
                        mp.Prepare();
                        mp.Start();
                    }
                    btnPlay.SetImageResource(Resource.Drawable.pause);
                    songProgressBar.Progress = 0;
                    songProgressBar.Max = 100;
                    lblStatus.Text = "Playing";
                    Toast.MakeText(Activity, "Playing", ToastLength.Short).Show();
                    updateProgressBar();
                }
                else
                {
                    // Clearing isPlaying makes the next Play tap try to load again instead of
                    // resuming.
                    isPlaying = false;
                    {
                        Android.App.AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                        alertDialog.SetTitle("Info");
                        alertDialog.SetMessage("No dictation to play");
                        alertDialog.SetNeutralButton("Ok", delegate {
                            alertDialog.Dispose();
                        });
                        alertDialog.Show();
                    }

                }


            }
            catch (Exception ex)
            {
                {
                    Android.App.AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                    alertDialog.SetTitle("Error");
                    alertDialog.SetMessage(ex.Message);
                    alertDialog.SetNeutralButton("Ok", delegate {
                        alertDialog.Dispose();
                    });
                    alertDialog.Show();
                }


                Android.Util.Log.Error("Play Audio", ex.Message);
            }
        }

        /// <summary>
        /// Reads the static player and widgets, writes both time labels and the percentage
        /// progress, then reposts itself every 100 ms; the loop ends only when a RemoveCallbacks
        /// call removes it, as in OnCompletion, DeleteRecord, OnTouch, UploadDictation and
        /// OnDetach.
        /// </summary>
        public static Java.Lang.Runnable mUpdateTimeTask = new Java.Lang.Runnable(() =>
        {
            long totalDuration = mp.Duration;
            long currentDuration = mp.CurrentPosition;
            Utilities util = new Utilities();
            // Displaying Total Duration time
            songTotalDurationLabel.Text = "" + util.milliSecondsToTimer(totalDuration);
            // Displaying time completed playing
            songCurrentDurationLabel.Text = "" + util.milliSecondsToTimer(currentDuration);
            // Updating progress bar
            int progress = util.getProgressPercentage(currentDuration, totalDuration);
            songProgressBar.Progress = progress;
            // Running this again after 100 milliseconds           
            mHandler.PostDelayed(mUpdateTimeTask, 100);
        });

        /// <summary>
        /// Deletes the local recording and returns the screen to its initial record state: playback
        /// stopped, labels and seek bar zeroed, flags cleared, and only the record button visible.
        /// An empty path and a missing file both just show the same message.
        /// </summary>
        private void DeleteRecord()
        {
            try
            {
                if (!string.IsNullOrEmpty(pathSave))
                {
                    if (System.IO.File.Exists(pathSave))
                    {
                        GlobalSession.AudioRecordPath = string.Empty;
                        System.IO.File.Delete(pathSave);
                        pathSave = string.Empty;
                        btnRecord.Visibility = ViewStates.Visible;
                        // The update loop is stopped before Reset, because the runnable reads the
                        // player's position and duration every 100 ms.
                        mHandler.RemoveCallbacks(mUpdateTimeTask);
                        mp.Reset();
                        songProgressBar.Progress = 0;
                        songCurrentDurationLabel.Text = "00:00";
                        songTotalDurationLabel.Text = "00:00";
                        lblStatus.Text = "Deleted";
                        Toast.MakeText(Activity, "Dictation deleted", ToastLength.Short).Show();
                        seekEnabled = false;
                        recording = false;
                        btnRecord.SetImageResource(Resource.Drawable.ic_mic);
                        // Clearing dictComplete makes the append menu item refuse to upload until
                        // a new recording is stopped.
                        dictComplete = false;
                        btnPlay.Visibility = ViewStates.Gone;
                        btnForward.Visibility = ViewStates.Gone;
                        btnBackward.Visibility = ViewStates.Gone;
                        btnRecordStop.Visibility = ViewStates.Gone;
                        btnDelete.Visibility = ViewStates.Gone;
                        if (isPlaying)
                        {
                            btnPlay.SetImageResource(Resource.Drawable.play);
                            isPlaying = false;
                        }
                    }
                    else
                    {
                        {
                            Android.App.AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                            alertDialog.SetTitle("Info");
                            alertDialog.SetMessage("No dictation to delete");
                            alertDialog.SetNeutralButton("Ok", delegate {
                                alertDialog.Dispose();
                            });
                            alertDialog.Show();
                        }

                    }
                }
                else
                {
                    {
                        Android.App.AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                        alertDialog.SetTitle("Info");
                        alertDialog.SetMessage("No dictation to delete");
                        alertDialog.SetNeutralButton("Ok", delegate {
                            alertDialog.Dispose();
                        });
                        alertDialog.Show();
                    }                    
                }
            }
            catch (Exception ex)
            {
                {
                    Android.App.AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                    alertDialog.SetTitle("Error");
                    alertDialog.SetMessage(ex.Message);
                    alertDialog.SetNeutralButton("Ok", delegate {
                        alertDialog.Dispose();
                    });
                    alertDialog.Show();
                }

                Android.Util.Log.Error("Delete Dictation", ex.Message);
            }
        }
        /// <summary>
        /// The order of calls is the one MediaRecorder requires: audio source, then output format,
        /// then encoder and output file, all before Prepare in RecordAudio.
        /// </summary>
        private void SetupMediaRecorder()
        {
            mediaRecorder = new MediaRecorder();
            mediaRecorder.SetAudioSource(AudioSource.Mic);
            mediaRecorder.SetOutputFormat(OutputFormat.Mpeg4);
            mediaRecorder.SetAudioEncoder(AudioEncoder.Aac);
            mediaRecorder.SetOutputFile(pathSave);
        }

        /// <summary>
        /// Each call posts another run of mUpdateTimeTask 100 ms later; the runnable then keeps
        /// reposting itself.
        /// </summary>
        public void updateProgressBar()
        {
            mHandler.PostDelayed(mUpdateTimeTask, 100);
        }

        void spinnerLocation_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Indexes LocationList with the spinner position, relying on the adapter built from
            // the same list in GetLocations.
            selectedLoc = LocationList[e.Position].LocationID.ToString();
        }
        void spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Indexes DocTypeList with the spinner position, relying on the adapter built from the
            // same list in GetDocumentTypes.
            selectedDoc = DocTypeList[e.Position].DocumentTypeID.ToString();
        }
        
        /// <summary>
        /// Blocking GET through ServiceEndPoints with ClientStaffID as the only query parameter;
        /// the JSON reply is deserialized into DictatorsList.
        /// </summary>
        private void GetDictators(int UserID)
        {
            try
            {
                param = new Dictionary<string, string>();
                param.Add("ClientStaffID", Convert.ToString(UserID));
                DictatorsList = JsonConvert.DeserializeObject<List<ClienStaff>>(ServiceEndPoints.EnableGetServiceEndPoint(ServiceEndPoints.EndPointGetQueryString("GetClientStaffList", param)));
            }
            catch (Exception ex)
            {
                {
                    progress.Hide();
                    Android.App.AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                    alertDialog.SetTitle("Error");
                    // Unlike the other loaders, this message shows the full text of the inner
                    // exception, or of the exception itself when there is none.
                    alertDialog.SetMessage((ex.InnerException ?? ex).ToString());
                    alertDialog.SetNeutralButton("Ok", delegate {
                        alertDialog.Dispose();
                    });
                    alertDialog.Show();
                }

                Android.Util.Log.Error("Get Dictator", ex.Message);
            }
        }

        /// <summary>
        /// Blocking GET by ClientStaffID; the returned list feeds the location spinner, whose
        /// positions map back into LocationList.
        /// </summary>
        private void GetLocations(int ClientStaffID)
        {
            try
            {
                param = new Dictionary<string, string>();
                param.Add("ClientStaffID", Convert.ToString(ClientStaffID));
                LocationList = JsonConvert.DeserializeObject<List<ClientLocations>>(ServiceEndPoints.EnableGetServiceEndPoint(ServiceEndPoints.EndPointGetQueryString("GetLocations", param)));
                // On an exception before this line the spinner keeps no adapter and LocationList
                // keeps its previous value.
                spinnerLocation.Adapter = new CustomLocationSpinnerAdpter(LocationList, Activity);
            }
            catch (Exception ex)
            {
                {
                    progress.Hide();
                    Android.App.AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                    alertDialog.SetTitle("Error");
                    alertDialog.SetMessage(ex.Message);
                    alertDialog.SetNeutralButton("Ok", delegate {
                        alertDialog.Dispose();
                    });
                    alertDialog.Show();
                }

                Android.Util.Log.Error("Get Location", ex.Message);
            }
        }

        /// <summary>
        /// Blocking GET by ClientStaffID; the returned list feeds the document-type spinner, whose
        /// positions map back into DocTypeList.
        /// </summary>
        private void GetDocumentTypes(int ClientStaffID)
        {
            try
            {
                param = new Dictionary<string, string>();
                param.Add("ClientStaffID", Convert.ToString(ClientStaffID));
                DocTypeList = JsonConvert.DeserializeObject<List<ClientDocumentsType>>(ServiceEndPoints.EnableGetServiceEndPoint(ServiceEndPoints.EndPointGetQueryString("GetDocumentTypes", param)));
                spinner.Adapter = new CustomDocTypeSpinnerAdpter(DocTypeList, Activity);
            }
            catch (Exception ex)
            {
                {
                    progress.Hide();
                    Android.App.AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                    alertDialog.SetTitle("Error");
                    alertDialog.SetMessage(ex.Message);
                    alertDialog.SetNeutralButton("Ok", delegate {
                        alertDialog.Dispose();
                    });
                    alertDialog.Show();
                }

                Android.Util.Log.Error("Get DocumentType", ex.Message);
            }
        }

        /// <summary>
        /// async void, so OnCreateView continues and hides its progress dialog while this request
        /// is still running; exceptions are only seen by the catch inside.
        /// </summary>
        public async void GetPatientAndAppointmentData(int appID)
        {
            try
            {
                AppoInfo apnmts = null;
                HttpClient client = new HttpClient();   
                // The appointment ID is the only query parameter; the reply is a single AppoInfo
                // JSON object.
                var response = await client.GetAsync(ServiceEndPoints.ServiceAt("https://dictation.example") + "/EnableMobileService/api/eRecord/GetAPpointmentInFo?appoId=" + appID);
                string strContent = await response.Content.ReadAsStringAsync();
                apnmts = JsonConvert.DeserializeObject<AppoInfo>(strContent);

                if(apnmts != null)
                {
                    // The patient fields are filled only for a positive patient ID; otherwise only
                    // status and transcriptionist are copied, when present.
                    if (apnmts.patientdtlsappo != null && apnmts.patientdtlsappo.PatientID != null && apnmts.patientdtlsappo.PatientID > 0)
                    {
                        txtPtName.Text = apnmts.patientdtlsappo.FirstName + " " + apnmts.patientdtlsappo.LastName;
                        txtPtId.Text = apnmts.patientdtlsappo.PatientID.ToString();
                        txtDob.Text = apnmts.patientdtlsappo.DOB == null ? string.Empty : Convert.ToDateTime(apnmts.patientdtlsappo.DOB).ToShortDateString();
                        if (apnmts.patientdtlsappo.DOB != null)
                        {
                            txtAge.Text = Convert.ToString(DateTime.Now.Year - apnmts.patientdtlsappo.DOB.Value.Year);
                        }
                        txtGender.Text = apnmts.patientdtlsappo.Gender;
                        textAppoDt.Text = Convert.ToDateTime(apnmts.AppointmentDate).ToShortDateString();
                        txtStatus.Text = apnmts.patientdtlsappo.StatusName;
                        txTranscriptionist.Text = apnmts.patientdtlsappo.Transcriptionist;
                    }
                    else
                    {
                        if (apnmts.patientdtlsappo != null)
                        {
                            txtStatus.Text = apnmts.patientdtlsappo.StatusName;
                            txTranscriptionist.Text = apnmts.patientdtlsappo.Transcriptionist;
                        }
                    }
                    BindTranscriptionData();
                    GlobalSession.AudioPath = apnmts.Path;
                    GlobalSession.DecryptionKey = apnmts.CreatedBy;
                    GlobalSession.AudioLength = apnmts.Length;
                    GlobalSession.IsSTAT = apnmts.STAT ?? false;
                    GlobalSession.OnHold = apnmts.OnHold ?? false;
                    // These session values change after OnCreateView and OnCreateOptionsMenu have
                    // already chosen controls and menu from the old IsUploaded value; PlaySong
                    // reads the new AudioPath and IsUploaded when Play is tapped.
                    GlobalSession.IsUploaded = apnmts.Uploaded ?? false;

                    string associateList = string.Empty;
                    
                    // Builds one line per associate with a positive ReffererID, prefixing the
                    // primary addressee with "*": a primary "A B" followed by "C D" gives "*A B\nC
                    // D". A null or empty list leaves the label untouched.
                    if(apnmts.associates != null)
                    {
                        if(apnmts.associates.Count() > 0)
                        {
                             foreach (var item in apnmts.associates)
                              {
                                    if (item.ReffererID != null && item.ReffererID > 0)
                                    {
                                       
                                        if (string.IsNullOrEmpty(associateList))
                                            associateList = item.IsPrimaryAddressee != null && item.IsPrimaryAddressee == true ? "*" + item.ReffererFirstName + " " + item.ReffererLastName : item.ReffererFirstName + " " + item.ReffererLastName;
                                        else
                                            associateList = item.IsPrimaryAddressee != null && item.IsPrimaryAddressee == true ? associateList + "\n*" + item.ReffererFirstName + " " + item.ReffererLastName : associateList + "\n" + item.ReffererFirstName + " " + item.ReffererLastName;
                                    }
                              }
                              txtAssociates.Text = associateList;
                        }

                    }

                    // Finds the position of the first document type whose ID matches by counting
                    // up until a match: IDs 4, 7, 9 with target 7 select position 1. A null ID
                    // selects the first entry.
                    if (apnmts.DocumentTypeID != null)
                    {
                        int spinnerPosition = 0;
                        foreach (var item in DocTypeList)
                        {
                            if (item.DocumentTypeID == apnmts.DocumentTypeID)
                                break;
                            spinnerPosition++;
                        }
                        spinner.SetSelection(spinnerPosition);
                    }
                    else
                    {
                        spinner.SetSelection(0);
                    }
                    // Same linear position search as above, applied to LocationList and the
                    // location spinner.
                    if (apnmts.LocationID != null)
                    {
                        int spinnerPosition = 0;
                        foreach (var item in LocationList)
                        {
                            if (item.LocationID == apnmts.LocationID)
                                break;
                            spinnerPosition++;
                        }
                        spinnerLocation.SetSelection(spinnerPosition);
                    }
                    else
                    {
                        spinnerLocation.SetSelection(0);
                    }
                    
                }
            }
            catch (Exception ex)
            {
                {
                    Android.Util.Log.Error("Get Appo", ex.Message);
                    progress.Hide();
                    Android.App.AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                    alertDialog.SetTitle("Error");
                    alertDialog.SetMessage(ex.Message);
                    alertDialog.SetNeutralButton("Ok", delegate {
                        alertDialog.Dispose();
                    });
                    alertDialog.Show();
                }

            }
        }

        /// <summary>
        /// Loads the appointment through a ServiceEndPoints POST with the ID as a string, fills the
        /// same patient fields and session values, and matches the spinners the same way. The inner
        /// try keeps already filled fields when only the spinner matching fails.
        /// </summary>
        public async void GetPatientAndAppointmentData1(int appID)
        {
            try
            {
                param = new Dictionary<string, string>();
                param.Add("AppointmentID", Convert.ToString(appID));
                Appointments Appointment = null;
                Appointment = JsonConvert.DeserializeObject<Appointments>(ServiceEndPoints.EnablePostServiceEndPoint("GetAnAppointmentData", Convert.ToString(appID), typeof(String)));
                if (Appointment != null)
                {
                    txtPtName.Text = Appointment.PatientName;
                    txtPtId.Text = Appointment.PatientID.ToString();
                    txtDob.Text = Appointment.DOB == null ? string.Empty : Convert.ToDateTime(Appointment.DOB).ToShortDateString();
                    if (Appointment.DOB != null)
                    {
                        txtAge.Text = Convert.ToString(DateTime.Now.Year - Appointment.DOB.Value.Year);
                    }
                    txtGender.Text = Appointment.Gender;
                    textAppoDt.Text = Convert.ToDateTime(Appointment.AppointmentDate).ToShortDateString();
                    BindTranscriptionData();
                    GlobalSession.AudioPath = Appointment.Path;
                    GlobalSession.DecryptionKey = Appointment.CreatedBy;
                    GlobalSession.AudioLength = Appointment.Length;
                    GlobalSession.IsSTAT = Appointment.STAT ?? false;
                    GlobalSession.OnHold = Appointment.OnHold ?? false;
                    GlobalSession.IsUploaded = Appointment.Uploaded ?? false;

                    try
                    {
                        if (Appointment.DocumentTypeID != null)
                        {
                            int spinnerPosition = 0;
                            foreach (var item in DocTypeList)
                            {
                                if (item.DocumentTypeID == Appointment.DocumentTypeID)
                                    break;
                                spinnerPosition++;
                            }
                            spinner.SetSelection(spinnerPosition);
                        }
                        else
                        {
                            spinner.SetSelection(0);
                        }
                        if (Appointment.LocationID != null)
                        {
                            int spinnerPosition = 0;
                            foreach (var item in LocationList)
                            {
                                if (item.LocationID == Appointment.LocationID)
                                    break;
                                spinnerPosition++;
                            }
                            spinnerLocation.SetSelection(spinnerPosition);
                        }
                        else
                        {
                            spinnerLocation.SetSelection(0);
                        }
                    }
                    catch (Exception ex)
                    {
                        {
                            progress.Hide();
                            Android.App.AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                            alertDialog.SetTitle("Error");
                            alertDialog.SetMessage(ex.Message);
                            alertDialog.SetNeutralButton("Ok", delegate {
                                alertDialog.Dispose();
                            });
                            alertDialog.Show();
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                {
                    Android.Util.Log.Error("Get Appo", ex.Message);
                    progress.Hide();
                    Android.App.AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                    alertDialog.SetTitle("Error");
                    alertDialog.SetMessage(ex.Message);
                    alertDialog.SetNeutralButton("Ok", delegate {
                        alertDialog.Dispose();
                    });
                    alertDialog.Show();
                }

            }
        }

        /// <summary>
        /// Blocking GET of the transcriptions for the session's appointment ID; any failure is
        /// logged and shown in an error dialog.
        /// </summary>
        private void BindTranscriptionData()
        {
            try
            {
                param = new Dictionary<string, string>();
                param.Add("CurrentAppointment", Convert.ToString(GlobalSession.AppointmentID));
                List<Transcriptions> Trans = null;
                Trans = JsonConvert.DeserializeObject<List<Transcriptions>>(ServiceEndPoints.EnableGetServiceEndPoint(ServiceEndPoints.EndPointGetQueryString("GetTranscriptions", param)));
                if (Trans != null)
                {
                    if (Trans.Count > 0)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                {
                    Android.Util.Log.Error("Bind Appo", ex.Message);
                    progress.Hide();
                    Android.App.AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                    alertDialog.SetTitle("Error");
                    alertDialog.SetMessage(ex.Message);
                    alertDialog.SetNeutralButton("Ok", delegate {
                        alertDialog.Dispose();
                    });
                    alertDialog.Show();
                }

            }
        }

        /// <summary>
        /// Checks in order: document type, location, connectivity, recorded path, file existence
        /// and size limit, each failure showing its own dialog. Only after that does the move and
        /// upload run on a background task, with the UI updated after the await.
        /// </summary>
        private async void UploadDictation()
        {
            try
            {
                // The two selection checks run before the progress dialog is shown, so they show
                // only a message.
                if (!string.IsNullOrEmpty(selectedDoc))
                {
                    if (!string.IsNullOrEmpty(selectedLoc))
                    {
                        // Playback and the timer loop stop before the file is moved, because
                        // MoveFileAndUpload renames the recording.
                        mHandler.RemoveCallbacks(mUpdateTimeTask);
                        mp.Stop();
                        progress.SetMessage("Upoading... ");
                        progress.Show();
                        if (CrossConnectivity.Current.IsConnected)
                        {
                            string fl = GlobalSession.AudioRecordPath;
                            if (!string.IsNullOrEmpty(fl))
                            {
                                if (System.IO.File.Exists(fl))
                                {
                                    // A file above the configured size limit skips the upload with
                                    // a message.
                                    bool success = CheckFileForSize(fl);
                                    if (success)
                                    {
                                        System.IO.FileInfo fi = new System.IO.FileInfo(fl);
                                        // Takes the file name up to its first dot: "abc_audio.mp3"
                                        // becomes "abc_audio", giving the path passed as
                                        // mp3FilePath.
                                        string[] fileIDSplit = fi.Name.Split('.');

                                        // The upload folder is created on demand, because
                                        // MoveFileAndUpload moves the recording into it.
                                        if (!System.IO.Directory.Exists(GlobalSession.AudioToUpload))
                                        {
                                            System.IO.Directory.CreateDirectory(GlobalSession.AudioToUpload);
                                        }
                                        // mp3FilePath is passed to MoveFileAndUpload, but the
                                        // file name that gets uploaded is built there from the
                                        // clock.
                                        string mp3FilePath = GlobalSession.AudioToUpload + "/" + fileIDSplit[0] + ".mp3";
                                        // File moving, the upload call and the database write all
                                        // block, so they run on a thread-pool task; after the
                                        // await the code continues on the UI thread and can touch
                                        // views.
                                        Task<bool> upload = Task<bool>.Factory.StartNew(() =>
                                        {
                                            return MoveFileAndUpload(fi.FullName, mp3FilePath);
                                        });
                                        await upload;
                                        if (upload.Result)                                           
                                        {                                            
                                                progress.Hide();
                                                {
                                                    Android.App.AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                                                    alertDialog.SetTitle("Uploaded");
                                                    alertDialog.SetMessage("Dictation uploaded successfully!");
                                                    alertDialog.SetNeutralButton("Ok", delegate {
                                                        alertDialog.Dispose();
                                                    });
                                                    alertDialog.Show();
                                                }

                                            // With btnPress "Upload" the screen hands over to
                                            // AppoTFolderSettTab; otherwise it resets for a new
                                            // recording, like DeleteRecord but without deleting a
                                            // file.
                                            if (btnPress == "Upload")
                                            {
                                                GlobalSession.AudioRecordPath = string.Empty;
                                                StartActivity(new Intent(Activity, typeof(AppoTFolderSettTab)));
                                            }
                                            else
                                            {
                                                //Scrap all after upload instead of close activity in normal client dictation uplaod
                                                GlobalSession.AudioRecordPath = string.Empty;
                                                pathSave = string.Empty;
                                                btnRecord.Visibility = ViewStates.Visible;
                                                mHandler.RemoveCallbacks(mUpdateTimeTask);
                                                mp.Reset();
                                                songProgressBar.Progress = 0;
                                                // The recorder is reset here as well, so a new
                                                // recording starts from a fresh SetupMediaRecorder
                                                // in RecordAudio.
                                                mediaRecorder.Reset();
                                                songCurrentDurationLabel.Text = "00:00";
                                                songTotalDurationLabel.Text = "00:00";
                                                lblStatus.Text = "Uploaded";
                                                Toast.MakeText(Activity, "Dictation uploaded", ToastLength.Short).Show();
                                                seekEnabled = false;
                                                recording = false;
                                                btnRecord.SetImageResource(Resource.Drawable.ic_mic);
                                                GlobalSession.AppointmentDateTime = dt + " " + Convert.ToString(DateTime.Now.TimeOfDay);
                                                dictComplete = false;                                               
                                                btnPlay.Visibility = ViewStates.Gone;
                                                btnForward.Visibility = ViewStates.Gone;
                                                btnBackward.Visibility = ViewStates.Gone;
                                                btnRecordStop.Visibility = ViewStates.Gone;
                                                btnDelete.Visibility = ViewStates.Gone;
                                                if (isPlaying)
                                                {
                                                    btnPlay.SetImageResource(Resource.Drawable.play);
                                                    isPlaying = false;
                                                }
                                            }
                                        }
                                        else if (!upload.Result && !CrossConnectivity.Current.IsConnected)
                                        {
                                            progress.Hide();
                                            {
                                                Android.App.AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                                                alertDialog.SetTitle("Uploaded Failed");
                                                alertDialog.SetMessage("Upload failed due to lack of internet connectivity!");
                                                alertDialog.SetNeutralButton("Ok", delegate {
                                                    alertDialog.Dispose();
                                                });
                                                alertDialog.Show();
                                            }
                                        }
                                        else
                                        {
                                            progress.Hide();
                                            {
                                                Android.App.AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                                                alertDialog.SetTitle("Upload Failed");
                                                alertDialog.SetMessage("Dictation upload failed!");
                                                alertDialog.SetNeutralButton("Ok", delegate {
                                                    alertDialog.Dispose();
                                                });
                                                alertDialog.Show();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        progress.Hide();
                                        {
                                            Android.App.AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                                            alertDialog.SetTitle("Upload");
                                            alertDialog.SetMessage("Dictation file is over the " + GlobalSession.DictationFileSize + " MB size limit");
                                            alertDialog.SetNeutralButton("Ok", delegate {
                                                alertDialog.Dispose();
                                            });
                                            alertDialog.Show();
                                        }
                                    }
                                }
                                else
                                {
                                    {
                                        progress.Hide();
                                        Android.App.AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                                        alertDialog.SetTitle("Upload");
                                        alertDialog.SetMessage("No recorded dictation to upload .");
                                        alertDialog.SetNeutralButton("Ok", delegate {
                                            alertDialog.Dispose();
                                        });
                                        alertDialog.Show();
                                    }

                                }
                            }
                            else
                            {
                                {
                                    progress.Hide();
                                    Android.App.AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                                    alertDialog.SetTitle("Upload");
                                    alertDialog.SetMessage("No recorded dictation to upload .");
                                    alertDialog.SetNeutralButton("Ok", delegate {
                                        alertDialog.Dispose();
                                    });
                                    alertDialog.Show();
                                }

                            }
                        }
                        else
                        {
                            {
                                progress.Hide();
                                Android.App.AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                                alertDialog.SetTitle("Internet");
                                alertDialog.SetMessage("Device han no internet connection");
                                alertDialog.SetNeutralButton("Ok", delegate {
                                    alertDialog.Dispose();
                                });
                                alertDialog.Show();
                            }
                        }
                    }
                    else
                    {
                        {
                            Android.App.AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                            alertDialog.SetTitle("Required");
                            alertDialog.SetMessage("Select location");
                            alertDialog.SetNeutralButton("Ok", delegate {
                                alertDialog.Dispose();
                            });
                            alertDialog.Show();
                        }

                    }
                }
                else
                {
                    {
                        Android.App.AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                        alertDialog.SetTitle("Required");
                        alertDialog.SetMessage("Select document type");
                        alertDialog.SetNeutralButton("Ok", delegate {
                            alertDialog.Dispose();
                        });
                        alertDialog.Show();
                    }

                }
            }
            catch (Exception ex)
            {
                {
                    Android.Util.Log.Error("Upload Dictation", ex.Message);
                    progress.Hide();
                    Android.App.AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
                    alertDialog.SetTitle("Error");
                    alertDialog.SetMessage(ex.Message);
                    alertDialog.SetNeutralButton("Ok", delegate {
                        alertDialog.Dispose();
                    });
                    alertDialog.Show();
                }

            }
        }
        /// <summary>
        /// Size is truncated to whole megabytes by integer division, so a 5.9 MB file counts as 5
        /// and passes a limit of "5", while 6.0 MB fails. An empty limit always passes; a
        /// non-numeric one makes Convert.ToInt32 throw FormatException into UploadDictation's
        /// catch.
        /// </summary>
        public bool CheckFileForSize(string FilePath)
        {            
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(FilePath);
            long FileSizeLength = fileInfo.Length / 1024 / 1024;
            if (!string.IsNullOrEmpty(GlobalSession.DictationFileSize))
            {
                if (FileSizeLength > Convert.ToInt32(GlobalSession.DictationFileSize))
                {
                    return false;
                }
                else
                    return true;
            }
            else
                return true;

        }
        /// <summary>
        /// The recording is moved, not copied, to the upload folder as "0_" plus the clock down to
        /// milliseconds, for example "0_20240307_142501123.mp3". After an upload the path in recordingPath
        /// no longer exists.
        /// </summary>
        private bool MoveFileAndUpload(string recordingPath, string mp3File)
        {
            // Runs on a background thread from UploadDictation, so it touches no views; it reads
            // selectedClient, selectedDoc and selectedLoc as they stood when the task started.
            string clientIDForUpload = "0_";
            string currTime = DateTime.Now.ToString("yyyyMMdd_HHmmssfff");
            string filePathForUpload , mp3FileName;
            clientIDForUpload += currTime;
            // The uploaded file name comes from the clock alone; two uploads in the same
            // millisecond would get the same name.
            filePathForUpload = GlobalSession.AudioToUpload + "/" + clientIDForUpload + ".mp3";
            System.IO.File.Move(recordingPath, filePathForUpload);
            var audioLength = Validation.GetFileTimeDuration(filePathForUpload);
            List <UploadDictationFromDevice> lstObjectToUpload = new List<UploadDictationFromDevice>();
            // FilePathForDB holds two backslashes, the client ID, two backslashes and the file
            // name, because each escaped pair in the literal yields a single backslash.
            lstObjectToUpload.Add(new UploadDictationFromDevice
            {
                FilePathForUpload = filePathForUpload,
                FileName = clientIDForUpload + ".mp3",
                FilePathForDB = "\\\\" + selectedClient + "\\\\" + clientIDForUpload + ".mp3",
                FileDuration = audioLength,
                FileActualName = recordingPath,
                AuthorID = selectedClient,
                WorkTypeID = selectedDoc,
                FolderType = selectedLoc

            });
            // The database record is written only after the file upload reports success, and the
            // method reports true only once both are done. Otherwise the recording is moved back, so
            // that it can be played and uploaded again.
            var response = Validation.UploadDictation(lstObjectToUpload, selectedClient);
            // If SaveChangesAndUpload throws, the exception leaves the task before the move back,
            // the recording stays in the upload folder, and UploadDictation's catch shows the
            // error.
            if (response && SaveChangesAndUpload(lstObjectToUpload.FirstOrDefault()))
            {                
                return true;
            }
            else
            {
                System.IO.File.Move(filePathForUpload, recordingPath);
                return false;
            }
        }
        /// <summary>
        /// Builds the database record for the moved file, with duration from CalculateDuration,
        /// author, document type and location from the selections, and the upload and creation
        /// dates from now, then posts it. Only the exact reply "success" counts as done.
        /// </summary>
        private bool SaveChangesAndUpload(UploadDictationFromDevice objFlToUp)
        {
            string fileDuration = CalculateDuration(objFlToUp.FilePathForUpload);
            bool uploadResult = false;
            Dictation dictationMobile = new Dictation
            {
                AppointmentID = GlobalSession.AppointmentID,
                Path = objFlToUp.FilePathForDB,
                ClientStaffID = Convert.ToInt32(selectedClient),
                CreatedBy = GlobalSession.ClientStaffID,
                Length = fileDuration,
                Priority = 0,
                DocumentTypeID = Convert.ToInt32(selectedDoc),
                LocationID = Convert.ToInt32(selectedLoc),
                UploadStatus = "ClosingData",
                IsUploaded = true,
                StatDoc = false,
                OnHold = false,
                CreatedOn = ServiceEndPoints.FormatDate(DateTime.Now),
                UploadedDate = ServiceEndPoints.FormatDate(DateTime.Now),
                
            };
            var uploadRes = "false";
            if (!string.IsNullOrEmpty(time))
            {
                // The appointment date and time are combined only when a time is set, from the
                // session or the picker. The date part is whatever text GlobalSession.AppointmentDate
                // holds at that point.
                dictationMobile.AppointmentDate = GlobalSession.AppointmentDate + " " + time;
            }
            if (!string.IsNullOrEmpty(time))
            {
                dictationMobile.AppoTime = time;
            }            
            dictationMobile.Patientid = GlobalSession.PatientID;
            dictationMobile.Reffererid = GlobalSession.InfoReffererId;
            // A positive appointment ID attaches the dictation to that appointment; otherwise a
            // blank dictation is added, and its reply is stripped of quotes and brackets before
            // the compare.
            if (GlobalSession.AppointmentID > 0)
            {
                uploadRes = ServiceEndPoints.ERecordPostServiceEndPoint("AddDictationMobileToDB", dictationMobile, typeof(Dictation));
            }
            else
            {
                uploadRes = ServiceEndPoints.ERecordPostServiceEndPoint("AddBlankDictationMobileToDB", dictationMobile, typeof(Dictation));
                uploadRes = FormatString(uploadRes);
            }

            if (uploadRes == "success")
            {
                uploadResult = true;
            }
            return uploadResult;
        }
        /// <summary>
        /// Removes double and single quotes, question marks, "&gt;" and square brackets, so
        /// ["success"] becomes success; a null line throws NullReferenceException.
        /// </summary>
        public static string FormatString(string line)
        {
            return line.Replace("\"", "").Replace("'", "").Replace("?", "").Replace(">", "").Replace("[", "").Replace("]", "");
        }
        /// <summary>
        /// Runs because OnCreateView called SetHasOptionsMenu; the menu is cleared first so only
        /// one of the two resources shows, chosen by IsUploaded at that moment.
        /// </summary>
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            if (GlobalSession.IsUploaded)
            {
                menu.Clear();
                inflater.Inflate(Resource.Menu.menu_Append, menu);
                base.OnCreateOptionsMenu(menu, inflater);
            }
            else
            {
                menu.Clear();
                inflater.Inflate(Resource.Menu.menu_Append1, menu);
                base.OnCreateOptionsMenu(menu, inflater);
            }
        }
        /// <summary>
        /// Only the append item is handled here: it starts an upload when a recording has been
        /// stopped and otherwise explains that nothing is recorded. Every other item goes to the
        /// base class.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            Android.App.AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
            if (item.ItemId == Resource.Id.nav_append)
            {
                if (dictComplete)
                {
                    btnPress = "Upload";
                    UploadDictation();
                    return true;
                }
                else
                {
                    {
                        alertDialog.SetTitle("Info");
                        alertDialog.SetMessage("No dictation recorded");
                        alertDialog.SetNeutralButton("Ok", delegate {
                            alertDialog.Dispose();
                        });
                        alertDialog.Show();
                    }
                }
            }
            return base.OnOptionsItemSelected(item);
        }

        public void OnClick(IDialogInterface dialog, int which)
        {
        }

        #region interface members implementation
        /// <summary>
        /// A touch on the seek bar stops the update loop, seeks the player to the time derived from
        /// the bar's progress and total duration, and restarts the loop. Returning false lets the
        /// SeekBar still handle the touch itself.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            if (v.Id == Resource.Id.songProgressBar)
            {
                // Remove message Handler from updating progress bar
                isPlaying = true;
                mHandler.RemoveCallbacks(mUpdateTimeTask);
                mHandler.RemoveCallbacks(mUpdateTimeTask);
                // The listener runs before the SeekBar processes the event, so the seek uses the
                // progress as it stood before this touch moved the thumb.
                int totalDuration = mp.Duration;
                int currentPosition = utils.progressToTimer(songProgressBar.Progress, totalDuration);
                // forward or backward to certain seconds
                mp.SeekTo(currentPosition);
                // update timer progress again
                updateProgressBar();
            }
            return false;
        }
        #endregion

        #region media player interface members implementation

        public void OnBufferingUpdate(MediaPlayer mp, int percent)
        {
        }

        /// <summary>
        /// The parameter hides the static mp field inside this method. Clearing isPlaying makes the
        /// next Play tap reload through PlaySong rather than resume at the end.
        /// </summary>
        public void OnCompletion(MediaPlayer mp)
        {
            btnPlay.SetImageResource(Resource.Drawable.play);
            isPlaying = false;
            // Remove message Handler from updating progress bar
            mHandler.RemoveCallbacks(mUpdateTimeTask);
            lblStatus.Text = "Play Completed";
        }
        #endregion
        /// <summary>
        /// Stops the update loop and playback when the fragment leaves its activity, so the static
        /// runnable and player do not keep running against detached views.
        /// </summary>
        public override void OnDetach()
        {
            mHandler.RemoveCallbacks(mUpdateTimeTask);
            mp.Stop();
            base.OnDetach();
        }

        #region Extra logic
        public void Calculation()
        {
            string url = "http://mic.duytan.edu.vn:86/ncs.mp3";
            MediaPlayer player = new MediaPlayer();
            player.SetDataSource(url);
            player.Prepare();
            long duration = player.Duration;

            Utilities U = new Utilities();

            string durationString = U.milliSecondsToTimer(duration);


        }

        /// <summary>
        /// Prepares a new MediaPlayer on the file synchronously just to read its duration in
        /// milliseconds, then formats it with Utilities.milliSecondsToTimer; SaveChangesAndUpload
        /// stores that text as the dictation length.
        /// </summary>
        public string CalculateDuration(string aPath)
        {            
            MediaPlayer player = new MediaPlayer();
            player.SetDataSource(aPath);
            player.Prepare();
            long duration = player.Duration;

            Utilities U = new Utilities();

            return U.milliSecondsToTimer(duration);

        }

        #endregion
    }
}
