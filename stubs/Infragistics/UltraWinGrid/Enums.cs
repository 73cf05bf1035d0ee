// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinGrid): the grid's enums,
// with the values that the project sets.
namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>
    /// Declares the grid's options as plain lists of names, and each member's number comes only
    /// from its place in its list, counting from zero.
    /// </summary>
    public enum Activation { AllowEdit, ActivateOnly, NoEdit, Disabled }

    public enum AllowAddNew { Default, Yes, No, TemplateOnBottom, FixedAddRowOnTop }

    public enum AllowColMoving { Default, NotAllowed, WithinBand }

    public enum AllowColSwapping { Default, NotAllowed, WithinBand }

    public enum AutoFitStyle { None, ResizeAllColumns, ExtendLastColumn }

    public enum ButtonDisplayStyle { OnMouseEnter, Always }

    public enum CellClickAction { Default, Edit, EditAndSelectText, RowSelect, CellSelect }

    public enum ColumnAutoSizeMode { Default, None, VisibleRows, AllRowsInBand }

    public enum ColumnSizingArea { Default, HeadersOnly, EntireColumn }

    public enum ColumnStyle { Default, Edit, Button, DropDown, DropDownList, DropDownValidate, MaskedEditWithAllowEditOptions }

    public enum FilterComparisionOperator { Equals }

    public enum FilterUIType { Default, HeaderIcons, FilterRow }

    public enum GroupByRowInitialExpansionState { Default, Collapsed, Expanded }

    public enum HeaderClickAction { Default, Select, SortSingle, SortMulti }

    public enum PropertyCategories { ColScrollRegions, All }

    public enum RowSelectorHeaderStyle { Default, SeparateElement, ExtendFirstColumn, ColumnChooserButton }

    public enum RowSizing { Default, AutoFree }

    public enum ScrollBounds { ScrollToLastItem, ScrollToFill }

    public enum ScrollStyle { Deferred, Immediate }

    public enum SelectType { Default, None, Single, SingleAutoDrag, Extended }

    public enum SpecialRowSeparator { Default, None, TemplateAddRow, FilterRow }

    public enum SummaryDisplayAreas { Default, None }

    public enum SupportDataErrorInfo { None, RowsOnly, CellsOnly, RowsAndCells }

    public enum TabNavigation { NextCell, NextControl }

    public enum UltraGridAction { AboveCell, AboveRow, BelowCell, EnterEditMode, ExitEditMode, PrevCell }

    public enum UpdateMode { OnRowChangeOrLostFocus, OnRowChange, OnCellChange, OnUpdate }

    public enum ViewStyle { SingleBand, MultiBand }

    public enum ViewStyleBand { Vertical, Horizontal, OutlookGroupBy }
}
