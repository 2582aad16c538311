using Android.Content;
using Android.Util;

namespace SmartExtensionCS.Aef
{
    /// <summary>
    /// Sensor protocol constants: intent actions, extra keys, error codes and rate enums.
    /// </summary>
    public class Sensor
    {
        protected Sensor()
        {
            
        }

        /// <summary>
        /// Action strings are const; the extra keys are static readonly fields.
        /// </summary>
        public abstract class Intents {
		// Incoming intent when host want to register a sensor event listener 
		// currently either 
		// Local server with read access - means Live ware sensor event delivered via client side PipedInputStream                   
		//                                 - or Android sensor listeners
		public const string SensorRegisterListenerIntent = "com.sonyericsson.extras.aef.sensor.REGISTER_LISTENER";
		
		// Incoming intent when host want to unregister a sensor event listener
		public const string SensorUnregisterListenerIntent = "com.sonyericsson.extras.aef.sensor.UNREGISTER_LISTENER";
		
		// Incoming intent when host send a sensor error message to the accessory (currently not used and will not trigger calls to API)
		public const string SensorErrorMessageIntent = "com.sonyericsson.extras.aef.sensor.ERROR_MESSSAGE";
		
		/**
		 * Contains the host application package name of the sensor
		 * event listener. Set on incoming register and unregister requests.
		 */
		public static readonly string ExtraAeaPackageName = "aea_package_name";
		
		/**
		 * Contains the sensor id of the sensor from which the event
		 * was triggered. This is set on incoming
		 * {@link #ACTION_REGISTER_SENSOR_EVENT_LISTENER} and
		 * {@link #ACTION_UNREGISTER_SENSOR_EVENT_LISTENER} intents.
		 */
		public static readonly string ExtraSensorId = "sensor_id";
		
		/**
		 * This is the Local Server Socket name which can be used to open a socket on client side to receive the sensor data
		 * Set on incoming register and unregister requests.
		 */
		public static readonly string ExtraSensorLocalServerSocketName = "local_server_socket_name";

		/**
		 * The requested sensor rate
		 * Set on incoming register request and unregister requests.
		 * Inject sensor event to android core platform or send it over socket stream
		 * according to negotiateion between this extension and the smart accessory
		 */
		public static readonly string ExtraSensorRequestedRate = "requested_rate";

		/**
		 * The sensor interrupt mode
		 * Set on incoming register request and unregister requests according to the smart accessory capabilities
		 * Smart accessory decides wether to poll sensor states or setup interrupt for sensor state,
		 * in case of polling, the smart accessory will send sensor event request when sensore state is needed
		 */
		public static readonly string ExtraSensorInterruptMode = "interrupt_mode";
		
		/**
		 * Outgoing message fields.
		 */
		public static readonly string ExtraErrorCode = "error_code";
	}

	/// <summary>
	/// NotAllowd is never assigned, so it holds the default int value 0.
	/// </summary>
	public abstract class SensorApiErrorCodes {
		
		/**
		 * Error raised as part of the sensor registration process,
		 * not allowed if host and the device needs to pair again and retry connection.
		 */
		public static readonly int NotAllowd;
	}    

    public enum SensorAccuracy
    {
        //Sensor is unreliable
        Unreliable = 0,
        //Sensor has low accuracy
        AccuracyLow = 1,
        //Sensor has medium accuracy
        AccuracyMedium = 2,
        //Sensor has high accuracy
        AccuracyHigh = 3
    }

    /// <summary>
    /// Values start at 1 and rise as the rate slows.
    /// </summary>
    public enum SensorRates
    {

        //The fastest rate available, approximately 100Hz (100 events per second), but it may vary slightly between sensors.
        Fastest = 1,

        //Rate suitable for games, approximately 50Hz (50 events per second), but it may vary slightly between sensors.
        Game = 2,

        //Normal rate, approximately 10Hz (10 events per second), but it may vary slightly between sensors.
        Normal = 3,

        //Rate suitable for user interface, approximately 5Hz (5 events per second), but it may vary slightly between sensors.
        DelayUi = 4
    }

    public enum InterruptMode
    {
        Diabled,
        Enabled
    }
}
}
