/*
 * Pairs a status label with its count and numeric status ID.
 */
namespace eRecordBusiness.Model
{
    public class ProductionVM
    {
        public string Status { get; set; }
        public int Count { get; set; }
        public int TranscriptionStatusID { get; set; }
    }
}
