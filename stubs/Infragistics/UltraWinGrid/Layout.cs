// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinGrid): the grid's layout,
// its band, columns and override settings. The grid applies what a DataGridView can show (widths,
// order, hidden columns, headers, row selectors, add, update and delete rights, the active row's
// colours, data errors, sorting on a header click, one group-by column, column formats, lengths,
// multi-line and read-only cells, tab navigation); the other settings are kept only. The layout of
// the columns (width, order, hidden) is saved to a file and loaded back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Infragistics.Win.UltraWinGrid
{
    public class UltraGridLayout
    {
        internal UltraGridLayout(UltraGrid grid)
        {
            Grid = grid;
            Bands = new BandsCollection { new UltraGridBand(this) };
            Override = new UltraGridOverride(this);
            GroupByBox = new GroupByBox();
            Appearance = new Appearance();
        }

        internal UltraGrid Grid { get; private set; }

        public Appearance Appearance { get; set; }

        public AutoFitStyle AutoFitStyle
        {
            get { return autoFitStyle; }
            set { autoFitStyle = value; Changed(); }
        }
        private AutoFitStyle autoFitStyle;

        public BandsCollection Bands { get; private set; }

        /// <summary>
        /// Bands that a designer lists; kept only (the grid makes its band from its data source).
        /// </summary>
        public BandsCollection BandsSerializer { get; private set; } = new BandsCollection();

        public UIElementBorderStyle BorderStyle { get; set; }

        public DefaultableBoolean CaptionVisible { get; set; }

        public DefaultableBoolean ColumnChooserEnabled { get; set; }

        public GroupByBox GroupByBox { get; private set; }

        public int MaxColScrollRegions { get; set; }

        public int MaxRowScrollRegions { get; set; }

        public UltraGridOverride Override { get; private set; }

        public ScrollBounds ScrollBounds { get; set; }

        public ScrollStyle ScrollStyle { get; set; }

        /// <summary>
        /// NextCell: the Tab key moves to the next cell; NextControl: to the next control.
        /// </summary>
        public TabNavigation TabNavigation
        {
            get { return tabNavigation; }
            set
            {
                tabNavigation = value;
                if (Grid != null)
                {
                    Grid.View.StandardTab = value == TabNavigation.NextControl;
                }
            }
        }
        private TabNavigation tabNavigation;

        /// <summary>
        /// The grid's element, whose ElementFromPoint gives an element whose context is the row
        /// at that point of the grid; null for a layout without a grid.
        /// </summary>
        public UIElement UIElement
        {
            get { return Grid == null ? null : new UIElement(Grid, point => new UIElement(Grid.RowAt(point), null)); }
        }

        public ViewStyle ViewStyle { get; set; }

        public ViewStyleBand ViewStyleBand { get; set; }

        /// <summary>
        /// Loads a layout that Save wrote.
        /// </summary>
        public void Load(string filename)
        {
            using (Stream stream = File.OpenRead(filename))
            {
                LoadFromXml(stream);
            }
        }

        /// <summary>
        /// Applies a saved layout: the width, the hidden state and the position (the order of the
        /// columns) of each column named by a Column element's Key.
        /// </summary>
        public void LoadFromXml(Stream stream)
        {
            foreach (XElement element in XDocument.Load(stream).Descendants("Column").OrderBy(e => (int?)e.Attribute("Position") ?? 0))
            {
                UltraGridColumn column = Bands[0].Columns.Find((string)element.Attribute("Key"));
                if (column != null)
                {
                    column.Width = (int?)element.Attribute("Width") ?? column.Width;
                    column.Hidden = (bool?)element.Attribute("Hidden") ?? column.Hidden;
                    int? position = (int?)element.Attribute("Position");
                    if (position != null && column.GridColumn != null && position.Value < column.GridColumn.DataGridView.Columns.Count)
                    {
                        column.GridColumn.DisplayIndex = position.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the layout of the columns (key, width, hidden, position) to an XML file, whatever
        /// the categories.
        /// </summary>
        public void Save(string filename, PropertyCategories propertyCategories)
        {
            new XElement("Layout", Bands[0].Columns.Select(c => new XElement("Column", new XAttribute("Key", c.Key),
                new XAttribute("Width", c.Width), new XAttribute("Hidden", c.Hidden),
                new XAttribute("Position", c.GridColumn == null ? 0 : c.GridColumn.DisplayIndex)))).Save(filename);
        }

        internal void Changed()
        {
            if (Grid != null)
            {
                Grid.ApplyLayout();
            }
        }
    }

    public class GroupByBox
    {
        public GroupByBox()
        {
            Appearance = new Appearance();
            BandLabelAppearance = new Appearance();
            PromptAppearance = new Appearance();
            Hidden = true;
        }

        public Appearance Appearance { get; set; }

        public Appearance BandLabelAppearance { get; set; }

        public UIElementBorderStyle BorderStyle { get; set; }

        public bool Hidden { get; set; }

        public Appearance PromptAppearance { get; set; }
    }

    public class UltraGridOverride
    {
        private readonly UltraGridLayout layout;
        private AllowAddNew allowAddNew;
        private CellClickAction cellClickAction;
        private DefaultableBoolean rowSelectors;
        private SelectType selectTypeRow;

        internal UltraGridOverride(UltraGridLayout layout)
        {
            this.layout = layout;
            ActiveCellAppearance = new Appearance();
            ActiveRowAppearance = new Appearance();
            CardAreaAppearance = new Appearance();
            CellAppearance = new Appearance();
            FilterCellAppearanceActive = new Appearance();
            FilterRowAppearance = new Appearance();
            GroupByRowAppearance = new Appearance();
            HeaderAppearance = new Appearance();
            RowAppearance = new Appearance();
            SpecialRowSeparatorAppearance = new Appearance();
            TemplateAddRowAppearance = new Appearance();
            GroupByRowDescriptionMask = "[COLUMN]: [VALUE]";
        }

        public Appearance ActiveCellAppearance { get; set; }

        public Appearance ActiveRowAppearance { get; set; }

        /// <summary>
        /// Yes, TemplateOnBottom and FixedAddRowOnTop give the grid its row for new items (a
        /// DataGridView keeps it at the bottom).
        /// </summary>
        public AllowAddNew AllowAddNew
        {
            get { return allowAddNew; }
            set { allowAddNew = value; layout.Changed(); }
        }

        public AllowColMoving AllowColMoving { get; set; }

        public AllowColSwapping AllowColSwapping { get; set; }

        public DefaultableBoolean AllowDelete { get; set; }

        public DefaultableBoolean AllowGroupBy { get; set; }

        public DefaultableBoolean AllowRowFiltering { get; set; }

        public DefaultableBoolean AllowUpdate { get; set; }

        public UIElementBorderStyle BorderStyleCell { get; set; }

        public UIElementBorderStyle BorderStyleFilterCell { get; set; }

        public UIElementBorderStyle BorderStyleFilterRow { get; set; }

        public UIElementBorderStyle BorderStyleRow { get; set; }

        public Appearance CardAreaAppearance { get; set; }

        public Appearance CellAppearance { get; set; }

        public CellClickAction CellClickAction
        {
            get { return cellClickAction; }
            set { cellClickAction = value; layout.Changed(); }
        }

        public int CellPadding { get; set; }

        public ColumnAutoSizeMode ColumnAutoSizeMode { get; set; }

        public ColumnSizingArea ColumnSizingArea { get; set; }

        public Appearance FilterCellAppearanceActive { get; set; }

        public Appearance FilterRowAppearance { get; set; }

        public string FilterRowPrompt { get; set; }

        public FilterUIType FilterUIType { get; set; }

        public Appearance GroupByRowAppearance { get; set; }

        /// <summary>
        /// The text of a group-by row: [COLUMN] stands for the column's caption, [VALUE] for the
        /// group's value and [COUNT] for its number of rows.
        /// </summary>
        public string GroupByRowDescriptionMask { get; set; }

        public GroupByRowInitialExpansionState GroupByRowInitialExpansionState { get; set; }

        public Appearance HeaderAppearance { get; set; }

        public HeaderClickAction HeaderClickAction { get; set; }

        public HeaderStyle HeaderStyle { get; set; }

        public Appearance RowAppearance { get; set; }

        /// <summary>
        /// Kept only; a row's PerformAutoSize fits it to its cells.
        /// </summary>
        public RowSizing RowSizing { get; set; }

        public RowSelectorHeaderStyle RowSelectorHeaderStyle { get; set; }

        public DefaultableBoolean RowSelectors
        {
            get { return rowSelectors; }
            set { rowSelectors = value; layout.Changed(); }
        }

        public SelectType SelectTypeCell { get; set; }

        public SelectType SelectTypeCol { get; set; }

        public SelectType SelectTypeRow
        {
            get { return selectTypeRow; }
            set { selectTypeRow = value; layout.Changed(); }
        }

        public SpecialRowSeparator SpecialRowSeparator { get; set; }

        public Appearance SpecialRowSeparatorAppearance { get; set; }

        public SummaryDisplayAreas SummaryDisplayArea { get; set; }

        public SupportDataErrorInfo SupportDataErrorInfo { get; set; }

        public Appearance TemplateAddRowAppearance { get; set; }
    }

    public class BandsCollection : List<UltraGridBand>
    {
    }

    public class UltraGridBand
    {
        private bool colHeadersVisible = true;

        /// <summary>
        /// A band as a designer makes it, outside any grid.
        /// </summary>
        public UltraGridBand(string key, int parentIndex)
            : this(null)
        {
        }

        internal UltraGridBand(UltraGridLayout layout)
        {
            Layout = layout;
            Columns = new ColumnsCollection(this);
            SortedColumns = new SortedColumnsCollection(this);
            ColumnFilters = new ColumnFiltersCollection(this);
        }

        internal UltraGridLayout Layout { get; private set; }

        public bool ColHeadersVisible
        {
            get { return colHeadersVisible; }
            set { colHeadersVisible = value; Layout.Changed(); }
        }

        public ColumnFiltersCollection ColumnFilters { get; private set; }

        public ColumnsCollection Columns { get; private set; }

        public SortedColumnsCollection SortedColumns { get; private set; }

        /// <summary>
        /// Adds a new item to the grid's list and activates its row, as the add row does.
        /// </summary>
        public UltraGridRow AddNew()
        {
            return Layout == null || Layout.Grid == null ? null : Layout.Grid.AddNewRow();
        }
    }

    public class ColumnsCollection : IEnumerable<UltraGridColumn>
    {
        private readonly List<UltraGridColumn> columns = new List<UltraGridColumn>();

        internal ColumnsCollection(UltraGridBand band)
        {
            Band = band;
        }

        internal UltraGridBand Band { get; private set; }

        public int Count
        {
            get { return columns.Count; }
        }

        public UltraGridColumn this[int index]
        {
            get { return columns[index]; }
        }

        public UltraGridColumn this[string key]
        {
            get
            {
                UltraGridColumn column = Find(key);
                if (column == null)
                {
                    throw new ArgumentException("Key not found: " + key, "key");
                }
                return column;
            }
        }

        /// <summary>
        /// Adds an unbound column, whose cells keep the values given to them.
        /// </summary>
        public UltraGridColumn Add(string key, string caption)
        {
            return Add(new UltraGridColumn(this, key, caption, null));
        }

        /// <summary>
        /// Removes the unbound columns (those that Add(key, caption) added).
        /// </summary>
        public void ClearUnbound()
        {
            foreach (UltraGridColumn column in columns.Where(c => c.PropertyDescriptor == null).ToList())
            {
                columns.Remove(column);
                if (column.GridColumn != null && column.GridColumn.DataGridView != null)
                {
                    column.GridColumn.DataGridView.Columns.Remove(column.GridColumn);
                }
            }
        }

        public IEnumerator<UltraGridColumn> GetEnumerator()
        {
            return columns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal UltraGridColumn Add(UltraGridColumn column)
        {
            columns.Add(column);
            if (Band.Layout != null && Band.Layout.Grid != null)
            {
                Band.Layout.Grid.AddGridColumn(column);
            }
            return column;
        }

        internal void Clear()
        {
            columns.Clear();
        }

        internal UltraGridColumn Find(string key)
        {
            return columns.FirstOrDefault(c => c.Key == key);
        }
    }

    /// <summary>
    /// The columns that the rows are sorted by; a group-by column also groups them under group-by
    /// rows (the grid shows one level of grouping), and is not shown in the rows.
    /// </summary>
    public class SortedColumnsCollection : IEnumerable<UltraGridColumn>
    {
        private readonly List<UltraGridColumn> columns = new List<UltraGridColumn>();

        internal SortedColumnsCollection(UltraGridBand band)
        {
            Band = band;
        }

        internal UltraGridBand Band { get; private set; }

        public UltraGridColumn Add(string key, bool descending, bool groupBy)
        {
            UltraGridColumn column = Band.Columns[key];
            column.SortDescending = descending;
            column.IsGroupByColumn = groupBy;
            column.Apply();
            columns.Remove(column);
            columns.Add(column);
            if (Band.Layout.Grid != null)
            {
                Band.Layout.Grid.FillRows();
                Band.Layout.Grid.ApplyLayout();
            }
            return column;
        }

        public IEnumerator<UltraGridColumn> GetEnumerator()
        {
            return columns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal void Clear()
        {
            columns.Clear();
        }
    }

    public class UltraGridColumn
    {
        private Activation cellActivation;
        private DefaultableBoolean cellMultiLine;
        private string format;
        private int maxLength;
        private ColumnStyle style;
        private int width = 100;
        private bool hidden;

        /// <summary>
        /// A column as a designer makes it, outside any band.
        /// </summary>
        public UltraGridColumn(string key)
        {
            Key = key;
            Caption = key;
        }

        internal UltraGridColumn(ColumnsCollection columns, string key, string caption, PropertyDescriptor propertyDescriptor)
        {
            Band = columns.Band;
            Key = key;
            Caption = caption;
            PropertyDescriptor = propertyDescriptor;
        }

        public DefaultableBoolean AllowRowFiltering { get; set; }

        /// <summary>
        /// Kept only.
        /// </summary>
        public DefaultableBoolean AutoSizeEdit { get; set; }

        public UltraGridBand Band { get; private set; }

        public ButtonDisplayStyle ButtonDisplayStyle { get; set; }

        public string Caption { get; private set; }

        /// <summary>
        /// AllowEdit lets the cells be edited; ActivateOnly and NoEdit make them read-only;
        /// Disabled also greys them.
        /// </summary>
        public Activation CellActivation
        {
            get { return cellActivation; }
            set { cellActivation = value; Apply(); }
        }

        /// <summary>
        /// True wraps the cells' text (a row's PerformAutoSize then fits it).
        /// </summary>
        public DefaultableBoolean CellMultiLine
        {
            get { return cellMultiLine; }
            set { cellMultiLine = value; Apply(); }
        }

        /// <summary>
        /// The format string of the cells' values (a date's, for example).
        /// </summary>
        public string Format
        {
            get { return format; }
            set { format = value; Apply(); }
        }

        /// <summary>
        /// The most characters that may be typed into a cell; 0 for no limit.
        /// </summary>
        public int MaxLength
        {
            get { return maxLength; }
            set { maxLength = value; Apply(); }
        }

        /// <summary>
        /// False: Tab passes over the column's cells.
        /// </summary>
        public bool TabStop { get; set; } = true;

        /// <summary>
        /// The value that a new row's cell starts with.
        /// </summary>
        public object DefaultCellValue { get; set; }

        /// <summary>
        /// An editor for the column's cells: an UltraTextEditor masks them with its PasswordChar
        /// and adds its buttons while a cell is edited.
        /// </summary>
        public object EditorComponent { get; set; }

        public bool Hidden
        {
            get { return hidden; }
            set { hidden = value; Apply(); }
        }

        public string Key { get; private set; }

        /// <summary>
        /// The bound property, or null for an unbound column.
        /// </summary>
        public PropertyDescriptor PropertyDescriptor { get; private set; }

        /// <summary>
        /// Button shows the cells as buttons, which raise the grid's ClickCellButton.
        /// </summary>
        public ColumnStyle Style
        {
            get { return style; }
            set
            {
                bool wasButton = style == ColumnStyle.Button;
                style = value;
                if (wasButton != (style == ColumnStyle.Button) && GridColumn != null)
                {
                    Band.Layout.Grid.ReplaceGridColumn(this);
                }
            }
        }

        public DefaultableBoolean SupportDataErrorInfo { get; set; }

        /// <summary>
        /// An UltraCombo whose list gives the cells' values: a cell shows the display text of its
        /// value, and text typed into it is taken as the value that the list gives that text.
        /// </summary>
        public object ValueList { get; set; }

        public int Width
        {
            get { return width; }
            set { width = value; Apply(); }
        }

        internal DataGridViewColumn GridColumn { get; set; }

        internal bool IsGroupByColumn { get; set; }

        internal bool SortDescending { get; set; }

        internal void Apply()
        {
            if (GridColumn != null)
            {
                GridColumn.Width = width;
                GridColumn.Visible = !hidden && !IsGroupByColumn;
                bool readOnly = (PropertyDescriptor != null && PropertyDescriptor.IsReadOnly) || cellActivation != Activation.AllowEdit;
                if (GridColumn.ReadOnly != readOnly)
                {
                    GridColumn.ReadOnly = readOnly;
                }
                GridColumn.DefaultCellStyle.ForeColor = cellActivation == Activation.Disabled ? SystemColors.GrayText : Color.Empty;
                GridColumn.DefaultCellStyle.WrapMode = cellMultiLine == DefaultableBoolean.True ? DataGridViewTriState.True : DataGridViewTriState.NotSet;
                if (format != null)
                {
                    GridColumn.DefaultCellStyle.Format = format;
                }
                var textColumn = GridColumn as DataGridViewTextBoxColumn;
                if (textColumn != null && maxLength > 0)
                {
                    textColumn.MaxInputLength = maxLength;
                }
            }
        }
    }
}
