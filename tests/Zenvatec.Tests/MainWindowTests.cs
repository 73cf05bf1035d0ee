/*
 * Drives the program's Main window from xUnit tests as a user would. Each test opens Main on an
 * STA thread of its own, over a freshly built cache database seeded with one site (optionally a
 * second sharing its network key) and a global administrator access key. Tools are clicked by
 * reflection, and grids, the cache database and written files are checked. Answering runs a step
 * while a WinForms timer on the same thread answers the modal dialogs the step opens. Afterwards
 * WithMain disconnects, closes Main and removes disposed controls' handlers from the program's
 * static delegate fields, so the next test's window is the only listener.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using Xunit;
using Zenvatec.Forms;
using Zenvatec.Grids;
using Zenvatec.Security;
using Zenvatec.TapWatch.Connectivity;
using Zenvatec.TapWatch.Databases;
using Zenvatec.TapWatch.Databases.DataEntities;
using Zenvatec.TapWatch.LoggerWare.PgDatabase;
using Zenvatec.TapWatch.Shared.Security;
using Property = Zenvatec.TapWatch.Databases.DataEntities.Property;
using Role = Zenvatec.TapWatch.Shared.Security.Role;
using Exception = System.Exception;

namespace Zenvatec.Tests
{
    using Group = Zenvatec.TapWatch.Databases.DataEntities.Group;

    /// <summary>
    /// A user at a window: waits for it, clicks the Main window's tools, and answers the dialogs
    /// that open (message boxes with Yes or OK, file dialogs with a file name, a folder browser and
    /// the program's own dialogs with OK, or with the button that the test chooses); the message
    /// boxes' and the program's dialogs' captions are kept.
    /// </summary>
    public static class User
    {
        /// <summary>
        /// Polls done every 20 ms and pumps pending window messages between polls, so timers,
        /// posted completions and dialogs on this thread keep running. Returns true as soon as done
        /// holds, at once and without pumping if it already does. Returns false once the
        /// local-clock deadline has passed and done is still false.
        /// </summary>
        public static bool Until(Func<bool> done, int seconds = 30)
        {
            // The loop's step is the sleep, so each round checks done first, then the deadline,
            // then pumps messages.
            for (DateTime deadline = DateTime.Now.AddSeconds(seconds); !done(); Thread.Sleep(20))
            {
                if (DateTime.Now > deadline) return false;
                // Without pumping, a test waiting on its own UI thread would hold back the timer
                // ticks and posted callbacks it is waiting for.
                Application.DoEvents();
            }
            return true;
        }

        /// <summary>
        /// Pauses while still pumping messages, by waiting on a condition that only the clock makes
        /// true. A wait longer than 30 s ends at Until's 30 s default.
        /// </summary>
        public static void Wait(int milliseconds = 300)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            Until(() => DateTime.Now > end);
        }

        /// <summary>
        /// Clicks a toolbar tool by invoking ToolBase's non-public Click on the tool with that key.
        /// It then pumps messages for 300 ms so the page changes and dialogs the click starts can
        /// settle.
        /// </summary>
        public static void Click(Main main, string key)
        {
            typeof(ToolBase).GetMethod("Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main.ToolbarsManager.Tools[key], null);
            Wait();
        }

        /// <summary>
        /// A modal dialog runs a nested message loop on this same thread, so the timer keeps
        /// ticking inside ShowDialog and can click the dialog's button. When choose is given, it
        /// picks the button first; a null from it falls back to Answer. Returns the captions Answer
        /// recorded, in the order the dialogs were met.
        /// </summary>
        public static List<string> Answering(Action action, string fileName = null, Func<Form, Button> choose = null)
        {
            var captions = new List<string>();
            // The WinForms timer raises Tick on this thread's message loop, where the dialogs
            // live.
            var timer = new System.Windows.Forms.Timer { Interval = 300 };
            timer.Tick += (sender, e) =>
            {
                // LastOrDefault takes the most recently opened form that is modal and visible, so
                // a dialog opened over another is answered before the one beneath it.
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                if (dialog == null) return;
                // When neither choose nor Answer gives a button, the dialog stays open and is
                // looked at again on the next tick.
                Button button = (choose == null ? null : choose(dialog)) ?? Answer(dialog, fileName, captions);
                if (button != null) button.PerformClick();
            };
            timer.Start();
            // The finally stops and disposes the timer even when action throws, so no tick
            // outlives the step it was started for.
            try { action(); }
            finally { timer.Stop(); timer.Dispose(); }
            return captions;
        }

        /// <summary>The button that answers the dialog, having filled in a file dialog's name.</summary>
        private static Button Answer(Form dialog, string fileName, List<string> captions)
        {
            // Message boxes are recognized by the form type's name alone. Yes is preferred over OK
            // so confirmation questions are accepted; a box with neither gives null.
            if (dialog.GetType().Name == "MessageBoxForm")
            {
                captions.Add(dialog.Text);
                return Buttons(dialog).FirstOrDefault(b => b.Text == "Yes") ?? Buttons(dialog).FirstOrDefault(b => b.Text == "OK");
            }
            // A dialog with a Save or Open button is handled as a file dialog. Its first drop-down
            // combo that allows typing receives fileName, which is null when the test passed none,
            // before that button is returned.
            if (Buttons(dialog).Any(b => b.Text == "Save" || b.Text == "Open"))
            {
                dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = fileName;
                return Buttons(dialog).First(b => b.Text == "Save" || b.Text == "Open");
            }
            // The program's grid-view dialog is answered with its import button, and its caption
            // is not recorded.
            if (dialog is GenericDataGridViewForm) return ((GenericDataGridViewForm)dialog).EzIpImportButton;
            // Any other modal form has its caption recorded. It is answered with a button whose
            // DialogResult is OK or whose text reads OK, or left open when it has neither.
            captions.Add(dialog.Text);
            return Buttons(dialog).FirstOrDefault(b => b.DialogResult == DialogResult.OK || b.Text == "OK");
        }

        /// <summary>
        /// Every Button under parent at any depth: direct children first, then each child's subtree
        /// in turn. This lets buttons inside panels be found.
        /// </summary>
        private static IEnumerable<Button> Buttons(Control parent)
        {
            return parent.Controls.OfType<Button>().Concat(parent.Controls.Cast<Control>().SelectMany(Buttons));
        }
    }

    /// <summary>
    /// The Main window behind the start's gates (as the start opens it once a key is loaded and
    /// the program is authorized), on a cache database of this test's own with a site and a
    /// global administrator key for this test's own case.
    /// </summary>
    public class MainWindowTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets a fresh temp folder. The
        /// folder ends in the separator so file names can be appended by concatenation, as in
        /// folder + "Units.xlsx".
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "zenvatec-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        /// <summary>
        /// The site Open seeds first, named W1; tests compare against its ID, network key and
        /// serial number type.
        /// </summary>
        private Property site;
        /// <summary>
        /// Main is created, used and closed only on the test thread that WithMain starts.
        /// </summary>
        private Main main;

        /// <summary>
        /// Runs a test on a thread of its own (the Main window names its thread), with the Main
        /// window open on the Properties page, and closes it afterwards.
        /// </summary>
        private void WithMain(Action test, string otherSite = null)
        {
            // Carries the test thread's exception back to the calling thread, where it is rethrown
            // to fail the test.
            Exception failure = null;
            var thread = new Thread(() =>
            {
                try
                {
                    // Mono's WinForms posts the ends of background work (BackgroundWorker) to a window of
                    // the first thread that made one: the program has one such thread, the tests one each.
                    var poster = new Control();
                    // Creating the control's handle gives the thread a window that posted messages
                    // can reach.
                    poster.CreateControl();
                    // Sets a non-public static field of WindowsFormsSynchronizationContext by
                    // reflection to this thread's control. Without it, completions would go to the
                    // window of the first thread that made one, not to this test's thread.
                    typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, poster);
                    // Open runs on this thread, so Main and every form it opens belong to this
                    // thread's message loop.
                    Open(otherSite);
                    try { test(); }
                    finally
                    {
                        // Teardown order: connections are dropped first, then Main is closed and
                        // disposed and the program's static reference to it is cleared. Handlers
                        // of the now-disposed controls are removed from static events last.
                        ManualConnectivityManager.DisconnectAll();
                        main.Close();
                        main.Dispose();
                        Context.MainForm = null;
                        LeaveStaticEvents();
                    }
                }
                catch (Exception ex) { failure = ex; }
            });
            // WinForms windows and the common file dialogs need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            // As a background thread, a thread stuck in an unanswered dialog does not keep the
            // test process alive after the timeout below.
            thread.IsBackground = true;
            thread.Start();
            // Three minutes covers the longest waits in these tests, such as the scheduler's 6 s
            // delay plus up to 120 s run, with setup added.
            if (!thread.Join(TimeSpan.FromMinutes(3))) throw new TimeoutException("A window waits for an answer that no test gives.");
            // The original is kept as the inner exception, so the report shows both the message
            // and the test thread's stack.
            if (failure != null) throw new Exception(failure.Message, failure);
        }

        /// <summary>
        /// The program opens one Main window in a run, and it and its windows listen to static
        /// events for the whole run: the closed ones of an earlier test stop listening.
        /// </summary>
        private static void LeaveStaticEvents()
        {
            // Scans every type in each loaded assembly whose name starts with Zenvatec for static
            // delegate fields, which is how static events are usually stored.
            foreach (Type type in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name.StartsWith("Zenvatec")).SelectMany(a => a.GetTypes()))
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // Skipped: fields of open generic types, which have no value to read; readonly
                    // and const fields, which cannot be set back; and any field whose type is not
                    // a delegate.
                    if (type.ContainsGenericParameters || field.IsInitOnly || field.IsLiteral || !typeof(Delegate).IsAssignableFrom(field.FieldType)) continue;
                    var handlers = (Delegate)field.GetValue(null);
                    if (handlers == null) continue;
                    // Only handlers whose target is a disposed Control are dropped; static
                    // handlers and those of live controls stay. For example, a list of three
                    // handlers with one on a closed form is written back with two, and a list
                    // emptied this way becomes null.
                    foreach (Delegate handler in handlers.GetInvocationList().Where(h => h.Target is Control && ((Control)h.Target).IsDisposed))
                        handlers = Delegate.Remove(handlers, handler);
                    // Written back even when nothing was removed, which leaves such a field as it
                    // was.
                    field.SetValue(null, handlers);
                }
        }

        /// <summary>
        /// Builds a new cache database in this test's folder, seeds it and loads access keys. It
        /// then shows Main and waits until Main has opened the property list and chosen an active
        /// property.
        /// </summary>
        private void Open(string otherSite)
        {
            // Pointing the program's connection settings at the per-test folder gives each test
            // its own cache database.
            Program.ApplicationConnectionSettings.Folder = folder;
            Program.ApplicationConnectionSettings.FolderPath = string.Empty;
            // Two of Context's private static fields are cleared by reflection, so nothing held
            // there from an earlier test's database is carried into this one.
            foreach (string cached in new[] { "sqlCeMaintenance", "schedulerCalendarInfo" })
                typeof(Context).GetField(cached, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            // The database is built before the data context below opens it.
            new CacheDB(Program.ApplicationConnectionSettings).Build();
            using (var context = Context.GetCacheDataContext())
            {
                // The tests expect this site to be listed as "Site W1", with two buildings, four
                // units and two repeaters.
                site = CacheDatabaseTests.NewSite(context, "W1");
                // The optional second site takes the first site's network key. The test that asks
                // for it expects it as the property list's second row.
                if (otherSite != null) CacheDatabaseTests.NewSite(context, otherSite).NetworkKey = site.NetworkKey;
                // The only access key: a global administrator on the site's network, named "Test
                // Admin". The access-key grid and the key backup name are checked against that
                // name.
                context.AccessKeys.InsertOnSubmit(new Zenvatec.TapWatch.Databases.DataEntities.AccessKey { ID = Guid.NewGuid(), FullName = "Test Admin",
                    CompanyName = "Test Network", Role = Role.GlobalAdministrator.Code, NetworkKey = site.NetworkKey.Value, SystemKey = Guid.NewGuid() });
                context.SubmitChanges();
            }
            Context.MainForm = null;
            // Keys are loaded after SubmitChanges, so the key just inserted is among them.
            SecurityClient.LoadAccessKeys();
            Context.ActiveProperty = null;
            // With no exit prompt, closing Main at teardown leaves no dialog waiting without a
            // timer to answer it.
            Program.DoNotPromptForExit = true;
            main = new Main();
            main.Show();
            // Fails through Assert if the list form and active property do not both appear within
            // Until's 30 s default.
            Assert.True(User.Until(() => main.MdiChildren.OfType<PropertyListForm>().Any() && Context.ActiveProperty != null));
        }

        /// <summary>
        /// Runs a part of a test with a new, empty LoggerWare database of that name on the test
        /// server as the data logger that a direct connection reaches.
        /// </summary>
        private static void WithDataLogger(string name, Action test)
        {
            // The previous database name is kept. It is restored in finally after the client
            // disconnects, so later steps and tests use it again even when test throws.
            string database = PgConnection.Database;
            LoggerWareDatabase.Create(name);
            PgConnection.Database = name;
            try { test(); }
            finally
            {
                DataLoggerClient.Disconnect();
                PgConnection.Database = database;
            }
        }

        /// <summary>Zenvatec.Properties.Columns (and Resources) are internal: read as the program does.</summary>
        private static string Resource(string name, string resources = "Columns")
        {
            // Reads a static non-public string property of Zenvatec.Properties.Columns or
            // Zenvatec.Properties.Resources in Main's assembly, for example
            // Resource("SyncFailedText", "Resources"). A wrong name fails with a
            // NullReferenceException from the missing type or property.
            return (string)typeof(Main).Assembly.GetType("Zenvatec.Properties." + resources).GetProperty(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        }

        private T Form<T>() where T : Form
        {
            // Single throws unless exactly one MDI child of that type is open, so each call also
            // checks that the page opened that form exactly once.
            return main.MdiChildren.OfType<T>().Single();
        }

        /// <summary>The window, once its tab is chosen (a window reads its data when it is activated).</summary>
        private T Shown<T>() where T : Form
        {
            T form = Form<T>();
            form.Activate();
            // The 500 ms pumped wait gives the form's activation handling time to load its rows
            // before the grid is read.
            User.Wait(500);
            return form;
        }

        private static UltraGrid GridOf(Control form)
        {
            // Depth-first search for the first UltraGrid: a direct child wins, otherwise the first
            // child subtree that holds one; null when none does.
            return form.Controls.OfType<UltraGrid>().FirstOrDefault() ?? form.Controls.Cast<Control>().Select(GridOf).FirstOrDefault(g => g != null);
        }

        /// <summary>
        /// Switches page by checking the page's state button, then pumps messages for a second
        /// while the page's windows open.
        /// </summary>
        private void Go(string key)
        {
            ((StateButtonTool)main.ToolbarsManager.Tools[key]).Checked = true;
            User.Wait(1000);
        }

        [Fact]
        public void PagesOpenTheirWindowsWithTheirData()
        {
            WithMain(() =>
            {
                // Cells are addressed by the column keys from the Columns resources; the seeded
                // site is the list's only row.
                Assert.Equal("Site W1", GridOf(Form<PropertyListForm>()).Rows.Single().Cells[Resource("PropertyListSiteName")].Value);
                // The property list's menus: the imports, the site's reports and the maintenance of the cache.
                User.Wait();
                // These tools are checked once the property list is the active page and the loaded
                // key is a global administrator's.
                foreach (string key in new[] { "Import", "ImportBackupFile", "InstallationSummary", "FixTxIds", "Advanced", "Database Maintenance", "ViewMaintenanceLog" })
                    Assert.True(main.ToolbarsManager.Tools[key].SharedProps.Visible, key);
                User.Click(main, "GoToPropertyDetail");
                // Only data rows are counted, so add rows and group rows are left out. The
                // expected 2, 4 and 2 are the seeded site's buildings, units and repeaters.
                Assert.Equal(2, GridOf(Shown<BuildingsForm>()).Rows.Count(r => r.IsDataRow));
                Assert.Equal(4, GridOf(Shown<UnitsForm>()).Rows.Count(r => r.IsDataRow));
                Assert.Equal(2, GridOf(Shown<RepeatersForm>()).Rows.Count(r => r.IsDataRow));
                Assert.NotNull(Form<SiteSummaryForm>());

                // The Scheduler page is expected to open its three windows, each exactly once.
                Go("GoScheduler");
                Assert.NotNull(Form<ScheduleForm>());
                Assert.NotNull(Form<SchedulerToDoForm>());
                Assert.NotNull(Form<SchedulerGroupingForm>());

                Go("GoRolesAndAccess");
                // The first data row of the access-key grid holds the seeded administrator's key.
                Assert.Equal("Test Admin", GridOf(Shown<AccessKeyForm>()).Rows.First(r => r.IsDataRow).Cells[Resource("AccessKeyName")].Value);
                Assert.NotNull(Form<AccessKeyHistoryForm>());
            });
        }

        [Fact]
        public void SiteDataEditedAddedAndDeletedInItsGridIsSaved()
        {
            WithMain(() =>
            {
                User.Click(main, "GoToPropertyDetail");
                BuildingsForm buildings = Form<BuildingsForm>();
                buildings.Activate();
                // The first building is renamed in place. Update ends the row's edit, and the name
                // is then read straight from the cache.
                UltraGridRow first = GridOf(buildings).Rows.First(r => r.IsDataRow);
                first.Cells[Resource("BuildingsBuildingName")].Value = "North";
                first.Update();
                using (var context = Context.GetCacheDataContext())
                    Assert.Contains("North", context.Buildings.Where(b => b.PropertyID == site.ID).Select(b => b.Name));

                // The row is made active so the Delete tool acts on it.
                first.Activate();
                List<string> asked = User.Answering(() => User.Click(main, "Delete"));
                // A non-empty caption list shows that a confirmation was shown and answered before
                // the row was removed from the cache.
                Assert.NotEmpty(asked);
                using (var context = Context.GetCacheDataContext())
                    Assert.DoesNotContain("North", context.Buildings.Where(b => b.PropertyID == site.ID).Select(b => b.Name));
            });
        }

        [Fact]
        public void UnitsGridShowsTheTransmitterModelByName()
        {
            WithMain(() =>
            {
                User.Click(main, "GoToPropertyDetail");
                UltraGridRow unit = GridOf(Shown<UnitsForm>()).Rows.First(r => r.IsDataRow);
                // Text is read rather than Value: the cell's displayed text is what is checked.
                Assert.Equal("E*1501", unit.Cells[Resource("UnitsTransmitterModel")].Text);
            });
        }

        [Fact]
        public void NewPropertyOpensTheDetailOfTheNewOne()
        {
            WithMain(() =>
            {
                User.Click(main, "NewItem");
                // ActiveProperty already points at the new property here, since Click pumps
                // messages after the click.
                Guid first = Context.ActiveProperty.ID;
                Shown<PropertyListForm>();
                User.Click(main, "NewItem");
                // The second new property must differ from both the seeded site and the first new
                // one.
                Assert.DoesNotContain(Context.ActiveProperty.ID, new[] { site.ID, first });
            });
        }

        [Fact]
        public void SecondPropertyChosenInTheListOpensItsOwnDetail()
        {
            WithMain(() =>
            {
                // Rows[1] is the second site; activating it before opening the detail decides
                // which property becomes active.
                GridOf(Form<PropertyListForm>()).Rows[1].Activate();
                User.Click(main, "GoToPropertyDetail");
                Assert.Equal("Site W2", Context.ActiveProperty.Name);
            }, "W2");
        }

        [Fact]
        public void PropertyRenamedOnItsSiteSummaryIsListedByItsNewName()
        {
            WithMain(() =>
            {
                User.Click(main, "GoToPropertyDetail");
                // Back on the list the user clicks into it, and opens the detail again.
                GridOf(Shown<PropertyListForm>()).Focus();
                User.Click(main, "GoToPropertyDetail");
                SiteSummaryForm summary = Shown<SiteSummaryForm>();
                // The first text box anywhere in the summary's control tree is given the new name,
                // and the summary's Save button is pressed directly.
                Controls(summary).OfType<TextBox>().First().Text = "Mill Pond Lofts";
                Controls(summary).OfType<Button>().Single(b => b.Text == "Save").PerformClick();
                Assert.Equal("Mill Pond Lofts", GridOf(Shown<PropertyListForm>()).Rows.Single().Cells[Resource("PropertyListSiteName")].Value);
            });
        }

        [Fact]
        public void NewInTheBuildingsGridMakesItsNewRowActive()
        {
            WithMain(() =>
            {
                User.Click(main, "GoToPropertyDetail");
                UltraGrid grid = GridOf(Shown<BuildingsForm>());
                // An empty caption list shows that NewItem on the buildings page opened no message
                // box or recorded dialog.
                Assert.Empty(User.Answering(() => User.Click(main, "NewItem")));
                Assert.True(grid.ActiveRow.IsAddRow);
            });
        }

        [Fact]
        public void NameTabNoteEnterInANewBuildingsRowSavesItAndAddsNoOther()
        {
            WithMain(() =>
            {
                User.Click(main, "GoToPropertyDetail");
                UltraGrid grid = GridOf(Shown<BuildingsForm>());
                User.Click(main, "NewItem");
                // Typed in a cell's editor, then a key pressed there (a WM_KEYDOWN as the message loop passes it on).
                Action<string, Keys> type = (text, key) =>
                {
                    // The editor typed into is the editing control of the single DataGridView
                    // among the grid's child controls.
                    grid.PerformAction(UltraGridAction.EnterEditMode);
                    Control editor = grid.Controls.OfType<DataGridView>().Single().EditingControl;
                    editor.Text = text;
                    // wParam carries the key code and lParam is zero. PreProcessMessage hands the
                    // key to the control's pre-processing, so Tab and Enter reach the grid's key
                    // handling.
                    Message down = Message.Create(editor.Handle, 0x100, (IntPtr)key, IntPtr.Zero);
                    editor.PreProcessMessage(ref down);
                    User.Wait();
                };
                // Tab moves from the name cell to the note cell; Enter then ends the new row.
                type("North Wing", Keys.Tab);
                type("built 1998", Keys.Enter);
                using (var context = Context.GetCacheDataContext())
                    Assert.Equal(new[] { "1/", "2/", "North Wing/built 1998" }, context.Buildings.Where(b => b.PropertyID == site.ID).ToList().Select(b => b.Name + "/" + b.Note).OrderBy(n => n));
            });
        }

        [Fact]
        public void UnitsExportedToExcelImportBackAndTheSiteIsBackedUpRestoredAndSummarized()
        {
            WithMain(() =>
            {
                User.Click(main, "GoToPropertyDetail");
                Form<UnitsForm>().Activate();
                User.Wait();
                string workbook = folder + "Units.xlsx";
                // The export's save dialog is given the workbook path.
                User.Answering(() => User.Click(main, "ExportCurrentToExcel"), workbook);
                DataTable units = ExcelUtilities.ImportFromExcel(workbook, true).Tables[0];
                Assert.Equal(4, units.Rows.Count);

                // Only the first unit is copied into a new one-row workbook, renamed to 109.
                // Importing it is expected to give 4 + 1 = 5 units.
                units.Rows[0][Resource("UnitsUnitName")] = "109";
                var changed = new Infragistics.Documents.Excel.Workbook();
                var sheet = changed.Worksheets.Add("Units");
                // Row 0 holds the column names as headers and row 1 that unit's values, in the
                // same column order.
                for (int c = 0; c < units.Columns.Count; c++) sheet.Rows[0].Cells[c].Value = units.Columns[c].ColumnName;
                for (int c = 0; c < units.Columns.Count; c++) sheet.Rows[1].Cells[c].Value = units.Rows[0][c];
                changed.Save(folder + "NewUnit.xlsx");
                User.Answering(() => User.Click(main, "FileImportFromExcel"), folder + "NewUnit.xlsx");
                using (var context = Context.GetCacheDataContext())
                    Assert.Equal(5, context.Units.Count(u => u.PropertyID == site.ID));
                // The grid is expected to show the fifth unit too, without the form being
                // activated again.
                Assert.Equal(5, GridOf(Form<UnitsForm>()).Rows.Count(r => r.IsDataRow));

                string backup = folder + "W1.sdf";
                // The site is backed up to an .sdf file, deleted from the cache and restored from
                // the backup. The counts show its five units and four transmitters returned under
                // the same site ID.
                User.Answering(() => User.Click(main, "ExportBackupFile"), backup);
                Property.Delete(site.ID, Program.ApplicationConnectionSettings);
                User.Answering(() => User.Click(main, "ImportBackupFile"), backup);
                using (var context = Context.GetCacheDataContext())
                {
                    Assert.Equal(5, context.Units.Count(u => u.PropertyID == site.ID));
                    Assert.Equal(4, context.Transmitters.Count(t => t.PropertyID == site.ID));
                }

                // The installation summary file is read back from the current directory, so that
                // directory is switched to the test folder and restored in finally.
                string current = Environment.CurrentDirectory;
                Environment.CurrentDirectory = folder;
                try { User.Answering(() => User.Click(main, "InstallationSummary")); }
                finally { Environment.CurrentDirectory = current; }
                DataSet summary = ExcelUtilities.ImportFromExcel(folder + "_Site W1_Installation_Summary.xlsx", true);
                // The summary workbook is expected to have five rows on its first sheet and two on
                // its second.
                Assert.Equal(5, summary.Tables[0].Rows.Count);
                Assert.Equal(2, summary.Tables[1].Rows.Count);
            });
        }

        [Fact]
        public void SyncOfTheActivePropertyPublishesItAndABlankedDataLoggerHoldsNone()
        {
            WithMain(() =>
            {
                WithDataLogger("MainLogger", () =>
                {
                    User.Click(main, "GoToPropertyDetail");
                    User.Click(main, "FileConnectSynchronize");
                    // Synchronizing runs in the background. The test pumps messages until the
                    // manual-sync flag clears, then checks the connection and the logger's tables.
                    Assert.True(User.Until(() => !ManualConnectivityManager.IsManuallySynchronizing));
                    Assert.True(DataLoggerClient.IsConnectedRDL);
                    Assert.Equal("W1", PgTables.TapWatchProperties.Rows.Single().Code);

                    // Blanking the data logger asks for confirmation, which Answering accepts with
                    // Yes or OK.
                    User.Answering(() => User.Click(main, "SecurityBlankDataLogger"));
                    Assert.Equal(0, PgTables.TapWatchProperties.Count);
                    Assert.False(DataLoggerClient.IsConnectedRDL);
                });
            });
        }

        [Fact]
        public void FailedConnectLeavesTheConnectionPanelDisconnected()
        {
            WithMain(() =>
            {
                string database = PgConnection.Database;
                // The test never creates a database of this name, so the connect fails; the usual
                // name is restored in finally.
                PgConnection.Database = "NoSuchLogger";
                try
                {
                    List<string> shown = User.Answering(() =>
                    {
                        User.Click(main, "FileConnectSynchronize");
                        // The failure message box can open while this wait pumps messages, and the
                        // timer answers it.
                        Assert.True(User.Until(() => !ManualConnectivityManager.IsManuallySynchronizing));
                        User.Wait();
                    });
                    // The failure is reported by a message box captioned with the SyncFailedText
                    // resource.
                    Assert.Contains(Resource("SyncFailedText", "Resources"), shown);
                }
                finally { PgConnection.Database = database; }
                // Status panel 0 must show the disconnected text after the failed connect.
                Assert.Equal(Resource("ConnectionStatusDisconnected", "Resources"), main.statusBar.Panels[0].Text);
            });
        }

        /// <summary>
        /// On the Scheduler page: a new group that holds the site, and an event of that type for
        /// the group added to the open calendar, due in five seconds.
        /// </summary>
        private void AddEventOfTheSite(string eventType)
        {
            // Single below throws unless NewScheduleGroup left exactly one group in the cache. The
            // site is then linked to that group directly in the database.
            Go("GoScheduler");
            User.Click(main, "NewScheduleGroup");
            Group group;
            using (var context = Context.GetCacheDataContext())
            {
                group = context.Groups.Single();
                context.PropertyGroups.InsertOnSubmit(new PropertyGroup { ID = Guid.NewGuid(), GroupID = group.ID, PropertyID = site.ID });
                context.SubmitChanges();
            }
            // The appointment is due in five seconds and lasts a minute. Its Tag carries the
            // program's appointment with the event type and the group's ID and name.
            var appointment = new Infragistics.Win.UltraWinSchedule.Appointment(DateTime.Now.AddSeconds(5), DateTime.Now.AddMinutes(1))
            {
                Tag = new Zenvatec.Scheduling.TapWatchAppointment(DateTime.Now.AddSeconds(5), eventType, group.ID, group.Name)
            };
            // It is added to the calendar info Context holds, not saved to the database.
            Context.SchedulerCalendarInfo.Appointments.Add(appointment);
        }

        /// <summary>The scheduler timer's run, once the event is due; its log row.</summary>
        private AppointmentEventLog RunScheduler()
        {
            // Six seconds puts the appointment, due five seconds after it was added, in the past
            // before the tick.
            User.Wait(6000);
            User.Answering(() =>
            {
                // The timer's Tick handler is invoked by reflection with a null sender instead of
                // waiting for the timer, and dialogs the run opens are answered.
                typeof(Main).GetMethod("schedulerTimer_Tick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main, new object[] { null, EventArgs.Empty });
                // Gives the scheduler run up to 120 s to finish, pumping messages meanwhile.
                Assert.True(User.Until(() => !main.InScheduler, 120));
            });
            // SingleOrDefault gives null when nothing was logged and throws when more than one row
            // was.
            using (var context = Context.GetCacheDataContext())
                return context.AppointmentEventLogs.SingleOrDefault();
        }

        [Fact]
        public void GroupedPropertyIsQueuedByItsAppointmentOnTheOpenCalendarAndTheSchedulerSyncsIt()
        {
            WithMain(() =>
            {
                // OutFileExport is the event type given to the appointment for the site's new
                // group.
                AddEventOfTheSite("OutFileExport");
                // The scheduler timer's run: it queues the event and syncs the site with its data logger.
                WithDataLogger("ScheduledLogger", () =>
                {
                    AppointmentEventLog log = RunScheduler();
                    Assert.Equal("W1", PgTables.TapWatchProperties.Rows.Single().Code);
                    Assert.Equal(site.ID, log.PropertyID);
                    Assert.Equal("Completed", log.Status);
                });
            });
        }

        [Fact]
        public void ScheduledEventRunsWhileTheUserIsOnAnotherPage()
        {
            WithMain(() =>
            {
                AddEventOfTheSite("Connect");
                // The Properties page is shown when the timer runs, and the log row must still
                // name the site.
                Go("GoProperties");
                Assert.Equal(site.ID, RunScheduler().PropertyID);
            });
        }

        [Fact]
        public void GroupRenamedWhileANewGroupIsPendingIsRenamedAndNotInserted()
        {
            WithMain(() =>
            {
                Go("GoScheduler");
                User.Click(main, "NewScheduleGroup");
                // The grouping form's grid is bound to an UltraDataSource. Its only row is the
                // group NewScheduleGroup made.
                var groups = (Infragistics.Win.UltraWinDataSource.UltraDataSource)Form<SchedulerGroupingForm>().schedulerGroupGroupViewGrid.DataSource;
                var existing = groups.Rows.Cast<Infragistics.Win.UltraWinDataSource.UltraDataRow>().Single();
                // A new, pending row is added before the existing one is renamed; its cell values
                // are given in column order.
                groups.Rows.Add(true, null);
                existing[Resource("SchedulerGroupsGroupViewGroupName")] = "Renamed";
                ((System.ComponentModel.IEditableObject)existing).EndEdit();
                using (var context = Context.GetCacheDataContext())
                    Assert.Equal(new[] { "Renamed" }, context.Groups.Select(g => g.Name).ToArray());
            });
        }

        [Fact]
        public void KeyMadeForARequestIsWrittenRecordedAndImported()
        {
            WithMain(() =>
            {
                string request = folder + "Ann.tw3req", key = folder + "Ann.tw3key";
                // The request file is made with this machine's system key.
                new KeyRequest { Name = "Ann Lee", Notes = "North", SystemKey = SystemKey.GetSystemKey() }.Serialize(request);
                using (var create = new CreateKey())
                {
                    create.Show();
                    create.Controls["requestFileEditor"].Text = request;
                    create.Controls["fullNameEditor"].Text = "Ann Lee";
                    var network = (Zenvatec.Combos.GovernedNetworkCombo)create.Controls["networkCombo"];
                    network.Value = site.NetworkKey.Value;
                    var role = (Zenvatec.Combos.RoleCombo)create.Controls["roleCombo"];
                    role.Value = Role.FieldTechnician.Code;
                    // The create-key form is filled through its named controls and saved, and the
                    // save dialog is given the key path.
                    User.Answering(() => ((Button)create.Controls["saveButton"]).PerformClick(), key);
                }
                Zenvatec.TapWatch.Shared.Security.AccessKey made = Zenvatec.TapWatch.Shared.Security.AccessKey.Deserialize(key);
                // Assert.Same requires the deserialized role to be the very FieldTechnician
                // instance.
                Assert.Same(Role.FieldTechnician, made.Role);
                Assert.Equal("Ann Lee", made.FullName);
                using (var context = Context.GetCacheDataContext())
                    Assert.Equal("Ann Lee", context.AccessKeyHistories.Single().FullName);

                // The imported key must be among the loaded access keys, with the technician
                // role's code.
                SecurityClient.ImportAccessKey(key, false);
                Assert.Contains(SecurityClient.AccessKeys, k => k.FullName == "Ann Lee" && k.Role == Role.FieldTechnician.Code);

                // An expired key is refused by the import dialog.
                made.Expires = DateTime.UtcNow.AddDays(-1);
                // The key file is overwritten with an expiry one day in the past, in UTC.
                made.Serialize(key);
                using (var import = new ImportKey(false))
                {
                    import.Show();
                    var editor = (Infragistics.Win.UltraWinEditors.UltraTextEditor)import.Controls["keyRequestFileEditor"];
                    // The editor-button handler is invoked by reflection with null event args. Its
                    // open dialog is given the key path, and the refusal is a message box
                    // captioned "Invalid Key".
                    List<string> refused = User.Answering(() => typeof(ImportKey).GetMethod("keyRequestFileEditor_EditorButtonClick", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(import, new object[] { editor, null }), key);
                    Assert.Contains("Invalid Key", refused);
                    // A refused key leaves the name field empty.
                    Assert.Equal(string.Empty, import.Controls["fullNameEditor"].Text);
                }
            });
        }

        [Fact]
        public void GlobalAdministratorCreatesANetworkAdministratorKeyAndItsNetwork()
        {
            WithMain(() =>
            {
                string request = folder + "Bo.tw3req";
                new KeyRequest { Name = "Bo Park", SystemKey = SystemKey.GetSystemKey() }.Serialize(request);
                using (var create = new CreateKeyNetworkAdmin())
                {
                    create.Show();
                    create.Controls["requestFileEditor"].Text = request;
                    create.Controls["fullNameEditor"].Text = "Bo Park";
                    create.Controls["networkNameEditor"].Text = "Harbor Net";
                    // The key is saved through the save dialog as Bo.tw3key in the test folder.
                    User.Answering(() => ((Button)create.Controls["saveButton"]).PerformClick(), folder + "Bo.tw3key");
                }
                // The network's key row names the global administrator who made it, and a backup of it is kept.
                using (var context = Context.GetCacheDataContext())
                    Assert.Equal("Test Admin", context.AccessKeys.Single(k => k.CompanyName == "Harbor Net" && k.Role == Role.NetworkAdministrator.Code).FullName);
                // The backup path lies under the user's documents folder and is named after the
                // creator and the network. The file is deleted after the check so it does not
                // remain after this test.
                string backup = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\TapWatch3\RBC Administrator Key Backups\RBC Administrator Key for Test Admin at Harbor Net.tw3key";
                Assert.True(File.Exists(backup));
                File.Delete(backup);
            });
        }

        [Fact]
        public void MaintenanceCompactsTheCacheAndFixTxIdsConvertsTheSitesDevices()
        {
            WithMain(() =>
            {
                // DatabaseMaintenanceForm works on the program's shared maintenance object for the
                // current cache database.
                using (var form = new DatabaseMaintenanceForm(Context.SqlCeMaintenance))
                {
                    form.Show();
                    User.Answering(() => ((Button)Controls(form).First(c => c.Name == "maintainButton")).PerformClick());
                    // Maintenance ends asynchronously. The test waits up to 60 s for the status
                    // text box to contain the DbMaintComplete text.
                    Assert.True(User.Until(() => Controls(form).First(c => c.Name == "maintStatusTextBox").Text.Contains(Resource("DbMaintComplete", "Resources")), 60));
                }
                using (var context = Context.GetCacheDataContext())
                    Assert.Equal(4, context.Transmitters.Count(t => t.PropertyID == site.ID));

                // The converter is opened for the seeded site with false as its first argument,
                // and its grid is filled from the open context.
                using (var converter = new TxIdConverter(false, site.ID))
                using (var context = Context.GetCacheDataContext())
                {
                    converter.Show();
                    converter.UpdateDataGridView(context);
                    DataGridView devices = Controls(converter).OfType<DataGridView>().Single();
                    Assert.Equal(6, devices.Rows.Count);
                    // The label is expected to show the site's serial number type as stored.
                    Assert.Equal(site.SerialNumberType, Controls(converter).First(c => c.Name == "SerialNumberTypeLabel").Text);

                    // Fix Tx IDs converts the selected devices of the property in the cache database.
                    devices.ClearSelection();
                    // Only the first device row is selected before processing.
                    devices.Rows[0].Selected = true;
                    User.Answering(() => ((Button)Controls(converter).First(c => c.Name == "ProcessButton")).PerformClick());
                    // The expected serial is 25101 + 0x450000 (4521984), which is 4547085,
                    // compared as a decimal string with the site's transmitter serial numbers.
                    Assert.Contains((25101 + 0x450000).ToString(), context.Transmitters.Where(t => t.PropertyID == site.ID).Select(t => t.SerialNumber));
                }
            });
        }

        [Fact]
        public void HelpMailsABugReportFindsTheVersionFileAndShowsAbout()
        {
            WithMain(() =>
            {
                // The bug report is expected in an outbox folder under the current directory. The
                // folder is removed first, so Single finds only this report's .eml file.
                string outbox = Path.GetFullPath("outbox");
                if (Directory.Exists(outbox)) Directory.Delete(outbox, true);
                // choose fills in the description and picks Send only on the bug report form; any
                // other dialog falls back to Answer.
                User.Answering(() => User.Click(main, "ReportABug"), choose: dialog =>
                {
                    if (!(dialog is BugReportForm)) return null;
                    dialog.Controls.Find("descriptionEditor", true)[0].Text = "Grid froze";
                    return (Button)dialog.Controls.Find("sendButton", true)[0];
                });
                // The mail file is read as text and checked for its subject header and the
                // description typed.
                string mail = File.ReadAllText(Directory.GetFiles(outbox, "*.eml").Single());
                Assert.Contains("Subject: " + Resource("BugReportSubject", "Resources"), mail);
                Assert.Contains("Grid froze", mail);

                // A version file older than this build: the build is taken for an engineering build.
                var port = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
                port.Start();
                string uri = "http://localhost:" + ((System.Net.IPEndPoint)port.LocalEndpoint).Port + "/CurrentVersion.txt";
                port.Stop();
                using (var server = new System.Net.HttpListener())
                {
                    // The prefix is the URI without the file name, ending in the slash
                    // HttpListener requires.
                    server.Prefixes.Add(uri.Replace("CurrentVersion.txt", ""));
                    server.Start();
                    // Serves a single request; the body has a version line and a URL line.
                    server.BeginGetContext(result =>
                    {
                        System.Net.HttpListenerResponse response = server.EndGetContext(result).Response;
                        byte[] body = System.Text.Encoding.ASCII.GetBytes("2.3.9.100\r\nhttp://localhost/TapWatch3/\r\n");
                        response.OutputStream.Write(body, 0, body.Length);
                        response.Close();
                    }, null);
                    // The program's private version-file URI is pointed at the local server.
                    typeof(Program).GetField("TW3CurrentVersionInfoUri", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, uri);
                    List<string> shown = User.Answering(() =>
                    {
                        User.Click(main, "HelpCheckForUpdates");
                        // The update check runs on Program.VersionThread. Pumping until that
                        // thread ends lets its warning be shown and answered.
                        Assert.True(User.Until(() => !Program.VersionThread.IsAlive));
                    });
                    // A box captioned with WarningCaption is expected for the version file above.
                    Assert.Contains(Resource("WarningCaption", "Resources"), shown);
                }

                // A start that builds the cache database leaves the version of the upgrade check unset.
                Zenvatec.TapWatch.Databases.Update.LatestVersionInProgram = 0;
                string version = null;
                // choose only records the About dialog's database version label and returns null,
                // so Answer still clicks OK and records the caption.
                Assert.Contains("About " + Resource("ApplicationTitleCaption", "Resources"), User.Answering(() => User.Click(main, "About"), choose: dialog =>
                {
                    if (dialog is About) version = dialog.Controls.Find("databaseVersionLabel", true)[0].Text;
                    return null;
                }));
                // The About dialog must show 1.44 as the database version.
                Assert.Equal("Database Version 1.44", version);
            });
        }

        /// <summary>
        /// Every control under parent at any depth, each followed by its own descendants. Unlike
        /// Buttons, it returns controls of every type.
        /// </summary>
        private static IEnumerable<Control> Controls(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Controls(c)));
        }
    }
}
