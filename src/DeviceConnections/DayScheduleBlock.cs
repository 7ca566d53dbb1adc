using System;
using System.Collections;
using System.Text;

namespace DeviceConnections
{
    /// <summary>
    /// One access period of a day: from StartTime to EndTime, hour and minute.
    /// </summary>
    public class DayScheduleBlock
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }

        /// <summary>
        /// The seven day fields of the panel's timezone record, Sunday first, separated by tabs.
        /// weekTimeZone maps a DayOfWeek to that day's DayScheduleBlock; a missing day is 0, no access.
        /// </summary>
        public string GetTZStringZKInBio(Hashtable weekTimeZone)
        {
            string[] dayNames = { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" };
            var result = new StringBuilder();
            for (int day = 0; day < 7; day++)
            {
                int value = 0;
                DayScheduleBlock block = weekTimeZone[(DayOfWeek)day] as DayScheduleBlock;
                if (block != null)
                {
                    int start = block.StartTime.Hour * 100 + block.StartTime.Minute;
                    int end = block.EndTime.Hour * 100 + block.EndTime.Minute;
                    value = start * 65536 + end;
                }
                if (day > 0)
                    result.Append("\t");
                result.Append(dayNames[day] + "Time1=" + value);
            }
            return result.ToString();
        }
    }
}
