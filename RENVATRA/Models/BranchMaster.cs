/*
 * Holds a branch's code and name with two of its address lines, all as strings.
 */
namespace RENVATRA.Models
{
    public class BranchMaster
    {
        public string branCode { get; set; }
        public string branName { get; set; }
        public string branAddress2 { get; set; }
        public string branAddress3 { get; set; }
    }
}
