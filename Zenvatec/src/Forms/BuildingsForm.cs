using Zenvatec.Grids;

namespace Zenvatec.Forms
{
    /// <summary>
    /// The buildings of the active property: a tab of its detail.
    /// </summary>
    public class BuildingsForm : SiteDataForm
    {
        public BuildingsForm()
            : base(new BuildingGrid(), "buildingGrid", "Buildings", "Building", "Delete Buildings", "Export Building List")
        {
        }
    }
}
