/*
 * Tests the Zenvatec entity, binding, list, context-sharing, logging, CSV, Excel and serial-number
 * code. The static constructor puts one ProviderCatalog into ApplicationContext before any test
 * runs, so widgets and widget lists made by Generator find WidgetAdapter and WidgetRule. Each LINQ
 * to SQL test creates a new .sdf under the temp folder, builds its schema through CreateDatabase
 * and deletes the file at its end. Non-public types and members (the log file name, the CSV field
 * mapper) are reached by reflection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using Xunit;
using Zenvatec.Data;
using Zenvatec.LINQtoCSV;
using Zenvatec.Logging;
using Zenvatec.Logging.Formatters;
using Zenvatec.Logging.Listeners;
using Zenvatec.Rules;

namespace Zenvatec.Tests
{
    [Table(Name = "Widgets")]
    public class WidgetRow
    {
        [Column(IsPrimaryKey = true)] public Guid ID;
        [Column] public string Name;
    }

    public class WidgetDataContext : DataContext
    {
        public WidgetDataContext(string connection) : base(connection) { }
        public Table<WidgetRow> Widgets { get { return GetTable<WidgetRow>(); } }
    }

    /// <summary>A business entity: its virtual Name is read and written through WidgetAdapter.</summary>
    public class Widget
    {
        /// <summary>
        /// The test expects the instance from Generator.CreateInstance&lt;Widget&gt; to be an
        /// IEntity that raises reading and setting events for this property. It also expects the
        /// value to reach WidgetRow.Name, since a second context later reads it back.
        /// </summary>
        public virtual string Name { get; set; }
    }

    public class WidgetAdapter : BindingAdapterBase<Widget, WidgetRow, WidgetDataContext>
    {
        /// <summary>
        /// Both accessors work on the adapter's current row through GetData and SetData, so a
        /// Widget's Name lives in its WidgetRow.
        /// </summary>
        public string Name { get { return GetData(r => r.Name); } set { SetData(r => r.Name = value); } }
        /// <summary>
        /// A null criteria matches every row, which is what Fetch(null) on a list relies on. Any
        /// other criteria is cast to Guid and matched against ID, so Fetch(id) yields the one row
        /// with that key.
        /// </summary>
        public override Func<WidgetRow, bool> FetchFunction(object criteria) { return r => criteria == null || r.ID == (Guid)criteria; }
        /// <summary>
        /// Each new row gets a fresh key here, which is the ID the first test reads back from
        /// DataSource after its insert.
        /// </summary>
        public override void InitializeDataSource() { DataSource.ID = Guid.NewGuid(); }
    }

    /// <summary>A widget's name must not be empty.</summary>
    public class WidgetRule : IRule
    {
        /// <summary>
        /// Set by Initialize; Validate called before Initialize throws NullReferenceException.
        /// </summary>
        private Widget widget;
        public string EntityError { get; private set; }
        /// <summary>
        /// Only property errors count as broken; EntityError is never set in this rule and stays
        /// null.
        /// </summary>
        public bool IsBroken { get { return PropertyErrors.Count > 0; } }
        public IDictionary<string, string> PropertyErrors { get; } = new Dictionary<string, string>();
        public void Initialize(object target) { widget = (Widget)target; }
        public void Validate()
        {
            // Clearing first means a corrected Name drops its old error instead of keeping it from
            // an earlier Validate.
            PropertyErrors.Clear();
            // Both null and "" break the rule, but a name of spaces passes.
            if (string.IsNullOrEmpty(widget.Name)) PropertyErrors["Name"] = "A name is needed.";
        }
    }

    public class MeterReading
    {
        public string Name { get; set; }
        /// <summary>
        /// Being required, an empty Reading field becomes a MissingRequiredFieldException in the
        /// CSV test.
        /// </summary>
        [CsvColumn(CanBeNull = false)] public int Reading { get; set; }
        public DateTime? Read { get; set; }
    }

    public class CsvRow : List<DataRowItem>, IDataRow
    {
        /// <summary>
        /// Every value becomes a DataRowItem carrying the same line number.
        /// </summary>
        public CsvRow(int line, params string[] values) : base(values.Select(v => new DataRowItem(v, line))) { }
    }

    public class FrameworkTests
    {
        /// <summary>
        /// Widget and EntityCollection&lt;Widget&gt; both map to WidgetAdapter, so a list and its
        /// items share the adapter type. MeterReading gets no adapter, which the second test relies
        /// on.
        /// </summary>
        static FrameworkTests()
        {
            var catalog = new ProviderCatalog();
            catalog.BindingAdapterProvider.Register(typeof(Widget), typeof(WidgetAdapter));
            catalog.BindingAdapterProvider.Register(typeof(EntityCollection<Widget>), typeof(WidgetAdapter));
            catalog.RuleProvider.Register(typeof(Widget), typeof(WidgetRule));
            ApplicationContext.ProviderCatalog = catalog;
        }

        /// <summary>
        /// A new Guid in "N" form (32 hex digits) makes each file name unique, so tests never share
        /// a database.
        /// </summary>
        static string NewSdf() => Path.Combine(Path.GetTempPath(), "zenvatec-001-" + Guid.NewGuid().ToString("N") + ".sdf");

        [Fact]
        public void GeneratedEntityRaisesItsEventsAndTracksItsLifeCycleOverLinqToSql()
        {
            string sdf = NewSdf();
            using (var context = new WidgetDataContext("Data Source=" + sdf))
            {
                // Creates the file and the Widgets table from the mapping.
                context.CreateDatabase();
                Widget widget = Generator.CreateInstance<Widget>();
                var events = new List<string>();
                var entity = (IEntity)widget;
                entity.PropertyReading += (s, e) => events.Add("reading " + e.PropertyInfo.Name);
                entity.PropertySetting += (s, e) => events.Add("setting " + e.PropertyInfo.Name + " " + e.NewValue);
                entity.PropertySet += (s, e) => events.Add("set " + e.PropertyInfo.Name + " " + e.OldValue + ">" + e.NewValue);

                IBindable bindable = widget.ToBindable();
                // The widget is bound to the context but nothing is written yet: it counts as new
                // and unchanged.
                bindable.Initialize(context);
                Assert.True(bindable.IsNew);
                Assert.False(bindable.IsDirty);

                widget.Name = "Pump";
                Assert.Equal("Pump", widget.Name);
                // Setting Name to "Pump" from null gives "setting Name Pump" and then "set Name
                // >Pump", the null old value printing as nothing. The read on the line above adds
                // "reading Name".
                Assert.Contains("setting Name Pump", events);
                Assert.Contains("set Name >Pump", events);
                Assert.Contains("reading Name", events);
                Assert.True(bindable.IsDirty);
                // WidgetRule has run on the change and found a non-empty name, so no property
                // errors.
                Assert.Empty(widget.ToRuleable().Rule.PropertyErrors);

                // A method-calling handler that sets Cancel stops the call.
                EventHandler<MethodCallingEventArgs> cancelUpdate = (s, e) => e.Cancel = e.MethodInfo.Name == "Update";
                entity.MethodCalling += cancelUpdate;
                // The handler cancels only Update, so this first call saves nothing and the widget
                // stays dirty.
                bindable.Update();
                Assert.True(bindable.IsDirty);
                entity.MethodCalling -= cancelUpdate;

                // With the handler gone, Update inserts the row, so the widget is neither dirty
                // nor new afterwards.
                bindable.Update();
                Assert.False(bindable.IsDirty);
                Assert.False(bindable.IsNew);
                Guid id = ((WidgetRow)bindable.DataSource).ID;

                // A second context on the same file proves the row reached the file and not only
                // the first context's cache.
                using (var other = new WidgetDataContext("Data Source=" + sdf))
                {
                    Widget fetched = Generator.CreateInstance<Widget>();
                    fetched.ToBindable().Initialize(other);
                    fetched.ToBindable().Fetch(id);
                    Assert.Equal("Pump", fetched.Name);
                    Assert.False(fetched.ToBindable().IsNew);

                    fetched.Name = "";
                    Assert.True(fetched.ToBindable().IsDirty);
                    // The widget answers IDataErrorInfo with WidgetRule's message for the emptied
                    // Name.
                    Assert.Equal("A name is needed.", ((System.ComponentModel.IDataErrorInfo)fetched)["Name"]);
                    // CancelChanges restores "Pump" and clears the dirty flag without touching the
                    // database.
                    fetched.ToBindable().CancelChanges();
                    Assert.Equal("Pump", fetched.Name);
                    Assert.False(fetched.ToBindable().IsDirty);

                    fetched.ToBindable().Delete();
                    // The record is gone from the file, checked through the second context's own
                    // query.
                    Assert.Empty(other.Widgets.ToList());
                }
            }
            File.Delete(sdf);
        }

        [Fact]
        public void FetchedListFillsWithItsRecordsAndRemovingAnItemDeletesItsRecord()
        {
            string sdf = NewSdf();
            using (var context = new WidgetDataContext("Data Source=" + sdf))
            {
                context.CreateDatabase();
                // Rows go in directly through LINQ to SQL, bypassing the adapter.
                context.Widgets.InsertAllOnSubmit(new[] { new WidgetRow { ID = Guid.NewGuid(), Name = "A" }, new WidgetRow { ID = Guid.NewGuid(), Name = "B" } });
                context.SubmitChanges();

                var widgets = Generator.CreateInstance<EntityCollection<Widget>>();
                widgets.ToBindable().Initialize(context);
                // Null criteria matches both rows; names are sorted before comparing since fetch
                // order is not fixed.
                widgets.ToBindable().Fetch(null);
                Assert.True(widgets.ToBindable().IsFilled);
                Assert.Equal(new[] { "A", "B" }, widgets.Select(w => w.Name).OrderBy(n => n));
                // Each fetched item reports the list as its parent.
                Assert.Same(widgets, widgets[0].GetParent());

                Widget a = widgets.First(w => w.Name == "A");
                // Deleting an item removes both it from the list and its record from the file: one
                // of each remains.
                a.ToBindable().Delete();
                Assert.Single(widgets);
                Assert.Equal("B", context.Widgets.Single().Name);

                // Refresh reads the table again, which now holds only B.
                widgets.ToBindable().Refresh();
                Assert.Equal("B", widgets.Single().Name);

                // A list of a type with no adapter is filled with its records all the same.
                var readings = Generator.CreateInstance<EntityCollection<MeterReading>>();
                // Filled from the WidgetRow list though MeterReading has no adapter; the single
                // remaining record gives one item.
                readings.ToBindable().Initialize(context, context.Widgets.ToList());
                Assert.Single(readings);
            }
            File.Delete(sdf);
        }

        [Fact]
        public void CancelledListChangesAreNotSavedByTheNextUpdate()
        {
            string sdf = NewSdf();
            using (var context = new WidgetDataContext("Data Source=" + sdf))
            {
                context.CreateDatabase();
                context.Widgets.InsertAllOnSubmit(new[] { new WidgetRow { ID = Guid.NewGuid(), Name = "A" }, new WidgetRow { ID = Guid.NewGuid(), Name = "B" } });
                context.SubmitChanges();

                var widgets = Generator.CreateInstance<EntityCollection<Widget>>();
                widgets.ToBindable().Initialize(context);
                widgets.ToBindable().Fetch(null);
                widgets.Remove(widgets.First(w => w.Name == "A"));
                // Created with the list as parent before being added to it.
                Widget added = Generator.CreateInstance<Widget>(widgets);
                widgets.Add(added);
                added.Name = "C";

                // Cancelling undoes the removal of A and the addition of C. The following Update
                // must then write nothing, so the table still holds A and B.
                widgets.ToBindable().CancelChanges();
                widgets.ToBindable().Update();
                // ToList runs the query first, so the sort happens in memory.
                Assert.Equal(new[] { "A", "B" }, context.Widgets.Select(w => w.Name).ToList().OrderBy(n => n));
            }
            File.Delete(sdf);
        }

        [Fact]
        public void EntityCollectionChangesCanBeCancelled()
        {
            var list = new EntityCollection<string> { "a", "b" };
            var seen = new List<string>();
            list.ItemAdding += (s, e) => e.Cancel = (string)e.Item == "x";
            list.ItemAdded += (s, e) => seen.Add("added " + e.Item + "@" + e.Index);
            list.ItemRemoving += (s, e) => e.Cancel = (string)e.Item == "a";
            list.ItemRemoved += (s, e) => seen.Add("removed " + e.Item);
            bool cancelClear = true;
            list.ItemsClearing += (s, e) => e.Cancel = cancelClear;
            list.ItemsCleared += (s, e) => seen.Add("cleared " + e.ItemsClearedCount);

            // Tracing: "x" is refused and raises nothing; "c" is added at index 2; removing "a" is
            // refused; "b" is removed. That leaves a and c, and the first Clear is refused.
            list.Add("x");
            list.Add("c");
            list.Remove("a");
            list.Remove("b");
            list.Clear();
            Assert.Equal(new[] { "a", "c" }, list);
            cancelClear = false;
            // With the clearing handler no longer cancelling, both items go and ItemsCleared
            // reports 2.
            list.Clear();
            Assert.Empty(list);
            Assert.Equal(new[] { "added c@2", "removed b", "cleared 2" }, seen);
        }

        [Fact]
        public void ContextManagerSharesOneDataContextUntilTheLastDispose()
        {
            // The .sdf is never created here: only the connection string serves as the key for the
            // shared manager.
            string connection = "Data Source=" + NewSdf();
            var first = ContextManager<WidgetDataContext>.GetManager(connection, false);
            var second = ContextManager<WidgetDataContext>.GetManager(connection, false);
            Assert.Same(first.DataContext, second.DataContext);
            // The first Dispose leaves the manager alive because the second still holds it, so
            // GetManager hands back the same one.
            first.Dispose();
            Assert.Same(second, ContextManager<WidgetDataContext>.GetManager(connection, false));
            second.Dispose();
            // The test expects a second Dispose on a released manager not to throw.
            second.Dispose();
            // After the last release a new manager opens a new DataContext.
            using (var third = ContextManager<WidgetDataContext>.GetManager(connection, false))
                Assert.NotSame(second.DataContext, third.DataContext);
        }

        [Fact]
        public void LoggerWritesWhatItsFiltersLetThroughToTheTextLog()
        {
            // The log file name is a non-public static resource property, reached by reflection.
            string logFile = (string)typeof(Generator).Assembly.GetType("Zenvatec.Properties.Resources")
                .GetProperty("LogFileName", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            File.Delete(logFile);
            // The filter and listener go on the static Logger and are not removed, so they stay
            // for the rest of the test run.
            Logger.Filters.Add(new LogFilter(log => !log.Message.Contains("secret")));
            Logger.AddListener(new TextLogListener());

            var entry = new LogEntry("Synchronized site S1") { TimeStamp = new DateTime(2024, 5, 6, 7, 8, 9) };
            entry.ExtendedProperties["Site"] = "S1";
            Logger.Write(entry);
            Logger.Write(new LogEntry("the secret"));
            // Only the first entry is written, as its time stamp in yyyy-MM-dd HH:mm:ss form, a
            // space and the message; the "secret" one is filtered out.
            Assert.Equal("2024-05-06 07:08:09 Synchronized site S1" + Environment.NewLine, File.ReadAllText(logFile));
            File.Delete(logFile);

            // {keyvalue(Site)} is replaced first, from ExtendedProperties. The property token then
            // inserts Message, and a property the entry lacks becomes "[Property Nothing not
            // found]".
            Assert.Equal("S1: Synchronized site S1 [Property Nothing not found]",
                new ReflectedPropertyToken().Format(new KeyValueToken().Format("{keyvalue(Site)}: {property(Message)} {property(Nothing)}", entry), entry));
        }

        [Fact]
        public void CsvRowIsMappedToAnObjectAndItsDataErrorsAreCollected()
        {
            Type mapperType = typeof(CsvFileDescription).Assembly.GetType("Zenvatec.LINQtoCSV.FieldMapper_Reading`1").MakeGenericType(typeof(MeterReading));
            object mapper = Activator.CreateInstance(mapperType, new CsvFileDescription { FileCultureInfo = System.Globalization.CultureInfo.InvariantCulture }, "meters.csv", false);
            // Unwrapping TargetInvocationException lets Assert.Throws see the mapper's own
            // exception types.
            Func<string, object[], object> call = (name, args) =>
            {
                try { return mapperType.GetMethod(name).Invoke(mapper, args); }
                catch (TargetInvocationException e) { throw e.InnerException; }
            };
            // The header maps fields by name, so values are read in the order Reading, Name, Read,
            // not in declaration order.
            call("ReadNames", new object[] { new CsvRow(1, "Reading", "Name", "Read") });

            var errors = new AggregatedException(typeof(MeterReading).ToString(), "meters.csv");
            // With the invariant culture "1,234" parses as 1234, the comma being a group
            // separator.
            var meter = (MeterReading)call("ReadObject", new object[] { new CsvRow(2, "1,234", "M-101", "2024-05-06"), errors });
            Assert.Equal(("M-101", 1234, new DateTime(2024, 5, 6)), (meter.Name, meter.Reading, meter.Read.Value));
            Assert.Empty(errors.InnerExceptionsList);

            // Row 3 gives a WrongDataFormatException for "lots" and row 4 a
            // MissingRequiredFieldException for its null Reading. Both are collected in errors
            // rather than thrown. The (string)null cast makes a one-item array; a bare null would
            // be a null array, and Select would throw.
            call("ReadObject", new object[] { new CsvRow(3, "lots", "M-102"), errors });
            call("ReadObject", new object[] { new CsvRow(4, (string)null), errors });
            Assert.Equal(new[] { typeof(WrongDataFormatException), typeof(MissingRequiredFieldException) }, errors.InnerExceptionsList.Select(e => e.GetType()));
            // A fourth field against three names is thrown at once instead of collected.
            Assert.Throws<TooManyDataFieldsException>(() => call("ReadObject", new object[] { new CsvRow(5, "1", "M", "2024-01-01", "extra"), errors }));
            // A header naming no MeterReading property throws.
            Assert.Throws<NameNotInTypeException>(() => call("ReadNames", new object[] { new CsvRow(1, "Serial") }));
        }

        [Fact]
        public void XlsxWorkbookIsReadIntoADataSet()
        {
            string xlsx = Path.Combine(Path.GetTempPath(), "zenvatec-001-" + Guid.NewGuid().ToString("N") + ".xlsx");
            WriteWorkbook(xlsx, "<row><c t=\"inlineStr\"><is><t>Unit</t></is></c><c t=\"inlineStr\"><is><t>Reading</t></is></c></row>"
                + "<row><c t=\"inlineStr\"><is><t>101</t></is></c><c><v>42.5</v></c></row>");

            DataTable table = ExcelUtilities.ImportFromExcel(xlsx, true).Tables[0];
            Assert.Equal(new[] { "Unit", "Reading" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // "101" is an inline string cell and stays text, while the plain value cell 42.5 comes
            // back as a double.
            Assert.Equal(new object[] { "101", 42.5 }, table.Rows.Cast<DataRow>().Single().ItemArray);
            // Without a header row the first row is data too, giving 2 rows.
            Assert.Equal(2, ExcelUtilities.ImportFromExcel(xlsx, false).Tables[0].Rows.Count);
            File.Delete(xlsx);
        }

        /// <summary>The smallest workbook of one sheet with the given rows.</summary>
        static void WriteWorkbook(string path, string rows)
        {
            var parts = new Dictionary<string, string>
            {
                ["[Content_Types].xml"] = "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>",
                ["_rels/.rels"] = "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>",
                ["xl/workbook.xml"] = "<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"Units\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>",
                ["xl/_rels/workbook.xml.rels"] = "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>",
                ["xl/worksheets/sheet1.xml"] = "<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>" + rows + "</sheetData></worksheet>",
            };
            // ZipArchiveMode.Create throws IOException if the file exists, which the unique name
            // avoids. Each part is written as UTF-8 without a byte order mark.
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
                foreach (var part in parts)
                    using (var writer = new StreamWriter(zip.CreateEntry(part.Key).Open(), new UTF8Encoding(false)))
                        writer.Write(part.Value);
        }

        [Fact]
        public void SerialNumberToTxIdForBothTypes()
        {
            // Serial "100" is 0x64, which lands in the low bits under a base of 0xA0000000; model
            // "FA5570-SUB" gives the same result as no model.
            Assert.Equal(0xA0000064u, SerialNumberType.EnhancedOnly.SerialNumberToTxId("100", null));
            Assert.Equal(0xA0000000u + 4522084, SerialNumberType.EchostreamTW2.SerialNumberToTxId("100", "E*1501"));
            Assert.Equal(0xA0000064u, SerialNumberType.EchostreamTW2.SerialNumberToTxId("100", "FA5570-SUB"));
            // Model "FA5200-X" moves the base to 0xB2000000, and a serial that is not a number
            // gives 0.
            Assert.Equal(0xB2000064u, SerialNumberType.EnhancedOnly.SerialNumberToTxId("100", "FA5200-X"));
            Assert.Equal(0u, SerialNumberType.EnhancedOnly.SerialNumberToTxId("unknown", null));
        }
    }
}
