/*
 * Static wrapper over the Android log that tags every line with LOG_TAG. Each level has a plain
 * overload and one that appends the exception text. The DEBUG flag silences only the exception
 * overloads of Debug, Info and Verbose.
 */
using System;
using Android.Util;

namespace SmartWatchK9MailNotifierLite.Logger
{
	public class AppLog
	{
		public static bool DEBUG = false;
		
		public static string LOG_TAG = "ZenvoTro.SmartWatchK9MailNotifierLite";
		
		public static void Debug (string message)
		{
			Log.Debug (AppLog.LOG_TAG, message);
		}
		
		/// <summary>
		/// With DEBUG false the whole entry is dropped, message included, not just the exception.
		/// ex must not be null, because ToString is called on it.
		/// </summary>
		public static void Debug (string message, System.Exception ex)
		{
			if (!DEBUG) {
				return;
			}
			AppLog.Debug (string.Format ("{0}, exception: {1}", message, ex.ToString ()));
		}
		
		public static void Warn (string message)
		{
			Log.Warn (AppLog.LOG_TAG, message);
		}
		
		/// <summary>
		/// The exception overloads of Warn and Error log the exception text whatever DEBUG is set
		/// to.
		/// </summary>
		public static void Warn (string message, System.Exception ex)
		{
			AppLog.Warn (string.Format ("{0}, exception: {1}", message, ex.ToString ()));
		}
		
		public static void Error (string message)
		{
			Log.Error (AppLog.LOG_TAG, message);
		}
		
		public static void Error (string message, System.Exception ex)
		{
			AppLog.Error (string.Format ("{0}, exception: {1}", message, ex.ToString ()));
		}
		
		public static void Info (string message)
		{
			Log.Info (AppLog.LOG_TAG, message);
		}
		
		public static void Info (string message, System.Exception ex)
		{
			if (!DEBUG) {
				return;
			}
			AppLog.Info (string.Format ("{0}, exception: {1}", message, ex.ToString ()));
		}
		
		public static void Verbose (string message)
		{
			Log.Verbose (AppLog.LOG_TAG, message);
		}
		
		public static void Verbose (string message, System.Exception ex)
		{
			if (!DEBUG) {
				return;
			}
			AppLog.Verbose (string.Format ("{0}, exception: {1}", message, ex.ToString ()));
		}
	}
}
