/*
 * Seeds the BugTypes table with four fixed bug types, each with a hard-coded ID and "System" as
 * creator and modifier, then submits them in one batch.
 */
using System;
using System.Linq;
using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec.TapWatch.Databases.Initializers
{
    public class BugTypeInitializer : IInitializer
    {
        public BugTypeInitializer(TapWatchDataContext dataContext)
        {
            DataContext = dataContext;
            tapWatchDataContext = dataContext;
        }

        public TapWatchDataContext DataContext { get; private set; }
        /// <summary>
        /// True only when the table has no rows; the parameterless Initialize skips seeding
        /// otherwise.
        /// </summary>
        public Boolean RequiresInitialization { get { return DataContext.BugTypes.Count() == 0; } }

        TapWatchDataContext tapWatchDataContext { get; set; }

        public void Initialize()
        {
            Initialize(false);
        }

        /// <summary>
        /// With forceCheck each bug type is checked and inserted only when its fixed ID is
        /// not yet present.
        /// </summary>
        public void Initialize( Boolean forceCheck ) {
            // Without forceCheck a single existing row, whatever its ID, skips seeding entirely.
            if( !forceCheck && DataContext.BugTypes.Count() > 0 ) return;
            
            CreateBugType(new Guid("{D5057225-D7EA-4079-B600-D41F776EEAE1}"), "System Crash");
            CreateBugType(new Guid("{D5057225-D7EA-4079-B600-D41F776EEAE2}"), "Hardware Issue");
            CreateBugType(new Guid("{D5057225-D7EA-4079-B600-D41F776EEAE3}"), "Feature Suggestion");
            CreateBugType(new Guid("{D5057225-D7EA-4079-B600-D41F776EEAE4}"), "Other");

            // One SubmitChanges writes all queued inserts; a type already present was never
            // queued, so reruns add no duplicates.
            tapWatchDataContext.SubmitChanges();
        }

        void CreateBugType( Guid id, string name ) {
            // The Any query checks rows already saved; inserts queued by InsertOnSubmit are not
            // seen by it until SubmitChanges.
            if( tapWatchDataContext.BugTypes.Any(b => b.ID == id) ) return;
			var bugType = new BugType();
	        bugType.Name       = name;
	        bugType.CreatedBy  = "System";
	        bugType.ModifiedBy = "System";
	        bugType.ID         = id;

        	tapWatchDataContext.BugTypes.InsertOnSubmit(bugType);
        }
    }
}
