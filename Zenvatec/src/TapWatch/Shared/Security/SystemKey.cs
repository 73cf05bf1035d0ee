using System;
using System.IO;

namespace Zenvatec.TapWatch.Shared.Security
{
    /// <summary>
    /// The key of one installation of the program. It is made once, on the first start, and kept in
    /// a file; key requests carry it, and keys below the administrator roles are valid only on the
    /// installation whose system key they name.
    /// </summary>
    public class SystemKey
    {
        /// <summary>Where this installation's system key is kept.</summary>
        public static string FilePath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Zenvatec", "TapWatch", "SystemKey.txt");

        public SystemKey()
        {
        }

        public SystemKey(Guid id)
        {
            ID = id;
        }

        public Guid ID { get; set; }

        /// <summary>Makes this installation's system key when it has none.</summary>
        public static void CheckSystemKey()
        {
            if (File.Exists(FilePath)) return;
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, Guid.NewGuid().ToString());
        }

        /// <summary>This installation's system key.</summary>
        public static SystemKey GetSystemKey()
        {
            CheckSystemKey();
            return new SystemKey(new Guid(File.ReadAllText(FilePath).Trim()));
        }

        public static bool operator ==(SystemKey left, SystemKey right)
        {
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        }

        public static bool operator !=(SystemKey left, SystemKey right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            return obj is SystemKey other && other.ID == ID;
        }

        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }
    }
}
