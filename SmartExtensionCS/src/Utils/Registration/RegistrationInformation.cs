/*
 * Declares the API versions an extension requires and checks, for one host application, whether
 * its widget, sensor or control support can be used. Each check returns false when the extension's
 * required version is ApiNotRequired, when the host reports version 0, or when the host's version
 * is lower than required. Only after passing those checks does it look for one device whose widget
 * size, sensor or display passes IsWidgetSizeSupported, IsSensorSupported or
 * IsDisplaySizeSupported. Subclasses supply the required versions and the registration
 * configuration.
 */
using Android.Content;

namespace SmartExtensionCS.Utils.Registration
{
    public abstract partial class RegistrationInformation
    {
        /// <summary>
        /// A required version of 0 means the extension does not use that API, and the matching
        /// check returns false at once.
        /// </summary>
        public static readonly int ApiNotRequired = 0;

        public abstract int RequiredNotificationApiVersion { get; }

        public abstract ContentValues ExtensionRegistrationConfiguration { get; }

        public abstract int RequiredWidgetApiVersion { get; }

        public abstract int RequiredControlApiVersion { get; }

        public abstract int RequiredSensorApiVersion { get; }

        /// <summary>
        /// This defaults to false; subclasses may override it to return true.
        /// </summary>
        public virtual bool SourcesToBeUpdatedAtServeceCreation
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsSupportedWidgetAvailable(Context context, HostApplicationInfo hostApplication)
        {
            if (RequiredWidgetApiVersion == ApiNotRequired)
            {
                return false;
            }

            if (hostApplication.WidgetApiVersion == 0)
            {
                return false;
            }

            // For example, a required version of 2 with a host version of 1 fails here, while a
            // required version of 1 with a host version of 1 or 2 goes on to the device loop.
            if (RequiredWidgetApiVersion > hostApplication.WidgetApiVersion)
            {
                if (Dbg.DEBUG)
                {
                    Dbg.Warn("isSupportedWidgetAvailable : required widget API version not supported");
                }
                return false;
            }

            // The first device whose widget size is supported gives true; a host with no devices
            // gives false.
            foreach (DeviceInfo device in hostApplication.Devices)
            {
                if (IsWidgetSizeSupported(device.WidgetWidth, device.WidgetHeight))
                {
                    return true;
                }
            }

            return false;
        }

        public virtual bool IsSupportedSensorAvailable(Context context, HostApplicationInfo hostApplication)
        {
            if (RequiredSensorApiVersion == ApiNotRequired)
            {
                return false;
            }

            if (hostApplication.SensorApiVersion == 0)
            {
                return false;
            }

            if (RequiredSensorApiVersion > hostApplication.SensorApiVersion)
            {
                if (Dbg.DEBUG)
                {
                    Dbg.Warn("isSupportedSensorAvailable : required sensor API version not supported");
                }
                return false;
            }

            foreach (DeviceInfo device in hostApplication.Devices)
            {
                // Every sensor of every device is tried until one is supported.
                foreach (Sensor.AccessorySensor sensor in device.Sensors)
                {
                    if (IsSensorSupported(sensor))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Like the widget and sensor checks, but over each device's displays.
        /// </summary>
        public virtual bool IsSupportedControlAvailable(Context context, HostApplicationInfo hostApplication)
        {
            if (RequiredControlApiVersion == ApiNotRequired)
            {
                return false;
            }

            if (hostApplication.ControlApiVersion == 0)
            {
                return false;
            }

            // This check returns false without the debug warning that the widget and sensor checks
            // log.
            if (RequiredControlApiVersion > hostApplication.ControlApiVersion)
            {
                return false;
            }

            foreach (DeviceInfo device in hostApplication.Devices)
            {
                foreach (DisplayInfo display in device.Displays)
                {
                    if (IsDisplaySizeSupported(display.Width, display.Height))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
