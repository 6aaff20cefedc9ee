/*
 * Static helpers: one marks a parsed time string as UTC, whatever kind it parsed as, and formats
 * it in local time; the other rescales a value against a maximum to five points.
 */
using System;
using System.Data.SQLite;

namespace M700Test
{
    public class BigDataManage
    {
        /// <summary>
        /// 格式化时间
        /// </summary>
        /// <param name="_timePoint">带转换的时间点</param>
        /// <param name="_format">格式</param>
        /// <returns>格式化的时间</returns>
        public static  string timeConvert(string _timePoint, string _format)
        {
            DateTime dtime = DateTime.SpecifyKind(Convert.ToDateTime(_timePoint), DateTimeKind.Utc);

            return dtime.ToLocalTime().ToString(_format);
        }
        public static  double getFiveScale(double var, double scale)
        {
            // Example: 2 of 3 gives 3.3.
            return Math.Round( var / scale * 5, 1);
        }
    }
}
