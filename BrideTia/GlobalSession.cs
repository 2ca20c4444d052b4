/*
 * Keeps app-wide state as static members that activities read and write directly: the signed-in
 * user and their workstation settings, the current appointment, recording and transcription,
 * patient and referrer selections, and the folders for audio files. MainActivity fills the
 * identity and settings values after a successful login. Screens such as InfoTransCommentTab read
 * values like TID and tStatusId that were set before they open. ResetSessionValues returns the
 * properties from UserName through check to empty defaults, and the members declared after check
 * keep whatever was last assigned.
 */
using eRecordBusiness.Model;
using System;
using System.Collections.Generic;

namespace BrideTia
{
    public static class GlobalSession
    {
        /// <summary>
        /// SetGlobalValues in MainActivity assigns the login name here once the server accepts the
        /// credentials.
        /// </summary>
        public static string UserName { get; set; }
        public static string UserDisplayName { get; set; }
        /// <summary>
        /// Holds the first comma-separated field of the login response. MainActivity also sends it
        /// as the ClientStaffID query parameter when it fetches workstation settings, so it must be
        /// set before that request.
        /// </summary>
        public static int ClientStaffID { get; set; }
        public static bool isRecorderAvailable { get; set; }
        public static RecordingState RecordingState { get; set; }
        public static string RecordingOption { get; set; }
        public static int AppointmentID { get; set; }
        public static string AudioPath { get; set; }
        public static string AudioLength { get; set; }
        public static bool IsSTAT { get; set; }
        public static bool OnHold { get; set; }
        public static bool IsUploaded { get; set; }
        /// <summary>
        /// Filled from DictationRetainSetting only when the server returns a non-empty value, so
        /// otherwise it stays 0.
        /// </summary>
        public static int DictationRetainFor { get; set; }
        public static string DictationLogShowFor { get; set; }
        public static string DictationFileSize { get; set; }
        public static string DefaultClient { get; set; }
        public static string DefaultDocument { get; set; }
        public static string DefaultLocation { get; set; }
        /// <summary>
        /// Parsed from the CheckEncryption setting text, so "True" or "false" both work. It stays
        /// false when that text is empty.
        /// </summary>
        public static bool IsEncryptionOn { get; set; }
        public static string DecryptionKey { get; set; }
        public static string PatientName { get; set; }
        public static int? PatientID { get; set; }
        public static string AppointmentTime { get; set; }
        public static string AppointmentDateTime { get; set; }
        public static string AudioRecordPath { get; set; }
        public static string AppointmentDate { get; set; }
        /// <summary>
        /// Kept as text. InfoTransCommentTab converts it with Convert.ToInt32, so any non-empty
        /// value has to be a whole number.
        /// </summary>
        public static string tStatusId { get; set; }
        public static string tStatus { get; set; } 
        public static string pageName { get; set; }
        public static int? AdoID { get; set; }
        /// <summary>
        /// Shown in the InfoTransCommentTab toolbar as "Tid: " followed by this value; a null value
        /// shows just "Tid: ".
        /// </summary>
        public static int? TID { get; set; }

        public static bool check { get; set; }
        /// <summary>
        /// Marks which screen led to the current one: MainActivity sets "Login",
        /// InfoTransCommentTab sets "Transcription", and its back handler tests for
        /// "TranscriptionEdit".
        /// </summary>
        public static string ForLanding { get; set; }
        public static List<ReffererList> newListRef { get; set; }
        /// <summary>
        /// When true and the status is above 16, InfoTransCommentTab opens on its Transcription tab
        /// instead of Info.
        /// </summary>
        public static bool callFromTabbPage { get; set; }
        public static string TransInfoPtName { get; set; }
        public static string TransInfoPtGender { get; set; }
        public static string TransInfoPtDob { get; set; }
        public static int? TransInfoPtId { get; set; }
        public static string TransInfoEncl { get; set; }
        public static string TransInfoAppoDt { get; set; }
        public static string TransInfoAppoTime { get; set; }
        public static int TransInfoSelectedRefId { get; set; }
        public static int TransInfoSelectedPtId { get; set; }
        public static bool isAbleToDelte { get; set; }
        public static string InfoPtGender { get; set; }
        public static string InfoPtDob { get; set; }
        public static int? InfoReffererId { get; set; }
        public static string InfoReffererName { get; set; }
        public static List<RefferDetailsVM> reffrs { get; set; }        
        public static List<PatientVM> ptDtls { get; set; } 
        public static int CustomAdptAppoid { get; set; }
        public static bool SaveAppoDtLogin { get; set; }
        public static int? TransStatId { get; set; }
        public static string RecorderCheckoutTo { get; set; }
        public static bool CallingFromAppo { get; set; }
        public static string Password { get; set; }
        public static bool FromSearch { get; set; }

        /// <summary>
        /// Static initialisers run once, on first use of the class, so these folder paths stay
        /// fixed for the life of the process. AudioEdit and AudioToUpload sit under external
        /// storage, and the other two under the local application data folder.
        /// </summary>
        public static String AudioEdit = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath
                               + "/Espidi_Enable/AudioEdit";
        public static String DictationFiles = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                                              + "/Espidi_Enable/DictationFiles";
        public static String DycryptedDictations = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                                                   + "/Espidi_Enable/DycryptedDictations";

        public static String AudioToUpload = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath
                                             + "/Espidi_Enable/AudioToUpload";

        /// <summary>
        /// This is a public field rather than a property, and it is null until some code assigns a
        /// list.
        /// </summary>
        public static List<Cosigne> coauths;
       
   
        /// <summary>
        /// Only the properties from UserName through check are reset. Nullable IDs such as
        /// PatientID, AdoID and TID become 0 rather than null.
        /// </summary>
        public static void ResetSessionValues()
        {
            UserName = string.Empty;
            UserDisplayName = string.Empty;
            ClientStaffID = 0;
            isRecorderAvailable = false;
            RecordingState = RecordingState.Stopped;
            RecordingOption = null;
            AppointmentID = 0;
            AudioPath = string.Empty;
            AudioLength = string.Empty;
            IsSTAT = false;
            OnHold = false;
            IsUploaded = false;
            DictationRetainFor = 0;
            DictationLogShowFor = string.Empty;
            DictationFileSize = string.Empty;
            DefaultClient = string.Empty;
            DefaultDocument = string.Empty;
            DefaultLocation = string.Empty;
            IsEncryptionOn = false;
            DecryptionKey = string.Empty;
            PatientName = string.Empty;
            PatientID = 0;
            AppointmentTime = string.Empty;
            AppointmentDateTime = string.Empty;
            AudioRecordPath = string.Empty;
            AppointmentDate = string.Empty;
            tStatusId = string.Empty;
            tStatus = string.Empty;
            pageName = string.Empty;
            AdoID = 0;
            TID = 0;
            check = false;
        }
       
    }
}
