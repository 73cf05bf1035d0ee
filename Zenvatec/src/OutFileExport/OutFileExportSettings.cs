using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec.OutFileExport
{
    /// <summary>
    /// What one out file export writes and where, from the system settings: the folder
    /// (OutFileDestination), the format (LastOutFileFormat), whether the file name gets a time stamp
    /// (AppendTimestampToOutFilename), and the periods (reads) to include.
    /// <para>
    /// The file is "OnOutFile_Export_Data_{property code}[_{yyyyMMddHHmmss}].xml", plain XML with the
    /// information for building DialLink files:
    /// <code>
    /// &lt;OutFileExport Format="MOD 1" Created="(UTC)" EventID="..." EventStart="(UTC)"&gt;
    ///   &lt;Property ID="..." Code="..." Name="..."&gt;
    ///     &lt;Period SequenceNumber="12" ReadDate="(the data logger's time)"&gt;
    ///       &lt;Read Transmitter="..." Meter="..." Unit="..." Building="..." Count="123"
    ///             IsTamper="false" IsBatteryLow="false" IsInactive="false" /&gt;
    /// </code>
    /// one Period per read detail, in the given order, and in it one Read per transmitter that
    /// reported in that period.
    /// </para>
    /// </summary>
    public class OutFileExportSettings
    {
        /// <summary>
        /// One period of the data logger's reads: its sequence number and when it was read.
        /// </summary>
        public class ReadDetail
        {
            public DateTime ReadDate { get; set; }

            public uint? SequenceNumber { get; set; }
        }

        public OutFileExportSettings(SystemSettings systemSettings, IEnumerable<ReadDetail> readDetails)
        {
            Destination = systemSettings.OutFileDestination;
            Format = OutFileValueType.FromName(systemSettings.LastOutFileFormat);
            AppendTimestamp = systemSettings.AppendTimestampToOutFilename == true;
            ReadDetails = readDetails.ToList();
        }

        public string Destination { get; private set; }

        public OutFileValueType Format { get; private set; }

        public bool AppendTimestamp { get; private set; }

        public List<ReadDetail> ReadDetails { get; private set; }

        /// <summary>
        /// The file of the property's export made at that (local) time, in the destination folder;
        /// characters that a file name cannot hold become '_'.
        /// </summary>
        public string GetFilePath(Property property, DateTime time)
        {
            string name = Properties.Resources.OutFileExportDestination + "_" + (property.Code ?? property.Name);
            if (AppendTimestamp)
                name += "_" + time.ToString("yyyyMMddHHmmss");
            foreach (char c in Path.GetInvalidFileNameChars())
                name = name.Replace(c, '_');
            return Path.Combine(Destination, name + Properties.Resources.OutFileExportXMLFileExtension);
        }
    }
}
