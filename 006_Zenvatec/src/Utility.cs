using System;
using System.Diagnostics;
using System.IO;

namespace Zenvatec
{
    /// <summary>
    /// Small helpers shared by the program and its cache database: trace output, UTC dates, free
    /// disk space and numbered backup file names.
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
