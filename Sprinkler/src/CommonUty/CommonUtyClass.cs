/*
 * Converts between DateTime and unsigned whole seconds counted from a UTC base.
 */
using System;

namespace CommonUty
{
    /// <summary>
    /// 子機の内部時刻（UTC 1970/01/01 00:00:00 からの秒数）と DateTime を変換するクラスです
    /// </summary>
    public class CommonUtyClass
    {
        /// <summary>子機の内部時刻の起点（UTC）です</summary>
        private static readonly DateTime _baseTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>UTC の日時を子機の内部時刻に変換します</summary>
        public uint ChgDateTimeToSR(DateTime dateTime)
        {
            // The fraction of a second is truncated; for example, one minute and 0.9 seconds after
            // the base gives 60.
            return (uint)(dateTime - _baseTime).TotalSeconds;
        }

        /// <summary>ローカルの日時を子機の内部時刻に変換します</summary>
        public uint ChgDateTimeToSR_Local(DateTime dateTime)
        {
            // ToUniversalTime treats an Unspecified kind as local time before the conversion.
            return ChgDateTimeToSR(dateTime.ToUniversalTime());
        }

        /// <summary>子機の内部時刻をローカルの日時に変換します</summary>
        public DateTime ChgTimeSRToDateTime(uint time)
        {
            // Adds the seconds in UTC, then shifts the result to the machine's local zone.
            return _baseTime.AddSeconds(time).ToLocalTime();
        }
    }
}
