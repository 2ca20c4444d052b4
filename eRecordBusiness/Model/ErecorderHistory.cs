/*
 * Holds one history row: a required transcription ID with patient, staff, document type and
 * transcription text.
 */
using System;
namespace eRecordBusiness.Model
{
    public class ErecorderHistory
    {
        /// <summary>
        /// Nullable, so a row with no appointment date holds null instead of DateTime.MinValue.
        /// </summary>
        public DateTime? AppointmentDate { get; set; }
        public int TranscriptionID { get; set; }
        public string PatientName { get; set; }
        public int? PatientID { get; set; }
        public string DocType { get; set; }
        public int?ClientStaffID { get; set; }
        public string FirstName { get; set; }
        public string LastName  { get; set; }
        public string Transcription { get; set; }
    }
}
