/*
 * Adds copying and internal writes to BasicDictionary for status records.
 */
namespace Zenvatec.EchoStream.Framework.Support
{
    public abstract class BasicStatusInfo : BasicDictionary<string>
    {
        public BasicStatusInfo() : base() { }
        public BasicStatusInfo(BasicStatusInfo original)
        {
            foreach (string key in original.Keys)
            {
                // Strings and Uints values are duplicated through their copy constructors; other
                // values are assigned as they are.
                if (original[key] is Strings) { data[key] = new Strings((Strings)original[key]); }
                else if (original[key] is Uints) { data[key] = new Uints((Uints)original[key]); }
                else { data[key] = original[key]; }
            }
        }

        /// <summary>
        /// The internal setter accepts any key, new or existing, but being new rather than
        /// override, it is bypassed through a BasicDictionary reference.
        /// </summary>
        public new object this[string key] { get { return base[key]; } internal set { data[key] = value; } }
    }
}
