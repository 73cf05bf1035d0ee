namespace Zenvatec.Forms
{
    partial class SchedulerGroupingForm
    { 
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        internal Infragistics.Win.UltraWinTabControl.UltraTabControl tabControl;
        private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl3;
        internal Infragistics.Win.UltraWinTabControl.UltraTabPageControl readsTabPage;
        public Zenvatec.Grids.SchedulerGroupsPropertyViewGrid schedulerGroupPropertyViewGrid;
        public Zenvatec.Grids.SchedulerGroupsGroupViewGrid schedulerGroupGroupViewGrid;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinTabControl.UltraTab _SchedulerGroupsForm_Tab1 = new Infragistics.Win.UltraWinTabControl.UltraTab();
			Infragistics.Win.UltraWinTabControl.UltraTab _SchedulerGroupsForm_UltraTab1 = new Infragistics.Win.UltraWinTabControl.UltraTab();
			this.readsTabPage = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.schedulerGroupPropertyViewGrid = new Zenvatec.Grids.SchedulerGroupsPropertyViewGrid();
			this.ultraTabPageControl3 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.schedulerGroupGroupViewGrid = new Zenvatec.Grids.SchedulerGroupsGroupViewGrid();
			this.tabControl = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
			this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
			this.readsTabPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.schedulerGroupPropertyViewGrid)).BeginInit();
			this.ultraTabPageControl3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.schedulerGroupGroupViewGrid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tabControl)).BeginInit();
			this.tabControl.SuspendLayout();
			this.SuspendLayout();
			// 
			// readsTabPage
			// 
			this.readsTabPage.Controls.Add(this.schedulerGroupPropertyViewGrid);
			this.readsTabPage.Location = new System.Drawing.Point(-10000, -10000);
			this.readsTabPage.Name = "readsTabPage";
			this.readsTabPage.Size = new System.Drawing.Size(630, 350);
			// 
			// schedulerGroupPropertyViewGrid
			// 
			appearance1.BackColor = System.Drawing.SystemColors.Window;
			appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
			this.schedulerGroupPropertyViewGrid.DisplayLayout.Appearance = appearance1;
			this.schedulerGroupPropertyViewGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
			this.schedulerGroupPropertyViewGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
			this.schedulerGroupPropertyViewGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
			this.schedulerGroupPropertyViewGrid.DisplayLayout.GroupByBox.Hidden = true;
			this.schedulerGroupPropertyViewGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
			this.schedulerGroupPropertyViewGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			this.schedulerGroupPropertyViewGrid.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.Horizontal;
			this.schedulerGroupPropertyViewGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.schedulerGroupPropertyViewGrid.Location = new System.Drawing.Point(0, 0);
			this.schedulerGroupPropertyViewGrid.Name = "schedulerGroupPropertyViewGrid";
			this.schedulerGroupPropertyViewGrid.Size = new System.Drawing.Size(630, 350);
			this.schedulerGroupPropertyViewGrid.TabIndex = 0;
			this.schedulerGroupPropertyViewGrid.Text = "schedulerGroupPropertyViewGrid";
			// 
			// ultraTabPageControl3
			// 
			this.ultraTabPageControl3.Controls.Add(this.schedulerGroupGroupViewGrid);
			this.ultraTabPageControl3.Location = new System.Drawing.Point(1, 23);
			this.ultraTabPageControl3.Name = "ultraTabPageControl3";
			this.ultraTabPageControl3.Size = new System.Drawing.Size(630, 350);
			// 
			// schedulerGroupGroupViewGrid
			// 
			appearance2.BackColor = System.Drawing.SystemColors.Window;
			appearance2.BorderColor = System.Drawing.SystemColors.InactiveCaption;
			this.schedulerGroupGroupViewGrid.DisplayLayout.Appearance = appearance2;
			this.schedulerGroupGroupViewGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
			this.schedulerGroupGroupViewGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
			this.schedulerGroupGroupViewGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
			this.schedulerGroupGroupViewGrid.DisplayLayout.GroupByBox.Hidden = true;
			this.schedulerGroupGroupViewGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
			this.schedulerGroupGroupViewGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			this.schedulerGroupGroupViewGrid.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.Horizontal;
			this.schedulerGroupGroupViewGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.schedulerGroupGroupViewGrid.Location = new System.Drawing.Point(0, 0);
			this.schedulerGroupGroupViewGrid.Name = "schedulerGroupGroupViewGrid";
			this.schedulerGroupGroupViewGrid.Size = new System.Drawing.Size(630, 350);
			this.schedulerGroupGroupViewGrid.TabIndex = 0;
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.ultraTabSharedControlsPage1);
			this.tabControl.Controls.Add(this.ultraTabPageControl3);
			this.tabControl.Controls.Add(this.readsTabPage);
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl.Location = new System.Drawing.Point(0, 0);
			this.tabControl.Name = "tabControl";
			this.tabControl.SharedControlsPage = this.ultraTabSharedControlsPage1;
			this.tabControl.Size = new System.Drawing.Size(634, 376);
			this.tabControl.TabIndex = 3;
			_SchedulerGroupsForm_Tab1.Key = "GroupView";
			_SchedulerGroupsForm_Tab1.TabPage = this.ultraTabPageControl3;
			_SchedulerGroupsForm_Tab1.Text = "Group View";
			_SchedulerGroupsForm_UltraTab1.Key = "PropertyView";
			_SchedulerGroupsForm_UltraTab1.TabPage = this.readsTabPage;
			_SchedulerGroupsForm_UltraTab1.Text = "Property View";
			this.tabControl.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            _SchedulerGroupsForm_Tab1,
            _SchedulerGroupsForm_UltraTab1});
			this.tabControl.ActiveTabChanged += new Infragistics.Win.UltraWinTabControl.ActiveTabChangedEventHandler(this.tabControl_ActiveTabChanged);
			// 
			// ultraTabSharedControlsPage1
			// 
			this.ultraTabSharedControlsPage1.Location = new System.Drawing.Point(-10000, -10000);
			this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
			this.ultraTabSharedControlsPage1.Size = new System.Drawing.Size(630, 350);
			// 
			// SchedulerGroupingForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(634, 376);
			this.Controls.Add(this.tabControl);
			this.Name = "SchedulerGroupingForm";
			this.Text = "Groups";
			this.readsTabPage.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.schedulerGroupPropertyViewGrid)).EndInit();
			this.ultraTabPageControl3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.schedulerGroupGroupViewGrid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tabControl)).EndInit();
			this.tabControl.ResumeLayout(false);
			this.ResumeLayout(false);

        }

        #endregion
    }
}
