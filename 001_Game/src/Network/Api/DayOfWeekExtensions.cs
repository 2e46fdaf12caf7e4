/*
 * Adds a GetLabel extension to System.DayOfWeek that returns a short Japanese weekday label for
 * each of the seven days; a value cast outside that range returns an empty string.
 */
using System;
namespace Network.Api
{
public static class DayOfWeekExtensions
{
    public static string GetLabel(this DayOfWeek dayOfWeek)
    {
        switch (dayOfWeek)
        {
            case DayOfWeek.Sunday: 		return "日曜";
            case DayOfWeek.Monday: 		return "月曜";
            case DayOfWeek.Tuesday: 		return "火曜";
            case DayOfWeek.Wednesday: 	return "水曜";
            case DayOfWeek.Thursday: 	return "木曜";
            case DayOfWeek.Friday: 		return "金曜";
            case DayOfWeek.Saturday: 	return "土曜";
            default: return string.Empty;
        }
    }
}
}
