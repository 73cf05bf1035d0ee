/*
 * Building's unit members hand every query to PgTables.Units, filtered by foreignIdName and this
 * building's ID. With TableName "Building" and IdName "ID", that column is "BuildingID", so
 * listing, counting and deleting units all match rows whose BuildingID equals this ID.
 */
using System;
using System.Data.SqlClient;

using System.Xml.Serialization;

using System.Collections.Generic;
using System.Collections;

using System.Linq;

namespace Zenvatec.TapWatch.LoggerWare.PgDatabase {
  public partial class Building {
    public TapWatchProperty TapWatchProperty {
      get {
        // Takes the first row of the whole TapWatchProperties table, not one filtered by this
        // building, and gives null if the table is empty.
        return PgTables.TapWatchProperties.FirstOrDefault();
      }
    }

    public Unit NewUnit() {
      Unit rVal = PgTables.Units.New();
      // Links the new unit to this building before it is returned, so its BuildingID matches what
      // UnitIDs and Units filter on.
      rVal.BuildingID = ID;
      return rVal;
    }

    public IEnumerable<Guid> UnitIDs {
      get {
        return PgTables.Units.GetIdsByForeignId(foreignIdName, ID);
      }
    }

    public long UnitCount {
      get {
        return PgTables.Units.GetCountByForeignId(foreignIdName, ID);
      }
    }

    public IEnumerable<Unit> Units {
      get {
        return PgTables.Units.GetByForeignId(foreignIdName, ID);
      }
    }

    public void DeleteUnits() {
      PgTables.Units.DeleteByForeignId(foreignIdName, ID);
    }

    public DateTime Modified { get; internal set; }
  }
}
