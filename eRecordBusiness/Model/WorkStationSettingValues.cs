/*
 * Names workstation settings and holds their values, each kept as a string.
 */
namespace eRecordBusiness.Model
{
    /// <summary>
    /// Members have no explicit values, so they number from 0 in declared order; reordering them
    /// changes their integer values.
    /// </summary>
    public enum SettingName { 
        DictationSizeSetting,
        DictationLogSetting,
        DictationRetainSetting,
        DefaultValuesSetting,
        DefaultClient,
        DefaultDocument,
        DefaultLocation,
        EncryptDictation,
        Transcriptionist
    }
    public class WorkStationSettingValues
    {
        public string DictationSizeSetting { get; set; }
        public string DictationLogSetting { get; set; }
        public string DictationRetainSetting { get; set; }
        public string DefaultClient { get; set; }
        public string DefaultDoc { get; set; }
        public string DefaultLoc { get; set; }
        /// <summary>
        /// Held as a string like every other value here.
        /// </summary>
        public string CheckEncryption { get; set; }
    }
}
