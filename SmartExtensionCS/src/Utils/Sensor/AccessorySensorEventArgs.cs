namespace SmartExtensionCS.Utils.Sensor
{
    /// <summary>
    /// One sensor reading as decoded from the host's socket stream.
    /// </summary>
    public class AccessorySensorEventArgs
    {
        public int SensorId { get; protected set; }
        public long TimeStamp { get; protected set; }
        public float[] Values { get; protected set; }

        public AccessorySensorEventArgs(int sensorId, long timeStamp, float[] values)
        {
            SensorId = sensorId;
            TimeStamp = timeStamp;
            Values = values;
        }
    }
}
