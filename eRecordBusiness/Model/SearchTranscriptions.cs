/*
 * Carries one transcription search row, combining audio, notes, status, client, patient, document
 * type, location and user fields. It has no behavior of its own.
 */
using System;


namespace eRecordBusiness.Model
{
    public class SearchTranscriptions
    {
        public string Audio { get; set; }
        public int AudioId { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// Nullable, so a row may carry no TID; AudioId, being a plain int, defaults to 0 instead.
        /// </summary>
        public int? TID { get; set; }
        public string Status { get; set; }
        public string ClientName { get; set; }
        public string Patient { get; set; }
        public string Gender { get; set; }
        public DateTime? DOB { get; set; }
        public DateTime? Createdon { get; set; }
        public int? DocumentTypeID { get; set; }
        public string DocType { get; set; }
        public int? LocationId { get; set; }
        public string Location { get; set; }
        /// <summary>
        /// CreatedBy and uploadedBy are non-nullable, so an unset value reads as 0, not null.
        /// </summary>
        public int CreatedBy { get; set; }
        public int uploadedBy { get; set; }
        public DateTime? ApointmentDate { get; set; }

        public int? PatientId { get; set; }
        public string UserName { get; set; }

        public int? TransStatusid { get; set; }
    }
}
