/*
 * Shows the active property's units in an editable grid, one row per unit, ordered by building
 * name and then unit name. Each row also carries a meter and its transmitter. The constructor runs
 * three queries, for units, meters and transmitters, and matches them in memory. Each row's Tag
 * keeps the unit's ID. The end of an edit finds or creates the building, the unit, the unit's
 * earliest meter and, when needed, a transmitter, all in one Submit. Deleting a row deletes the
 * unit.
 */
using System;
using System.Linq;
using Infragistics.Win.UltraWinDataSource;
using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec.DataSources
{
    /// <summary>
    /// The units of the active property, by building and name, each with its meter (utility type,
    /// model, serial number, initial count, count factor, notes) and the meter's transmitter (model
    /// and TxID; the database keeps its serial number). Saves the grid's edits: a unit moves to
    /// the building of the name given (made when the property has none of that name), and gets a
    /// meter, and a transmitter when one is given; adds new units and deletes removed ones.
    /// </summary>
    class UnitsDataSource : UltraDataSource
    {
        public UnitsDataSource()
        {
            RowAdded += UnitsDataSource_RowAdded;
            RowDeleted += UnitsDataSource_RowDeleted;
            RowEndEdit += UnitsDataSource_RowEndEdit;

            Band.Columns.Add(Properties.Columns.UnitsBuildingName, typeof(string));
            Band.Columns.Add(Properties.Columns.UnitsUnitName, typeof(string));
            Band.Columns.Add(Properties.Columns.UnitsMeterUtilityType, typeof(Guid));
            Band.Columns.Add(Properties.Columns.UnitsMeterModel, typeof(Guid));
            Band.Columns.Add(Properties.Columns.UnitsMeterSerialNumber, typeof(string));
            Band.Columns.Add(Properties.Columns.UnitsMeterInitialMeterCount, typeof(double));
            Band.Columns.Add(Properties.Columns.UnitsMeterCountFactor, typeof(double));
            Band.Columns.Add(Properties.Columns.UnitsTransmitterModel, typeof(Guid));
            Band.Columns.Add(Properties.Columns.UnitsTransmitterSerialNumber, typeof(string));
            Band.Columns.Add(Properties.Columns.UnitsNotes, typeof(string));

            Guid? propertyID = Context.ActivePropertyID;
            using (TapWatchDataContext context = Context.GetCacheDataContext())
            {
                var units = (from u in context.Units
                             join b in context.Buildings on u.BuildingID equals b.ID
                             where b.PropertyID == propertyID
                             orderby b.Name, u.Name
                             select new { Unit = u, Building = b.Name }).ToList();
                var meters = (from m in context.Meters
                              join u in context.Units on m.UnitID equals (Guid?)u.ID
                              join b in context.Buildings on u.BuildingID equals b.ID
                              where b.PropertyID == propertyID
                              orderby m.Created
                              select m).ToList();
                var transmitters = (from t in context.Transmitters
                                    join m in context.Meters on t.MeterID equals m.ID
                                    join u in context.Units on m.UnitID equals (Guid?)u.ID
                                    join b in context.Buildings on u.BuildingID equals b.ID
                                    where b.PropertyID == propertyID
                                    select t).ToList();
                foreach (var item in units)
                {
                    // The meters are ordered by Created, so the earliest one is shown. RowEndEdit
                    // picks the same meter, so the grid edits the meter it displays.
                    Meter meter = meters.FirstOrDefault(m => m.UnitID == item.Unit.ID);
                    Transmitter transmitter = meter == null ? null : transmitters.FirstOrDefault(t => t.MeterID == meter.ID);
                    // The Tag holds the unit's ID, which the save and delete handlers cast back to
                    // a Guid.
                    Rows.Add(new object[] {
                        item.Building,
                        item.Unit.Name,
                        meter == null ? null : (object)meter.UtilityTypeID,
                        meter == null ? null : meter.MeterModelID,
                        meter == null ? null : meter.SerialNumber,
                        meter == null ? null : (object)meter.InitialMeterCount,
                        meter == null ? null : (object)meter.CountFactor,
                        transmitter == null ? null : transmitter.TransmitterModelID,
                        transmitter == null ? null : ToTxId(transmitter.SerialNumber, transmitter.TransmitterModelID),
                        meter == null ? null : meter.Note
                    }).Tag = item.Unit.ID;
                }
            }
        }

        /// <summary>
        /// This is read again on each use, so it always follows the current active property's
        /// serial number type.
        /// </summary>
        private static SerialNumberType SerialNumbers
        {
            get { return SerialNumberType.GetSerialNumberType(Context.ActiveProperty.SerialNumberType); }
        }

        /// <summary>
        /// An empty or null serial number shows as an empty TxID and needs no conversion. The
        /// conversion needs the transmitter model's name, which is looked up from its ID.
        /// </summary>
        private static string ToTxId(string serialNumber, Guid? transmitterModelID)
        {
            if (string.IsNullOrEmpty(serialNumber)) return string.Empty;
            return SerialNumbers.SerialNumberToTxId(serialNumber, TransmitterModel.GetNameById(transmitterModelID)).ToString();
        }

        /// <summary>
        /// DBNull becomes null. Any other value is unboxed, so the cell must hold a Guid, as its
        /// declared column type does.
        /// </summary>
        private static Guid? GuidOf(UltraDataRow row, string key)
        {
            object value = row[key];
            return value == DBNull.Value ? (Guid?)null : (Guid)value;
        }

        /// <summary>
        /// DBNull becomes null. Any other value is unboxed as a double, matching the column types
        /// declared in the constructor.
        /// </summary>
        private static double? NumberOf(UltraDataRow row, string key)
        {
            object value = row[key];
            return value == DBNull.Value ? (double?)null : (double)value;
        }

        private static void UnitsDataSource_RowAdded(object sender, RowAddedEventArgs e)
        {
            // Under this new ID the first save inserts the unit, and later saves update it.
            e.Row.Tag = Guid.NewGuid();
        }

        private static void UnitsDataSource_RowEndEdit(object sender, RowEndEditEventArgs e)
        {
            Guid id = (Guid)e.Row.Tag;
            // These values are captured once, so the building, unit, meter and transmitter of one
            // save share the same user and time.
            Guid propertyID = Context.ActiveProperty.ID;
            string user = SiteDataChanges.UserName;
            DateTime now = DateTime.UtcNow;
            SiteDataChanges.Submit(context =>
            {
                // An empty cell is looked up, and if needed created, as a building named "".
                string buildingName = SiteDataChanges.Text(e.Row, Properties.Columns.UnitsBuildingName) ?? string.Empty;
                // A changed building name moves the unit to another building, which is made when
                // missing. The old building is not renamed or removed.
                Building building = context.Buildings.FirstOrDefault(b => b.PropertyID == propertyID && b.Name == buildingName);
                if (building == null)
                {
                    building = new Building { PropertyID = propertyID, Name = buildingName, CreatedBy = user, ModifiedBy = user };
                    context.Buildings.InsertOnSubmit(building);
                }

                Unit unit = context.Units.FirstOrDefault(u => u.ID == id);
                if (unit == null)
                {
                    unit = new Unit { ID = id, PropertyID = propertyID, CreatedBy = user };
                    context.Units.InsertOnSubmit(unit);
                }
                // The unit is set on every save, so a new or changed building name takes effect.
                unit.Building = building;
                unit.Name = SiteDataChanges.Text(e.Row, Properties.Columns.UnitsUnitName) ?? string.Empty;
                unit.Modified = now;
                unit.ModifiedBy = user;

                // Only the earliest meter is edited. Any other meters of the unit stay as they
                // are.
                Meter meter = context.Meters.Where(m => m.UnitID == id).OrderBy(m => m.Created).FirstOrDefault();
                if (meter == null)
                {
                    // A meter is created even when every meter cell is empty, so each saved unit
                    // has one.
                    meter = new Meter { PropertyID = propertyID, CreatedBy = user };
                    meter.Unit = unit;
                    context.Meters.InsertOnSubmit(meter);
                }
                // Empty cells get defaults: the default utility type here, an initial count of 0
                // and a count factor of 1.
                meter.UtilityTypeID = GuidOf(e.Row, Properties.Columns.UnitsMeterUtilityType) ?? UtilityType.GetId(UtilityType.DefaultRdlId).Value;
                meter.MeterModelID = GuidOf(e.Row, Properties.Columns.UnitsMeterModel);
                meter.SerialNumber = SiteDataChanges.Text(e.Row, Properties.Columns.UnitsMeterSerialNumber);
                meter.InitialMeterCount = NumberOf(e.Row, Properties.Columns.UnitsMeterInitialMeterCount) ?? 0;
                meter.CountFactor = NumberOf(e.Row, Properties.Columns.UnitsMeterCountFactor) ?? 1;
                meter.Note = SiteDataChanges.Text(e.Row, Properties.Columns.UnitsNotes);
                meter.Modified = now;
                meter.ModifiedBy = user;

                // The cell holds the TxID, not the stored serial number.
                string txid = SiteDataChanges.Text(e.Row, Properties.Columns.UnitsTransmitterSerialNumber);
                Guid? transmitterModelID = GuidOf(e.Row, Properties.Columns.UnitsTransmitterModel);
                Transmitter transmitter = context.Transmitters.FirstOrDefault(t => t.MeterID == meter.ID);
                // A transmitter is created only when a TxID or a model is given. An existing one
                // is kept even if both cells are cleared, and then gets a null model.
                if (transmitter == null && (!string.IsNullOrEmpty(txid) || transmitterModelID.HasValue))
                {
                    transmitter = new Transmitter { PropertyID = propertyID, CreatedBy = user };
                    transmitter.Meter = meter;
                    context.Transmitters.InsertOnSubmit(transmitter);
                }
                // A new transmitter has no serial number, so its ToTxId is "", and any TxID that
                // is given differs from it and is converted.
                if (transmitter != null)
                {
                    // The serial number is converted only when the TxID or the model has changed.
                    if ((txid ?? string.Empty) != ToTxId(transmitter.SerialNumber, transmitter.TransmitterModelID) || transmitterModelID != transmitter.TransmitterModelID)
                        transmitter.SerialNumber = SerialNumbers.TxIdToSerialNumber(txid, TransmitterModel.GetNameById(transmitterModelID));
                    // The model is set after the comparison, because the comparison needs the
                    // stored model.
                    transmitter.TransmitterModelID = transmitterModelID;
                    transmitter.Modified = now;
                    transmitter.ModifiedBy = user;
                }
            });
        }

        private static void UnitsDataSource_RowDeleted(object sender, RowDeletedEventArgs e)
        {
            Guid id = (Guid)e.Row.Tag;
            SiteDataChanges.Submit(context =>
            {
                // The database deletes the unit's meters and their transmitters with it.
                Unit unit = context.Units.FirstOrDefault(u => u.ID == id);
                // Null when the row was added and deleted without being saved.
                if (unit != null)
                    context.Units.DeleteOnSubmit(unit);
            });
        }
    }
}
