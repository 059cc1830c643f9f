/*
 * Holds a scheme's code and name, the branch it belongs to, its entry status and one remark.
 */
namespace RENVATRA.Models
{
    public class SchemeMaster
    {
        public string scheCode { get; set; }
        public string scheName { get; set; }
        public string BranchPNTR { get; set; }
        public string EntryStatus { get; set; }
        public string scheRemarks1 { get; set; }
    }
}
