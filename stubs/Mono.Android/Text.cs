// Part of the stand-in for the Android platform (Mono.Android): Android.Text — TextPaint, and relative times worded as Android does.
using System;
using System.Globalization;
using Android.Graphics;

namespace Android.Text
{
	public class TextPaint : Paint
	{
		public TextPaint() { }
		public TextPaint(Paint p) : base(p) { }
	}
}

namespace Android.Text.Format
{
	[Flags]
	public enum FormatStyleFlags
	{
		AbbrevAll = 0x80000,
	}

	public static class DateUtils
	{
		public const long SecondInMillis = 1000;
		public const long MinuteInMillis = 60 * SecondInMillis;
		public const long HourInMillis = 60 * MinuteInMillis;
		public const long DayInMillis = 24 * HourInMillis;
		public const long WeekInMillis = 7 * DayInMillis;

		/// <summary>True when the time falls on the current local day.</summary>
		public static bool IsToday(long when)
		{
			return Java.Util.LocalTime.FromMillis(when).Date == Java.Util.LocalTime.FromMillis(Java.Lang.JavaSystem.CurrentTimeMillis()).Date;
		}

		/// <summary>
		/// "N min. ago" / "In N min.", "N hr. ago" / "In N hr." (abbreviated) or "N minutes ago" /
		/// "In N hours" (not), then "Yesterday" / "Tomorrow" / "N days ago" / "In N days" up to a week,
		/// else the date ("Mar 5", with the year when it is not this year's).
		/// </summary>
		public static string GetRelativeTimeSpanString(long time, long now, long minResolution, FormatStyleFlags flags)
		{
			bool abbrev = (flags & FormatStyleFlags.AbbrevAll) != 0;
			bool past = now >= time;
			long duration = Math.Abs(now - time);
			if (duration < MinuteInMillis && minResolution < MinuteInMillis)
			{
				return Relative(past, duration / SecondInMillis, abbrev ? "sec." : null, "second");
			}
			if (duration < HourInMillis && minResolution < HourInMillis)
			{
				return Relative(past, duration / MinuteInMillis, abbrev ? "min." : null, "minute");
			}
			if (duration < DayInMillis && minResolution < DayInMillis)
			{
				return Relative(past, duration / HourInMillis, abbrev ? "hr." : null, "hour");
			}
			if (duration < WeekInMillis && minResolution < WeekInMillis)
			{
				long gmtoff = (long)TimeZoneInfo.Local.GetUtcOffset(DateTimeOffset.FromUnixTimeMilliseconds(now)).TotalSeconds;
				int days = Math.Abs(Time.GetJulianDay(time, gmtoff) - Time.GetJulianDay(now, gmtoff));
				if (days == 1) return past ? "Yesterday" : "Tomorrow";
				return past ? days + " days ago" : "In " + days + " days";
			}
			DateTime date = Java.Util.LocalTime.FromMillis(time);
			bool showYear = date.Year != Java.Util.LocalTime.FromMillis(now).Year;
			string month = abbrev ? "MMM" : "MMMM";
			return date.ToString(month + " d" + (showYear ? ", yyyy" : ""), CultureInfo.InvariantCulture);
		}

		private static string Relative(bool past, long count, string abbreviation, string unit)
		{
			string words = abbreviation != null ? count + " " + abbreviation : count + " " + unit + (count == 1 ? "" : "s");
			return past ? words + " ago" : "In " + words;
		}
	}

	/// <summary>A moment with its local zone offset.</summary>
	public class Time
	{
		private const int EpochJulianDay = 2440588;

		/// <summary>Seconds east of UTC of the local zone at the time set.</summary>
		public long Gmtoff { get; private set; }

		public void Set(long millis)
		{
			Gmtoff = (long)TimeZoneInfo.Local.GetUtcOffset(DateTimeOffset.FromUnixTimeMilliseconds(millis)).TotalSeconds;
		}

		/// <summary>The Julian day of the moment, in the zone gmtoff seconds east of UTC.</summary>
		public static int GetJulianDay(long millis, long gmtoff)
		{
			long local = millis + gmtoff * 1000;
			return (int)(Math.Floor(local / (double)DateUtils.DayInMillis)) + EpochJulianDay;
		}
	}
}

namespace Android.Text.Style
{
	/// <summary>Lets the code's "using Android.Text.Style;" resolve; nothing of the namespace is used.</summary>
	internal static class NamespaceMarker { }
}
