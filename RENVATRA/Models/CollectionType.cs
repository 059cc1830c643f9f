/*
 * Holds an account entry: its numeric acctCode with name and type text.
 */
namespace RENVATRA.Models
{
    public class CollectionType
    {
        public int acctCode { get; set; }
        public string acctName { get; set; }
        public string acctType { get; set; }
    }
}
