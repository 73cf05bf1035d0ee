using System.Linq;

namespace Zenvatec.OutFileExport
{
    /// <summary>
    /// The formats of the out files that the scheduler exports, by the name kept in the system
    /// settings (LastOutFileFormat): None writes no file, "MOD 1" (the default) writes the XML file
    /// that OutFileExportSettings describes.
    /// </summary>
    public sealed class OutFileValueType
    {
        public static readonly OutFileValueType None = new OutFileValueType(0, "None");

        public static readonly OutFileValueType Mod1 = new OutFileValueType(1, "MOD 1");

        /// <summary>Every format, in the order that the settings offer them.</summary>
        public static readonly OutFileValueType[] All = { None, Mod1 };

        private OutFileValueType(int code, string name)
        {
            Code = code;
            Name = name;
        }

        public int Code { get; private set; }

        public string Name { get; private set; }

        /// <summary>The format of that name, or None for a name that no format has.</summary>
        public static OutFileValueType FromName(string name)
        {
            return All.FirstOrDefault(t => t.Name == name) ?? None;
        }
    }
}
