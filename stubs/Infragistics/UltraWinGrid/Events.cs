// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinGrid): the events that the
// grid raises and the project handles.
using System;
using System.ComponentModel;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>
    /// Defines the grid's event delegates and their argument classes, each of which only holds the
    /// values given to its constructor. The classes built on CancelEventArgs also carry a Cancel
    /// flag that handlers can set for the raising code to read afterwards. Besides Cancel,
    /// DisplayPromptMsg is the only property a handler can change; every other property has a
    /// private setter.
    /// </summary>
    public delegate void InitializeLayoutEventHandler(object sender, InitializeLayoutEventArgs e);

    public delegate void InitializeRowEventHandler(object sender, InitializeRowEventArgs e);

    public delegate void RowEventHandler(object sender, RowEventArgs e);

    public delegate void CancelableRowEventHandler(object sender, CancelableRowEventArgs e);

    public delegate void DoubleClickRowEventHandler(object sender, DoubleClickRowEventArgs e);

    public delegate void AfterSelectChangeEventHandler(object sender, AfterSelectChangeEventArgs e);

    public delegate void CellEventHandler(object sender, CellEventArgs e);

    public delegate void BeforeCellUpdateEventHandler(object sender, BeforeCellUpdateEventArgs e);

    public delegate void BeforeRowsDeletedEventHandler(object sender, BeforeRowsDeletedEventArgs e);

    public delegate void AfterRowFilterChangedEventHandler(object sender, AfterRowFilterChangedEventArgs e);

    public delegate void BeforeRowFilterDropDownEventHandler(object sender, BeforeRowFilterDropDownEventArgs e);

    public delegate void BeforeCustomRowFilterDialogEventHandler(object sender, BeforeCustomRowFilterDialogEventArgs e);

    public delegate void InitializeRowsCollectionEventHandler(object sender, InitializeRowsCollectionEventArgs e);

    public class InitializeLayoutEventArgs : EventArgs
    {
        public InitializeLayoutEventArgs(UltraGridLayout layout) { Layout = layout; }

        public UltraGridLayout Layout { get; private set; }
    }

    public class InitializeRowEventArgs : EventArgs
    {
        public InitializeRowEventArgs(UltraGridRow row) { Row = row; }

        public UltraGridRow Row { get; private set; }
    }

    public class RowEventArgs : EventArgs
    {
        public RowEventArgs(UltraGridRow row) { Row = row; }

        public UltraGridRow Row { get; private set; }
    }

    public class CancelableRowEventArgs : CancelEventArgs
    {
        public CancelableRowEventArgs(UltraGridRow row) { Row = row; }

        public UltraGridRow Row { get; private set; }
    }

    public class DoubleClickRowEventArgs : EventArgs
    {
        public DoubleClickRowEventArgs(UltraGridRow row) { Row = row; }

        public UltraGridRow Row { get; private set; }
    }

    public class AfterSelectChangeEventArgs : EventArgs
    {
    }

    public class CellEventArgs : EventArgs
    {
        public CellEventArgs(UltraGridCell cell) { Cell = cell; }

        public UltraGridCell Cell { get; private set; }
    }

    public class BeforeCellUpdateEventArgs : CancelEventArgs
    {
        public BeforeCellUpdateEventArgs(UltraGridCell cell, object newValue) { Cell = cell; NewValue = newValue; }

        /// <summary>
        /// The cell, whose Value is still the old value.
        /// </summary>
        public UltraGridCell Cell { get; private set; }

        public object NewValue { get; private set; }
    }

    public class BeforeRowsDeletedEventArgs : CancelEventArgs
    {
        public BeforeRowsDeletedEventArgs(bool displayPromptMsg) { DisplayPromptMsg = displayPromptMsg; }

        /// <summary>
        /// Whether the grid asks the user before it deletes the rows.
        /// </summary>
        public bool DisplayPromptMsg { get; set; }
    }

    public class AfterRowFilterChangedEventArgs : EventArgs
    {
    }

    public class BeforeRowFilterDropDownEventArgs : CancelEventArgs
    {
        public BeforeRowFilterDropDownEventArgs(UltraGridColumn column, ValueList valueList) { Column = column; ValueList = valueList; }

        public UltraGridColumn Column { get; private set; }

        public ValueList ValueList { get; private set; }
    }

    public class BeforeCustomRowFilterDialogEventArgs : CancelEventArgs
    {
        public BeforeCustomRowFilterDialogEventArgs(CustomRowFiltersDialog dialog) { CustomRowFiltersDialog = dialog; }

        public CustomRowFiltersDialog CustomRowFiltersDialog { get; private set; }
    }

    /// <summary>
    /// The dialog of a column's custom row filters; this stand-in shows none.
    /// </summary>
    public class CustomRowFiltersDialog : System.Windows.Forms.Form
    {
    }

    public class InitializeRowsCollectionEventArgs : EventArgs
    {
    }
}
