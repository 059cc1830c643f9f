/*
 * Holds one agent's int code and first name, with the employee, branch and scheme values as
 * strings.
 */
namespace RENVATRA.Models
{
    public class AgentMaster
    {
        public int agenCode { get; set; }
        public string agenFirstName { get; set; }
        public string agenEmployeePNTR { get; set; }
        public string agenBranchPNTR { get; set; }
        public string agenSchemePNTR { get; set; }
    }
}
