/*
 * Shows one data object as an editable property grid, with one grid row per presentation field,
 * grouped by each field's group. Initialize wires the grid events. The first Layout event binds
 * the grid to a proxy over the lazily loaded data source and sets each visible row's editor. Grid
 * focus and activation publish this control, its data source and the active field to the shared
 * presentation context. Focus also claims that context's update, refresh and cancel requests.
 */
using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Zenvatec.Properties;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win;

namespace Zenvatec.Presentation.Windows
{
	public class FieldBrowser : UserControl, IPresentationControl
	{
		#region Properties

		/// <summary>
		/// Cache filled on first read of the DataSource property; the update handler reads this
		/// field directly.
		/// </summary>
		private object dataSource;
		private System.IO.IsolatedStorage.IsolatedStorageFile isolatedStorage;
		private string settingsFileName;

		/// <summary>
		/// Determines whether to fetch data immediately.
		/// </summary>
		public bool ShouldPerformFetch { get; set; }

		#endregion

		/// <summary>
		/// Only disposed in Dispose; stays null unless designer code assigns it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// InitializeComponent must run first, because Initialize attaches handlers to fieldGrid,
		/// which InitializeComponent creates.
		/// </summary>
		public FieldBrowser(IProviderCatalog providerCatalog, PresentationBase presentation, object dataContext, string title, string key, Action updateAction, Action deleteAction, Func<object> getDataSource, bool shouldPerformFetch, object criteria)
		{
			this.InitializeComponent();

			this.Initialize(providerCatalog, presentation, dataContext, title, key, updateAction, deleteAction, getDataSource, shouldPerformFetch, criteria);
		}

		#region IPresentationControl Members

		public object Criteria { get; set; }

		public object DataContext { get; set; }

		public Action DeleteAction { get; set; }

		public Func<object> GetDataSource { get; set; }

		public System.Drawing.Icon Icon { get; set; }

		public bool IsDirty { get; private set; }

		public string Key { get; set; }

		public PresentationBase Presentation { get; private set; }

		public IProviderCatalog ProviderCatalog { get; set; }

		public string Title { get; set; }

		public Action UpdateAction { get; set; }

		public void Initialize(IProviderCatalog providerCatalog, PresentationBase presentation, object dataContext, string title, string key, Action updateAction, Action deleteAction, Func<object> getDataSource, bool shouldPerformFetch, object criteria)
		{
			this.ProviderCatalog = providerCatalog;
			this.Presentation = presentation;
			this.DataContext = dataContext;
			this.Title = title;
			this.Key = key;
			this.UpdateAction = updateAction;
			this.DeleteAction = deleteAction;
			this.GetDataSource = getDataSource;
			this.ShouldPerformFetch = shouldPerformFetch;
			this.Criteria = criteria;

			// Entering the control forwards focus to the grid, which raises GotFocus and claims
			// the presentation context commands.
			base.Enter += new EventHandler(this.FieldBrowser_Enter);
			// Cell edits are written to the bound field when the active row changes or the grid
			// loses focus.
			this.fieldGrid.UpdateMode = UpdateMode.OnRowChangeOrLostFocus;

			this.fieldGrid.GotFocus += new EventHandler(this.FieldGrid_GotFocus);
			this.fieldGrid.AfterRowActivate += new EventHandler(this.FieldGrid_AfterRowActivate);
			this.fieldGrid.AfterCellActivate += new EventHandler(this.FieldGrid_AfterCellActivate);
			this.fieldGrid.AfterSelectChange += new AfterSelectChangeEventHandler(this.fieldGrid_AfterSelectChange);
		}

		#endregion

		private void FieldBrowser_Enter(object sender, EventArgs e)
		{
			this.fieldGrid.Select();
		}

		private void fieldGrid_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
		{
			this.SetContext();
		}

		private object DataSource
		{
			get 
			{
				// GetDataSource runs once per control; later reads return the cached object. An
				// object that is not yet filled is initialized with DataContext and fetched with
				// Criteria only when ShouldPerformFetch is set, so it may stay empty.
				if (this.dataSource == null)
				{
					this.dataSource = this.GetDataSource();

					if (!this.dataSource.ToBindable().IsFilled)
					{
						this.dataSource.ToBindable().Initialize(this.DataContext);

						if (this.ShouldPerformFetch)
						{
							this.dataSource.ToBindable().Fetch(this.Criteria);
						}
					}
				}

				return this.dataSource;
			}
		}

		private void FieldBrowser_Layout(object sender, LayoutEventArgs e)
		{
			// Unsubscribes first, so binding and editor setup run only on the first layout pass.
			this.Layout -= new System.Windows.Forms.LayoutEventHandler(this.FieldBrowser_Layout);
			// This is normally the first read of DataSource, so it triggers the lazy load.
			this.fieldGrid.DataSource = new PresentationProxy(this.DataSource, this.Presentation).Fields;

			// Lets the third column show validation errors reported by the bound field objects.
			this.fieldGrid.DisplayLayout.Bands[0].Columns[2].SupportDataErrorInfo = DefaultableBoolean.True;
			// Make the column headers invisible to make the grid appear more like a property grid.
			this.fieldGrid.DisplayLayout.Bands[0].ColHeadersVisible = false;

			// The third argument makes Group a group-by column, so top-level rows become group
			// rows, in ascending order. That is why the loop below walks each group row's child
			// band.
			this.fieldGrid.DisplayLayout.Bands[0].SortedColumns.Add("Group", false, true);

			this.fieldGrid.DisplayLayout.Override.GroupByRowInitialExpansionState = GroupByRowInitialExpansionState.Expanded;
			this.fieldGrid.DisplayLayout.Override.GroupByRowDescriptionMask = "[VALUE]";

			// Later checks below overwrite EditorControl. A field with a password character
			// replaces a selection combo, and a file-browser field replaces both.
			foreach (UltraGridRow rootRow in this.fieldGrid.Rows)
			{
				foreach (UltraGridRow row in rootRow.ChildBands[0].Rows)
				{
					PresentationProxyField proxyItem = (PresentationProxyField)row.ListObject;
					PresentationField presentationField = proxyItem.GetPresentationField();

					// Fields not shown in detail stay bound but are hidden.
					if (presentationField.IsShownInDetail)
					{
						UltraGridCell cell = row.Cells["Value"];

						if (presentationField.SelectionDataSource != null)
						{
							cell.EditorControl = new Combo(this.ProviderCatalog, presentationField.SelectionDataSource);
						}

						if (presentationField.Setter == null)
						{
							// Without a setter the cell can be activated but not edited.
							cell.Activation = Activation.ActivateOnly;
						}

						// char.MinValue is treated as "no password character".
						if (presentationField.PasswordCharacter != char.MinValue)
						{
							Infragistics.Win.UltraWinEditors.UltraTextEditor editor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
							editor.PasswordChar = presentationField.PasswordCharacter;
							cell.EditorControl = editor;
						}

						// Adds a "..." button whose click opens a file dialog for this cell.
						if (!string.IsNullOrEmpty(presentationField.FileBrowserInfo.InitialDirectory))
						{
							Infragistics.Win.UltraWinEditors.EditorButton editorButton = new Infragistics.Win.UltraWinEditors.EditorButton("FileBrowser");
							editorButton.Text = "...";

							Infragistics.Win.UltraWinEditors.UltraTextEditor editor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
							editor.ButtonsRight.Add(editorButton);
							editor.EditorButtonClick += new Infragistics.Win.UltraWinEditors.EditorButtonEventHandler(this.fileBrowserEditor_EditorButtonClick);

							cell.EditorControl = editor;
						}
					}
					else
					{
						row.Hidden = true;
					}
				}
			}

			this.Dock = DockStyle.Fill;
		}

		private void FieldGrid_AfterCellActivate(object sender, EventArgs e)
		{
			this.SetContext();
		}

		private void FieldGrid_AfterRowActivate(object sender, EventArgs e)
		{
			this.SetContext();
		}

		private void FieldGrid_GotFocus(object sender, EventArgs e)
		{
			// Plain assignment, not +=, so whichever browser last got focus replaces any earlier
			// handlers and alone receives the commands.
			ApplicationContext.PresentationContext.UpdateRequested = new EventHandler<PresentationContextUpdateRequestedEventArgs>(this.PresentationContext_UpdateRequested);
			ApplicationContext.PresentationContext.RefreshRequested = new EventHandler<PresentationContextRefreshRequestedEventArgs>(this.PresentationContext_RefreshRequested);
			ApplicationContext.PresentationContext.CancelRequested = new EventHandler<PresentationContextCancelRequestedEventArgs>(this.PresentationContext_CancelRequested);

			this.SetContext();
		}

		private void fieldGrid_InitializeRow(object sender, InitializeRowEventArgs e)
		{
			PresentationProxyField proxyItem = (PresentationProxyField)e.Row.ListObject;
			PresentationField presentationField = proxyItem.GetPresentationField();

			if (presentationField.IsShownInDetail)
			{
			}
		}

		private void fileBrowserEditor_EditorButtonClick(object sender, Infragistics.Win.UltraWinEditors.EditorButtonEventArgs e)
		{
			OpenFileDialog fileDialog = new OpenFileDialog();
			// The cell is looked up by matching field name in Presentation.Fields. If no name
			// matches, the dialog opens with its default settings.
			UltraGridCell cell = (UltraGridCell)e.Context;

			foreach (PresentationField presentationField in this.Presentation.Fields)
			{
				if (presentationField.Name == ((PresentationProxyField)cell.Row.ListObject).GetPresentationField().Name)
				{
					fileDialog.DefaultExt = presentationField.FileBrowserInfo.DefaultFileExtension;
					fileDialog.InitialDirectory = presentationField.FileBrowserInfo.InitialDirectory;
					fileDialog.Filter = presentationField.FileBrowserInfo.Filter;
					break;
				}
			}

			if (fileDialog.ShowDialog() == DialogResult.OK)
			{
				cell.SetValue(fileDialog.FileName, true);
			}
		}

		private void PresentationContext_CancelRequested(object sender, PresentationContextCancelRequestedEventArgs e)
		{
			// Moving the active cell to the first column takes activation away from a cell that
			// may be in edit mode, before the changes are cancelled.
			if (this.fieldGrid.ActiveRow != null)
			{
				this.fieldGrid.ActiveCell = this.fieldGrid.ActiveRow.Cells[0];
			}
			this.DataSource.ToBindable().CancelChanges();
			this.fieldGrid.BeginInvokeIfRequired(() => this.fieldGrid.Refresh());
		}

		private void PresentationContext_RefreshRequested(object sender, PresentationContextRefreshRequestedEventArgs e)
		{
			// Reloads the bound object, then redraws the grid through BeginInvokeIfRequired.
			this.DataSource.ToBindable().Refresh();
			this.fieldGrid.BeginInvokeIfRequired(() => this.fieldGrid.Refresh());
		}

		private void PresentationContext_UpdateRequested(object sender, PresentationContextUpdateRequestedEventArgs e)
		{
			// Moves the active cell so the editor leaves the cell before the rule check and the
			// update.
			if (this.fieldGrid.ActiveRow != null)
			{
				this.fieldGrid.ActiveCell = this.fieldGrid.ActiveRow.Cells[0];
			}

			// While the rule is broken nothing is applied or closed; the user only hears a beep.
			if (!this.dataSource.ToRuleable().Rule.IsBroken)
			{
				switch (e.UpdateType)
				{
					case UpdateType.Apply:
						if (this.UpdateAction != null)
						{
							this.UpdateAction();
						}

						break;
					case UpdateType.UpdateAndClose:
						if (this.UpdateAction != null)
						{
							this.UpdateAction();
						}

						if (this.ParentForm != null)
						{
							this.ParentForm.Close();
						}

						break;
					case UpdateType.UpdateAndNew:
						if (this.UpdateAction != null)
						{
							this.UpdateAction();
						}

						if (this.ParentForm != null)
						{
							this.ParentForm.Close();

							// Runs after the current form is closed. A new instance of the same
							// entity type is created, given the old data source's DataContext, and
							// presented.
							object newItem = Generator.CreateInstance(this.DataSource.GetEntityType());
							newItem.ToBindable().Initialize(this.DataSource.ToBindable().DataContext);

							ApplicationContext.Present(this, this.DataSource.GetEntityType(), () => newItem, this.DataContext, false, null, "FIX THIS", DockingLocation.Fill);
						}

						break;
					case UpdateType.Delete:
						// DeleteAction runs only on Yes. The form close that follows does not
						// depend on the answer.
						DialogResult result = MessageBox.Show(Resources.DeleteItemConfirmMessage, Resources.DeleteItemConfirmCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);

						if (this.DeleteAction != null && result == DialogResult.Yes)
						{
							this.DeleteAction();
						}

						if (this.ParentForm != null)
						{
							this.ParentForm.Close();
						}

						break;
					default:
						// Any UpdateType without a case here throws.
						throw new ArgumentOutOfRangeException();
				}
			}
			else
			{
				System.Console.Beep();
			}
		}

		/// <summary>
		/// Publishes the whole data source as the active object and clears the selection.
		/// ActiveField is updated only when both a row and a cell are active; otherwise the
		/// previous value remains.
		/// </summary>
		private void SetContext()
		{
			ApplicationContext.PresentationContext.ActiveObject = this.DataSource;
			ApplicationContext.PresentationContext.SelectedObjects = null;
			ApplicationContext.PresentationContext.ActiveControl = this;

			if (this.fieldGrid.ActiveRow != null && this.fieldGrid.ActiveCell != null)
			{
				var proxyItem = (PresentationProxyField)this.fieldGrid.ActiveCell.Row.ListObject;
				ApplicationContext.PresentationContext.ActiveField = proxyItem.GetPresentationField().ToPropertyDescriptor();
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Releases designer components, then lets the base class dispose child controls.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance24 = new Infragistics.Win.Appearance();
			this.fieldGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
			((System.ComponentModel.ISupportInitialize)(this.fieldGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// fieldGrid
			// 
			appearance1.BackColor = System.Drawing.SystemColors.Window;
			appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
			this.fieldGrid.DisplayLayout.Appearance = appearance1;
			this.fieldGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ExtendLastColumn;
			this.fieldGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
			this.fieldGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
			appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
			appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
			appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			appearance2.BorderColor = System.Drawing.SystemColors.Window;
			this.fieldGrid.DisplayLayout.GroupByBox.Appearance = appearance2;
			appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
			this.fieldGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
			this.fieldGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
			this.fieldGrid.DisplayLayout.GroupByBox.Hidden = true;
			appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
			appearance4.BackColor2 = System.Drawing.SystemColors.Control;
			appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
			appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
			this.fieldGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
			this.fieldGrid.DisplayLayout.MaxColScrollRegions = 1;
			this.fieldGrid.DisplayLayout.MaxRowScrollRegions = 1;
			appearance5.BackColor = System.Drawing.SystemColors.Window;
			appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
			this.fieldGrid.DisplayLayout.Override.ActiveCellAppearance = appearance5;
			appearance6.BackColor = System.Drawing.SystemColors.Highlight;
			appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.fieldGrid.DisplayLayout.Override.ActiveRowAppearance = appearance6;
			this.fieldGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
			this.fieldGrid.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.NotAllowed;
			this.fieldGrid.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
			this.fieldGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
			this.fieldGrid.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
			this.fieldGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.True;
			this.fieldGrid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
			this.fieldGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
			appearance7.BackColor = System.Drawing.SystemColors.Window;
			this.fieldGrid.DisplayLayout.Override.CardAreaAppearance = appearance7;
			appearance15.BorderColor = System.Drawing.Color.Silver;
			appearance15.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
			this.fieldGrid.DisplayLayout.Override.CellAppearance = appearance15;
			this.fieldGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
			this.fieldGrid.DisplayLayout.Override.CellPadding = 0;
			this.fieldGrid.DisplayLayout.Override.ColumnSizingArea = Infragistics.Win.UltraWinGrid.ColumnSizingArea.EntireColumn;
			appearance16.BackColor = System.Drawing.SystemColors.Control;
			appearance16.BackColor2 = System.Drawing.SystemColors.ControlDark;
			appearance16.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
			appearance16.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
			appearance16.BorderColor = System.Drawing.SystemColors.Window;
			this.fieldGrid.DisplayLayout.Override.GroupByRowAppearance = appearance16;
			appearance13.TextHAlignAsString = "Left";
			this.fieldGrid.DisplayLayout.Override.HeaderAppearance = appearance13;
			this.fieldGrid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
			appearance14.BackColor = System.Drawing.SystemColors.Window;
			appearance14.BorderColor = System.Drawing.Color.Silver;
			this.fieldGrid.DisplayLayout.Override.RowAppearance = appearance14;
			this.fieldGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			this.fieldGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
			this.fieldGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
			this.fieldGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
			this.fieldGrid.DisplayLayout.Override.SummaryDisplayArea = Infragistics.Win.UltraWinGrid.SummaryDisplayAreas.None;
			appearance24.BackColor = System.Drawing.SystemColors.ControlLight;
			this.fieldGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance24;
			this.fieldGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
			this.fieldGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			this.fieldGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
			this.fieldGrid.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
			this.fieldGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.fieldGrid.Location = new System.Drawing.Point(0, 0);
			this.fieldGrid.Name = "fieldGrid";
			this.fieldGrid.Size = new System.Drawing.Size(330, 547);
			this.fieldGrid.TabIndex = 3;
			this.fieldGrid.Text = "ultraGrid1";
			this.fieldGrid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.fieldGrid_InitializeRow);
			// 
			// FieldBrowser
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.fieldGrid);
			this.Name = "FieldBrowser";
			this.Size = new System.Drawing.Size(330, 547);
			this.Layout += new System.Windows.Forms.LayoutEventHandler(this.FieldBrowser_Layout);
			((System.ComponentModel.ISupportInitialize)(this.fieldGrid)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// Created and configured in InitializeComponent; public, so other code can reach the grid
		/// directly.
		/// </summary>
		public Infragistics.Win.UltraWinGrid.UltraGrid fieldGrid;
	}
}
