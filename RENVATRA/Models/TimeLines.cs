/*
 * Holds the icon, name and type text of one timeline entry.
 */
namespace RENVATRA.Models
{
    public class TimeLines
    {
        public string TimeLineIcon { get; set; }
        public string TimeLineName { get; set; }
        public string TimeType { get; set; }
    }
}
