using System.Reflection;
using Xunit;

namespace Zenvatec.Tests
{
    public class ResourcesTests
    {
        // Zenvatec.Properties.Resources (and Columns, ...) are internal; read their properties as the program's code does.
        static object Resource(string name, string resources = "Resources") =>
            typeof(Zenvatec.EchoStream.Framework.Drivers.Driver).Assembly.GetType("Zenvatec.Properties." + resources)
                .GetProperty(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);

        [Fact]
        public void EmbeddedResourcesGiveFormatStringsAndBitmaps()
        {
            // As UnitsForm reports a registration in the status bar.
            Assert.Equal("Last Registered: Building B, Unit 101, TXID 4660",
                string.Format((string)Resource("UnitLastRegisteredStatusText"), "B", "101", 4660));
            Assert.NotNull(Resource("RF_copy"));
            Assert.Equal("Group Name", Resource("SchedulerGroupsGroupViewGroupName", "Columns"));
            Assert.IsType<System.Drawing.Icon>(new System.ComponentModel.ComponentResourceManager(typeof(Zenvatec.Forms.GenericDataGridViewForm)).GetObject("$this.Icon"));
        }
    }
}
