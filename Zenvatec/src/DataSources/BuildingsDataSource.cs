using System;
using System.Linq;
using Infragistics.Win.UltraWinDataSource;
using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec.DataSources
{
    /// <summary>
    /// The buildings of the active property with their number of units; saves the names and notes
    /// that the grid edits, adds new buildings and deletes removed ones (with their units).
    /// </summary>
    class BuildingsDataSource : UltraDataSource
    {
        public BuildingsDataSource()
        {
            RowAdded += BuildingsDataSource_RowAdded;
            RowDeleted += BuildingsDataSource_RowDeleted;
            RowEndEdit += BuildingsDataSource_RowEndEdit;

            Band.Columns.Add(Properties.Columns.BuildingsBuildingName, typeof(string));
            Band.Columns.Add(Properties.Columns.BuildingsNumberOfUnits, typeof(int));
            Band.Columns.Add(Properties.Columns.BuildingsNotes, typeof(string));

            Guid? propertyID = Context.ActivePropertyID;
            using (TapWatchDataContext context = Context.GetCacheDataContext())
            {
                var unitBuildingIDs = (from u in context.Units
                                       join b in context.Buildings on u.BuildingID equals b.ID
                                       where b.PropertyID == propertyID
                                       select u.BuildingID).ToList();
                foreach (Building building in context.Buildings.Where(b => b.PropertyID == propertyID).OrderBy(b => b.Name))
                {
                    // The row's Tag holds the building's ID, by which its edits are saved.
                    Rows.Add(new object[] {
                        building.Name,
                        unitBuildingIDs.Count(id => id == building.ID),
                        building.Note
                    }).Tag = building.ID;
                }
            }
        }

        private static void BuildingsDataSource_RowAdded(object sender, RowAddedEventArgs e)
        {
            // A new row gets its building's ID now; the building is saved when its edit ends.
            e.Row.Tag = Guid.NewGuid();
            e.Row[Properties.Columns.BuildingsNumberOfUnits] = 0;
        }

        private static void BuildingsDataSource_RowEndEdit(object sender, RowEndEditEventArgs e)
        {
            Guid id = (Guid)e.Row.Tag;
            string user = SiteDataChanges.UserName;
            SiteDataChanges.Submit(context =>
            {
                Building building = context.Buildings.FirstOrDefault(b => b.ID == id);
                if (building == null)
                {
                    building = new Building { ID = id, PropertyID = Context.ActiveProperty.ID, CreatedBy = user };
                    context.Buildings.InsertOnSubmit(building);
                }
                building.Name = SiteDataChanges.Text(e.Row, Properties.Columns.BuildingsBuildingName) ?? string.Empty;
                building.Note = SiteDataChanges.Text(e.Row, Properties.Columns.BuildingsNotes);
                building.Modified = DateTime.UtcNow;
                building.ModifiedBy = user;
            });
        }

        private static void BuildingsDataSource_RowDeleted(object sender, RowDeletedEventArgs e)
        {
            Guid id = (Guid)e.Row.Tag;
            SiteDataChanges.Submit(context =>
            {
                // The database deletes the building's units, with their meters and transmitters.
                Building building = context.Buildings.FirstOrDefault(b => b.ID == id);
                if (building != null)
                    context.Buildings.DeleteOnSubmit(building);
            });
        }
    }
}
