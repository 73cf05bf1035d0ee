/*
 * Shows service notes in a grid bound to a ServiceNotesDataSource, with event handlers wired in
 * the constructor. The layout handler turns on a filter row, single-column header sorting and
 * auto-sized multi-line note cells, and makes the timestamp and user columns read-only. When a row
 * is activated, a new row goes straight into editing its note cell, while an existing row is
 * editable only for roles at or above NetworkAdministrator. Deleting rows first asks the user to
 * confirm in a Yes/No message box.
 */
namespace Zenvatec.Grids {
  using Infragistics.Win;
  using Infragistics.Win.UltraWinGrid;
  using Zenvatec.DataSources;
  using Zenvatec.Properties;
  using Zenvatec.Security;
  using Zenvatec.TapWatch.Shared.Security;
  using System;
  using System.Windows.Forms;

  internal class ServiceNoteGrid : TapWatchGridBase {
    #region Constructor

    public ServiceNoteGrid() : base() {
      this.AfterRowActivate += new EventHandler( this.ServiceNotesGrid_AfterRowActivate );
      this.InitializeLayout += new InitializeLayoutEventHandler( this.ServiceNotesGrid_InitializeLayout );
      this.InitializeRow += new InitializeRowEventHandler( ServiceNoteGrid_InitializeRow );
      this.BeforeRowFilterDropDown += new BeforeRowFilterDropDownEventHandler( ServiceNoteGrid_BeforeRowFilterDropDown );
    }

    #endregion

    #region Methods

    #region Overrides

    #region Public

    /// <summary>
    /// Sets up the grid's data source.
    /// </summary>
    public override void SetDataSource() {
      base.SetDataSource();
      this.DataSource = new ServiceNotesDataSource();
      base.PostSetDataSource();
    }

    /// <summary>
    /// Sets the appearance and functionality of the grid.
    /// </summary>
    public override void SetInitialSettings() {
      // This indexes the band's columns by key, so it relies on the data source already being
      // bound and the columns existing.
      this.DisplayLayout.Bands[0].Columns[Columns.ServiceNotesTimeStamp].Width = Settings.Default.ColumnWidthMedium;
      this.DisplayLayout.Bands[0].Columns[Columns.ServiceNotesUser].Width      = Settings.Default.ColumnWidthLarge;
    }

    #endregion

    #region Private

    private static void ServiceNoteGrid_InitializeRow( object sender, InitializeRowEventArgs e ) {
      // With RowSizing.AutoFree set in the layout handler, each row grows to fit its multi-line
      // note text.
      e.Row.PerformAutoSize();
    }

    #endregion

    #endregion

    #region Events

    private static void ServiceNoteGrid_BeforeRowFilterDropDown( object sender, BeforeRowFilterDropDownEventArgs e ) {
      if ( e.Column.Key.Equals( Columns.ServiceNotesTimeStamp ) ) {
        // The timestamp filter list is ordered by value with the newest entries first.
        e.ValueList.SortStyle = ValueListSortStyle.DescendingByValue;
      }
    }

    private void ServiceNotesGrid_AfterRowActivate( object sender, EventArgs e ) {
      this.ActiveRow.Selected = true;
      if ( this.ActiveRow != null ) {
        // If it's a new row, just default to editing mode activated
        if ( this.ActiveRow.IsAddRow ) {
          // AllowUpdate is a layout-wide override, so whatever is set here holds for every row
          // until the next row activation changes it.
          this.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.True;
          this.ActiveRow.Cells[ Columns.ServiceNotesNote ].Activate();
          this.PerformAction( UltraGridAction.EnterEditMode );
        } else {  // Set editable status
          // Users below NetworkAdministrator can still view existing notes, but cannot edit them.
          if ( SecurityClient.IsGreaterThanOrEquals( Role.NetworkAdministrator ) ) {
            this.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.True;
          } else {
            this.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
          }
        }
      }
    }

    /// <summary>
    /// Confirm that the user wants to delete the row(s).
    /// </summary>
    /// <param name="e">Event arguments</param>
    protected override void OnBeforeRowsDeleted( BeforeRowsDeletedEventArgs e ) {
      // Don't display default prompt...
      e.DisplayPromptMsg = false;
      // Button2 makes "No" the default, so pressing Enter does not delete anything.
      if ( TopMostMessageBox.Show( "Are you sure you want to delete this comment?", "Confirm Action", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2 ) == System.Windows.Forms.DialogResult.Yes ) {
        base.OnBeforeRowsDeleted( e );
      } else {
        // Cancelling the event keeps the rows in the grid.
        e.Cancel = true;
      }
    }

    private void ServiceNotesGrid_InitializeLayout( object sender, InitializeLayoutEventArgs e ) {
      this.DisplayLayout.AutoFitStyle = AutoFitStyle.ExtendLastColumn;
      this.DisplayLayout.Override.RowSelectors = DefaultableBoolean.True;
      this.DisplayLayout.Override.AllowRowFiltering = DefaultableBoolean.True;
      this.DisplayLayout.Override.RowSelectors = DefaultableBoolean.True;
      this.DisplayLayout.Override.FilterUIType = FilterUIType.FilterRow;
      this.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortSingle;
      this.DisplayLayout.Override.RowSizing = RowSizing.AutoFree;
      this.DisplayLayout.TabNavigation = TabNavigation.NextCell;
      // Timestamps are shown using the shared resource format string.
      this.DisplayLayout.Bands[0].Columns[Columns.ServiceNotesTimeStamp].Format = Resources.StandardDateTimeFormat;
      this.DisplayLayout.Bands[0].Columns[Columns.ServiceNotesNote].CellMultiLine   = DefaultableBoolean.True;
      this.DisplayLayout.Bands[0].Columns[Columns.ServiceNotesNote].AutoSizeEdit    = DefaultableBoolean.True;
      // Timestamp and user cells cannot be entered at all, so only the note column can be edited.
      this.DisplayLayout.Bands[0].Columns[Columns.ServiceNotesTimeStamp].CellActivation = Activation.NoEdit;
      this.DisplayLayout.Bands[0].Columns[Columns.ServiceNotesUser].CellActivation      = Activation.NoEdit;
    }
    #endregion
    #endregion
  }
}
