namespace SmartExtensionCS.Utils.Sensor
{
    /// <summary>
    /// A sensor_type row: the type name (which also names the sensor's socket) and whether its
    /// data is delicate.
    /// </summary>
    public class AccessorySensorType
    {
        public long ID { get; protected set; }
        public string Name { get; protected set; }
        public bool IsDelicateData { get; protected set; }

        public AccessorySensorType(long id, string name, bool isDelicateData)
        {
            ID = id;
            Name = name;
            IsDelicateData = isDelicateData;
        }
    }
}
