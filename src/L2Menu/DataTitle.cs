/*
 * Plain field holder: a flag, three indices, a date-time stamp and an hours-minutes-seconds count.
 */
using UnityEngine;

namespace L2Menu {
    public class DataTitle {
        public bool isData;
        public int data_location_No, charctor_No, clothes_No;
        public int time_year, time_month, time_day;
        public int time_hour, time_minute, time_second;
        public int hours, minutes, seconds;
    }
}
