/*
 * Converts between DateTime values and Unix seconds, and formats dates, elapsed and remaining
 * times for display. Now() is the device clock shifted by _serverTimeDiff, which the serverTime
 * setter records, so every method built on Now() follows server time once it is set. Display and
 * day-boundary methods add the fixed timeZoneDiff to UTC values instead of using the device time
 * zone. IsEver marks zero and out-of-range dates as open bounds, which WithInStartEnd skips.
 */
using System;
using System.Globalization;

namespace Game.Utility
{
  public static class DateUtility
  {
    public static DateTime Now()
    {
      return DateTime.Now.AddSeconds(_serverTimeDiff);
    }
    
    public static uint NowUtcUnixTime()
    {
      return ToUtcUnixTime(Now());
    }

    //通常のDataeTimeをゲーム内で使われるunixTimeに変換する
    public static uint ToUnixTime(DateTime time)
    {
      // Subtract ignores DateTimeKind, so a local time is counted as if it were UTC; the cast to
      // uint drops fractions.
      var diff = time.Subtract(_unixEpoch);
      return (uint)diff.TotalSeconds;
    }

    public static uint ToUtcUnixTime(DateTime time)
    {
      // A Utc value passes unchanged; Local and Unspecified are shifted by the device zone.
      time = time.ToUniversalTime();

      var diff = time.Subtract(_unixEpoch);
      return (uint)diff.TotalSeconds;
    }

    //ゲーム内で使われるunixTimeをDataeTimeに変換する
    public static DateTime ToDateTime(double utcUnixTime)
    {
      // The result has Utc kind because the epoch does.
      return _unixEpoch.AddSeconds(utcUnixTime);
    }
    public static DateTime ToLocalDateTime(double utcUnixTime)
    {
      return _unixEpoch.AddSeconds(utcUnixTime).ToLocalTime();
    }

    public static bool WithInStartEnd(uint start, uint end)
    {
      // Both bounds are inclusive, and a bound for which IsEver holds is not checked, so start 0
      // and end 0 always pass.
      uint now = NowUtcUnixTime();

      if (!IsEver(start))
      {
        if (now < start)
        {
          return false;
        }
      }

      if (!IsEver(end))
      {
        if (end < now)
        {
          return false;
        }
      }

      return true;
    }

    public static bool WithInDayOfWeek(int dayOfWeek)
    {
      // The argument counts from 1 with Sunday as 1, since DayOfWeek numbers Sunday 0; 2 matches
      // Monday.
      dayOfWeek --;
      return (int)Now().DayOfWeek == dayOfWeek;
    }

    /// <summary>
    /// Returns the start of the +9 day that is period_days after the given time, as UTC seconds:
    /// 90000 + 32400 = 122400, remainder 36000, plus one day minus 36000 is 172800, minus 32400
    /// gives 140400.
    /// </summary>
    public static uint GetPeriodDaysUtcTime(uint utcUnixTime, int period_days)
    {
      uint currentTime = utcUnixTime + (uint)timeZoneDiff;
      uint leftTime = currentTime % 86400;
      
      DateTime currentDateTime = ToDateTime(currentTime);
      currentDateTime = currentDateTime.AddDays(0f + period_days);
      currentDateTime = currentDateTime.AddSeconds(0 - leftTime);
      uint unixTime = ToUnixTime(currentDateTime);
      unixTime -= (uint)timeZoneDiff;
      
      return unixTime;
    }

    public static DateTime GetRemainingTime(DateTime endDate)
    {
      // The remaining seconds become a date counted from the epoch, so its hour and minute fields
      // read as the remainder.
      double remainSeconds = GetRemainingUnixTime(endDate);
      return ToDateTime(remainSeconds);
    }
    
    public static double GetRemainingUnixTime(DateTime endDate)
    {
      DateTime current = DateUtility.Now();
      // Both ends go through ToUtcUnixTime, so a Local endDate is shifted to UTC first.
      double currentUtc = DateUtility.ToUtcUnixTime(current);
      double endUtc = DateUtility.ToUtcUnixTime(endDate);
      return endUtc - currentUtc;
    }

    public static double GetRemainingUnixTime(uint endTime)
    {
      DateTime current = DateUtility.Now();
      double currentUtc = DateUtility.ToUtcUnixTime(current);
      double endUtc = endTime;
      return endUtc - currentUtc;
    }

    public static string GetDateTimeStringMD(uint utcUnixTime)
    {
      DateTime localTime = ToDateTime(utcUnixTime);
      // ToDateTime yields UTC, and adding timeZoneDiff shows the date at +9 hours whatever the
      // device's zone.
      localTime = localTime.AddSeconds(timeZoneDiff);

      return localTime.ToString ("M/d", CultureInfo.CreateSpecificCulture (string.Empty));
    }

    public static string GetDateTimeStringYYYYMD(DateTime utcDateTime)
    {
      utcDateTime = utcDateTime.AddSeconds(timeZoneDiff);
      return utcDateTime.ToString("yyyy年M月d日", CultureInfo.CreateSpecificCulture(string.Empty));
    }
    
    public static string GetDateTimeStringYYYYMMDD(uint utcUnixTime)
    {
      DateTime localTime = ToDateTime(utcUnixTime);
      localTime = localTime.AddSeconds(timeZoneDiff);
      
      return localTime.ToString ("yyyy/MM/dd", CultureInfo.CreateSpecificCulture (string.Empty));
    }

    public static string GetDateTimeStringYYYYMDHHmm(uint utcUnixTime)
    {
      DateTime localTime = ToDateTime(utcUnixTime);
      localTime = localTime.AddSeconds(timeZoneDiff);

      return localTime.ToString ("yyyy年M月d日 HH:mm", CultureInfo.CreateSpecificCulture (string.Empty) );
    }

    public static string GetDateTimeStringMDHHmm(uint utcUnixTime)
    {
      DateTime localTime = ToDateTime(utcUnixTime);
      localTime = localTime.AddSeconds(timeZoneDiff);

      return localTime.ToString ("M/d HH:mm", CultureInfo.CreateSpecificCulture (string.Empty));
    }

    public static bool IsEver(DateTime time)
    {
      // Years after 2050 or exactly 1970 count as open bounds.
      if (2050 < time.Year)
      {
        return true;
      }

      if (time.Year == 1970)
      {
        return true;
      }

      return false;
    }

    public static bool IsEver(uint time)
    {
      if (0 == time)
      {
        return true;
      }

      DateTime dateTime = DateUtility.ToDateTime(time);
      dateTime.AddSeconds(timeZoneDiff);
      return IsEver(dateTime);
    }

    public static string GetElapsedTimeString(uint fromUnixTime)
    {
      uint currentTime = ToUtcUnixTime(Now());

      // Thresholds are strict: exactly 86400 seconds is not over a day and gives 24時間前, 61 to 3600
      // seconds give minutes, and 60 or less gives 1分以内.
      uint diff = currentTime - fromUnixTime;

      if (86400 < diff)
      {
        return (diff / 86400) + "日前";
      }
      if (3600 < diff)
      {
        return (diff / 3600) + "時間前";
      }
      if (60 < diff)
      {
        return (diff / 60) + "分前";
      }
      return "1分以内";
    }
    
    public static string GetRemainingTimeShortString(uint toUnixTime)
    {
      DateTime current = Now();
      double currentTime = DateUtility.ToUtcUnixTime(current);
      // Each result is truncated to the largest whole unit: 90000 s gives 1日, 7199 s gives 1時間; a
      // past time gives zero or negative minutes.
      double interval = toUnixTime - currentTime;
      
      const double DAY = 60d * 60d * 24d;
      if (DAY <= interval)
      {
        int days = (int)(interval / DAY);
        return days+"日";
      }
      const double HOUR = 60d * 60d;
      if (HOUR <= interval)
      {
        int hours = (int)(interval / HOUR);
        return hours+"時間";
      }
      const double MINUTE = 60d * 1d;
      int minutes = (int)(interval / MINUTE);
      return minutes+"分";
    }

    public static string GetRemainingTimeString(uint toUnixTime)
    {
      System.Text.StringBuilder sb = new System.Text.StringBuilder ();
      sb.Append ("残り時間 ");

      DateTime current = Now();
      double currentTime = DateUtility.ToUtcUnixTime(current);
      // 90061 s gives 1日, then 3661 left gives 1時間, then 61 left gives 01分; when days are shown
      // with under an hour left, 0時間 is inserted, and minutes always pad to two digits.
      double interval = toUnixTime - currentTime;
      const double DAY = 60d * 60d * 24d;

      bool isDaySet = false;

      if (DAY <= interval)
      {
        int days = (int)(interval / DAY);
        interval -= DAY * days;
        sb.Append(string.Format("{0}日", days));
        isDaySet = true;
      }

      const double HOUR = 60d * 60d;
      if (HOUR <= interval)
      {
        int hours = (int)(interval / HOUR);
        interval -= HOUR * hours;
        sb.Append(string.Format("{0}時間", hours));
      }
      else if (isDaySet == true) {
        sb.Append(string.Format("{0}時間", 0));
      }

      const double MINUTE = 60d * 1d;
      int minutes = (int)(interval / MINUTE);
      sb.Append(string.Format("{0:D2}分", minutes));

      return sb.ToString ();
    }


    public static uint ToHour(uint seconds)
    {
      // Integer division truncates, so 7199 seconds is 1 hour.
      return seconds / 60u / 60u;
    }

    public static uint ToMinute(uint seconds)
    {
      return seconds / 60u;
    }

    public static int serverTime
    {
      set
      {
        // Stores server seconds minus device UTC seconds; a server value of 1000 while the device
        // reads 990 stores 10, which Now() then adds.
        _serverTimeDiff = value - (int)DateUtility.ToUtcUnixTime(DateTime.Now);
      }
    }
    
    private static readonly DateTime _unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    /// <summary>
    /// Fixed nine-hour offset in seconds used by the display and day-boundary methods.
    /// </summary>
    public static readonly double timeZoneDiff = 9 * 60 * 60;
    private static int _serverTimeDiff = 0;
  }
}
