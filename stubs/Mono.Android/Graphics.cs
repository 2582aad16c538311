// Part of the stand-in for the Android platform (Mono.Android): Android.Graphics — bitmaps that record what is drawn, not a renderer.
using System;
using System.Collections.Generic;
using System.IO;
using Android.OS;

namespace Android.Graphics
{
	/// <summary>A bitmap of a size (its Config is not kept: nothing is rendered). Stand-in: it records what is drawn on it.</summary>
	public class Bitmap : IParcelable
	{
		public enum Config { Argb8888 = 3 }

		private Bitmap(int width, int height)
		{
			Width = width;
			Height = height;
		}

		public static Bitmap CreateBitmap(int width, int height, Config config)
		{
			return new Bitmap(width, height);
		}

		internal static Bitmap Decoded(int width, int height) => new Bitmap(width, height);

		public int Width { get; }
		public int Height { get; }
		public int Density { get; set; }
		/// <summary>Stand-in only: texts (string) and bitmaps (Bitmap) drawn on it, in order.</summary>
		public IList<object> Drawn { get; } = new List<object>();
	}

	public static class BitmapFactory
	{
		private static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

		/// <summary>Reads the stream to its end; a PNG gives a bitmap of the size in its IHDR chunk, anything else null.</summary>
		public static Bitmap DecodeStream(Stream stream)
		{
			if (stream == null) return null;
			var buffer = new MemoryStream();
			stream.CopyTo(buffer);
			byte[] bytes = buffer.ToArray();
			if (bytes.Length < 24) return null;
			for (int i = 0; i < PngSignature.Length; i++)
			{
				if (bytes[i] != PngSignature[i]) return null;
			}
			if (bytes[12] != 'I' || bytes[13] != 'H' || bytes[14] != 'D' || bytes[15] != 'R') return null;
			int width = BigEndian(bytes, 16), height = BigEndian(bytes, 20);
			return width > 0 && height > 0 ? Bitmap.Decoded(width, height) : null;
		}

		private static int BigEndian(byte[] b, int i) => (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3];
	}

	/// <summary>Draws onto a bitmap: each text or bitmap drawn is recorded in Bitmap.Drawn.</summary>
	public class Canvas
	{
		private readonly Bitmap bitmap;

		public Canvas(Bitmap bitmap) { this.bitmap = bitmap; }

		/// <summary>Draws the characters from start up to end.</summary>
		public void DrawText(string text, int start, int end, float x, float y, Paint paint) => bitmap.Drawn.Add(text.Substring(start, end - start));
		public void DrawText(string text, float x, float y, Paint paint) => bitmap.Drawn.Add(text);
		public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) => this.bitmap.Drawn.Add(bitmap);
	}

	/// <summary>How to draw. Text is measured with a fixed width per character: half the text size.</summary>
	public class Paint
	{
		public enum Align { Left, Center }

		private Shader shader;

		public Paint() { }
		public Paint(Paint paint)
		{
			TextSize = paint.TextSize;
			Color = paint.Color;
			TextAlign = paint.TextAlign;
			shader = paint.shader;
		}

		public float TextSize { get; set; } = 12f;
		public Color Color { get; set; } = Color.Black;
		public Align TextAlign { get; } = Align.Left;
		public Shader Shader => shader;

		private float CharWidth => TextSize / 2;

		public float MeasureText(string text) => text.Length * CharWidth;

		/// <summary>How many characters fit in maxWidth; measuredWidth[0], if given, gets their width.</summary>
		public int BreakText(string text, bool measureForwards, float maxWidth, float[] measuredWidth)
		{
			int count = CharWidth <= 0 ? text.Length : (int)Math.Min(text.Length, Math.Floor(maxWidth / CharWidth));
			count = Math.Max(0, count);
			if (measuredWidth != null && measuredWidth.Length > 0) measuredWidth[0] = count * CharWidth;
			return count;
		}

		public Shader SetShader(Shader shader)
		{
			this.shader = shader;
			return shader;
		}
	}

	public class Shader
	{
		public enum TileMode { Clamp }
	}

	/// <summary>A colour gradient along a line; not rendered.</summary>
	public class LinearGradient : Shader
	{
		public LinearGradient(float x0, float y0, float x1, float y1, Color color0, Color color1, TileMode tile) { }
	}

	/// <summary>An ARGB colour.</summary>
	public struct Color
	{
		private readonly int argb;

		public Color(int argb) { this.argb = argb; }
		public Color(int r, int g, int b, int a) { argb = (a & 0xff) << 24 | (r & 0xff) << 16 | (g & 0xff) << 8 | (b & 0xff); }

		public static Color White => new Color(unchecked((int)0xffffffff));
		public static Color Black => new Color(unchecked((int)0xff000000));

		public static implicit operator int(Color c) => c.argb;
	}

	public class Rect
	{
		public Rect(int left, int top, int right, int bottom)
		{
			Left = left; Top = top; Right = right; Bottom = bottom;
		}

		public int Left { get; }
		public int Top { get; }
		public int Right { get; }
		public int Bottom { get; }

		/// <summary>As Android: left &lt;= x &lt; right and top &lt;= y &lt; bottom (an empty rect contains nothing).</summary>
		public bool Contains(int x, int y) => Left < Right && Top < Bottom && x >= Left && x < Right && y >= Top && y < Bottom;
	}
}
