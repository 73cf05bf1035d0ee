namespace Zenvatec.TapWatch.Shared.Security
{
    /// <summary>
    /// A request for an access key: who asks, their notes, and the system key of the installation
    /// that the key is to be made for.
    /// </summary>
    public class KeyRequest : KeyBase<KeyRequest>
    {
        public string Name { get; set; }

        public string Notes { get; set; }

        public SystemKey SystemKey { get; set; }
    }
}
