namespace SmartExtensionCS.Aef.Control
{
    /// <summary>
    /// Intent extra keys shared with the host app for control, widget and sensor requests.
    /// </summary>
    public abstract class Intents
    {
        /// <summary>
        /// The package name of the extension that sends a request to the host app; the same
        /// string as Sensor.Intents.ExtraAeaPackageName.
        /// </summary>
        public static readonly string ExtraAeaPackageName = "aea_package_name";

        protected Intents() { }
    }

    /// <summary>
    /// Touch actions reported by the accessory.
    /// </summary>
    public enum TouchAction
    {
        Press = 0,
        LongPress = 1,
        Release = 2
    }
}
