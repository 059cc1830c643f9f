/*
 * Holds one collection record as flat properties: the patm values naming its branch, scheme,
 * customer and account, the amounts as decimals, two remarks, a status and three dates.
 */
using System;

namespace RENVATRA.Models
{
    public class AgentCollectionHistory
    {
        public string patmPalmTechNo { get; set; }
        public string patmBranchPNTR { get; set; }
        public string patmSchemePNTR { get; set; }
        public string patmCustomerNoPNTR { get; set; }
        public string custNo { get; set; }
        public string custFirstName { get; set; }
        public int patmAgentPNTR { get; set; }
        public string patmAccountNo { get; set; }
        /// <summary>
        /// Nullable, so a record can leave its value or due date unset as null.
        /// </summary>
        public DateTime? patmValueDate { get; set; }
        public DateTime? patmDueDate { get; set; }
        public decimal patmRemittanceAmount { get; set; }
        public decimal patmBalance { get; set; }
        public string patmRemark1 { get; set; }
        public string patmRemark2 { get; set; }
        public string patmStatus { get; set; }
        /// <summary>
        /// Not nullable, unlike the two dates above, so an unset entry date reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime EntryDate { get; set; }
    }
}
