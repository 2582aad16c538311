/*
 * Collects the constants for the registration content provider: the two permissions, the authority
 * and its content URI, the intent actions and extras, the accessory connection status values, and,
 * for each table, a path with its URI and a class of column names. Each table class builds its Uri
 * by appending its path to the public BaseUri, which is itself formed from Authority, so those two
 * fields must keep their order. ExtensionUtils reads these values to query the device and
 * extension tables, and AccessorySensor sends its broadcasts under HostAppPermission. All fields
 * are static.
 */
using System;
using Uri = Android.Net.Uri;

namespace SmartExtensionCS.Aef
{
    public class Registration
    {
        /// <summary>
        /// The protected constructor reflects that the class only groups static values.
        /// </summary>
        protected Registration() { }

        /// <summary>
        /// These are permission strings; AccessorySensor passes HostAppPermission to SendBroadcast
        /// so that only receivers holding it get its intents.
        /// </summary>
        public static readonly string ExtensionParmission = "com.sonyericsson.extras.liveware.aef.EXTENSION_PERMISSION";

        public static readonly string HostAppPermission = "com.sonyericsson.extras.liveware.aef.HOSTAPP_PERMISSION";

        public static readonly string Authority = "com.sonyericsson.extras.liveware.aef.registration";

        /// <summary>
        /// BaseUri is public here, unlike the protected BaseUri in Notification, so code outside
        /// the class can build further URIs from it.
        /// </summary>
        public static readonly Uri BaseUri = Uri.Parse(string.Format("content://{0}", Authority));

        public abstract class Intents
        {
            /// <summary>
            /// This key is the same string as Notification.Intents.ExtraAhaPackageName.
            /// </summary>
            public static readonly string ExtraAhaPackageName = "aha_package_name";

            public static readonly string ExtraConnectionStatus = "connection_status";

            /// <summary>
            /// These boolean extras are read by ExtensionUtils.SupportsHistory and SupportsActions;
            /// when the key is absent, those methods get false.
            /// </summary>
            public static readonly string ExtraAccessorySupportsHistory = "supports_history";

            public static readonly string ExtraAccessorySupportsAction = "supports_action";

            /// <summary>
            /// The two actions are const so they can serve as case labels and attribute arguments;
            /// the extra keys above are readonly.
            /// </summary>
            public const string ExtensionRegisterRequestIntent = "com.sonyericsson.extras.liveware.aef.registration.EXTENSION_REGISTER_REQUEST";

            public const string AccessoryConnectionIntent = "com.sonyericsson.extras.liveware.aef.registration.ACCESSORY_CONNECTION";

            protected Intents() { }
        }

        /// <summary>
        /// These values are compared against the accessory_connected device column;
        /// ExtensionUtils.AreAnyAccessoriesConnected formats Connected, which is 1, into its
        /// selection as accessory_connected = 1.
        /// </summary>
        public abstract class AccessoryConnectionStatus
        {
            public static readonly int Disconnected = 0;

            public static readonly int Connected = 1;

            protected AccessoryConnectionStatus() { }
        }

        public abstract class Extension
        {
            protected Extension() { }

            public static readonly string MimeType = "aef-extensions";

            public static readonly string ExtensionsPath = "extensions";

            /// <summary>
            /// ExtensionUtils.GetExtensionId queries this URI with a packageName selection to find
            /// the extension row's _id.
            /// </summary>
            public static readonly Uri Uri = Uri.WithAppendedPath(BaseUri, ExtensionsPath);
        }

        public abstract class ExtensionColumns
        {
            protected ExtensionColumns() { }

            public static readonly string Count = "_count";

            public static readonly string Id = "_id";

            public static readonly string Name = "name";

            public static readonly string ConfigurationActivity = "configurationActivity";

            public static readonly string ConfigurationText = "configurationText";

            public static readonly string HostAppIconUri = "iconLargeUri";

            public static readonly string ExtensionIconUri = "extensionIconUri";

            public static readonly string ExtensionIconUriBlackWhite = "extensionIconUriBlackWhite";

            /// <summary>
            /// This key is the same string as Notification.Intents.ExtraExtensionKey.
            /// </summary>
            public static readonly string ExtensionKey = "extension_key";

            public static readonly string NotificationApiVersion = "notificationApiVersion";

            public static readonly string PackageName = "packageName";
        }

        public abstract class ApiRegistration
        {
            protected ApiRegistration() { }

            public static readonly string MimeType = "aef-registration";

            /// <summary>
            /// This field is named ExtensionsPath like the one in Extension, but it holds
            /// registrations, so the two URIs differ.
            /// </summary>
            public static readonly string ExtensionsPath = "registrations";

            public static readonly Uri Uri = Uri.WithAppendedPath(BaseUri, ExtensionsPath);
        }

        /// <summary>
        /// Unlike the other column classes, this one is not abstract and has a public constructor,
        /// so it can be instantiated; its values are still static.
        /// </summary>
        public class ApiRegistrationColumns
        {
            public ApiRegistrationColumns() { }

            public static readonly string Count = "_count";

            public static readonly string Id = "_id";

            public static readonly string ExtensionId = "extensionId";

            public static readonly string HostApplicationPackage = "hostAppPackageName";

            public static readonly string WidgetApiVersion = "widgetApiVersion";

            public static readonly string ControlApiVersion = "controlApiVersion";

            public static readonly string SensorApiVersion = "sensorApiVersion";
        }

        public abstract class Capabilities
        {
            protected Capabilities() { }

            /// <summary>
            /// Here the MIME type field is named CapabilitiesMimeType rather than MimeType.
            /// </summary>
            public static readonly string CapabilitiesMimeType = "aef-capabilities";

            public static readonly string CapabilitiesPath = "capabilities";

            public static readonly Uri Uri = Uri.WithAppendedPath(BaseUri, CapabilitiesPath);
        }

        public abstract class HostApp
        {
            protected HostApp() { }

            public static readonly string MimeType = "aef-host_application";

            public static readonly string HostAppPath = "host_application";

            public static readonly Uri Uri = Uri.WithAppendedPath(BaseUri, HostAppPath);
        }

        public abstract class HostAppColumns
        {
            protected HostAppColumns() { }

            /// <summary>
            /// Count and Id follow the _count and _id names of Android's BaseColumns, as in every
            /// column class here.
            /// </summary>
            public static readonly string Count = "_count";

            public static readonly string Id = "_id";

            public static readonly string PackageName = "packageName";

            public static readonly string Version = "version";

            /// <summary>
            /// The widget, control and sensor API version names match ApiRegistrationColumns, and
            /// NotificationApiVersion matches ExtensionColumns.
            /// </summary>
            public static readonly string WidgetApiVersion = "widgetApiVersion";

            public static readonly string WidgetRefreshRate = "widgetRefreshrate";

            public static readonly string ControlApiVersion = "controlApiVersion";

            public static readonly string SensorApiVersion = "sensorApiVersion";

            public static readonly string NotificationApiVersion = "notificationApiVersion";
        }

        public abstract class Device
        {
            protected Device() { }

            public static readonly string MimeType = "aef-device";

            public static readonly string DevicePath = "device";

            public static readonly Uri Uri = Uri.WithAppendedPath(BaseUri, DevicePath);
        }

        public abstract class DeviceColumns
        {
            protected DeviceColumns() { }

            public static readonly string Count = "_count";

            public static readonly string Id = "_id";

            public static readonly string HostApplicationId = "hostAppId";

            public static readonly string Model = "model";

            public static readonly string Type = "type";

            public static readonly string SubType = "subType";

            public static readonly string MarketingName = "marketingName";

            public static readonly string Vendor = "vendor";

            public static readonly string UID = "uid";

            public static readonly string FirmwareVersion = "firmwareVersion";

            public static readonly string WidgetImageHeight = "widgetImageHeight";

            public static readonly string WidgetImageWidth = "widgetImageWidtht";

            public static readonly string Vibrator = "vibrator";

            /// <summary>
            /// AreAnyAccessoriesConnected filters on this column with
            /// AccessoryConnectionStatus.Connected to count connected devices.
            /// </summary>
            public static readonly string AccessoryConnected = "accessory_connected";
        }

        public abstract class Display
        {
            protected Display() { }

            public static readonly string MimeType = "aef-display";

            public static readonly string DisplaysPath = "display";

            public static readonly Uri Uri = Uri.WithAppendedPath(BaseUri, DisplaysPath);
        }

        public abstract class DisplayColumns
        {
            protected DisplayColumns() { }

            public static readonly string Count = "_count";

            public static readonly string Id = "_id";

            /// <summary>
            /// The display, sensor, LED and input tables all share the column name deviceId.
            /// </summary>
            public static readonly string DeviceId = "deviceId";

            /// <summary>
            /// The width and height fields are stored under the shorter column names width and
            /// height.
            /// </summary>
            public static readonly string DisplayWidth = "width";

            public static readonly string DisplayHeight = "height";

            public static readonly string Colors = "colors";

            public static readonly string RefreshRate = "refreshRate";

            public static readonly string Latency = "latency";

            public static readonly string TapTouch = "tapTouch";

            public static readonly string MotionTouch = "motionTouch";
        }

        public abstract class Sensor
        {
            protected Sensor() { }

            public static readonly string MimeType = "aef-sensor";

            public static readonly string SensorsPath = "sensor";

            public static readonly Uri Uri = Uri.WithAppendedPath(BaseUri, SensorsPath);
        }

        public abstract class SensorColumns
        {
            protected SensorColumns() { }

            public static readonly string Count = "_count";

            public static readonly string Id = "_id";

            public static readonly string DeviceId = "deviceId";

            public static readonly string SensorTypeId = "sensorTypeId";

            public static readonly string Resolution = "resolution";

            public static readonly string MinimumDelay = "minimumDelay";

            public static readonly string MaximumRange = "maximumRange";

            public static readonly string Name = "name";

            public static readonly string SensorId = "sensorId";

            /// <summary>
            /// The field name and the stored column name differ: the column is sensorInterrupt.
            /// </summary>
            public static readonly string SupportsSensorInterrupt = "sensorInterrupt";
        }

        public abstract class Led
        {
            protected Led() { }

            public static readonly string MimeType = "aef-led";

            public static readonly string LedsPath = "led";

            public static readonly Uri Uri = Uri.WithAppendedPath(BaseUri, LedsPath);
        }

        public abstract class LedColumns
        {
            protected LedColumns() { }

            public static readonly string Count = "_count";

            public static readonly string Id = "_id";

            public static readonly string DeviceId = "deviceId";

            public static readonly string Colors = "colors";
        }

        public abstract class Input
        {
            protected Input() { }

            public static readonly string MimeType = "aef-input";

            public static readonly string InputsPath = "input";

            public static readonly Uri Uri = Uri.WithAppendedPath(BaseUri, InputsPath);
        }

        public abstract class InputColumns
        {
            protected InputColumns() { }

            public static readonly string Count = "_count";

            public static readonly string Id = "_id";

            public static readonly string DeviceId = "deviceId";

            public static readonly string KeyPadId = "keyPadId";

            public static readonly string Enabled = "enabled";
        }

        public abstract class SensorType
        {
            protected SensorType() { }

            public static readonly string MimeType = "aef-sensor_type";

            public static readonly string SensorTypesPath = "sensor_type";

            public static readonly Uri Uri = Uri.WithAppendedPath(BaseUri, SensorTypesPath);
        }

        public abstract class SensorTypeColumns
        {
            protected SensorTypeColumns() { }

            public static readonly string Count = "_count";

            public static readonly string Id = "_id";

            public static readonly string Type = "type";

            public static readonly string DelicateSensorData = "delicate_data";
        }

        /// <summary>
        /// The class name starts in lower case, so callers must write Registration.keyPad, while
        /// its column names are in KeyPadColumns.
        /// </summary>
        public abstract class keyPad
        {
            protected keyPad() { }

            public static readonly string MimeType = "aef-keypad";

            public static readonly string KeypadsPath = "keypad";

            public static readonly Uri Uri = Uri.WithAppendedPath(BaseUri, KeypadsPath);
        }

        public abstract class KeyPadColumns
        {
            protected KeyPadColumns() { }

            public static readonly string Count = "_count";

            public static readonly string Id = "_id";

            public static readonly string Type = "type";
        }
    }
}
