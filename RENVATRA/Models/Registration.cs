/*
 * Holds one user's registration; LoginAsync copies every property into Preferences under the
 * property's own name.
 */
namespace RENVATRA.Models
{
    public class Registration
    {
        public int RegID { get; set; }
        public string UserName { get; set; }
        public string User_Code { get; set; }
        public string UserType { get; set; }
        public string ProfileName { get; set; }
        public string Phone { get; set; }
        public string DeviceNo { get; set; }
        public string EMailID { get; set; }
        public string BankCode { get; set; }
    }
}
