/*
 * Stores one name and value setting row for a staff ID.
 */
namespace eRecordBusiness.Model
{
    public class WorkStationSettings
    {
        public int ClientStaffID { get; set; }
        /// <summary>
        /// A plain string, not the SettingName enum, so any text is accepted.
        /// </summary>
        public string SettingName { get; set; }
        public string SettingValue { get; set; }
    }
}
