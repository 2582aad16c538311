/*
 * Describes one connected accessory: fixed identity and capability values set by the constructor,
 * plus three lists (displays, sensors, inputs) read from the registration content provider and
 * filtered by this device's ID. Each list property runs its query on first read, maps every cursor
 * row into a value object, and keeps the array in a backing field; the cursor is closed in a
 * finally block on every path. Sensors and Inputs run one more lookup per row through
 * GetSensorType or GetKeyPad, each of which opens and closes its own cursor. Nothing is locked, so
 * concurrent first reads may each run the same query.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Database;
using SmartExtensionCS.Utils.Sensor;
using static SmartExtensionCS.Aef.Registration;

namespace SmartExtensionCS.Utils.Registration
{
    /// <summary>
    /// Accessory description. Displays and Inputs load lazily from the provider and stay cached
    /// once they succeed.
    /// </summary>
    public class DeviceInfo
    {
        /// <summary>
        /// Every provider query goes through this context. If it is null, each list read fails
        /// inside its try block and returns null.
        /// </summary>
        public Context Context { get; protected set; }
        /// <summary>
        /// Used here only when building each AccessorySensor.
        /// </summary>
        public string HostApplicationPackageName { get; protected set; }
        /// <summary>
        /// The device row ID used as the filter in all three list queries.
        /// </summary>
        public long ID { get; protected set; }
        public int WidgetWidth { get; protected set; }
        public int WidgetHeight { get; protected set; }
        public bool Vibrator { get; protected set; }

        /// <summary>
        /// Null means either not loaded yet or the last load failed.
        /// </summary>
        private DisplayInfo[] displays_;
        /// <summary>
        /// On failure displays_ stays null, so this returns null and the next read queries again. A
        /// successful query that finds no rows caches an empty array.
        /// </summary>
        public DisplayInfo[] Displays
        {
            get
            {
                if (displays_ == null)
                {
                    // A fresh list is built on each attempt. If a row throws partway through, the
                    // rows already added are discarded, because displays_ is assigned only after
                    // the loop.
                    List<DisplayInfo> displayInfoList = new List<DisplayInfo>();

                    ICursor cursor = null;
                    try
                    {
                        // The device ID is formatted straight into the selection; it is a long, so
                        // the text is numeric.
                        cursor = Context.ContentResolver.Query(Display.Uri, null, String.Format("{0} = {1}", DisplayColumns.DeviceId, ID), null, null);
                        // A null cursor skips the loop, so an empty array is cached and never
                        // queried again. A thrown exception, by contrast, leaves the field null so
                        // the next read retries.
                        if (cursor != null)
                        {
                            while (cursor.MoveToNext())
                            {
                                // GetColumnIndexOrThrow throws a Java exception when a column is
                                // missing, which the first catch below handles.
                                long displayId = cursor.GetLong(cursor.GetColumnIndexOrThrow(DisplayColumns.Id));
                                int height = cursor.GetInt(cursor.GetColumnIndexOrThrow(DisplayColumns.DisplayHeight));
                                int width = cursor.GetInt(cursor.GetColumnIndexOrThrow(DisplayColumns.DisplayWidth));
                                int colors = cursor.GetInt(cursor.GetColumnIndexOrThrow(DisplayColumns.Colors));
                                int refreshRate = cursor.GetInt(cursor.GetColumnIndexOrThrow(DisplayColumns.RefreshRate));
                                int latency = cursor.GetInt(cursor.GetColumnIndexOrThrow(DisplayColumns.Latency));
                                // Flags count as true only when the stored value is exactly 1.
                                bool tapTouch = cursor.GetInt(cursor.GetColumnIndexOrThrow(DisplayColumns.TapTouch)) == 1;
                                bool motionTouch = cursor.GetInt(cursor.GetColumnIndexOrThrow(DisplayColumns.MotionTouch)) == 1;
                                // Width is passed before height, the reverse of the order they are
                                // read above.
                                DisplayInfo displayInfo = new DisplayInfo(displayId, width, height, colors, refreshRate, latency, tapTouch, motionTouch);

                                displayInfoList.Add(displayInfo);
                            }

                        }
                        // Reached only when the whole cursor was read without an exception.
                        displays_ = displayInfoList.ToArray();
                    }
                    catch (Java.Lang.Exception je)
                    {
                        if (Dbg.DEBUG) Dbg.Warn("Failed to query displays", je);
                    }
                    catch (Exception e)
                    {
                        if (Dbg.DEBUG) Dbg.Warn("Failed to query displays" + e.ToString());
                    }
                    finally
                    {
                        // Runs on success and on failure, so the cursor is released even when a
                        // row throws.
                        if (cursor != null)
                        {
                            cursor.Close();
                        }
                    }
                }
                return displays_;
            }
        }

        private AccessorySensor[] accessorySensors_;
        /// <summary>
        /// Same caching rule as Displays; each sensor row comes with its sensor_type row.
        /// </summary>
        public AccessorySensor[] Sensors
        {
            get
            {
                if (accessorySensors_ == null)
                {
                    List<AccessorySensor> sensorList = new List<AccessorySensor>();
                    ICursor cursor = null;
                    try
                    {
                        // Here the device ID is passed as a selection argument instead of being
                        // formatted into the text. An ID of 7 becomes the argument "7".
                        cursor = Context.ContentResolver.Query(Aef.Registration.Sensor.Uri, null, String.Format("{0} = ?", SensorColumns.DeviceId), new string[] { this.ID.ToString() }, null);
                        if (cursor != null)
                        {
                            while (cursor.MoveToNext())
                            {
                                int sensorId = cursor.GetInt(cursor.GetColumnIndexOrThrow(SensorColumns.SensorId));
                                // A missing sensor_type row or a failed lookup gives a null type,
                                // and the sensor is still added with it.
                                AccessorySensorType type = GetSensorType(cursor.GetLong(cursor.GetColumnIndexOrThrow(SensorColumns.SensorTypeId)));
                                bool isInterruptSupported = cursor.GetInt(cursor.GetColumnIndexOrThrow(SensorColumns.SupportsSensorInterrupt)) == 1;
                                string name = cursor.GetString(cursor.GetColumnIndexOrThrow(SensorColumns.Name));
                                int resolution = cursor.GetInt(cursor.GetColumnIndexOrThrow(SensorColumns.Resolution));
                                int minimumDelay = cursor.GetInt(cursor.GetColumnIndexOrThrow(SensorColumns.MinimumDelay));
                                int maximumRange = cursor.GetInt(cursor.GetColumnIndexOrThrow(SensorColumns.MaximumRange));
                                // Every sensor receives the same context and host package name as
                                // this device.
                                sensorList.Add(new AccessorySensor(Context, HostApplicationPackageName, sensorId, type, isInterruptSupported, name, resolution, minimumDelay, maximumRange));
                            }
                        }
                        // There is only one catch here. Java exceptions derive from
                        // System.Exception in this binding, so it takes them too, logging only
                        // their text.
                        accessorySensors_ = sensorList.ToArray();
                    }
                    catch (Exception e)
                    {
                        if (Dbg.DEBUG) Dbg.Warn("Failed to query sensors" + e.ToString());
                    }
                    finally
                    {
                        if (cursor != null)
                        {
                            cursor.Close();
                        }
                    }
                }
                return accessorySensors_;
            }
        }

        private InputInfo[] inputs_;
        /// <summary>
        /// Same caching rule as Displays: null after a failure, an empty array when there are no
        /// rows.
        /// </summary>
        public InputInfo[] Inputs
        {
            get
            {
                if (inputs_ == null)
                {
                    List<InputInfo> inputInfoList = new List<InputInfo>();
                    ICursor cursor = null;
                    try
                    {
                        // The same filter-by-argument pattern as Sensors; an ID of 7 gives the
                        // argument "7".
                        cursor = Context.ContentResolver.Query(Input.Uri, null, String.Format("{0} = ?", InputColumns.DeviceId), new string[] { this.ID.ToString() }, null);
                        if (cursor != null)
                        {
                            while (cursor.MoveToNext())
                            {
                                long inputId = cursor.GetLong(cursor.GetColumnIndexOrThrow(InputColumns.Id));
                                bool enabled = cursor.GetInt(cursor.GetColumnIndexOrThrow(InputColumns.Enabled)) == 1;
                                long keyPadId = cursor.GetLong(cursor.GetColumnIndexOrThrow(InputColumns.KeyPadId));
                                // One key-pad query runs for each input row; a missing key pad
                                // gives null keypadInfo.
                                keyPadInfo keypadInfo = GetKeyPad(keyPadId);
                                // A null keypadInfo from GetKeyPad is stored in the InputInfo as
                                // is.
                                InputInfo inputInfo = new InputInfo(inputId, enabled, keypadInfo);

                                inputInfoList.Add(inputInfo);
                            }
                        }
                        // As with Displays, a null cursor caches an empty array, while an
                        // exception leaves inputs_ null for a retry.
                        inputs_ = inputInfoList.ToArray();
                    }
                    catch (Java.Lang.Exception je)
                    {
                        if (Dbg.DEBUG) Dbg.Warn("Failed to query inputs", je);
                    }
                    catch (Exception e)
                    {
                        if (Dbg.DEBUG) Dbg.Warn("Failed to query inputs" + e.ToString());
                    }
                    finally
                    {
                        if (cursor != null)
                        {
                            cursor.Close();
                        }
                    }
                }
                return inputs_;
            }
        }

        /// <summary>
        /// The constructor runs no queries and checks no arguments; each list loads on its first
        /// property read.
        /// </summary>
        public DeviceInfo(Context context, string hostAppPackageName, long id, int widgetWidth, int widgetHeight, bool vibrator)
        {
            this.Context = context;
            this.HostApplicationPackageName = hostAppPackageName;
            this.ID = id;
            this.WidgetWidth = widgetWidth;
            this.WidgetHeight = widgetHeight;
            this.Vibrator = vibrator;
        }

        /// <summary>
        /// Returns null when there is no matching row or the query fails.
        /// </summary>
        private AccessorySensorType GetSensorType(long id)
        {
            AccessorySensorType sensorType = null;
            ICursor cursor = null;
            try
            {
                // The outer sensor cursor is still open while this query runs, so two cursors are
                // open at once for each sensor row.
                cursor = Context.ContentResolver.Query(SensorType.Uri, null, String.Format("{0} = ?", SensorTypeColumns.Id), new string[] { id.ToString() }, null);
                if (cursor != null && cursor.MoveToFirst())
                {
                    string type = cursor.GetString(cursor.GetColumnIndexOrThrow(SensorTypeColumns.Type));
                    // Like the other flags, delicate data counts only when the stored value is
                    // exactly 1.
                    bool isDelicateData = cursor.GetInt(cursor.GetColumnIndexOrThrow(SensorTypeColumns.DelicateSensorData)) == 1;
                    sensorType = new AccessorySensorType(id, type, isDelicateData);
                }
            }
            catch (Exception e)
            {
                if (Dbg.DEBUG) Dbg.Warn("Failed to query sensor type" + e.ToString());
            }
            finally
            {
                if (cursor != null)
                {
                    cursor.Close();
                }
            }
            // The caller uses this even when null, so one failed type lookup does not stop the
            // sensor list.
            return sensorType;
        }

        /// <summary>
        /// Returns null when there is no matching row or the query fails.
        /// </summary>
        private keyPadInfo GetKeyPad(long id)
        {
            keyPadInfo keypadInfo = null;
            ICursor cursor = null;
            try
            {
                // Called once per input row from the Inputs loop, while that cursor stays open.
                cursor = Context.ContentResolver
                      .Query(keyPad.Uri, null, String.Format("{0} = ?", KeyPadColumns.Id), new string[] { id.ToString() }, null);

                if (cursor != null && cursor.MoveToFirst())
                {
                    // The key pad is described only by its ID and this type string.
                    String type = cursor.GetString(cursor.GetColumnIndexOrThrow(KeyPadColumns.Type));
                    keypadInfo = new keyPadInfo(id, type);
                }
            }
            catch (Java.Lang.Exception je)
            {
                if (Dbg.DEBUG) Dbg.Warn("Failed to query key pad", je);
            }
            catch (Exception e)
            {
                if (Dbg.DEBUG) Dbg.Warn("Failed to query key pad" + e.ToString());
            }
            finally
            {
                if (cursor != null)
                {
                    cursor.Close();
                }
            }

            // Null means the caller's InputInfo is built without key pad details.
            return keypadInfo;
        }
    }
}
