/*
 * Presents access keys in a grid where rows can be added, deleted and filtered but not edited in
 * place, with column widths taken from application settings. SetDataSource binds a fresh
 * AccessKeyDataSource between the base class's pre- and post-binding hooks, and hides the network
 * key and system key columns from users below the EvvimexAdministrator role. Deleting goes through
 * a custom Yes/No confirmation before the base handling runs. After a delete the grid reloads, and
 * if no rows remain it cancels the owning AccessKeyForm and restarts the program.
 */
using System;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Zenvatec.DataSources;
using Zenvatec.Forms;
using Zenvatec.Security;
using Zenvatec.TapWatch.Shared.Security;
using Zenvatec.Properties;

namespace Zenvatec.Grids
{
	class AccessKeyGrid : TapWatchGridBase
	{

		#region Fields

		/// <summary>
		/// Owning form, whose DialogResult is set to Cancel when the last access key has been
		/// deleted.
		/// </summary>
		private AccessKeyForm AccessKeyForm;

		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public AccessKeyGrid(AccessKeyForm accessKeyForm)
		{
			// Every row is passed to Grid_InitializeRow as it is initialized, so its height is
			// fitted to its content.
			this.InitializeRow += 
				new InitializeRowEventHandler(Grid_InitializeRow);
			this.AccessKeyForm = accessKeyForm;
		}



		/// <summary>
		/// Sizes the columns
		/// </summary>
		public override void SetInitialSettings()
		{
			DisplayLayout.Bands[0].Columns[
				Columns.AccessKeyName].Width =
				Settings.Default.ColumnWidthLarge;

			DisplayLayout.Bands[0].Columns[
				Columns.AccessKeyRole].Width =
				Settings.Default.ColumnWidthLarge;

			DisplayLayout.Bands[0].Columns[
				Columns.AccessKeyNetwork].Width =
				Settings.Default.ColumnWidthExtraLarge;

			DisplayLayout.Bands[0].Columns[
				Columns.AccessKeyNetworkKey].Width =
				Settings.Default.ColumnWidthExtraExtraLarge;

			DisplayLayout.Bands[0].Columns[
				Columns.AccessKeySystemKey].Width =
				Settings.Default.ColumnWidthExtraExtraLarge;

			DisplayLayout.Bands[0].Columns[
				Columns.AccessKeyNotes].Width =
				Settings.Default.ColumnWidthExtraLarge;

			DisplayLayout.Bands[0].Columns[
				Columns.AccessKeyExpires].Width =
				Settings.Default.ColumnWidthMedium;

		}



		/// <summary>
		/// Sets the data source
		/// </summary>
		public override void SetDataSource()
		{
			// The role is read before binding. With a role below EvvimexAdministrator, isAdmin is
			// false and both key columns below end up hidden.
			bool isAdmin = SecurityClient.IsGreaterThanOrEquals(Role.EvvimexAdministrator);

			base.SetDataSource();

			DataSource = new AccessKeyDataSource();

			// Set after the new source is assigned, so the visibility applies to the newly bound
			// columns. It is recomputed on every reload, including the one after a delete.
			DisplayLayout.Bands[0].Columns[
				Columns.AccessKeyNetworkKey].Hidden = !isAdmin;

			DisplayLayout.Bands[0].Columns[
				Columns.AccessKeySystemKey].Hidden = !isAdmin;

			base.PostSetDataSource();

		}



		/// <summary>
		/// After rows deleted
		/// </summary>
		protected override void OnAfterRowsDeleted()
		{
			base.OnAfterRowsDeleted();

			// Rebinds to a new AccessKeyDataSource, so the Rows.Count check below counts the
			// reloaded rows rather than the rows shown before the delete.
			SetDataSource();

			if (Rows.Count == 0)
			{
				// With zero access keys left, the exit prompt flag is set, the form is dismissed
				// with Cancel and the program restarts, in that order.
				Program.DoNotPromptForExit = true;
				AccessKeyForm.DialogResult = DialogResult.Cancel;
				Program.Restart();
			}

		}



		/// <summary>
		/// Before rows deleted
		/// </summary>
		/// <param name="e"></param>
		protected override void OnBeforeRowsDeleted(BeforeRowsDeletedEventArgs e)
		{
			// Turns off the grid's built-in delete prompt, so only the message box below asks the
			// user.
			e.DisplayPromptMsg = false;

			// No is the default button, so pressing Enter cancels. Only a Yes answer lets the base
			// deletion proceed.
			if (
				TopMostMessageBox.Show (
					"Are you sure you want to delete this access key?",
					"Confirm Action",
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Question,
					MessageBoxDefaultButton.Button2) == DialogResult.Yes)
			{
				base.OnBeforeRowsDeleted(e);
			}
			else
			{
				e.Cancel = true;
			}

		}



		/// <summary>
		/// On initialize layout
		/// </summary>
		/// <param name="e"></param>
		protected override void OnInitializeLayout(InitializeLayoutEventArgs e)
		{
			base.OnInitializeLayout(e);

			// Rows can be added, deleted and filtered, but existing cells cannot be edited.
			// Clicking a header sorts by that single column.
			DisplayLayout.AutoFitStyle = AutoFitStyle.ExtendLastColumn;
			DisplayLayout.GroupByBox.Hidden = true;
			DisplayLayout.Override.AllowAddNew = AllowAddNew.Yes;
			DisplayLayout.Override.AllowDelete = DefaultableBoolean.True;
			DisplayLayout.Override.AllowRowFiltering = DefaultableBoolean.True;
			DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
			DisplayLayout.Override.FilterUIType = FilterUIType.HeaderIcons;
			DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortSingle;
			DisplayLayout.Override.RowSelectors = DefaultableBoolean.True;

			// Expiry values use the shared date-time format resource.
			DisplayLayout.Bands[0].Columns[Zenvatec.Properties.Columns.AccessKeyExpires].
				Format = Resources.StandardDateTimeFormat;

		}



		#region Grid manipulation events

		/// <summary>
		/// Initialize row
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private static void Grid_InitializeRow(object sender, InitializeRowEventArgs e)
		{
			// Fits the row's height to its cell content as the row is initialized.
			e.Row.PerformAutoSize();
		}

		#endregion

	}
}
