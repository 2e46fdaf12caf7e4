using System;

namespace Network.Util
{
    /// <summary>
    /// DateTimeユーティリティ
    /// </summary>
    public static class DateTimeUtil
    {
        /// <summary>
        /// unixtime登録用の基準
        /// </summary>
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// UTCのUNIX TIMEを返却する
        /// </summary>
        /// <param name="time">変換したい日時</param>
        /// <returns>日時をUnixTimeに変換した値</returns>
        public static uint ToUtcUnixTime(DateTime time)
        {
            if (time.Kind == DateTimeKind.Local)
            {
                time = time.ToUniversalTime();
            }
            // The cast truncates fractional seconds. Times before 1970 or after 2106 fall outside
            // the uint range, so the result is not valid.
            return (uint) (time - UnixEpoch).TotalSeconds;
        }
        /// <summary>
        /// UTCのUNIX TIMEからDateTimeを返却する
        /// </summary>
        /// <param name="utcUnixTime">変換したいUTCのUNIX TIME</param>
        /// <returns>UTCのUNIX TIMEをDateTimeに変換した値</returns>
        public static DateTime ToDateTime(uint utcUnixTime)
        {
            // The result is in local time; passing it back through ToUtcUnixTime returns the same
            // seconds.
            return UnixEpoch.AddSeconds(utcUnixTime).ToLocalTime();
        }
    }
}
