namespace SmartExtensionCS.Utils.Registration
{
    /// <summary>
    /// One input of an accessory, with its key pad when it has one.
    /// </summary>
    public class InputInfo
    {
        public long ID { get; protected set; }
        public bool Enabled { get; protected set; }
        public keyPadInfo KeyPad { get; protected set; }

        public InputInfo(long id, bool enabled, keyPadInfo keyPad)
        {
            ID = id;
            Enabled = enabled;
            KeyPad = keyPad;
        }
    }
}
