/*
 * Pairs a month's number with its name text.
 */
namespace RENVATRA.Models
{
    public class MonthOfTrans
    {
        public int MonthOf { get; set; }
        public string MonthName { get; set; }
    }
}
