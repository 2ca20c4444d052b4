/*
 * Holds plain data types for appointments, dictations, patients, referrers, transcriptions, audio
 * records, filter settings and login requests, mostly as settable auto-properties with no
 * behaviour. Three types, for staff, locations and document types, raise PropertyChanged when
 * their ID property changes. DictationLog and eNableHome trim the time from their date properties
 * as they are set, and DictationLog works out its Status from other fields at the moment Status is
 * assigned. Several types nest others: AudioInfo, UpdateTransInfo and AppoInfo carry collections
 * or objects of the smaller types declared here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace eRecordBusiness.Model
{
    public class AppointmentList
    {
        public int AppointmentID { get; set; }
        /// <summary>
        /// The time is kept as a string, so it is stored exactly as supplied and is never parsed or
        /// checked.
        /// </summary>
        public string AppoTime { get; set; }
        public string FirstName { get; set; }

    }



    /// <summary>
    /// A flattened appointment row that joins patient, audio, document and transcription fields;
    /// most IDs and flags are nullable, so they can hold null where a plain int or bool would hold
    /// 0 or false.
    /// </summary>
    public class Appointments
    {
        public int AppointmentID { get; set; }
        public int? ClientStaffID { get; set; }
        public string CreatedBy { get; set; }
        public string PatientName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int? PatientID { get; set; }
        public string EMRID { get; set; }
        public string Gender { get; set; }
        public DateTime? DOB { get; set; }
        public string AppointmentTime { get; set; }
        /// <summary>
        /// Unlike DOB, this date is not nullable, so an instance that never has it set holds
        /// DateTime.MinValue.
        /// </summary>
        public DateTime AppointmentDate { get; set; }
        public int? AudioID { get; set; }
        public string Path { get; set; }
        public string Length { get; set; }
        public int? DocumentTypeID { get; set; }
        public int? LocationID { get; set; }
        public bool? STAT { get; set; }
        public bool? OnHold { get; set; }
        public bool? Uploaded { get; set; }
        public string ReffererID { get; set; }
        public int? TranscriptionId { get; set; }
        public int? Transcriptionstatusid { get; set; }
        public string CheckedOutTo { get; set; }
    }
    public class AppointmentDates
    {

        public DateTime AppointmentDate { get; set; }
        public string AppoTime { get; set; }

        public string PatientName { get; set; }
    }
    /// <summary>
    /// Only ClientStaffId raises a change notification; setting UserName or UserFullName raises
    /// nothing.
    /// </summary>
    public class ClienStaff : INotifyPropertyChanged
    {

        /// <summary>
        /// The backing field lets the setter compare the old and new values before it raises the
        /// event.
        /// </summary>
        private int _clientStaffID;
        public string UserName
        {
            get;
            set;

        }
        public string UserFullName
        {
            get;
            set;
        }
        public int ClientStaffId
        {
            get { return _clientStaffID; }
            set
            {
                // Assigning the value the property already holds raises no event, so listeners see
                // only real changes.
                if (_clientStaffID != value)
                {
                    _clientStaffID = value;
                    NotifyPropertyChanged("ClientStaffId");
                }
            }
        }
        /// <summary>
        /// The null check avoids a NullReferenceException when no handler has subscribed to
        /// PropertyChanged.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

    }


    /// <summary>
    /// Follows the same pattern as ClienStaff: only LocationID notifies on change, and Location is
    /// a plain property.
    /// </summary>
    public class ClientLocations : INotifyPropertyChanged
    {
        private int _locationID;

        public string Location
        {
            get;
            set;

        }
        public int LocationID
        {
            get { return _locationID; }
            set
            {
                if (_locationID != value)
                {
                    _locationID = value;
                    NotifyPropertyChanged("LocationID");
                }
            }
        }
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;


    
        #endregion
    }
    /// <summary>
    /// Follows the same pattern again: only DocumentTypeID notifies on change, and DocumentType
    /// raises nothing.
    /// </summary>
    public class ClientDocumentsType : INotifyPropertyChanged
    {
        private int _documentTypeID;
        public string DocumentType
        {
            get;
            set;
        }

        public int DocumentTypeID
        {
            get { return _documentTypeID; }
            set
            {
                if (_documentTypeID != value)
                {
                    _documentTypeID = value;
                    NotifyPropertyChanged("DocumentTypeID");
                }
            }
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;


  
        #endregion
    }
    public class ReffererList
    {
        public int ReffererID { get; set; }
        public string ReffererName { get; set; }
        /// <summary>
        /// Marks which referrer in a list is the primary one; nothing in this type limits how many
        /// can be set.
        /// </summary>
        public bool IsPrimary { get; set; }

    }

    public class PatientDetail
    {
        public int PatientID { get; set; }
        public string EMRID { get; set; }
        public string PatientName { get; set; }
        public string Gender { get; set; }
        public DateTime? DOB { get; set; }
    }
    /// <summary>
    /// Every ID is nullable, and the date is held both as a string and as a typed DateTime?, which
    /// are set independently.
    /// </summary>
    public class NewAppointment
    {
        public int? AppointmentID { get; set; }
        public int? PatientID { get; set; }
        public int? ReffererID { get; set; }
        public int? ClientStaffID { get; set; }
        public string AppointmentDate { get; set; }
        public string AppointmentTime { get; set; }
        public DateTime? AppoDate {get;set;}
    }

    /// <summary>
    /// Dates and times are held as strings here, so no parsing or format rule is applied when they
    /// are set.
    /// </summary>
    public class Dictation
    {

        public int AppointmentID { get; set; }
        public string Path { get; set; }
        public string CreatedOn { get; set; }
        public int ClientStaffID { get; set; }
        public int CreatedBy { get; set; }
        public string Length { get; set; }
        public int Priority { get; set; }
        public string DocumentType { get; set; }
        public int? DocumentTypeID { get; set; }
        public int? LocationID { get; set; }
        public bool StatDoc { get; set; }
        public bool OnHold { get; set; }
        public bool IsUploaded { get; set; }
        public string UploadedDate { get; set; }
        public string UploadStatus { get; set; }
        public string AppointmentDate { get; set; }
        public string AppoTime { get; set; }
        public int? Patientid { get; set; }
        public int? Reffererid { get; set; }
    }
    public class DictationAudioAttribute
    {
        public int AppointmentID { get; set; }
        public int AudioID { get; set; }
    }
    public class Transcriptions
    {
        public string Transcription { get; set; }
        public DateTime? Createdon { get; set; }
        public string TranscriptionStatus { get; set; }
    }
    /// <summary>
    /// DOB and DOBToPost are separate, and setting one does not update the other.
    /// </summary>
    public class PatientSearch
    {
        public string EMRID { get; set; }
        public int? PatientID { get; set; }
        public string PatientName { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Gender { get; set; }

        public string DOBToPost { get; set; }

        public DateTime? DOB { get; set; }
        /// <summary>
        /// Returns the short date string for a non-empty value and null for null or an empty
        /// string.
        /// </summary>
        private string FormatDate(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                // Convert.ToDateTime parses with the current culture and throws FormatException on
                // text it cannot read; the output format also follows that culture.
                return Convert.ToDateTime(value).ToShortDateString();
            }
            return null;
        }


    }

    public class AppVersionDetails
    {
        public string Version { get; set; }
        public string Description { get; set; }
        public DateTime? CreatedOn { get; set; }
        public bool IsActive { get; set; }
    }

    public class FilterSettings
    {
        public int ClientStaffID { get; set; }
        public int SortByID { get; set; }
        public bool ShowUploaded { get; set; }
        public bool ShowOnHold { get; set; }
        public bool ShowFromEnable { get; set; }
        public bool ShowFromOtherSource { get; set; }
    }

    /// <summary>
    /// Joins one audio record with its client, uploader, document type, location, patient and
    /// folder, plus collections of co-signers, associates, referrer details and patient details.
    /// </summary>
    public class AudioInfo
    {
        public int AudioID { get; set; }
        public string ClientName { get; set; }
        public int ClientId { get; set; }
        public int uploadedBy { get; set; }
        public int userId { get; set; }
        public string UserName { get; set; }
        public int CreatedBy { get; set; }
        public DateTime? Createdon { get; set; }
        public int? DocumentTypeID { get; set; }
        public string DocType { get; set; }
        public int? LocationId { get; set; }
        public string Location { get; set; }
        public DateTime? AppointmentDate { get; set; }
        public int? PatientId { get; set; }
        public string Patient { get; set; }
        public string Gender { get; set; }
        public DateTime? DOB { get; set; }
        public string Folder { get; set; }
        public int? TranscriptionId { get; set; }
        public string Clinicion { get; set; }
        public string Enclosure { get; set; }
        public IEnumerable<Cosigne> cosigne { get; set; }
        public IEnumerable<Associates> associates { get; set; }
        public IEnumerable<RefferDetailsVM> reffrs { get; set; }
        public IEnumerable<PatientVM> ptDtls { get; set; }
        public string AppoTime { get; set; }
    }

    public class Cosigne
    {
        public int ClientStaffID { get; set; }
        public int? Priority { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string SignaturePath{ get; set; }
        
    }

    public class Associates
    {
        public int? ReffererID { get; set; }
        public string ReffererFirstName { get; set; }
        public string ReffererMiddleName { get; set; }
        public string ReffererLastName { get; set; }
        public bool? IsPrimaryAddressee { get; set; }
    }
  

    /// <summary>
    /// Here associates is a collection of ReffererList, whereas AudioInfo uses the Associates type
    /// for the same property name.
    /// </summary>
    public class UpdateTransInfo
    {
        public int TranscriptionId { get; set; }
        public int? PatientId { get; set; }
        public int ClientStaffID { get; set; }
        public string Encl { get; set; }
        public string AppointmentDate { get; set; }
        public int Audioid { get; set; }
        public IEnumerable<Cosigne> cosigne { get; set; }
        public IEnumerable<ReffererList> associates { get; set; }
        public IEnumerable<RefferDetailsVM> reffrs { get; set; }
        public IEnumerable<PatientVM> ptDtls { get; set; }
        public string AppoTime { get; set; }
    }

    /// <summary>
    /// AppointmentTime is a TimeSpan? here, while Appointments holds it as a string; moving data
    /// between the two types needs a conversion.
    /// </summary>
    public class AppoInfo
    {
        public DateTime AppointmentDate { get; set; }
        public int AppointmentID { get; set; }
        public TimeSpan? AppointmentTime { get; set; }
        public int? AudioID { get; set; }
        public int? ClientStaffID { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? DOB { get; set; }
        public int? DocumentTypeID { get; set; }
        public string EMRID { get; set; }
        public string FirstName { get; set; }
        public string Gender { get; set; }
        public string LastName { get; set; }
        public string Length { get; set; }
        public int? LocationID { get; set; }
        public bool? OnHold { get; set; }
        public string Path { get; set; }
        public int? PatientID { get; set; }
        public string PatientName { get; set; }
        public int? ReffererID { get; set; }
        public string RefFirstName { get; set; }
        public string RefLastName { get; set; }
        public string RefMiddleName { get; set; }
        public bool? STAT { get; set; }
        public bool? Uploaded { get; set; }
        public IEnumerable<Associates> associates { get; set; }
        /// <summary>
        /// Patient and transcription status are grouped in one nested object instead of flat
        /// fields.
        /// </summary>
        public PatientDtlsAppo patientdtlsappo { get; set; }
    }

    public class PatientDtlsAppo
    {
        public int? PatientID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string PatientName { get; set; }
        public string EMRID { get; set; }
        public DateTime? DOB { get; set; }
        public string Gender { get; set; }
        public int? TranscriptionStatusId { get; set; }
        public string StatusName { get; set; }
        public int? CheckedoutTo { get; set; }
        public string Transcriptionist { get; set; }
    }
    /// <summary>
    /// Pairs a patient view model with the staff ID of the person making the change.
    /// </summary>
    public class PtUpdate
    {
        public PatientVM ptVm { get; set; }
        public int ClientStaffID { get; set; }
    }
    /// <summary>
    /// Pairs a referrer view model with the staff ID of the person making the change.
    /// </summary>
    public class RefUpdate
    {
        public RefferDetailsVM rfVm { get; set; }
        public int ClientStaffID { get; set; }
    }
    public class clsLoginUserRequest
    {
        public string EspidiCode { get; set; }
        public string Password { get; set; }
        public string UserName { get; set; }
    }

    /// <summary>
    /// Date properties drop their time of day on assignment, and Status is computed rather than
    /// stored as given.
    /// </summary>
    public class DictationLog
    {
        public string Client { get; set; }
        public string Dictator { get; set; }
        public string DocumentType { get; set; }
        public string Location { get; set; }
        private DateTime? _dateDictation;
        public DateTime? DateDictation
        {
            get
            {
                return _dateDictation;
            }
            set
            {
                // Assigning null is ignored, so the property keeps its earlier value and cannot be
                // cleared back to null this way.
                if (value!=null)
                {
                    // Converting to a short date string and parsing it again leaves midnight of
                    // the same day, so a value at 14:30 becomes 00:00; both steps use the current
                    // culture.
                    _dateDictation = Convert.ToDateTime(Convert.ToDateTime(value).ToShortDateString());
                }
            }
        }
        private DateTime? _dateUpload;
        public DateTime? DateUpload
        {
            get
            {
                return _dateUpload;
            }
            set
            {
                if (value!=null)
                {
                    _dateUpload = Convert.ToDateTime(Convert.ToDateTime(value).ToShortDateString());
                }
            }
        }
        private string _status;
        public string Status
        {
            get 
            {
                return _status;
            }
            // The assigned value is discarded and replaced by SetStatus, which reads IsUploaded,
            // IsOnHold and UploadStatus at that moment, so those must be set before Status for the
            // result to match them.
            set 
            {
                _status = SetStatus(IsUploaded); 
            }
        }
        /// <summary>
        /// Checks in a fixed order: IsUploaded true gives "Uploaded" even when IsOnHold is also
        /// true; otherwise on hold gives "On Hold"; otherwise a non-empty UploadStatus other than
        /// "ClosingData" is returned as is.
        /// </summary>
        private string SetStatus(bool IsUploaded)
        {
            if (IsUploaded == true)
            {
                return "Uploaded";
                
            }
            else if (IsOnHold == true)
            {
                return "On Hold";
                
            }
            else if (!string.IsNullOrEmpty(UploadStatus) && UploadStatus != "ClosingData")
            {
                return UploadStatus;
               
            }
            // Reached when nothing is uploaded or on hold and UploadStatus is null, empty or
            // "ClosingData".
            return "Recorded"; 
        }
        public string PatientID { get; set; }
        public string PatientName { get; set; }
        public string EMRID { get; set; }
        public string DictationPath { get; set; }
        public string UploadStatus { get; set; }
        public bool IsUploaded { get; set; }
        public bool IsOnHold { get; set; }
    }

    /// <summary>
    /// Counts and latest dictation times, where the two typed dates drop their time of day in the
    /// same way as DictationLog.
    /// </summary>
    public class eNableHome
    {
        public int DictationToUpload { get; set; }
        public int Last3DaysDictationToUpload { get; set; }
        public int DictationOnHold { get; set; }
        /// <summary>
        /// The recorded time is also held as a separate string, which is not derived from
        /// LastRecordedDictation.
        /// </summary>
        public string LastRecordedDictationTime { get; set; }
        private DateTime? _lastRecordedDictation;
        public DateTime? LastRecordedDictation
        {
            get
            {
                return _lastRecordedDictation;
            }
            set
            {
                // A null assignment is ignored here too, so the last non-null date stays in place.
                if (value!=null)
                {
                    _lastRecordedDictation = Convert.ToDateTime(Convert.ToDateTime(value).ToShortDateString());
                }
            }
        }
        private DateTime? _lastUploadedDictation;
        public DateTime? LastUploadedDictation
        {
            get
            {
                return _lastUploadedDictation;
            }
            set
            {
                if (value!=null)
                {
                    _lastUploadedDictation = Convert.ToDateTime(Convert.ToDateTime(value).ToShortDateString());
                }
            }
        }
    }


    /// <summary>
    /// One audio file from a recorder, with separate paths for upload and for the database record,
    /// and an optional recording time.
    /// </summary>
    public class UploadDictationFromDevice
    {
        public string FileName { get; set; }
        public string FileActualName { get; set; }
        public string FilePathForUpload { get; set; }
        public string FilePathForDB { get; set; }
        public string FileDuration { get; set; }
        public string UploadStatus { get; set; }
        public string AuthorID { get; set; }
        public string WorkTypeID { get; set; }
        public string FolderType { get; set; }
        public DateTime? RecordingTime { get; set; }
    }

    /// <summary>
    /// Holds two file name strings, one encrypted and one not.
    /// </summary>
    public class DSSToWavToMp3
    {
        public string EncryptedFile { get; set; }
        public string UnEncryptedFile { get; set; }
    }

    /// <summary>
    /// A file name paired with its path.
    /// </summary>
    public class DictationFromDevice
    {
        public string FileName { get; set; }
        public string FilePath { get; set; }
    }
}
