// Part of the stand-in for the Android platform (Mono.Android): Android.Net — Uri and local sockets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace Android.Net
{
	/// <summary>
	/// An immutable URI reference, parsed leniently as android.net.Uri does. Path, PathSegments and
	/// LastPathSegment are decoded; ToString gives the text back as parsed or built.
	/// </summary>
	public sealed class Uri
	{
		private readonly string text;
		private readonly string encodedAuthority;
		private readonly string encodedPath;
		private readonly string query;
		private readonly string fragment;

		public string Scheme { get; }
		public string Authority => Decode(encodedAuthority);
		public string Path => Decode(encodedPath);

		private Uri(string text)
		{
			this.text = text;
			int hash = text.IndexOf('#');
			string main = hash < 0 ? text : text.Substring(0, hash);
			fragment = hash < 0 ? null : text.Substring(hash + 1);
			int colon = main.IndexOfAny(new[] { ':', '/', '?' });
			string rest = main;
			if (colon > 0 && main[colon] == ':')
			{
				Scheme = main.Substring(0, colon);
				rest = main.Substring(colon + 1);
			}
			if (Scheme != null && !rest.StartsWith("/", StringComparison.Ordinal))
			{
				// Opaque ("mailto:a@b"): no authority, path or query.
				return;
			}
			int q = rest.IndexOf('?');
			if (q >= 0)
			{
				query = rest.Substring(q + 1);
				rest = rest.Substring(0, q);
			}
			if (rest.StartsWith("//", StringComparison.Ordinal))
			{
				int slash = rest.IndexOf('/', 2);
				encodedAuthority = slash < 0 ? rest.Substring(2) : rest.Substring(2, slash - 2);
				rest = slash < 0 ? "" : rest.Substring(slash);
			}
			encodedPath = rest;
		}

		private Uri(string scheme, string encodedAuthority, string encodedPath, string query, string fragment)
			: this(Compose(scheme, encodedAuthority, encodedPath, query, fragment)) { }

		private static string Compose(string scheme, string authority, string path, string query, string fragment)
		{
			var sb = new StringBuilder();
			if (scheme != null) sb.Append(scheme).Append(':');
			if (authority != null) sb.Append("//").Append(authority);
			if (path != null) sb.Append(path);
			if (query != null) sb.Append('?').Append(query);
			if (fragment != null) sb.Append('#').Append(fragment);
			return sb.ToString();
		}

		public static Uri Parse(string uriString)
		{
			return new Uri(uriString);
		}

		/// <summary>Appends an already encoded path segment, adding a '/' only when the path does not end with one.</summary>
		public static Uri WithAppendedPath(Uri baseUri, string pathSegment)
		{
			return new Uri(baseUri.Scheme, baseUri.encodedAuthority, AppendSegment(baseUri.encodedPath, pathSegment), baseUri.query, baseUri.fragment);
		}

		private static string AppendSegment(string path, string encodedSegment)
		{
			if (string.IsNullOrEmpty(path)) return "/" + encodedSegment;
			return path.EndsWith("/", StringComparison.Ordinal) ? path + encodedSegment : path + "/" + encodedSegment;
		}

		/// <summary>The decoded, non-empty segments of the path.</summary>
		public IList<string> PathSegments
		{
			get
			{
				var list = new List<string>();
				if (encodedPath != null)
				{
					foreach (string s in encodedPath.Split('/'))
					{
						if (s.Length > 0) list.Add(Decode(s));
					}
				}
				return list.AsReadOnly();
			}
		}

		public string LastPathSegment
		{
			get
			{
				IList<string> segments = PathSegments;
				return segments.Count == 0 ? null : segments[segments.Count - 1];
			}
		}

		public override string ToString() => text;
		public override bool Equals(object obj) => obj is Uri other && other.text == text;

		/// <summary>Percent-encodes everything but letters, digits, "_-!.~'()*" and the allowed characters, as Uri.encode does.</summary>
		internal static string Encode(string s, string allow = null)
		{
			if (s == null) return null;
			var sb = new StringBuilder();
			foreach (byte b in Encoding.UTF8.GetBytes(s))
			{
				char c = (char)b;
				if (b < 0x80 && (char.IsAsciiLetterOrDigit(c) || "_-!.~'()*".IndexOf(c) >= 0 || (allow != null && allow.IndexOf(c) >= 0)))
				{
					sb.Append(c);
				}
				else
				{
					sb.Append('%').Append(b.ToString("X2"));
				}
			}
			return sb.ToString();
		}

		internal static string Decode(string s)
		{
			if (s == null || s.IndexOf('%') < 0) return s;
			var bytes = new List<byte>();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '%' && i + 2 < s.Length && Uri.IsHex(s[i + 1]) && Uri.IsHex(s[i + 2]))
				{
					bytes.Add(Convert.ToByte(s.Substring(i + 1, 2), 16));
					i += 2;
				}
				else
				{
					bytes.AddRange(Encoding.UTF8.GetBytes(s[i].ToString()));
				}
			}
			return Encoding.UTF8.GetString(bytes.ToArray());
		}

		private static bool IsHex(char c) => char.IsAsciiHexDigit(c);

		/// <summary>Builds a hierarchical URI: scheme, authority, then path segments.</summary>
		public sealed class Builder
		{
			private string scheme;
			private string authority;
			private string path;

			public Builder Scheme(string scheme) { this.scheme = scheme; return this; }
			public Builder Authority(string authority) { this.authority = Encode(authority, "@:"); return this; }
			public Builder AppendPath(string newSegment) { path = AppendSegment(path, Encode(newSegment)); return this; }
			public Uri Build() => new Uri(scheme, authority, path, null, null);
			public override string ToString() => Build().ToString();
		}
	}

	/// <summary>A name in the Linux abstract socket namespace.</summary>
	public class LocalSocketAddress
	{
		public LocalSocketAddress(string name) { Name = name; }
		public string Name { get; }
		internal UnixDomainSocketEndPoint EndPoint => new UnixDomainSocketEndPoint("\0" + Name);
	}

	/// <summary>A listening Unix-domain socket bound to a name in the abstract namespace; closing it frees the name.</summary>
	public class LocalServerSocket
	{
		private readonly Socket socket;

		public LocalServerSocket(string name)
		{
			var address = new LocalSocketAddress(name);
			socket = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
			try
			{
				socket.Bind(address.EndPoint);
				socket.Listen(50);
			}
			catch (SocketException e)
			{
				socket.Dispose();
				throw new Java.IO.IOException(e.Message, e);
			}
		}

		/// <summary>Blocks until a client connects; throws Java.IO.IOException once the socket is closed.</summary>
		public LocalSocket Accept()
		{
			try
			{
				return new LocalSocket(socket.Accept());
			}
			catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
			{
				throw new Java.IO.IOException(e.Message, e);
			}
		}

		public void Close() => socket.Dispose();
	}

	/// <summary>A Unix-domain stream socket. Its streams are not seekable, as on Android: Length throws NotSupportedException.</summary>
	public class LocalSocket
	{
		private readonly object gate = new object();
		private readonly Socket socket;
		private Stream inputStream;
		private Stream outputStream;

		public LocalSocket() : this(new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified)) { }
		internal LocalSocket(Socket socket) { this.socket = socket; }

		public void Connect(LocalSocketAddress endpoint)
		{
			try
			{
				socket.Connect(endpoint.EndPoint);
			}
			catch (SocketException e)
			{
				throw new Java.IO.IOException(e.Message, e);
			}
		}

		public Stream InputStream
		{
			get { lock (gate) { return inputStream ??= OpenStream(FileAccess.Read); } }
		}

		public Stream OutputStream
		{
			get { lock (gate) { return outputStream ??= OpenStream(FileAccess.Write); } }
		}

		private Stream OpenStream(FileAccess access)
		{
			return new NetworkStream(socket, access, ownsSocket: false);
		}

		public void Close()
		{
			lock (gate)
			{
				socket.Dispose();
			}
		}
	}
}
