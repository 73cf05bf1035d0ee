using System;
using System.Collections.Generic;
using Zenvatec.DataSources;

namespace Zenvatec.Forms
{
    /// <summary>
    /// Dialog that assigns groups to the given properties: every group with a check box (set when
    /// all of the properties are in it). OK leaves the choices in the grid's
    /// GroupSelectionDataSource for the caller to apply.
    /// </summary>
    internal class AssignPropertiesToGroupsForm : AssignGroupsToPropertiesForm
    {
        public AssignPropertiesToGroupsForm(List<Guid> propertyIDs)
            : base(new GroupSelectionDataSource(propertyIDs), "Check the groups that the selected property(s) belong to, clear those they do not.", "Assign Properties to Groups")
        {
        }
    }
}
