/*
 * Static helpers for an extension: drawing one line of text that fades out where it is cut,
 * building resource URIs, querying the registration provider for connected accessories and the
 * extension's own id, reading contact names, contact photos and image bitmaps, reading accessory
 * capability extras from intents, and formatting a timestamp as relative time. The methods are
 * independent of each other. Each cursor query closes its cursor in a finally block, and the query
 * methods catch their failures and return false, null or InvalidId instead.
 */
using System;
using System.Text;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Text;
using Uri = Android.Net.Uri;

namespace SmartExtensionCS.Utils
{
    public class ExtensionUtils
    {
        /// <summary>
        /// GetExtensionId returns this value when no matching row is found or the query fails.
        /// </summary>
        public static readonly int InvalidId = -1;
        /// <summary>
        /// Draws text on one line; when the text is wider than availableWidth, only the characters
        /// that fit are drawn, and a gradient shader fades the last stretch of them.
        /// </summary>
        public static void DrawText(Canvas canvas, string text, float x, float y, TextPaint textPaint, int availableWidth)
        {
            // Only line breaks that match Environment.NewLine become spaces.
            text = text.Replace(Environment.NewLine, " ");

            // A copy is changed so that the caller's paint is left without a shader.
            TextPaint workPaint = new TextPaint(textPaint);


            // The fade spans one and a half text sizes; for example, a 20 px text size gives a 30
            // px fade.
            float fadeLength = 1.5f * workPaint.TextSize;
            int measuredTextLength = text.Length;
            if (workPaint.MeasureText(text) > availableWidth)
            {
                Paint.Align align = workPaint.TextAlign;
                // BreakText, measuring forward, returns how many leading characters fit in
                // availableWidth.
                measuredTextLength = workPaint.BreakText(text, true, availableWidth, null);

                float alignLocation;
                if (align == Paint.Align.Left)
                {
                    // Left-aligned text is cut at the right edge of the available width, so the
                    // fade ends there.
                    alignLocation = x + availableWidth;
                }
                else
                {
                    if (align == Paint.Align.Center)
                    {
                        float[] textWidth = new float[1];
                        // For centered text, the fitted width is measured too, and the visible
                        // text ends half that width to the right of x; for example, x of 100 and a
                        // width of 80 give 140.
                        measuredTextLength = workPaint.BreakText(text, true, availableWidth, textWidth);
                        alignLocation = x + textWidth[0] / 2;
                    }
                    else
                    {
                        alignLocation = x;
                    }
                }

                // The gradient runs from the paint color to that color plus 0x60000000; with
                // unchecked int arithmetic, an opaque alpha of 0xFF wraps to 0x5F, so the text
                // fades toward partial transparency. Clamp keeps the end colors beyond the ends of
                // the gradient.
                workPaint.SetShader(new LinearGradient(alignLocation - fadeLength, 0, alignLocation, 0, workPaint.Color, new Color((int)workPaint.Color + 0x60000000), Shader.TileMode.Clamp));
            }

            // Only the first measuredTextLength characters are drawn, which is the whole text when
            // it fit.
            canvas.DrawText(text, 0, measuredTextLength, x, y, workPaint);
        }

        public static string GetUriString(Context context, int resourceId)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            string uriString = new Uri.Builder().Scheme("android.resource").Authority(context.PackageName)
                    .AppendPath(resourceId.ToString()).ToString();
            return uriString;
        }

        public static bool AreAnyAccessoriesConnected(Context context)
        {
            ICursor cursor = null;
            try
            {
                // The connected value is formatted straight into the selection, giving
                // accessory_connected = 1 with no selection arguments.
                cursor = context.ContentResolver.Query(Aef.Registration.Device.Uri, null,
                        string.Format("{0} = {1}", Aef.Registration.DeviceColumns.AccessoryConnected, Aef.Registration.AccessoryConnectionStatus.Connected), null, null);
                if (cursor != null)
                {
                    // Any connected row gives true; the finally block still closes the cursor
                    // after this return.
                    return cursor.Count > 0;
                }
            }
            catch (Exception e)
            {
                if (Dbg.DEBUG)
                {
                    Dbg.Error("Failed to query connected accessories\n" + e.ToString());
                }
            }
            finally
            {
                if (cursor != null)
                {
                    cursor.Close();
                }
            }
            // This is reached on a null cursor or after a caught failure, which is logged only
            // when Dbg.DEBUG is set.
            return false;
        }

        /// <summary>
        /// Returns the display name from the first row for contactUri, or null when the URI is
        /// null, no row exists or anything throws; failures are swallowed without logging.
        /// </summary>
        public static string GetContactName(Context context, Uri contactUri)
        {
            string name = null;
            if (contactUri != null)
            {
                ICursor cursor = null;
                try
                {

                    cursor = context.ContentResolver.Query(contactUri,
                            new string[] { Android.Provider.ContactsContract.Contacts.InterfaceConsts.DisplayName }, null, null, null);
                    if ((cursor != null) && cursor.MoveToFirst())
                    {
                        name = cursor.GetString(cursor.GetColumnIndexOrThrow(Android.Provider.ContactsContract.Contacts.InterfaceConsts.DisplayName));
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (cursor != null)
                    {
                        cursor.Close();
                    }
                }
            }
            return name;
        }

        /// <summary>
        /// Decodes the contact's photo stream, or returns null for a null URI or when no stream is
        /// returned. Errors on close are ignored, but errors while opening or decoding reach the
        /// caller.
        /// </summary>
        public static Bitmap GetContactPhoto(Context context, Uri contactUri)
        {
            Bitmap photo = null;
            if (contactUri != null)
            {
                var stream = Android.Provider.ContactsContract.Contacts.OpenContactPhotoInputStream(context.ContentResolver, contactUri);
                if (stream != null)
                {
                    photo = BitmapFactory.DecodeStream(stream);
                    try
                    {
                        stream.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return photo;
        }

        public static Bitmap GetBitmapFromUri(Context context, string uriString)
        {
            Bitmap bitmap = null;
            if (uriString == null)
            {
                return null;
            }
            Uri uri = Uri.Parse(uriString);
            if (uri != null)
            {
                try
                {
                    bitmap = Android.Provider.MediaStore.Images.Media.GetBitmap(context.ContentResolver, uri);
                    if (bitmap != null)
                    {
                        // Marks the bitmap as medium density, 160 dpi, which decides how Android
                        // scales it when it is drawn.
                        bitmap.Density = (int)Android.Util.DisplayMetricsDensity.Medium;
                    }
                }
                catch (Exception)
                {
                }
            }
            return bitmap;
        }

        public static long GetExtensionId(Context context)
        {
            long extensionId = InvalidId;
            string selection = string.Format("{0} = ?", Aef.Registration.ExtensionColumns.PackageName);
            string[] selectionArgs = new string[] { context.PackageName };
            ICursor cursor = null;
            try
            {
                cursor = context.ContentResolver.Query(Aef.Registration.Extension.Uri, null, selection, selectionArgs, null);
                if ((cursor != null) && cursor.MoveToFirst())
                {
                    // Only the first matching row is read; if the _id column is missing,
                    // GetColumnIndex gives -1, GetLong throws, and InvalidId is kept.
                    int idIndex = cursor.GetColumnIndex(Aef.Registration.ExtensionColumns.Id);
                    extensionId = cursor.GetLong(idIndex);
                }
            }
            catch (Exception e)
            {
                if (Dbg.DEBUG)
                {
                    Dbg.Error("Failed to query extension\n" + e.ToString());
                }
            }
            finally
            {
                if (cursor != null)
                {
                    cursor.Close();
                }
            }
            return extensionId;
        }

        /// <summary>
        /// Returns true when the intent is null but false when the intent lacks the extra, because
        /// GetBoolExtraKey defaults to false; SupportsActions behaves the same way.
        /// </summary>
        public static bool SupportsHistory(Intent intent)
        {
            bool supportsHistory = true;
            if (intent == null)
            {
                if (Dbg.DEBUG)
                {
                    Dbg.Error("ExtensionUtils.SupportsHistory : intent == null");
                }
                return supportsHistory;
            }
            supportsHistory = GetBoolExtraKey(intent, Aef.Registration.Intents.ExtraAccessorySupportsHistory);
            return supportsHistory;
        }

        private static bool GetBoolExtraKey(Intent intent, string key)
        {
            return intent.GetBooleanExtra(key, false);
        }

        public static bool SupportsActions(Intent intent)
        {
            bool supportsAction = true;
            if (intent == null)
            {
                if (Dbg.DEBUG)
                {
                    Dbg.Error("ExtensionUtils.SupportsAction: intent == null");
                }
                return supportsAction;
            }
            supportsAction = GetBoolExtraKey(intent, Aef.Registration.Intents.ExtraAccessorySupportsAction);
            return supportsAction;
        }

        /// <summary>
        /// Formats publishedTime relative to now at minute resolution with abbreviated units; times
        /// on other days are first moved to now plus a whole number of days, so the result counts
        /// days.
        /// </summary>
        public static string GetFormattedTime(long publishedTime)
        {
            long currentTime = Java.Lang.JavaSystem.CurrentTimeMillis();
            Android.Text.Format.FormatStyleFlags formatStyleFlags = Android.Text.Format.FormatStyleFlags.AbbrevAll;

            if (Android.Text.Format.DateUtils.IsToday(publishedTime) == false)
            {
                Android.Text.Format.Time t = new Android.Text.Format.Time();
                t.Set(currentTime);
                // The local zone offset at the current time is used for both Julian day numbers.
                long gmtoff = t.Gmtoff;
                int julianDay = Android.Text.Format.Time.GetJulianDay(publishedTime, gmtoff);
                int currentJulianDay = Android.Text.Format.Time.GetJulianDay(currentTime, gmtoff);
                int dayOffset = julianDay - currentJulianDay;

                // For example, an event from two calendar days back, at any hour, becomes exactly
                // now minus 2 × 86,400,000 ms.
                publishedTime = currentTime + dayOffset * Android.Text.Format.DateUtils.DayInMillis;
            }
            else if (publishedTime > currentTime)
            {
                // A future time less than an hour ahead gains one minute: 30 s ahead becomes 90 s,
                // which counts as one minute rather than zero at minute resolution.
                if (publishedTime - currentTime < Android.Text.Format.DateUtils.HourInMillis)
                {
                    publishedTime = publishedTime + Android.Text.Format.DateUtils.MinuteInMillis;
                }
            }
            string relativeTimeString = Android.Text.Format.DateUtils.GetRelativeTimeSpanString(publishedTime, currentTime, Android.Text.Format.DateUtils.MinuteInMillis, formatStyleFlags).ToString();
            return relativeTimeString;
        }
    }
}
