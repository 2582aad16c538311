/*
 * Reads the registration provider's host application table and wraps each row as a
 * HostApplicationInfo that holds its id, package name and widget, control and sensor API versions.
 * The Devices property then queries, on first read, the device rows whose host application id
 * equals this ID, and builds a DeviceInfo for each row with the widget image size and vibrator
 * flag. Both queries close their cursor in a finally block. A failure is only logged when
 * debugging is on, so callers have to look at the returned value.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Database;
using static SmartExtensionCS.Aef.Registration;

namespace SmartExtensionCS.Utils.Registration
{
    /// <summary>
    /// One host application row with the API versions it offers. Devices load lazily from the
    /// provider, as DeviceInfo.Displays does.
    /// </summary>
    public class HostApplicationInfo
    {
        public Context Context { get; protected set; }
        public long ID { get; protected set; }
        public string PackageName { get; protected set; }
        public int WidgetApiVersion { get; protected set; }
        public int ControlApiVersion { get; protected set; }
        public int SensorApiVersion { get; protected set; }

        /// <summary>
        /// Stays null until a query has read every row. A failed query leaves it null, so the next
        /// read of Devices runs the query again instead of caching the failure.
        /// </summary>
        private DeviceInfo[] devices_;
        /// <summary>
        /// The devices of this host app; null after a failed query, an empty array when it has none.
        /// </summary>
        public DeviceInfo[] Devices
        {
            get
            {
                if (devices_ == null)
                {
                    List<DeviceInfo> deviceInfoList = new List<DeviceInfo>();
                    ICursor cursor = null;
                    try
                    {
                        // A null projection returns every column. The selection binds this host's
                        // ID as a string, so only devices of this host app match.
                        cursor = Context.ContentResolver.Query(Device.Uri, null, String.Format("{0} = ?", DeviceColumns.HostApplicationId), new string[] { this.ID.ToString() }, null);
                        // A null cursor skips the loop, so Devices caches an empty array, the same
                        // as a host app with no devices.
                        if (cursor != null)
                        {
                            while (cursor.MoveToNext())
                            {
                                long id = cursor.GetLong(cursor.GetColumnIndexOrThrow(DeviceColumns.Id));
                                int widgetWidth = cursor.GetInt(cursor.GetColumnIndexOrThrow(DeviceColumns.WidgetImageWidth));
                                int widgetHeight = cursor.GetInt(cursor.GetColumnIndexOrThrow(DeviceColumns.WidgetImageHeight));
                                // Only a stored 1 counts as a vibrator; 0, or any other number
                                // such as 2, gives false.
                                bool vibrator = cursor.GetInt(cursor.GetColumnIndexOrThrow(DeviceColumns.Vibrator)) == 1;
                                // Each device keeps the host's package name and context.
                                deviceInfoList.Add(new DeviceInfo(Context, PackageName, id, widgetWidth, widgetHeight, vibrator));
                            }
                        }
                        // Assigned only after the last row, so a row that throws partway through
                        // caches nothing.
                        devices_ = deviceInfoList.ToArray();
                    }
                    catch (Exception e)
                    {
                        if (Dbg.DEBUG) Dbg.Warn("Failed to query devices" + e.ToString());
                    }
                    finally
                    {
                        if (cursor != null)
                        {
                            cursor.Close();
                        }
                    }
                }
                return devices_;
            }
        }

        public HostApplicationInfo(Context context, long id, string packageName, int widgetApiVersion, int controlApiVersion, int sensorApiVersion)
        {
            this.Context = context;
            this.ID = id;
            this.PackageName = packageName;
            this.WidgetApiVersion = widgetApiVersion;
            this.ControlApiVersion = controlApiVersion;
            this.SensorApiVersion = sensorApiVersion;
        }

        /// <summary>
        /// Every host application known to the registration provider; empty when the query fails.
        /// </summary>
        public static List<HostApplicationInfo> GetHostApplications(Context context)
        {
            List<HostApplicationInfo> hostApps = new List<HostApplicationInfo>();
            ICursor cursor = null;
            try
            {
                cursor = context.ContentResolver.Query(HostApp.Uri, null, null, null, null);
                // The null check sits in the loop condition, so a null cursor gives an empty list.
                while (cursor != null && cursor.MoveToNext())
                {
                    // A missing column throws from GetColumnIndexOrThrow. The catch below then
                    // returns the rows that were already added before the failing row.
                    hostApps.Add(new HostApplicationInfo(context,
                        cursor.GetLong(cursor.GetColumnIndexOrThrow(HostAppColumns.Id)),
                        cursor.GetString(cursor.GetColumnIndexOrThrow(HostAppColumns.PackageName)),
                        cursor.GetInt(cursor.GetColumnIndexOrThrow(HostAppColumns.WidgetApiVersion)),
                        cursor.GetInt(cursor.GetColumnIndexOrThrow(HostAppColumns.ControlApiVersion)),
                        cursor.GetInt(cursor.GetColumnIndexOrThrow(HostAppColumns.SensorApiVersion))));
                }
            }
            catch (Exception e)
            {
                if (Dbg.DEBUG) Dbg.Warn("Failed to query host applications" + e.ToString());
            }
            finally
            {
                if (cursor != null)
                {
                    cursor.Close();
                }
            }
            return hostApps;
        }
    }
}
