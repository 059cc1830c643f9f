/*
 * Wraps the single integer patmAccountTableSettingsPNTR in a class of its own.
 */
namespace RENVATRA.Models
{
    public class PalmtechMasterDocNo
    {
        public int patmAccountTableSettingsPNTR { get; set; }
    }
}
