namespace Zenvatec.Forms
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;

    public class GenericDataGridViewForm : System.Windows.Forms.Form
    {
        public System.Windows.Forms.DataGridView GenericDataGridView;
        private System.Windows.Forms.Button EzIpCancelButton;
        public System.Windows.Forms.Button EzIpImportButton;
        private System.ComponentModel.IContainer components = null;
        
        public GenericDataGridViewForm()
        {
            InitializeComponent();
        }
        private void EzIpCancelButton_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing &&  components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GenericDataGridViewForm));
            this.GenericDataGridView = new DataGridView();
            this.EzIpImportButton = new System.Windows.Forms.Button();
            this.EzIpCancelButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.GenericDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // GenericDataGridView
            // 
            this.GenericDataGridView.AllowUserToAddRows = false;
            this.GenericDataGridView.AllowUserToDeleteRows = false;
            this.GenericDataGridView.AllowUserToResizeRows = false;
            this.GenericDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.GenericDataGridView.Location = new System.Drawing.Point(13, 13);
            this.GenericDataGridView.Name = "GenericDataGridView";
            this.GenericDataGridView.ReadOnly = true;
            this.GenericDataGridView.RowHeadersWidth = 25;
            this.GenericDataGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.GenericDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.GenericDataGridView.Size = new System.Drawing.Size(743, 292);
            this.GenericDataGridView.TabIndex = 0;
            // 
            // EzIpImportButton
            // 
            this.EzIpImportButton.Location = new System.Drawing.Point(13, 311);
            this.EzIpImportButton.Name = "EzIpImportButton";
            this.EzIpImportButton.Size = new System.Drawing.Size(75, 23);
            this.EzIpImportButton.TabIndex = 1;
            this.EzIpImportButton.Text = "Import";
            this.EzIpImportButton.UseVisualStyleBackColor = true;
            // 
            // EzIpCancelButton
            // 
            this.EzIpCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.EzIpCancelButton.Location = new System.Drawing.Point(681, 311);
            this.EzIpCancelButton.Name = "EzIpCancelButton";
            this.EzIpCancelButton.Size = new System.Drawing.Size(75, 23);
            this.EzIpCancelButton.TabIndex = 2;
            this.EzIpCancelButton.Text = "Cancel";
            this.EzIpCancelButton.UseVisualStyleBackColor = true;
            this.EzIpCancelButton.Click += new System.EventHandler(this.EzIpCancelButton_Click);
            // 
            // GenericDataGridViewForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.EzIpCancelButton;
            this.ClientSize = new System.Drawing.Size(768, 346);
            this.Controls.Add(this.EzIpCancelButton);
            this.Controls.Add(this.EzIpImportButton);
            this.Controls.Add(this.GenericDataGridView);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(784, 384);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(784, 384);
            this.Name = "GenericDataGridViewForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "GenericDataGridViewForm";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.GenericDataGridView)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
