/*
 * Holds an agent's profile as flat text fields: name, branch, four address lines, the distName,
 * statName and counName values, qualification, designation, phone and education, plus Income as a
 * decimal.
 */
namespace RENVATRA.Models
{
    public class AgentProfile
    {
        public string ProfileName { get; set; }
        public string BranchName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string Address4 { get; set; }
        public string Qualification { get; set; }
        public string Designation { get; set; }
        public string PhNo1 { get; set; }
        public string distName { get; set; }
        public string statName { get; set; }
        public string counName { get; set; }
        public string EducationDetails { get; set; }
        public decimal Income { get; set; }
    }
}
