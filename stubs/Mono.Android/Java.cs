// Part of the stand-in for the Android platform (Mono.Android): the Java.Lang, Java.IO and Java.Util types the code uses.
using System;
using System.Globalization;

namespace Java.Lang
{
	/// <summary>A Java object. The stand-in holds a plain value (bool, int, long, string, ...) when made from one.</summary>
	public class Object
	{
		internal readonly object Value;

		public Object() { }
		internal Object(object value) { Value = value; }

		public static implicit operator Object(bool value) => new Object(value);
		public static implicit operator Object(int value) => new Object(value);

		/// <summary>Wraps any value: a Java.Lang.Object stays itself.</summary>
		internal static Object From(object value) => value == null ? null : value as Object ?? new Object(value);

		/// <summary>Converts back to T: the object itself, its held value, or the value converted.</summary>
		internal static T To<T>(Object o)
		{
			if (o is T self) return self;
			if (o == null || o.Value == null) return default(T);
			if (o.Value is T v) return v;
			return (T)Convert.ChangeType(o.Value, typeof(T), CultureInfo.InvariantCulture);
		}
	}

	public class Throwable : System.Exception
	{
		public Throwable(string message) : base(message) { }
		public Throwable(string message, System.Exception cause) : base(message, cause) { }
	}

	public class Exception : Throwable
	{
		public Exception(string message) : base(message) { }
		public Exception(string message, System.Exception cause) : base(message, cause) { }
	}

	public class IllegalArgumentException : Exception
	{
		public IllegalArgumentException(string message) : base(message) { }
	}

	public static class JavaSystem
	{
		/// <summary>Milliseconds since 1970-01-01 UTC.</summary>
		public static long CurrentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
	}
}

namespace Java.IO
{
	/// <summary>Marks a value that can travel in an intent as a serializable extra.</summary>
	public interface ISerializable { }

	public class IOException : Java.Lang.Exception
	{
		public IOException(string message) : base(message) { }
		public IOException(string message, System.Exception cause) : base(message, cause) { }
	}

	public class FileNotFoundException : IOException
	{
		public FileNotFoundException(string message) : base(message) { }
	}
}

namespace Java.Util
{
	/// <summary>Local-time helpers shared by Date and GregorianCalendar.</summary>
	internal static class LocalTime
	{
		public static DateTime FromMillis(long millis) => DateTimeOffset.FromUnixTimeMilliseconds(millis).ToLocalTime().DateTime;
		public static long ToMillis(DateTime local) =>
			new DateTimeOffset(DateTime.SpecifyKind(local, DateTimeKind.Unspecified), TimeZoneInfo.Local.GetUtcOffset(local)).ToUnixTimeMilliseconds();
	}

	/// <summary>
	/// The instant and its local-time fields. Date derives from it only because C# cannot declare a
	/// member named Date inside the class Date, and callers read date.Date as in Xamarin.
	/// </summary>
	public abstract class DateFields : Java.Lang.Object
	{
		public long Time { get; set; }
		private DateTime Local => LocalTime.FromMillis(Time);
		/// <summary>Year minus 1900.</summary>
		public int Year => Local.Year - 1900;
		/// <summary>Month, 0 = January.</summary>
		public int Month => Local.Month - 1;
		/// <summary>Day of the month, 1..31.</summary>
		public int Date => Local.Day;
		public int Hours => Local.Hour;
		public int Minutes => Local.Minute;
		public int Seconds => Local.Second;
	}

	/// <summary>An instant in milliseconds since the epoch, read in local time, as java.util.Date.</summary>
	public class Date : DateFields, Java.IO.ISerializable
	{
		public Date(long date) { Time = date; }
		/// <summary>Local time; out-of-range fields roll over (month 12 is January of the next year), as in Java.</summary>
		public Date(int year, int month, int date, int hrs, int min, int sec)
		{
			DateTime t = new DateTime(1900 + year, 1, 1).AddMonths(month).AddDays(date - 1).AddHours(hrs).AddMinutes(min).AddSeconds(sec);
			Time = LocalTime.ToMillis(t);
		}
	}

	public enum CalendarField
	{
		Minute = 12, Second = 13,
	}

	public abstract class Calendar : Java.Lang.Object
	{
		public abstract long TimeInMillis { get; }
		public abstract void Add(CalendarField field, int amount);
		public abstract void Set(CalendarField field, int value);
	}

	/// <summary>A calendar on local time; Set is lenient (values out of range roll over).</summary>
	public class GregorianCalendar : Calendar
	{
		private DateTime local;

		public GregorianCalendar() { local = LocalTime.FromMillis(Java.Lang.JavaSystem.CurrentTimeMillis()); }

		public override long TimeInMillis
		{
			get => LocalTime.ToMillis(local);
		}

		public override void Add(CalendarField field, int amount)
		{
			switch (field)
			{
				case CalendarField.Minute: local = local.AddMinutes(amount); break;
				case CalendarField.Second: local = local.AddSeconds(amount); break;
			}
		}

		public override void Set(CalendarField field, int value)
		{
			int current;
			switch (field)
			{
				case CalendarField.Second: current = local.Second; break;
				default: throw new Java.Lang.IllegalArgumentException("Calendar field not supported: " + field);
			}
			Add(field, value - current);
		}
	}
}
