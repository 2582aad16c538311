using Android.Content;

namespace SmartExtensionCS.Utils.Registration
{
    public abstract partial class RegistrationInformation
    {
        /// <summary>
        /// The notification sources to register; none by default.
        /// </summary>
        public virtual ContentValues[] SourceRegistrationConfigurations
        {
            get
            {
                return new ContentValues[0];
            }
        }

        /// <summary>
        /// Whether the extension can show a widget of this size; false by default.
        /// </summary>
        public virtual bool IsWidgetSizeSupported(int width, int height)
        {
            return false;
        }

        /// <summary>
        /// Whether the extension can control a display of this size; false by default.
        /// </summary>
        public virtual bool IsDisplaySizeSupported(int width, int height)
        {
            return false;
        }

        /// <summary>
        /// Whether the extension uses this sensor; false by default.
        /// </summary>
        public virtual bool IsSensorSupported(Sensor.AccessorySensor sensor)
        {
            return false;
        }
    }
}
