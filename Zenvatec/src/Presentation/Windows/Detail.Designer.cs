namespace Zenvatec.Presentation.Windows
{
    partial class Detail
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.tabPageControl = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.tabControl = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            this.tabSharedControlsPage = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).BeginInit();
            this.tabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabPageControl
            // 
            this.tabPageControl.Location = new System.Drawing.Point(-10000, -10000);
            this.tabPageControl.Name = "tabPageControl";
            this.tabPageControl.Size = new System.Drawing.Size(596, 546);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabSharedControlsPage);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SharedControlsPage = this.tabSharedControlsPage;
            this.tabControl.Size = new System.Drawing.Size(925, 572);
            this.tabControl.TabIndex = 1;
            this.tabControl.SelectedTabChanging += new Infragistics.Win.UltraWinTabControl.SelectedTabChangingEventHandler(this.tabControl_SelectedTabChanging);
            // 
            // tabSharedControlsPage
            // 
            this.tabSharedControlsPage.Location = new System.Drawing.Point(1, 20);
            this.tabSharedControlsPage.Name = "tabSharedControlsPage";
            this.tabSharedControlsPage.Size = new System.Drawing.Size(921, 549);
            // 
            // Detail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl);
            this.Name = "Detail";
            this.Size = new System.Drawing.Size(925, 572);
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl tabPageControl;
        public Infragistics.Win.UltraWinTabControl.UltraTabControl tabControl;
        private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage tabSharedControlsPage;
    }
}
