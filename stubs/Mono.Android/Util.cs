// Part of the stand-in for the Android platform (Mono.Android): Android.Util (logging), Android.Runtime, the platform's Resource ids, Android.Media.
using System;

namespace Android.Util
{
	public enum LogPriority { Debug = 3 }

	/// <summary>Writes "V/tag: message" lines (V, D, I, W, E) to standard error.</summary>
	public static class Log
	{
		private static int Write(char level, string tag, string msg)
		{
			Console.Error.WriteLine(level + "/" + tag + ": " + msg);
			return msg?.Length ?? 0;
		}

		public static int Verbose(string tag, string msg) => Write('V', tag, msg);
		public static int Debug(string tag, string msg) => Write('D', tag, msg);
		public static int Info(string tag, string msg) => Write('I', tag, msg);
		public static int Warn(string tag, string msg) => Write('W', tag, msg);
		public static int Error(string tag, string msg) => Write('E', tag, msg);
		/// <summary>Writes the message, then the throwable with its stack trace.</summary>
		public static int Warn(string tag, string msg, Java.Lang.Throwable tr) => Write('W', tag, msg + "\n" + tr);

		/// <summary>Every level of every tag is logged.</summary>
		public static bool IsLoggable(string tag, LogPriority level) => true;
	}

	public enum DisplayMetricsDensity { Medium = 160 }

	/// <summary>Attributes a view is inflated with; the stand-in inflates no layouts, so views get null.</summary>
	public interface IAttributeSet { }
}

namespace Android.Runtime
{
	/// <summary>The Java name of a class: for components, the name the manifest and intents use.</summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute(string name) { Name = name; }
		public string Name { get; }
	}
}

namespace Android
{
	/// <summary>The platform's own resource ids (android.R), with Android's values.</summary>
	public sealed class Resource
	{
		private Resource() { }

		public sealed class String
		{
			private String() { }
			public const int No = 0x01040009;
			public const int Yes = 0x01040013;
		}

		public sealed class Drawable
		{
			private Drawable() { }
			public const int IcDialogAlert = 0x01080027;
		}
	}
}

namespace Android.Media
{
	/// <summary>Lets the code's "using Android.Media;" resolve; nothing of the namespace is used.</summary>
	internal static class NamespaceMarker { }
}
