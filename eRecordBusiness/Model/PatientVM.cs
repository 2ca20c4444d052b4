/*
 * Data holders for patient, referrer and dictating-staff records: property-only classes with no
 * logic. GlobalSession keeps lists of PatientVM and RefferDetailsVM (ptDtls and reffrs), which
 * RecorderInfo creates empty before opening the add screens.
 */
using System;

namespace eRecordBusiness.Model
{
    public class PatientVM
    {
        public int PatientID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public DateTime? DOB { get; set; }
        public string Gender { get; set; }
        public string Mobile { get; set; }
        public string WorkPhone { get; set; }
        public string Email { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Suburb { get; set; }
        public string Country { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        /// <summary>
        /// Nullable flags such as IsAddToDB and IsPrimaryAddressee have three states, with null
        /// distinct from false.
        /// </summary>
        public bool? IsAddToDB { get; set; }
    }

    public class RefferDetailsVM
    {
        /// <summary>
        /// Nullable here, while PatientID is a plain int that RecorderInfo sets to 0 for a new
        /// patient.
        /// </summary>
        public int? ReffererID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Greeting { get; set; }
        public string speciality { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Suburb { get; set; }
        public string CompanyName { get; set; }
        public string State { get; set; }
        public string PostCode { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Fax { get; set; }
        public bool? IsAddToDB { get; set; }
        public bool? IsPrimaryAddressee { get; set; }
    }

    public class dictatorDetails
    {
        public int? ClientStaffID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }

    public class Patient
    {
    }
}
