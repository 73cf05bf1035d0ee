using Zenvatec.Grids;
using Zenvatec.Security;
using Zenvatec.TapWatch.Shared.Security;

namespace Zenvatec.Forms
{
    /// <summary>
    /// The service notes of the active property: a tab of its detail.
    /// </summary>
    public class ServiceNotesForm : SiteDataForm
    {
        public ServiceNotesForm()
            : base(new ServiceNoteGrid(), "serviceNoteGrid", "Service Notes", "Service Note", "Delete Service Notes", "Export Service Notes")
        {
        }

        /// <summary>Notes are changed or deleted by network administrators and higher only.</summary>
        protected override bool CanDelete(bool canEdit)
        {
            return SecurityClient.IsGreaterThanOrEquals(Role.NetworkAdministrator);
        }
    }
}
