/*
 * Drives the framework's Windows presentation controls in real, shown forms backed by a new .sdf
 * database file for each test. Test record types, a data context and binding adapters map groups
 * and nodes to LINQ to SQL tables, and a presentation describes a widget's one editable Name
 * field. A static constructor fills one shared provider catalog before any test runs. Each test
 * then builds a grid, tree or detail control, drives edits through it, and checks both the control
 * and what a second context reads from the file.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Xunit;
using Zenvatec.Presentation;
using Zenvatec.Presentation.Windows;

namespace Zenvatec.Tests
{
    /// <summary>A node finds its item's record by the record's ID property.</summary>
    [Table(Name = "Groups")]
    public class GroupRow
    {
        [Column(IsPrimaryKey = true)] public Guid ID { get; set; }
        [Column] public string Name { get; set; }
    }

    [Table(Name = "Nodes")]
    public class NodeRow
    {
        [Column(IsPrimaryKey = true)] public Guid ID { get; set; }
        [Column] public Guid ItemID { get; set; }
    }

    public class GroupDataContext : DataContext
    {
        public GroupDataContext(string connection) : base(connection) { }
        /// <summary>
        /// Both tables come from GetTable, so CreateDatabase builds Groups and Nodes from the
        /// mapping attributes above.
        /// </summary>
        public Table<GroupRow> Groups { get { return GetTable<GroupRow>(); } }
        public Table<NodeRow> Nodes { get { return GetTable<NodeRow>(); } }
    }

    public class GroupAdapter : BindingAdapterBase<Group, GroupRow, GroupDataContext>
    {
        /// <summary>
        /// The getter and setter go through GetData and SetData, so the property reads and writes
        /// the bound GroupRow rather than a field of its own.
        /// </summary>
        public Guid ID { get { return GetData(r => r.ID); } set { SetData(r => r.ID = value); } }
        public string Name { get { return GetData(r => r.Name); } set { SetData(r => r.Name = value); } }
        /// <summary>
        /// Criteria must be a Guid, since any other type fails the cast; a group is fetched by its
        /// own ID.
        /// </summary>
        public override Func<GroupRow, bool> FetchFunction(object criteria) { return r => r.ID == (Guid)criteria; }
        /// <summary>
        /// Each new record gets a fresh Guid before it is stored.
        /// </summary>
        public override void InitializeDataSource() { DataSource.ID = Guid.NewGuid(); }
    }

    /// <summary>A node's record links it to its item.</summary>
    public class NodeAdapter : BindingAdapterBase<Node, NodeRow, GroupDataContext>
    {
        /// <summary>
        /// Nodes are looked up by ItemID, so the criteria is the ID of the item they hold, not the
        /// node's own ID.
        /// </summary>
        public override Func<NodeRow, bool> FetchFunction(object criteria) { return r => r.ItemID == (Guid)criteria; }
        public override void InitializeDataSource() { DataSource.ID = Guid.NewGuid(); }
    }

    public class WidgetPresentation : PresentationBase
    {
        public WidgetPresentation()
        {
            Caption = "Widgets";
            // The getter and setter cast to Widget, so the field works only on widget objects. Its
            // Large size is what the grid test expects to give a column 300 wide.
            Name = new PresentationField(PresentationFieldGroup.Main, "Name", "Name", FieldSize.Large, typeof(Widget), typeof(string))
            {
                Getter = widget => ((Widget)widget).Name,
                Setter = (widget, value) => ((Widget)widget).Name = (string)value,
            };
            Name.SetDisplay(true, true, true);
        }

        public PresentationField Name { get; private set; }
    }

    /// <summary>The framework's presentation controls (001 Presentation/Windows), each in a shown window.</summary>
    public class PresentationTests
    {
        static readonly ProviderCatalog catalog;

        static PresentationTests()
        {
            // One catalog for all tests: FrameworkTests' registrations, and these.
            RuntimeHelpers.RunClassConstructor(typeof(FrameworkTests).TypeHandle);
            // The cast assumes the application context holds a ProviderCatalog; the registrations
            // made here are seen by every test in the class.
            catalog = (ProviderCatalog)ApplicationContext.ProviderCatalog;
            catalog.BindingAdapterProvider.Register(typeof(Group), typeof(GroupAdapter));
            catalog.BindingAdapterProvider.Register(typeof(Node), typeof(NodeAdapter));
            catalog.PresentationProvider.Register(typeof(EntityCollection<Widget>), typeof(WidgetPresentation));
        }

        /// <summary>
        /// A unique file name for each call keeps tests from sharing a database; each test deletes
        /// its file at the end.
        /// </summary>
        static string NewSdf() => Path.Combine(Path.GetTempPath(), "zenvatec-001-" + Guid.NewGuid().ToString("N") + ".sdf");

        static Form Show(Control control)
        {
            var form = new Form { Width = 640, Height = 400, Text = control.GetType().Name };
            form.Controls.Add(control);
            // DoEvents pumps the pending messages so the control creates its handles and lays out
            // before the asserts read it. The caller disposes the returned form.
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>Answers the next message box with the given button.</summary>
        static void Answer(DialogResult result)
        {
            // A Windows Forms timer ticks on the UI thread, which keeps running inside the message
            // box's modal loop, so the check runs while the caller is blocked.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Every 50 ms it looks for an open modal form. Setting that form's DialogResult
                // closes it, and the timer is disposed so only one box is answered.
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if (box != null)
                {
                    timer.Dispose();
                    box.DialogResult = result;
                }
            };
            timer.Start();
        }

        [Fact]
        public void GridShowsTheListsFieldsAndSavesAnEditedCellWhenItsRowIsLeft()
        {
            string sdf = NewSdf();
            using (var context = new WidgetDataContext("Data Source=" + sdf))
            {
                context.CreateDatabase();
                context.Widgets.InsertAllOnSubmit(new[] { new WidgetRow { ID = Guid.NewGuid(), Name = "A" }, new WidgetRow { ID = Guid.NewGuid(), Name = "B" } });
                context.SubmitChanges();

                // The grid is given lambdas that save and delete through the collection's bindable
                // form and return the collection itself, which the next assert finds as its data
                // source.
                var widgets = Generator.CreateInstance<EntityCollection<Widget>>();
                var grid = new Grid(catalog, new WidgetPresentation(), context, "Widgets", "widgets",
                    () => widgets.ToBindable().Update(), () => widgets.ToBindable().Delete(), () => widgets, true, null);
                using (Show(grid))
                {
                    Assert.Same(widgets, grid.DataSource);
                    // Row order is not assumed, so the names are sorted before comparing.
                    Assert.Equal(new object[] { "A", "B" }, grid.Rows.Select(r => r.Cells["Name"].Value).OrderBy(n => n));
                    Assert.Equal(300, grid.DisplayLayout.Bands[0].Columns["Name"].Width);

                    var a = grid.Rows.First(r => (string)r.Cells["Name"].Value == "A");
                    var b = grid.Rows.First(r => r != a);

                    // An empty name breaks the widget's rule: the row is not saved and stays active.
                    grid.ActiveCell = a.Cells["Name"];
                    a.Cells["Name"].SetValue("", true);
                    grid.ActiveCell = b.Cells["Name"];
                    Assert.Same(a, grid.ActiveRow);
                    // A second context reads the file directly, so it shows only what was saved.
                    using (var other = new WidgetDataContext("Data Source=" + sdf))
                        Assert.Equal(new[] { "A", "B" }, other.Widgets.Select(w => w.Name).ToList().OrderBy(n => n));

                    // With a valid name, leaving the row saves it: the widget object and the file
                    // both hold Pump.
                    a.Cells["Name"].SetValue("Pump", true);
                    grid.ActiveCell = b.Cells["Name"];
                    Assert.Same(b, grid.ActiveRow);
                    Assert.Equal("Pump", ((Widget)a.ListObject).Name);
                    using (var other = new WidgetDataContext("Data Source=" + sdf))
                        Assert.Equal(new[] { "B", "Pump" }, other.Widgets.Select(w => w.Name).ToList().OrderBy(n => n));
                }
            }
            File.Delete(sdf);
        }

        [Fact]
        public void TreeOfGroupsAddsRenamesAndRemovesAGroupThroughItsMenu()
        {
            string sdf = NewSdf();
            using (var context = new GroupDataContext("Data Source=" + sdf))
            {
                context.CreateDatabase();
                Node root = Generator.CreateInstance<Node>();
                root.ToBindable().Initialize(context);
                Group all = Generator.CreateInstance<Group>();
                all.ToBindable().Initialize(context);
                all.Name = "All";
                all.ToBindable().Update();
                root.Item = all;

                int updates = 0;
                // The update callback counts its calls and submits the context, so the counter
                // shows how many menu actions saved.
                var tree = new Tree(catalog, new GroupPresentation(), context, "Groups", "groups", () => { updates++; context.SubmitChanges(); }, null, () => root, false, null);
                tree.SetRootNode(root);
                using (Show(tree))
                {
                    Action<Infragistics.Win.UltraWinTree.UltraTreeNode, string> click = (node, tag) =>
                    {
                        tree.ActiveNode = node;
                        tree.ContextMenuStrip.Show(tree, 0, 0);
                        // A click on the item, as the menu raises it (Mono's PerformClick raises only the item's Click).
                        ToolStripItem item = tree.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => (string)i.Tag == tag);
                        // OnItemClicked is not public, so it is invoked by reflection to raise
                        // ItemClicked as a real click would; items are picked by their Tag.
                        typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                            .Invoke(tree.ContextMenuStrip, new object[] { new ToolStripItemClickedEventArgs(item) });
                        tree.ContextMenuStrip.Close();
                    };
                    var rootNode = (Presentation.Windows.TreeNode)tree.Nodes[0];
                    Assert.Equal("All", rootNode.Text);

                    click(rootNode, "Root.NewGroup");
                    var added = (Presentation.Windows.TreeNode)rootNode.Nodes[0];
                    // Ending the new node's edit leaves one save, with the group under the default
                    // name New Group.
                    added.EndEdit(true);
                    Assert.Equal(1, updates);
                    Assert.Equal(new[] { "All", "New Group" }, context.Groups.Select(g => g.Name).ToList().OrderBy(n => n));

                    click(added, "Group.RenameGroup");
                    // Renaming edits the tree's single in-place TextBox, and ending the edit saves
                    // the new text.
                    tree.Controls.OfType<TextBox>().Single().Text = "Pumps";
                    added.EndEdit(false);
                    Assert.Equal("Pumps", added.Text);
                    Assert.Equal(2, updates);
                    using (var other = new GroupDataContext("Data Source=" + sdf))
                        Assert.Equal(new[] { "All", "Pumps" }, other.Groups.Select(g => g.Name).ToList().OrderBy(n => n));

                    // Answer is set up before the click because the delete asks in a modal message
                    // box, and the click does not return until that box closes.
                    Answer(DialogResult.Yes);
                    click(added, "Group.DeleteGroup");
                    // Yes removes the group from the tree, from the root node's children and from
                    // the file.
                    Assert.Empty(rootNode.Nodes);
                    Assert.Empty(root.Children);
                    Assert.Equal(3, updates);
                    using (var other = new GroupDataContext("Data Source=" + sdf))
                        Assert.Equal("All", other.Groups.Single().Name);
                }
            }
            File.Delete(sdf);
        }

        [Fact]
        public void DetailShowsTheEntitysFieldsByGroup()
        {
            string sdf = NewSdf();
            using (var context = new WidgetDataContext("Data Source=" + sdf))
            {
                context.CreateDatabase();
                Widget widget = Generator.CreateInstance<Widget>();
                widget.ToBindable().Initialize(context);
                widget.Name = "Pump";
                widget.ToBindable().Update();

                var detail = new Detail(catalog, new WidgetPresentation(), context, "Pump", "widget", () => widget.ToBindable().Update(), null, () => widget, false, null);
                using (Show(detail))
                {
                    Assert.Equal("Detail", detail.tabControl.ActiveTab.Key);
                    // The field browser shows one row per field group, here Main, with a child
                    // band whose row holds the field's group, label and value.
                    var group = detail.FieldBrowser.fieldGrid.Rows.Single();
                    var field = group.ChildBands[0].Rows.Single();
                    Assert.Equal(new object[] { "Main", "Name", "Pump" }, field.Cells.Select(c => c.Value));
                }
            }
            File.Delete(sdf);
        }
    }
}
