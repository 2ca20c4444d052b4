/*
 * Pairs a staff ID with a password string and has no behavior.
 */
namespace eRecordBusiness.Model
{
    public class UserPassword
    {
        public int ClientStassid { get; set; }
        public string Password { get; set; }
    }
}
