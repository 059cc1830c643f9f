/*
 * Keeps one account row of an agent's customer list as flat properties: branch, agent, scheme,
 * share and account values, the customer's name and address, decimal amounts, and int periods that
 * each sit beside a string type value.
 */
namespace RENVATRA.Models
{
    public class DailyCollectionAgentWiseCustomerList
    {
        /// <summary>
        /// CustomerID and AgentPNTR are ints; every other key on this row is a string, so it
        /// compares as text.
        /// </summary>
        public int CustomerID { get; set; }
        public string BranchPNTR { get; set; }
        public int AgentPNTR { get; set; }
        public string SchemePNTR { get; set; }
        public string SchemeName { get; set; }
        public string ShareNoPNTR { get; set; }
        public string AccountNoPNTR { get; set; }
        public string AccountType { get; set; }
        public string CustomerPNTR { get; set; }
        public string CustomerName { get; set; }
        public string CustomerAddress { get; set; }
        public decimal RemittanceAmount { get; set; }
        public decimal MaturityAmount { get; set; }
        public int RemittancePeriod { get; set; }
        public string RemitPeriodTypePNTR { get; set; }
        public int DepositPeriod { get; set; }
        public string DepositPeriodTypePNTR { get; set; }
        public string SMSAlertFLG { get; set; }
        public string DepositStatus { get; set; }
    }
}
