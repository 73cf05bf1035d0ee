/*
 * Shows a grid of check boxes over a data source handed in by the caller, and leaves the choices
 * in that data source for the caller to read after the dialog closes. The public constructor wraps
 * the group IDs in a PropertySelectionDataSource. The protected one accepts any data source with
 * its own instructions and title, so a subclass reuses the same layout. The OK handler sets
 * DialogResult itself; Cancel returns Cancel through the form's CancelButton.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinGrid;
using Zenvatec.DataSources;
using Zenvatec.Grids;

namespace Zenvatec.Forms
{
    /// <summary>
    /// Dialog that assigns properties to the given groups: every property with a check box (set
    /// when it is in all of the groups). OK leaves the choices in the grid's
    /// PropertySelectionDataSource for the caller to apply. AssignPropertiesToGroupsForm is the
    /// same dialog over the groups.
    /// </summary>
    internal class AssignGroupsToPropertiesForm : Form
    {
        public GroupPropertyViewGrid groupPropertyViewGrid;
        private UltraLabel instructionsLabel;
        private Panel buttonsPanel;
        private UltraButton okButton;
        private UltraButton cancelButton;

        public AssignGroupsToPropertiesForm(List<Guid> groupIDs)
            : this(new PropertySelectionDataSource(groupIDs), "Check the properties that belong to the selected group(s), clear those that do not.", "Assign Groups to Properties")
        {
        }

        protected AssignGroupsToPropertiesForm(object dataSource, string instructions, string title)
        {
            // This must run first, because it creates the label and the grid that the next lines
            // set.
            InitializeComponent();
            this.instructionsLabel.Text = instructions;
            // The name comes from the runtime type, so a subclass gets its own name rather than
            // this class's.
            this.Name = GetType().Name;
            this.Text = title;
            this.groupPropertyViewGrid.DataSource = dataSource;
            // Only the listed rows can be chosen.
            this.groupPropertyViewGrid.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // A check box still being edited is committed before the caller reads the rows.
            this.groupPropertyViewGrid.PerformAction(UltraGridAction.ExitEditMode);
            this.DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.groupPropertyViewGrid = new GroupPropertyViewGrid();
            this.instructionsLabel = new UltraLabel();
            this.buttonsPanel = new Panel();
            this.okButton = new UltraButton();
            this.cancelButton = new UltraButton();
            this.buttonsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // instructionsLabel
            // 
            this.instructionsLabel.Dock = DockStyle.Top;
            this.instructionsLabel.Name = "instructionsLabel";
            this.instructionsLabel.Padding = new Padding(4);
            this.instructionsLabel.Size = new System.Drawing.Size(434, 34);
            // 
            // groupPropertyViewGrid
            // 
            this.groupPropertyViewGrid.Dock = DockStyle.Fill;
            this.groupPropertyViewGrid.Name = "groupPropertyViewGrid";
            this.groupPropertyViewGrid.TabIndex = 0;
            // 
            // okButton
            // 
            this.okButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.okButton.Location = new System.Drawing.Point(268, 8);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "OK";
            this.okButton.Click += new EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(350, 8);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Cancel";
            // 
            // buttonsPanel
            // 
            this.buttonsPanel.Controls.Add(this.okButton);
            this.buttonsPanel.Controls.Add(this.cancelButton);
            this.buttonsPanel.Dock = DockStyle.Bottom;
            this.buttonsPanel.Name = "buttonsPanel";
            this.buttonsPanel.Size = new System.Drawing.Size(434, 40);
            // 
            // the form
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(434, 361);
            this.Controls.Add(this.groupPropertyViewGrid);
            this.Controls.Add(this.instructionsLabel);
            this.Controls.Add(this.buttonsPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.buttonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
