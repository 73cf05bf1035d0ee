/*
 * Keeps the active property's repeaters in a grid and writes the grid's changes back through
 * SiteDataChanges. The constructor loads each repeater, converts its stored serial number into the
 * TxID that the grid shows, and tags the row with the repeater's ID. A new row gets its ID at
 * once. When a row's edit ends, IsValid is recomputed, and only a valid row is inserted or
 * updated, with its TxID converted back to a serial number by the active property's serial number
 * type and the row's network model. A deleted row deletes the repeater found by its tag.
 */
using System;
using System.Linq;
using Infragistics.Win.UltraWinDataSource;
using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec.DataSources
{
    /// <summary>
    /// The repeaters of the active property: location, network model, TxID (the grid shows TxIDs,
    /// the database keeps serial numbers) and notes, with IsValid telling whether the row has the
    /// location and model that a repeater needs. Saves the grid's edits of a valid row, adds new
    /// repeaters and deletes removed ones.
    /// </summary>
    class RepeatersDataSource : UltraDataSource
    {
        public RepeatersDataSource()
        {
            RowAdded += RepeatersDataSource_RowAdded;
            RowDeleted += RepeatersDataSource_RowDeleted;
            RowEndEdit += RepeatersDataSource_RowEndEdit;

            Band.Columns.Add(Properties.Columns.RepeatersLocation, typeof(string));
            Band.Columns.Add(Properties.Columns.RepeatersModel, typeof(Guid));
            Band.Columns.Add(Properties.Columns.RepeatersSerialNumber, typeof(string));
            Band.Columns.Add(Properties.Columns.RepeatersNotes, typeof(string));
            Band.Columns.Add(Properties.Columns.IsValid, typeof(bool));

            Guid? propertyID = Context.ActivePropertyID;
            using (TapWatchDataContext context = Context.GetCacheDataContext())
            {
                foreach (Repeater repeater in context.Repeaters.Where(r => r.PropertyID == propertyID).OrderBy(r => r.Location))
                {
                    UltraDataRow row = Rows.Add(new object[] {
                        repeater.Location,
                        repeater.NetworkModelID,
                        ToTxId(repeater.SerialNumber, repeater.NetworkModelID),
                        repeater.Comments
                    });
                    row.Tag = repeater.ID;
                    // IsValid is set only after the values are in place, because it reads the
                    // row's location and model cells.
                    row[Properties.Columns.IsValid] = IsValid(row);
                }
            }
        }

        /// <summary>
        /// Looked up from the active property on every use, so conversions follow that property's
        /// serial number type; an active property must be set.
        /// </summary>
        private static SerialNumberType SerialNumbers
        {
            get { return SerialNumberType.GetSerialNumberType(Context.ActiveProperty.SerialNumberType); }
        }

        /// <summary>
        /// A null or empty serial number becomes an empty TxID without the model being read;
        /// otherwise the model's name selects the conversion.
        /// </summary>
        private static string ToTxId(string serialNumber, Guid? networkModelID)
        {
            if (string.IsNullOrEmpty(serialNumber)) return string.Empty;
            return SerialNumbers.SerialNumberToTxId(serialNumber, NetworkModel.GetById(networkModelID).Name).ToString();
        }

        /// <summary>
        /// A row is valid when it has a nonempty location and a chosen model; the TxID and notes
        /// may be empty. A row with location "Roof" and no model is not valid.
        /// </summary>
        private static bool IsValid(UltraDataRow row)
        {
            return !string.IsNullOrEmpty(SiteDataChanges.Text(row, Properties.Columns.RepeatersLocation))
                && row[Properties.Columns.RepeatersModel] != DBNull.Value;
        }

        /// <summary>
        /// The ID is made now, so the first valid end of edit inserts the repeater under it and
        /// later ones find and update it. The row starts invalid until its location and model are
        /// filled in.
        /// </summary>
        private static void RepeatersDataSource_RowAdded(object sender, RowAddedEventArgs e)
        {
            e.Row.Tag = Guid.NewGuid();
            e.Row[Properties.Columns.IsValid] = false;
        }

        private static void RepeatersDataSource_RowEndEdit(object sender, RowEndEditEventArgs e)
        {
            // The flag is written back on every end of edit, so the grid shows the row's current
            // state whether or not it is saved.
            bool isValid = IsValid(e.Row);
            e.Row[Properties.Columns.IsValid] = isValid;
            // An incomplete row is not saved: the grid keeps the user on it until it is completed
            // or removed.
            if (!isValid) return;

            Guid id = (Guid)e.Row.Tag;
            string user = SiteDataChanges.UserName;
            SiteDataChanges.Submit(context =>
            {
                Repeater repeater = context.Repeaters.FirstOrDefault(r => r.ID == id);
                // No repeater with this ID means the row was added in the grid, so it is inserted
                // for the active property.
                if (repeater == null)
                {
                    repeater = new Repeater { ID = id, PropertyID = Context.ActiveProperty.ID, CreatedBy = user };
                    context.Repeaters.InsertOnSubmit(repeater);
                }
                string txid = SiteDataChanges.Text(e.Row, Properties.Columns.RepeatersSerialNumber) ?? string.Empty;
                // The model cell cannot be DBNull here, as IsValid has checked it. For a new
                // repeater the stored model is null, so the test below finds it changed and the
                // TxID is converted.
                Guid networkModelID = (Guid)e.Row[Properties.Columns.RepeatersModel];
                // The serial number is converted only when the TxID or the model has changed.
                if (txid != ToTxId(repeater.SerialNumber, repeater.NetworkModelID) || networkModelID != repeater.NetworkModelID)
                    repeater.SerialNumber = SerialNumbers.TxIdToSerialNumber(txid, NetworkModel.GetById(networkModelID).Name);
                // These fields are set only after the conversion test, which compares against the
                // stored serial number and model; setting them first would hide a change.
                repeater.Location = SiteDataChanges.Text(e.Row, Properties.Columns.RepeatersLocation);
                repeater.NetworkModelID = networkModelID;
                repeater.Comments = SiteDataChanges.Text(e.Row, Properties.Columns.RepeatersNotes);
                // Modified is saved in UTC, matching the local-time conversion on load.
                repeater.Modified = DateTime.UtcNow;
                repeater.ModifiedBy = user;
            });
        }

        private static void RepeatersDataSource_RowDeleted(object sender, RowDeletedEventArgs e)
        {
            Guid id = (Guid)e.Row.Tag;
            SiteDataChanges.Submit(context =>
            {
                // A repeater that is not in the database, such as one whose row was never valid
                // and so never saved, is skipped.
                Repeater repeater = context.Repeaters.FirstOrDefault(r => r.ID == id);
                if (repeater != null)
                    context.Repeaters.DeleteOnSubmit(repeater);
            });
        }
    }
}
