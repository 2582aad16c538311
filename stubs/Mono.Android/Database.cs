// Part of the stand-in for the Android platform (Mono.Android): Android.Database — cursors and content observers.
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.OS;

namespace Android.Database
{
	/// <summary>Rows of a query result, read one position at a time.</summary>
	public interface ICursor
	{
		int Count { get; }
		string[] ColumnNames { get; }
		bool MoveToFirst();
		bool MoveToNext();
		/// <summary>-1 when there is no such column.</summary>
		int GetColumnIndex(string columnName);
		/// <summary>Throws Java.Lang.IllegalArgumentException when there is no such column.</summary>
		int GetColumnIndexOrThrow(string columnName);
		string GetString(int columnIndex);
		int GetInt(int columnIndex);
		long GetLong(int columnIndex);
		byte[] GetBlob(int columnIndex);
		bool IsNull(int columnIndex);
		void Close();
	}

	/// <summary>
	/// A cursor over rows held in memory. Values are long, double, string, byte[] or null;
	/// getters convert as Android's MatrixCursor does.
	/// </summary>
	public class MatrixCursor : ICursor
	{
		private readonly string[] columns;
		private readonly List<object[]> rows = new List<object[]>();

		public MatrixCursor(string[] columnNames)
		{
			columns = (string[])columnNames.Clone();
			Position = -1;
		}

		public void AddRow(object[] columnValues)
		{
			rows.Add(columnValues);
		}

		public int Count => rows.Count;
		public int Position { get; private set; }
		public string[] ColumnNames => (string[])columns.Clone();

		public bool MoveToPosition(int position)
		{
			if (position >= rows.Count) { Position = rows.Count; return false; }
			if (position < 0) { Position = -1; return false; }
			Position = position;
			return true;
		}

		public bool MoveToFirst() => MoveToPosition(0);
		public bool MoveToNext() => MoveToPosition(Position + 1);

		/// <summary>Case-insensitive; "table.column" is looked up as "column", as Android does.</summary>
		public int GetColumnIndex(string columnName)
		{
			int dot = columnName.LastIndexOf('.');
			if (dot >= 0) columnName = columnName.Substring(dot + 1);
			for (int i = 0; i < columns.Length; i++)
			{
				if (string.Equals(columns[i], columnName, StringComparison.OrdinalIgnoreCase)) return i;
			}
			return -1;
		}

		public int GetColumnIndexOrThrow(string columnName)
		{
			int index = GetColumnIndex(columnName);
			if (index < 0) throw new Java.Lang.IllegalArgumentException("column '" + columnName + "' does not exist");
			return index;
		}

		private object Value(int column) => rows[Position][column];

		public string GetString(int columnIndex) => Value(columnIndex) switch
		{
			null => null,
			double d => FormatDouble(d),
			byte[] b => Convert.ToBase64String(b),
			object v => Convert.ToString(v, CultureInfo.InvariantCulture),
		};

		/// <summary>As Java's Double.toString for ordinary values: 2.0, 1.5.</summary>
		private static string FormatDouble(double d)
		{
			string s = d.ToString("R", CultureInfo.InvariantCulture);
			return s.IndexOfAny(new[] { '.', 'E', 'N', 'I' }) < 0 ? s + ".0" : s;
		}

		public long GetLong(int columnIndex) => Value(columnIndex) switch
		{
			null => 0L,
			long l => l,
			double d => (long)d,
			string s => long.Parse(s.Trim(), CultureInfo.InvariantCulture),
			_ => throw new InvalidCastException("A blob cannot be read as a number"),
		};

		public int GetInt(int columnIndex) => Value(columnIndex) is string s ? int.Parse(s.Trim(), CultureInfo.InvariantCulture) : unchecked((int)GetLong(columnIndex));

		public byte[] GetBlob(int columnIndex) => Value(columnIndex) switch
		{
			null => null,
			byte[] b => b,
			_ => throw new InvalidCastException("The value is not a blob"),
		};

		public bool IsNull(int columnIndex) => Value(columnIndex) == null;

		public void Close() { }
	}

	/// <summary>Told of changes to the content it was registered for, at once (as its handler would run it).</summary>
	public abstract class ContentObserver
	{
		protected ContentObserver(Handler handler) { }

		/// <summary>Called on each change; the default does nothing, as on Android.</summary>
		public virtual void OnChange(bool selfChange) { }

		internal void DispatchChange(bool selfChange) => OnChange(selfChange);
	}
}
