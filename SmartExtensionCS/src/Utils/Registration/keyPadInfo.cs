namespace SmartExtensionCS.Utils.Registration
{
    /// <summary>
    /// A key pad row; the lower-case type name follows Aef.Registration.keyPad.
    /// </summary>
    public class keyPadInfo
    {
        public long ID { get; protected set; }
        public string Type { get; protected set; }

        public keyPadInfo(long id, string type)
        {
            ID = id;
            Type = type;
        }
    }
}
