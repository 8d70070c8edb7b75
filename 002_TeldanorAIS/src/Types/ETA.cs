namespace Teldanor.AIS.Types
{
    /// <summary>
    /// Estimated time of arrival without a year. The parameterless constructor gives the "not
    /// available" values: day 0, month 0, hour 24, minute 60.
    /// </summary>
    public class ETA
    {
        public ETA()
            : this(0, 0, 24, 60)
        {
        }

        public ETA(short day, short month, short hour, short minute)
        {
            Day = day;
            Month = month;
            Hour = hour;
            Minutes = minute;
        }

        public short Day { get; set; }
        public short Month { get; set; }
        public short Hour { get; set; }
        public short Minutes { get; set; }
    }
}
