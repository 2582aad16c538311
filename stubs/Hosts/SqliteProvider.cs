// Stand-in for the SQLite-backed content providers of the other apps on the phone (watch host, K9 mail, contacts).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Database;
using Microsoft.Data.Sqlite;
using Uri = Android.Net.Uri;

namespace Hosts
{
	/// <summary>
	/// A content provider keeping its tables in an SQLite file, <c>&lt;DataFolder&gt;/databases/&lt;authority&gt;.db</c>.
	/// <c>content://auth/table</c> addresses a table or view, <c>content://auth/table/N</c> its row whose key
	/// column (<c>_id</c> unless named otherwise) is N. Selections and sort orders are SQL used as given;
	/// selection arguments and values are bound as parameters.
	/// </summary>
	public class SqliteProvider : ContentProvider
	{
		readonly IDictionary<string, string> keyColumns;
		readonly string schema;
		bool created;

		/// <summary>The authority the provider answers.</summary>
		public string Authority { get; }

		/// <summary>The database file.</summary>
		public string DatabasePath { get; }

		/// <param name="schema">SQL creating the tables and views (with IF NOT EXISTS), run on first use.</param>
		/// <param name="keyColumns">Tables whose <c>table/N</c> row is selected by another column than <c>_id</c>.</param>
		public SqliteProvider(Phone phone, string authority, string schema, IDictionary<string, string> keyColumns = null)
		{
			Authority = authority;
			DatabasePath = Path.Combine(phone.DataFolder, "databases", authority + ".db");
			this.schema = schema;
			this.keyColumns = keyColumns ?? new Dictionary<string, string>();
		}

		SqliteConnection Open()
		{
			var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = DatabasePath, Pooling = false }.ToString());
			if (!created) {
				Directory.CreateDirectory(Path.GetDirectoryName(DatabasePath));
				connection.Open();
				Execute(connection, schema);
				created = true;
			} else {
				connection.Open();
			}
			return connection;
		}

		/// <summary>The table and row of a uri; row is null for the whole table.</summary>
		(string Table, string Key, string Row) Target(Uri uri)
		{
			var segments = (uri.Path ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries);
			string key;
			if (!keyColumns.TryGetValue(segments[0], out key))
				key = "_id";
			return (segments[0], key, segments.Length == 2 ? segments[1] : null);
		}

		/// <summary>
		/// WHERE clause of the selection and the uri's row; the selection's <c>?</c> placeholders are
		/// numbered from <paramref name="first"/> on and its arguments added to the command.
		/// </summary>
		static string Where(SqliteCommand command, (string Table, string Key, string Row) target, string selection, string[] selectionArgs, int first)
		{
			var parts = new List<string>();
			var args = selectionArgs ?? new string[0];
			if (!string.IsNullOrWhiteSpace(selection))
				parts.Add("(" + NumberPlaceholders(selection, first) + ")");
			for (int i = 0; i < args.Length; i++)
				command.Parameters.AddWithValue("?" + (first + i), (object)args[i] ?? DBNull.Value);
			if (target.Row != null) {
				var name = "?" + (first + args.Length);
				parts.Add(Quote(target.Key) + " = " + name);
				long row;
				command.Parameters.AddWithValue(name, long.TryParse(target.Row, out row) ? row : target.Row);
			}
			return parts.Count == 0 ? "" : " WHERE " + string.Join(" AND ", parts);
		}

		/// <summary>
		/// Rewrites each <c>?</c> (or <c>?N</c>) outside literals, quoted names and comments as
		/// <c>?(first+N-1)</c>, since Microsoft.Data.Sqlite binds parameters by name only.
		/// </summary>
		static string NumberPlaceholders(string sql, int first)
		{
			var result = new StringBuilder();
			int next = 0;
			for (int i = 0; i < sql.Length; i++) {
				char c = sql[i];
				char close = c == '\'' ? '\'' : c == '"' ? '"' : c == '`' ? '`' : c == '[' ? ']' : '\0';
				if (close != '\0') {
					int end = sql.IndexOf(close, i + 1);
					while (end >= 0 && close != ']' && end + 1 < sql.Length && sql[end + 1] == close)
						end = sql.IndexOf(close, end + 2);
					end = end < 0 ? sql.Length - 1 : end;
					result.Append(sql, i, end - i + 1);
					i = end;
				} else if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-') {
					int end = sql.IndexOf('\n', i);
					end = end < 0 ? sql.Length - 1 : end;
					result.Append(sql, i, end - i + 1);
					i = end;
				} else if (c == '/' && i + 1 < sql.Length && sql[i + 1] == '*') {
					int end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
					end = end < 0 ? sql.Length - 1 : end + 1;
					result.Append(sql, i, end - i + 1);
					i = end;
				} else if (c == '?') {
					int j = i + 1;
					while (j < sql.Length && char.IsDigit(sql[j]))
						j++;
					int index = j > i + 1 ? int.Parse(sql.Substring(i + 1, j - i - 1)) : next + 1;
					next = Math.Max(next, index);
					result.Append('?').Append(first + index - 1);
					i = j - 1;
				} else {
					result.Append(c);
				}
			}
			return result.ToString();
		}

		static string Quote(string name)
		{
			return "\"" + name.Replace("\"", "\"\"") + "\"";
		}

		static int Execute(SqliteConnection connection, string sql)
		{
			using (var command = connection.CreateCommand()) {
				command.CommandText = sql;
				return command.ExecuteNonQuery();
			}
		}

		static object Value(object value)
		{
			return value ?? DBNull.Value;
		}

		/// <summary>Rows of a table as a cursor held in memory; a projection entry <c>_count</c> is the row count.</summary>
		public override ICursor Query(Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
		{
			using (var connection = Open())
			using (var command = connection.CreateCommand()) {
				var target = Target(uri);
				var columns = projection == null || projection.Length == 0 ? "*"
					: string.Join(", ", projection.Select(p => p == "_count" ? "count(*) OVER () AS _count" : p));
				var sql = "SELECT " + columns + " FROM " + Quote(target.Table) + Where(command, target, selection, selectionArgs, 1);
				if (!string.IsNullOrWhiteSpace(sortOrder))
					sql += " ORDER BY " + sortOrder;
				command.CommandText = sql;
				using (var reader = command.ExecuteReader()) {
					var names = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToArray();
					var cursor = new MatrixCursor(names);
					while (reader.Read()) {
						var row = new object[reader.FieldCount];
						for (int i = 0; i < row.Length; i++)
							row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
						cursor.AddRow(row);
					}
					return cursor;
				}
			}
		}

		/// <summary>Binds the values as parameters ?1, ?2, ... in the order of the returned keys.</summary>
		static List<string> BindValues(SqliteCommand command, ContentValues values)
		{
			var keys = values == null ? new List<string>() : values.KeySet().ToList();
			for (int i = 0; i < keys.Count; i++)
				command.Parameters.AddWithValue("?" + (i + 1), Value(values.Get(keys[i])));
			return keys;
		}

		/// <summary>Adds a row; returns <c>content://auth/table/key</c> of the new row.</summary>
		public override Uri Insert(Uri uri, ContentValues values)
		{
			using (var connection = Open())
			using (var command = connection.CreateCommand()) {
				var target = Target(uri);
				var keys = BindValues(command, values);
				command.CommandText = "INSERT INTO " + Quote(target.Table)
					+ (keys.Count == 0 ? " DEFAULT VALUES"
						: " (" + string.Join(", ", keys.Select(Quote)) + ") VALUES (" + string.Join(", ", keys.Select((k, i) => "?" + (i + 1))) + ")")
					+ "; SELECT " + Quote(target.Key) + " FROM " + Quote(target.Table) + " WHERE rowid = last_insert_rowid()";
				var key = command.ExecuteScalar();
				return Uri.Parse(string.Format("content://{0}/{1}/{2}", Authority, target.Table, key));
			}
		}

		/// <summary>Sets the values on the selected rows; returns how many.</summary>
		public override int Update(Uri uri, ContentValues values, string selection, string[] selectionArgs)
		{
			using (var connection = Open())
			using (var command = connection.CreateCommand()) {
				var target = Target(uri);
				var keys = BindValues(command, values);
				command.CommandText = "UPDATE " + Quote(target.Table) + " SET "
					+ string.Join(", ", keys.Select((k, i) => Quote(k) + " = ?" + (i + 1)))
					+ Where(command, target, selection, selectionArgs, keys.Count + 1);
				return command.ExecuteNonQuery();
			}
		}

		/// <summary>Deletes the selected rows; returns how many.</summary>
		public override int Delete(Uri uri, string selection, string[] selectionArgs)
		{
			using (var connection = Open())
			using (var command = connection.CreateCommand()) {
				var target = Target(uri);
				command.CommandText = "DELETE FROM " + Quote(target.Table) + Where(command, target, selection, selectionArgs, 1);
				return command.ExecuteNonQuery();
			}
		}
	}
}
