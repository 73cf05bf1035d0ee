namespace Zenvatec.Forms {
    partial class AccessKeyHistoryForm {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            this.accessKeyHistoryGrid = new Zenvatec.Grids.AccessKeyHistoryGrid();
            ((System.ComponentModel.ISupportInitialize)(this.accessKeyHistoryGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // accessKeyHistoryGrid
            // 
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.accessKeyHistoryGrid.DisplayLayout.Appearance = appearance1;
            this.accessKeyHistoryGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            this.accessKeyHistoryGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.accessKeyHistoryGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            this.accessKeyHistoryGrid.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance8.ForeColor = System.Drawing.SystemColors.GrayText;
            this.accessKeyHistoryGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance8;
            this.accessKeyHistoryGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.accessKeyHistoryGrid.DisplayLayout.GroupByBox.Hidden = true;
            appearance9.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance9.BackColor2 = System.Drawing.SystemColors.Control;
            appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance9.ForeColor = System.Drawing.SystemColors.GrayText;
            this.accessKeyHistoryGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance9;
            this.accessKeyHistoryGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.accessKeyHistoryGrid.DisplayLayout.MaxRowScrollRegions = 1;
            appearance3.BackColor = System.Drawing.SystemColors.Window;
            appearance3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.accessKeyHistoryGrid.DisplayLayout.Override.ActiveCellAppearance = appearance3;
            appearance4.BackColor = System.Drawing.SystemColors.Highlight;
            appearance4.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.accessKeyHistoryGrid.DisplayLayout.Override.ActiveRowAppearance = appearance4;
            this.accessKeyHistoryGrid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.accessKeyHistoryGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            this.accessKeyHistoryGrid.DisplayLayout.Override.CardAreaAppearance = appearance5;
            appearance6.BorderColor = System.Drawing.Color.Silver;
            appearance6.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.accessKeyHistoryGrid.DisplayLayout.Override.CellAppearance = appearance6;
            this.accessKeyHistoryGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.accessKeyHistoryGrid.DisplayLayout.Override.CellPadding = 0;
            appearance7.BackColor = System.Drawing.SystemColors.Control;
            appearance7.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance7.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance7.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance7.BorderColor = System.Drawing.SystemColors.Window;
            this.accessKeyHistoryGrid.DisplayLayout.Override.GroupByRowAppearance = appearance7;
            appearance10.TextHAlignAsString = "Left";
            this.accessKeyHistoryGrid.DisplayLayout.Override.HeaderAppearance = appearance10;
            this.accessKeyHistoryGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.accessKeyHistoryGrid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance11.BackColor = System.Drawing.SystemColors.Window;
            appearance11.BorderColor = System.Drawing.Color.Silver;
            this.accessKeyHistoryGrid.DisplayLayout.Override.RowAppearance = appearance11;
            this.accessKeyHistoryGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            appearance12.BackColor = System.Drawing.SystemColors.ControlLight;
            this.accessKeyHistoryGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance12;
            this.accessKeyHistoryGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.accessKeyHistoryGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.accessKeyHistoryGrid.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.accessKeyHistoryGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.accessKeyHistoryGrid.Location = new System.Drawing.Point(0, 0);
            this.accessKeyHistoryGrid.Name = "accessKeyHistoryGrid";
            this.accessKeyHistoryGrid.Size = new System.Drawing.Size(284, 264);
            this.accessKeyHistoryGrid.TabIndex = 0;
            this.accessKeyHistoryGrid.Text = "accessKeyHistoryGrid";
            // 
            // AccessKeyHistoryForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 264);
            this.Controls.Add(this.accessKeyHistoryGrid);
            this.Name = "AccessKeyHistoryForm";
            this.Text = "Key Assignment History";
            this.Load += new System.EventHandler(this.Form_Load);
            ((System.ComponentModel.ISupportInitialize)(this.accessKeyHistoryGrid)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        internal Zenvatec.Grids.AccessKeyHistoryGrid accessKeyHistoryGrid;
    }
}
