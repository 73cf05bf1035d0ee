using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Zenvatec
{
    /// <summary>
    /// Small helpers shared by the program and its cache database: trace output, UTC dates, free
    /// disk space, numbered backup file names, file locks and the settings' encrypted secrets.
    /// </summary>
    public static class Utility
    {
        /// <summary>The earliest time the cache database stores, in UTC.</summary>
        public static readonly DateTime DateTimeMin = new DateTime(1753, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static void TraceInformation(string message)
        {
            Trace.TraceInformation(message);
        }

        public static void TraceInformation(string message, bool newline)
        {
            if (newline) Trace.WriteLine(message);
            else Trace.Write(message);
        }

        public static void TraceInformation(string message, string category)
        {
            Trace.TraceInformation(category + ": " + message);
        }

        /// <summary>
        /// Times read back from a database carry no kind; they are stored as UTC, so an unspecified
        /// kind is marked UTC and a local time is converted.
        /// </summary>
        public static DateTime VerifyDateIsUtc(this DateTime dateTime)
        {
            if (dateTime.Kind == DateTimeKind.Local) return dateTime.ToUniversalTime();
            return DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
        }

        public static DateTime VerifyDateIsUtc(this DateTime? dateTime)
        {
            return (dateTime ?? DateTimeMin).VerifyDateIsUtc();
        }

        /// <summary>
        /// The data logger's TX ID format for a property's serial number type, stored either as
        /// its description or, after a retrieve, as the format's number.
        /// </summary>
        public static int FixTxIdFormat(string serialNumberType)
        {
            return (int)SerialNumberType.SerialNumberTypeToLoggerwareTxIdFormat(SerialNumberType.GetSerialNumberType(serialNumberType).Description);
        }

        /// <summary>Free bytes on the drive that holds the given file.</summary>
        public static long GetAvailDriveSpace(string filePath)
        {
            return new DriveInfo(Path.GetPathRoot(Path.GetFullPath(filePath))).AvailableFreeSpace;
        }

        /// <summary>True for null, DBNull and an empty string.</summary>
        public static bool IsNullOrDBNullOrEmpty(object value)
        {
            return value == null || value == DBNull.Value || (value is string && ((string)value).Length == 0);
        }

        /// <summary>The items joined by ", ".</summary>
        public static string GetCommaSeparatedList(StringCollection items)
        {
            return string.Join(", ", items.Cast<string>());
        }

        /// <summary>True when the file exists and another writer holds it open.</summary>
        public static bool IsFileLocked(string filePath)
        {
            if (!File.Exists(filePath)) return false;
            try
            {
                using (File.Open(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) return false;
            }
            catch (IOException)
            {
                return true;
            }
        }

        /// <summary>
        /// The settings' secrets (SMTP and data logger credentials): AES under the SHA-256 of a key
        /// string, the random IV before the cipher text, all as Base64. An empty text stays empty.
        /// </summary>
        public static class Encryption64
        {
            public static string Encrypt(string text, string key)
            {
                if (string.IsNullOrEmpty(text)) return string.Empty;
                using (Aes aes = NewAes(key))
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    byte[] plain = Encoding.UTF8.GetBytes(text);
                    byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                    byte[] data = new byte[aes.IV.Length + cipher.Length];
                    aes.IV.CopyTo(data, 0);
                    cipher.CopyTo(data, aes.IV.Length);
                    return Convert.ToBase64String(data);
                }
            }

            public static string Decrypt(string text, string key)
            {
                if (string.IsNullOrEmpty(text)) return string.Empty;
                byte[] data = Convert.FromBase64String(text);
                using (Aes aes = NewAes(key))
                {
                    byte[] iv = new byte[aes.BlockSize / 8];
                    Array.Copy(data, iv, iv.Length);
                    aes.IV = iv;
                    using (ICryptoTransform decryptor = aes.CreateDecryptor())
                        return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length));
                }
            }

            private static Aes NewAes(string key)
            {
                Aes aes = Aes.Create();
                using (SHA256 sha = SHA256.Create())
                    aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key ?? string.Empty));
                return aes;
            }
        }

        public static class FileUtilities
        {
            /// <summary>
            /// The first free name of the form name.NNN.ext beside the file, numbered from 1 in the
            /// given format ("D3" gives name.001.ext).
            /// </summary>
            public static string GetNextFileName(string filePath, string numberFormat)
            {
                string folder = Path.GetDirectoryName(filePath);
                string name = Path.GetFileNameWithoutExtension(filePath);
                string extension = Path.GetExtension(filePath);
                for (int number = 1; ; number++) {
                    string next = Path.Combine(folder, name + "." + number.ToString(numberFormat) + extension);
                    if (!File.Exists(next)) return next;
                }
            }
        }
    }
}
