/*
 * Carries one row that combines audio, notes, status, user, client, patient with address, and
 * document type fields. It has no behavior of its own.
 */
using System;


namespace eRecordBusiness.Model
{
    public class tranndDeliverdManagement
    {

        public string Audio { get; set; }
        public int AudioId { get; set; }
        public string Notes { get; set; }
        public int? TID { get; set; }
        public string Status { get; set; }
        public string user { get; set; }
        public DateTime? ApointmentDate { get; set; }
        public DateTime? CreatedON { get; set; }
        public string ClientName { get; set; }
        public string Patient { get; set; }
        public string Gender { get; set; }
        public DateTime? DOB { get; set; }
        /// <summary>
        /// The address parts are separate plain strings with no checks, so any of them may be null.
        /// </summary>
        public string  Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string DocType { get; set; }
        public int? DocumentTypeID { get; set; }
        /// <summary>
        /// CreatedBy and uploadedBy are non-nullable ints, so unset values read as 0 rather than
        /// null.
        /// </summary>
        public int CreatedBy { get; set; }
        public  int uploadedBy { get; set; }

    }
}
