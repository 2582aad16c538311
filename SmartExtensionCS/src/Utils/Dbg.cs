/*
 * Forwards log text to Android's Log under one shared tag, but only when the DEBUG flag is true
 * and the tag is loggable at debug level.
 */
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Android.Util;
using Android.Widget;
using Java.IO;
using Java.Lang;
using SmartExtensionCS.Utils;

namespace SmartExtensionCS.Utils
{
	public sealed class Dbg
	{
		/// <summary>
		/// With this false, LogEnabled is false and every method below writes nothing.
		/// </summary>
		public static readonly bool DEBUG = false;
		private static string LOG_TAG = "ExtensionUtils";
		/// <summary>
		/// Reads and writes the static tag, so a change here applies to all logging calls.
		/// </summary>
		public string LogTag {
			get{ return LOG_TAG; }
			set{ LOG_TAG = value; }
		}

		private Dbg ()
		{

		}

		private static bool LogEnabled {
			get {
				// This debug level check also gates Verbose, Warn and Error.
				return DEBUG && Android.Util.Log.IsLoggable (LOG_TAG, LogPriority.Debug);
			}

		}

		public static void Verbose (string s)
		{
			if (LogEnabled) {
				global::Android.Util.Log.Verbose (LOG_TAG, s);
			}
		}

		public static void Error (string s)
		{
			if (LogEnabled) {
				global::Android.Util.Log.Error (LOG_TAG, s);
			}
		}

		public static void Warn (string s)
		{
			if (LogEnabled) {
				global::Android.Util.Log.Warn (LOG_TAG, s);
			}
		}

		public static void Debug (string s)
		{
			if (LogEnabled) {
				global::Android.Util.Log.Debug (LOG_TAG, s);
			}
		}

        public static void Warn(string s, Java.Lang.Throwable t)
        {


            if (LogEnabled)
            {
                global::Android.Util.Log.Warn(LOG_TAG, s, t);
            }
        }
    }

}
