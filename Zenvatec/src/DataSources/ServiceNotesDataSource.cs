/*
 * Shows the active property's service notes in a grid, newest first, and writes each edit back to
 * the cache database through SiteDataChanges.Submit. The constructor reads the notes once, and
 * each row's Tag keeps the note's ID. RowAdded must run before the first RowEndEdit of a row,
 * because the save and delete handlers cast the Tag to a Guid. When no record has that ID yet, the
 * save inserts one; otherwise it overwrites the text. A time is converted to local time for
 * display and back to UTC for storage.
 */
using System;
using System.Linq;
using Infragistics.Win.UltraWinDataSource;
using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec.DataSources
{
    /// <summary>
    /// The service notes of the active property, newest first: when (local time), by whom, and the
    /// note. Saves a new note under the user's name and the edits of a note's text; deletes removed
    /// notes.
    /// </summary>
    class ServiceNotesDataSource : UltraDataSource
    {
        public ServiceNotesDataSource()
        {
            RowAdded += ServiceNotesDataSource_RowAdded;
            RowDeleted += ServiceNotesDataSource_RowDeleted;
            RowEndEdit += ServiceNotesDataSource_RowEndEdit;

            Band.Columns.Add(Properties.Columns.ServiceNotesTimeStamp, typeof(DateTime));
            Band.Columns.Add(Properties.Columns.ServiceNotesUser, typeof(string));
            Band.Columns.Add(Properties.Columns.ServiceNotesNote, typeof(string));

            Guid? propertyID = Context.ActivePropertyID;
            using (TapWatchDataContext context = Context.GetCacheDataContext())
            {
                foreach (ServiceNote note in context.ServiceNotes.Where(n => n.PropertyID == propertyID).OrderByDescending(n => n.Created))
                {
                    // The Tag links the row to its record. A note with no Created value shows an
                    // empty time cell.
                    Rows.Add(new object[] {
                        note.Created.HasValue ? (object)note.Created.Value.ToLocalTime() : null,
                        note.CreatedBy,
                        note.Content
                    }).Tag = note.ID;
                }
            }
        }

        private static void ServiceNotesDataSource_RowAdded(object sender, RowAddedEventArgs e)
        {
            // A new ID is not in the database, so the first RowEndEdit inserts a note under it.
            // Later edits of the row find that note and update it.
            e.Row.Tag = Guid.NewGuid();
            // Local time, like the loaded rows. The insert in RowEndEdit converts it back to UTC.
            e.Row[Properties.Columns.ServiceNotesTimeStamp] = DateTime.Now;
            e.Row[Properties.Columns.ServiceNotesUser] = SiteDataChanges.UserName;
        }

        private static void ServiceNotesDataSource_RowEndEdit(object sender, RowEndEditEventArgs e)
        {
            Guid id = (Guid)e.Row.Tag;
            string user = SiteDataChanges.UserName;
            SiteDataChanges.Submit(context =>
            {
                // Null means the row was added in the grid and has not been saved yet.
                ServiceNote note = context.ServiceNotes.FirstOrDefault(n => n.ID == id);
                if (note == null)
                {
                    // The creation fields come from the row and are set only on insert, so later
                    // edits keep them.
                    note = new ServiceNote {
                        ID = id,
                        PropertyID = Context.ActiveProperty.ID,
                        Created = ((DateTime)e.Row[Properties.Columns.ServiceNotesTimeStamp]).ToUniversalTime(),
                        CreatedBy = SiteDataChanges.Text(e.Row, Properties.Columns.ServiceNotesUser)
                    };
                    context.ServiceNotes.InsertOnSubmit(note);
                }
                // The text is replaced on every end of edit, and an empty cell stores null.
                note.Content = SiteDataChanges.Text(e.Row, Properties.Columns.ServiceNotesNote);
                note.Modified = DateTime.UtcNow;
                note.ModifiedBy = user;
            });
        }

        private static void ServiceNotesDataSource_RowDeleted(object sender, RowDeletedEventArgs e)
        {
            Guid id = (Guid)e.Row.Tag;
            SiteDataChanges.Submit(context =>
            {
                // A row that is added and deleted before it is saved has no record. Nothing is
                // queued, so Submit finds no change and leaves the property's modified flag alone.
                ServiceNote note = context.ServiceNotes.FirstOrDefault(n => n.ID == id);
                if (note != null)
                    context.ServiceNotes.DeleteOnSubmit(note);
            });
        }
    }
}
