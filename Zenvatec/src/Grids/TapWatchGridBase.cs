using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.IO;
using System.Runtime.CompilerServices;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;
using System.ComponentModel;

namespace Zenvatec.Grids
{
    /// <summary>
    /// Base for the application's grids. It keeps keyboard navigation and right-click activation
    /// the same everywhere, saves and restores each grid type's layout per user, and publishes the
    /// active row's Tag as Context.ActiveEntityID.
    /// </summary>
    [DesignTimeVisible(false)]
    public abstract class TapWatchGridBase : UltraGrid
    {
        #region Declarations
        private bool isUnloading;
        private EventHandler<EventArgs> AllFiltersClearedEvent;
        private bool alreadyInitialized;
        /// <summary>
        /// Layouts go under the roaming application data folder of the current Windows user.
        /// </summary>
        private readonly string applicationDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\TapWatch3";
        private Object lockDatFile = new Object();
        #endregion

        #region Constructor

        internal TapWatchGridBase()
        {
            this.KeyDown += new KeyEventHandler(Grid_KeyDown);
            this.MouseDown += new MouseEventHandler(TapWatchGridBase_MouseDown);
            this.GotFocus += new EventHandler(TapWatchGridBase_GotFocus);
            this.LostFocus += new EventHandler(TapWatchGridBase_LostFocus);
            this.AfterRowActivate += new EventHandler(TapWatchGridBase_AfterRowActivate);
            this.InitializeRowsCollection += new InitializeRowsCollectionEventHandler(TapWatchGridBase_InitializeRowsCollection);
            this.InitializeLayout += new InitializeLayoutEventHandler(TapWatchGridBase_InitializeLayout);
            this.BeforeCustomRowFilterDialog += new BeforeCustomRowFilterDialogEventHandler(TapWatchGridBase_BeforeCustomRowFilterDialog);
        }

        #endregion

        #region Private Members

        protected override void OnPaint(PaintEventArgs e)
        {
            // Painting is queued through the main form so it runs on the UI thread. A failed paint
            // is traced and the control is invalidated, so it tries to paint again instead of
            // throwing.
            Context.MainForm.BeginInvokeIfRequired(() => {
                try
                {
                    base.OnPaint(e);
                }
                catch (Exception ex)
                {
                    Utility.TraceInformation("TapWatchGridBase.OnPaint():" + ex.Message);
                    Invalidate();
                }
            }
            );
        }

        private string layoutFile
        {
            get
            {
                // The file name comes from the runtime type name, so every instance of one grid
                // subclass shares a single layout file.
                return applicationDataFolder + @"\" + GetType().Name + @".dat";
            }
        }

        /// <summary>
        /// Handles the TapWatchFormBase unLoad event for any grids on the current form
        /// </summary>
        public void OnUnload()
        {
            // Set before the startup check so that LostFocus stops saving once unloading has
            // begun, even when this call returns early.
            isUnloading = true;
            // PropertyGrid is the exception: it still saves during startup.
            if (Context.InitializingSiteForms && !(this is PropertyGrid))
                return;  // Skip frequent saves of updated layouts on bootup.

            PersistLayout();
        }

        public void DeleteLayout()
        {
            // The same lock object as for saving, so a delete cannot run while this grid is
            // writing or loading its file.
            lock (lockDatFile)
            {
                //Use the same lockfile mechanism as when persisting layout to prevent errors
                //when multi-threading on site form.
                Context.ActiveEntityID = null;

                if (!Directory.Exists(applicationDataFolder))
                    return;

                // A file held by another process is left as it is. Any other failure to delete is
                // ignored.
                if (!Utility.IsFileLocked(layoutFile))
                {
                    try
                    {
                        Delete(layoutFile);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private void Delete(string file)
        {
            File.Delete(file);
        }

        public void PersistLayout()
        {
            lock (lockDatFile)
            {
                //Use the same lockfile mechanism as when persisting layout to prevent crazy
                // errors when multithreading on site form.

                Context.ActiveEntityID = null;

                if (!Directory.Exists(applicationDataFolder))
                    Directory.CreateDirectory(applicationDataFolder);


                // If the file is locked the save is skipped, and errors are swallowed, so a layout
                // that cannot be written never interrupts the user.
                if (!Utility.IsFileLocked(layoutFile))
                {
                    try
                    {
                        // All property categories are saved, and the layout is written to this
                        // grid type's file.
                        this.DisplayLayout.Save(layoutFile, PropertyCategories.All);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Raises the AllFiltersCleared event
        /// </summary>
        public void RaiseAllFiltersCleared()
        {
            // The event is raised with a null sender and null args, so handlers must not rely on
            // either.
            if (AllFiltersClearedEvent != null)
                AllFiltersClearedEvent(null, null);
        }

        /// <summary>
        /// Set the data source of the grid
        /// </summary>
        public virtual void SetDataSource()
        {
            // Subclasses load their data after this BeginUpdate. PostSetDataSource must be called
            // afterwards to balance it with EndUpdate, or the grid stays frozen.
            this.BeginUpdate();
        }

        /// <summary>
        /// Called by Site Forms to complete setting a datasource when we don't use SetDataSource.
        /// </summary>
        public virtual void PostSetDataSource()
        {
            this.EndUpdate();
            // No row is left active after a reload, so stale selection state is not carried over.
            this.ActiveRow = null;
        }

        /// <summary>
        /// Removes All rows and prepares for a SetDataSource.
        /// </summary>
        public void ClearAllRows()
        {
            // Every row is selected and then deleted without a confirmation prompt.
            this.Selected.Rows.AddRange((UltraGridRow[])Rows.All);
            this.DeleteSelectedRows(false);
        }

        public virtual void SetInitialSettings()
        {
        }

        public virtual void SetPostInitialSettings()
        {
        }

        /// <summary>
        /// Initializes the grid's appearance settings to normalized legible defaults.
        /// </summary>
        protected override void InitLayout()
        {
            DisplayLayout.Appearance.BackColor = System.Drawing.SystemColors.Window;
            DisplayLayout.Appearance.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            DisplayLayout.AutoFitStyle = AutoFitStyle.ExtendLastColumn;
            DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            DisplayLayout.GroupByBox.Hidden = true;
            DisplayLayout.ScrollBounds = ScrollBounds.ScrollToFill;
            DisplayLayout.ScrollStyle = ScrollStyle.Immediate;
            DisplayLayout.ViewStyleBand = ViewStyleBand.OutlookGroupBy;
        }

        /// <summary>
        /// Allows Forms to implement an event when 'Clear All Filters' is invoked.
        /// </summary>
        public event EventHandler<EventArgs> AllFiltersCleared
        {
            // Synchronized add and remove lock the instance, so subscribing from several threads
            // cannot lose a handler.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                AllFiltersClearedEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                AllFiltersClearedEvent -= value;
            }
        }
        #endregion

        #region Event Handlers

        private static void TapWatchGridBase_BeforeCustomRowFilterDialog(object sender, BeforeCustomRowFilterDialogEventArgs e)
        {
            e.CustomRowFiltersDialog.Icon = Context.MainForm.Icon;
        }

        protected virtual void Grid_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    if (this.ActiveRow != null)
                    {
                        if (this.ActiveRow.IsAddRow)
                        {
                            // Pressing Enter or Down on the add-new row first commits it, so the
                            // new row is not lost when focus moves.
                            this.ActiveRow.Update();
                        }
                    }
                    this.PerformAction(UltraGridAction.ExitEditMode);
                    e.Handled = true;
                    // SuppressKeyPress stops the grid's own Enter handling. The AboveRow and
                    // PrevCell actions that follow move the active position back.
                    e.SuppressKeyPress = true;
                    this.PerformAction(UltraGridAction.AboveRow);
                    this.PerformAction(UltraGridAction.PrevCell);
                    break;

                case Keys.Down:
                    if (this.ActiveRow != null)
                    {
                        if (this.ActiveRow.IsAddRow)
                        {
                            this.ActiveRow.Update();
                        }
                    }
                    if (this.ActiveCell != null)
                    {
                        // Up and Down are not taken over on button cells, so those cells keep the
                        // grid's default key behaviour.
                        if (this.ActiveCell.StyleResolved != ColumnStyle.Button)
                        {
                            // The grid moves one cell without extending the selection and then
                            // enters edit mode, so arrow keys move from editor to editor.
                            this.PerformAction(UltraGridAction.BelowCell, false, false);
                            e.Handled = true;
                            this.PerformAction(UltraGridAction.AboveRow);
                            this.PerformAction(UltraGridAction.EnterEditMode);
                        }
                    }
                    break;

                case Keys.Up:
                    if (this.ActiveCell != null)
                    {
                        if (this.ActiveCell.StyleResolved != ColumnStyle.Button)
                        {
                            this.PerformAction(UltraGridAction.AboveCell, false, false);
                            e.Handled = true;
                            this.PerformAction(UltraGridAction.AboveRow);
                            this.PerformAction(UltraGridAction.EnterEditMode);
                        }
                    }
                    break;
                case Keys.Right:
                    break;
            }
        }

        /// <summary>
        /// When the active row of the grid changes we store the changed row's
        /// Tag into the Context.ActiveEntityID property.
        /// </summary>
        private void TapWatchGridBase_AfterRowActivate(object sender, EventArgs e)
        {
            if (ActiveRow != null && ActiveRow.ListObject != null && ActiveRow.ListObject is Infragistics.Win.UltraWinDataSource.UltraDataRow)
            {
                object entityID = ((Infragistics.Win.UltraWinDataSource.UltraDataRow)(ActiveRow.ListObject)).Tag;
                Context.ActiveEntityID = entityID;
            }
        }

        /// <summary>
        /// When the grid gets focus we set the Context.ActiveEntityID to the
        /// active row's Tag
        /// </summary>
        private void TapWatchGridBase_GotFocus(object sender, EventArgs e)
        {
            if (ActiveRow != null && ActiveRow.ListObject != null && ActiveRow.ListObject is Infragistics.Win.UltraWinDataSource.UltraDataRow)
            {
                object entityID = ((Infragistics.Win.UltraWinDataSource.UltraDataRow)(ActiveRow.ListObject)).Tag;
                Context.ActiveEntityID = entityID;
            }
        }

        /// <summary>
        /// We're calling SetInitialSettings() and SetPostInitialSettings() 
        /// because in this instance we know that InitializedLayout occurs only
        /// once (on control load).  This approach works differently from the
        /// normal SetInitialSettings() and SetPostInitialSettings().  Subclasses
        /// of TapWatchGridBase still call these methods but they'll get called
        /// multiple times instead of just once.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TapWatchGridBase_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // InitializeLayout can fire on every rebind, but the saved layout is restored only the
            // first time.
            if (alreadyInitialized)
                return;
            alreadyInitialized = true;

            // Initial settings come first, then the saved layout overrides them, then post
            // settings have the final say over the loaded layout.
            SetInitialSettings();

            if (Directory.Exists(applicationDataFolder))
            {
                lock (lockDatFile)
                {
                    if (File.Exists(layoutFile))
                    {
                        try
                        {
                            this.DisplayLayout.Load(layoutFile);
                        }
                        catch (Exception)
                        {
                            //If there was an exception loading we need to get rid of the file
                            //Because we try to load it each time.
                            //This block Trys to manage the problem.
                            try
                            {
                                // A file that fails to load is deleted, so the same bad file does
                                // not fail on every later start. Default settings are used
                                // instead.
                                File.Delete(layoutFile);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }

            SetPostInitialSettings();
        }

        /// <summary>
        /// Sets the Context.ActiveEntityID to null if the grid has no rows
        /// </summary>
        private void TapWatchGridBase_InitializeRowsCollection(object sender, InitializeRowsCollectionEventArgs e)
        {
            // An empty grid clears the active entity, so commands cannot act on a row that is no
            // longer shown.
            if (this.Rows.Count == 0)
                Context.ActiveEntityID = null;
        }

        /// <summary>
        /// Saves the display layout when the grid loses focus.
        /// (Sorting favorites, CondensedMode, column widths)
        /// </summary>
        private void TapWatchGridBase_LostFocus(object sender, EventArgs e)
        {
            if (isUnloading)
                return;

            // During startup only PropertyGrid saves when it loses focus, matching OnUnload.
            if (Context.InitializingSiteForms && !(this is PropertyGrid))
                return;  // Skip frequent saves of updated layouts on bootup.

            // The lock is taken again inside PersistLayout. This is allowed because a Monitor lock
            // can be re-entered by the thread that holds it.
            lock (lockDatFile)
            {
                Context.ActiveEntityID = null;

                if (!Directory.Exists(applicationDataFolder))
                    Directory.CreateDirectory(applicationDataFolder);

                if (Utility.IsFileLocked(layoutFile))
                    return;
                PersistLayout();
            }
        }

        /// <summary>
        /// When the user right-clicks on the grid, if that cell is not active then
        /// we activate it.  This allows us to use Activation logic to run through
        /// commands that can update/add/disable/validate etc. when right clicking
        /// an unactive row.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TapWatchGridBase_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;

            if (this.DisplayLayout.UIElement == null)
                return;

            UIElement element = this.DisplayLayout.UIElement.ElementFromPoint(e.Location);
            if (element == null)
                return;

            UltraGridRow row = element.GetContext(typeof(UltraGridRow)) as UltraGridRow;

            // Only data rows are activated, so a right-click on a header, a group-by row or the
            // filter row does not change the active row.
            if (row != null && row.IsDataRow)
                row.Activated = true;
        }

        #endregion

    }
}
