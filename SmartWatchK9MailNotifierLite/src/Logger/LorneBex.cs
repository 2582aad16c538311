using System;
using Android.Util;

namespace SmartWatchK9MailNotifierLite.Logger
{
	/// <summary>
	/// Static logger writing to Android Log under one tag.
	/// </summary>
	public class LorneBex
	{
		/// <summary>
		/// Only the Debug, Info and Verbose overloads that take an exception honour this flag; Warn
		/// and Error always log, and the one-argument forms never check it.
		/// </summary>
		public static bool DEBUG = false;
		
		public static string LOG_TAG = "ZenvoTro.SmartWatchK9MailNotifierLite";
		
		public static void Debug (string message)
		{
			Log.Debug (LorneBex.LOG_TAG, message);
		}
		
		/// <summary>
		/// Returns before ex is read when DEBUG is off, so a null ex only fails when DEBUG is on.
		/// </summary>
		public static void Debug (string message, System.Exception ex)
		{
			if (!DEBUG) {
				return;
			}
			LorneBex.Debug (string.Format ("{0}, exception: {1}", message, ex.ToString ()));
		}
		
		public static void Warn (string message)
		{
			Log.Warn (LorneBex.LOG_TAG, message);
		}
		
		public static void Warn (string message, System.Exception ex)
		{
			// ex.ToString() is called, so ex must not be null.
			LorneBex.Warn (string.Format ("{0}, exception: {1}", message, ex.ToString ()));
		}
		
		public static void Error (string message)
		{
			Log.Error (LorneBex.LOG_TAG, message);
		}
		
		public static void Error (string message, System.Exception ex)
		{
			LorneBex.Error (string.Format ("{0}, exception: {1}", message, ex.ToString ()));
		}
		
		public static void Info (string message)
		{
			Log.Info (LorneBex.LOG_TAG, message);
		}
		
		public static void Info (string message, System.Exception ex)
		{
			if (!DEBUG) {
				return;
			}
			LorneBex.Info (string.Format ("{0}, exception: {1}", message, ex.ToString ()));
		}
		
		public static void Verbose (string message)
		{
			Log.Verbose (LorneBex.LOG_TAG, message);
		}
		
		public static void Verbose (string message, System.Exception ex)
		{
			if (!DEBUG) {
				return;
			}
			LorneBex.Verbose (string.Format ("{0}, exception: {1}", message, ex.ToString ()));
		}
	}
}
