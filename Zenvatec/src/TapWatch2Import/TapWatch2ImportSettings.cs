using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using Zenvatec.Combos;
using Zenvatec.Properties;
using Zenvatec.TapWatch.Databases;
using Zenvatec.TapWatch.Shared.Security;

namespace Zenvatec.TapWatch2Import
{
    /// <summary>
    /// Settings for importing Properties from a TapWatch 2 database.
    /// </summary>
    public class TapWatch2ImportSettings
    {
        #region Constructors
        /// <summary>
        /// The default constructor.
        /// </summary>
        public TapWatch2ImportSettings(SyncStatus syncStatus)
        {
            AvailableProperties = new List<AvailableProperty>();
            SyncStatus = syncStatus;
        }
        #endregion

        #region Class Properties
        /// <summary>
        /// Current SyncStatus property instance.
        /// </summary>
        public SyncStatus SyncStatus { get; private set; }
        /// <summary>
        /// List of all of the Properties from the TapWatch 2 .mdb and their status.
        /// </summary>
        public List<AvailableProperty> AvailableProperties { get; private set; }
        /// <summary>
        /// Returns whether or not at least one Property is checked for import.
        /// </summary>
        public bool CanImport
        {
            get
            {
                foreach (AvailableProperty availableProperty in AvailableProperties)
                {
                    if (availableProperty.Import) return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Returns whether or not to correct mismatched children and parents.
        /// </summary>
        public bool CorrectMismatches { get; set; }
        /// <summary>
        /// Returns whether or not to exclude exceptions and reads.
        /// </summary>
        public bool ExcludeExceptionsAndReads { get; set; }
        private string dataDirectory;
        /// <summary>
        /// The directory where the TapWatch 2 .mdb resides.
        /// </summary>
        public string DataDirectory
        {
            get
            {
                return dataDirectory;
            }
            set
            {
                dataDirectory = value;
                // Setting the folder reloads the site list right away, so any Import, TimeZone or
                // Radio choices made for the previous folder are discarded.
                GetAvailableProperties();
            }
        }
        /// <summary>
        /// Current NetworkKey property instance.
        /// </summary>
        public NetworkKey NetworkKey { get; set; }
        /// <summary>
        /// Returns whether or not the DataDirectory property contains a TWMain.mdb.
        /// </summary>
        public bool IsDataDirectoryValid
        {
            get
            {
                if (!string.IsNullOrEmpty(DataDirectory))
                {
                    // Only this exact file name is checked; the folder is not otherwise validated.
                    if (System.IO.File.Exists(DataDirectory + @"\TWMain.mdb"))
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Returns the number of Properties that are checked for import in the AvailableProperties list.
        /// </summary>
        public int PropertiesToImport
        {
            get
            {
                return AvailableProperties.Count(ap => ap.Import);
            }
        }
        #endregion

        #region Class Methods
        /// <summary>
        /// Gets whether or not a Property has been selected for import.
        /// </summary>
        /// <param name="siteName">The name of the Property.</param>
        /// <returns>Whether or not this Property has been selected for import.</returns>
        public bool ShouldImport(string siteName)
        {
            foreach (AvailableProperty availableProperty in AvailableProperties)
            {
                // Names are compared exactly and case-sensitively, and a site counts only when it
                // is also ticked for import.
                if (availableProperty.Name == siteName && availableProperty.Import) return true;
            }
            return false;
        }
        /// <summary>
        /// Gets the Time Zone ID for the Property.
        /// </summary>
        /// <param name="siteName">The name of the Property.</param>
        /// <returns>The Time Zone ID of the Property, null if not found or if no Time Zone ID is found.</returns>
        public string TimeZoneID(string siteName)
        {
            foreach (AvailableProperty availableProperty in AvailableProperties)
            {
                // Returns the first site with this name, whether or not it is ticked, so a site
                // that is listed but not selected still yields its zone.
                if (availableProperty.Name == siteName) return availableProperty.TimeZone;
            }
            return null;
        }
        /// <summary>
        /// Gets the radio type for the Property.
        /// </summary>
        /// <param name="siteName">The name of the Property.</param>
        /// <returns>The radio type of the Property, null if not found or if no radio type is set.</returns>
        public RadioCombo.RadioKinds? RadioKind(string siteName)
        {
            foreach (AvailableProperty availableProperty in AvailableProperties)
            {
                // Null here can mean either no site with this name or a site whose radio type is
                // unset; callers cannot tell which.
                if (availableProperty.Name == siteName) return availableProperty.Radio;
            }
            return null;
        }
        /// <summary>
        /// Gets all Properties in the TapWatch 2 .mdb and records their status in the settings.
        /// </summary>
        private void GetAvailableProperties()
        {
            // The list is cleared before the folder is checked, so an empty, missing or invalid
            // folder always leaves no sites and CanImport false.
            AvailableProperties.Clear();
            if (IsDataDirectoryValid)
            {
                // The formatter resource supplies everything in the connection string before the
                // file path; the path is added at the end with no quoting.
                string connectionString = Resources.TW2ImportConnectionStringFormatter + DataDirectory + @"\TWMain.mdb";
                OleDbConnection connection = null;
                try
                {
                    connection = new OleDbConnection(connectionString);
                    connection.Open();
                }
                catch (Exception exception)
                {
                    // If the database cannot be opened, the message is shown and the list stays
                    // empty rather than the error reaching the setter's caller.
                    TopMostMessageBox.Show(exception.Message);
                    return;
                }
                OleDbDataReader oleDbDataReader = null;
                try
                {
                    // Sorting by SiteName gives the list in name order, so lookups by name return
                    // the first matching site if names repeat.
                    OleDbCommand oleDbCommand = new OleDbCommand("SELECT * FROM [SiteInformation] ORDER BY [SiteName]", connection);
                    oleDbDataReader = oleDbCommand.ExecuteReader();
                    while (oleDbDataReader.Read())
                    {
                        string siteCity;
                        // Null city or state columns become empty strings so the AvailableProperty
                        // is never built with DBNull; SiteName gets no such check, so a null name
                        // fails the cast and ends the read.
                        if (oleDbDataReader["SiteCity"] != DBNull.Value) siteCity = (string)oleDbDataReader["SiteCity"];
                        else siteCity = string.Empty;
                        string siteState;
                        if (oleDbDataReader["SiteState"] != DBNull.Value) siteState = (string)oleDbDataReader["SiteState"];
                        else siteState = string.Empty;
                        AvailableProperties.Add(new AvailableProperty((string)oleDbDataReader["SiteName"], siteCity, siteState));
                    }
                }
                catch (Exception exception)
                {
                    // A failure partway through keeps the sites already read, so the list can be
                    // partial after an error message.
                    TopMostMessageBox.Show(exception.Message);
                }
                finally
                {
                    // The reader is closed before the connection it depends on; both may be null
                    // here if the command failed before running.
                    if (oleDbDataReader != null) oleDbDataReader.Close();
                    if (connection != null) connection.Close();
                }
            }
        }
        #endregion
    }
}
