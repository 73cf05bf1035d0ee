namespace Zenvatec
{
    partial class TxIdConverter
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

        #region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SelectFileButton = new System.Windows.Forms.Button();
            this.SelectedFileTextBox = new System.Windows.Forms.TextBox();
            this.ProcessButton = new System.Windows.Forms.Button();
            this.RemoveOffsetCheckBox = new System.Windows.Forms.CheckBox();
            this.DeviceDataGridView = new System.Windows.Forms.DataGridView();
            this.label1 = new System.Windows.Forms.Label();
            this.ChangeSerialNumberTypeButton = new System.Windows.Forms.Button();
            this.SerialNumberTypeComboBox = new System.Windows.Forms.ComboBox();
            this.SerialNumberTypeLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.DeviceDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // SelectFileButton
            // 
            this.SelectFileButton.Location = new System.Drawing.Point(12, 12);
            this.SelectFileButton.Name = "SelectFileButton";
            this.SelectFileButton.Size = new System.Drawing.Size(75, 23);
            this.SelectFileButton.TabIndex = 16;
            this.SelectFileButton.Text = "Select File";
            this.SelectFileButton.UseVisualStyleBackColor = true;
            this.SelectFileButton.Click += new System.EventHandler(this.SelectFileButton_Click);
            // 
            // SelectedFileTextBox
            // 
            this.SelectedFileTextBox.Location = new System.Drawing.Point(93, 13);
            this.SelectedFileTextBox.Name = "SelectedFileTextBox";
            this.SelectedFileTextBox.Size = new System.Drawing.Size(343, 20);
            this.SelectedFileTextBox.TabIndex = 17;
            // 
            // ProcessButton
            // 
            this.ProcessButton.Location = new System.Drawing.Point(545, 12);
            this.ProcessButton.Name = "ProcessButton";
            this.ProcessButton.Size = new System.Drawing.Size(75, 23);
            this.ProcessButton.TabIndex = 18;
            this.ProcessButton.Text = "Process";
            this.ProcessButton.UseVisualStyleBackColor = true;
            this.ProcessButton.Click += new System.EventHandler(this.ProcessButton_Click);
            // 
            // RemoveOffsetCheckBox
            // 
            this.RemoveOffsetCheckBox.AutoSize = true;
            this.RemoveOffsetCheckBox.Location = new System.Drawing.Point(442, 16);
            this.RemoveOffsetCheckBox.Name = "RemoveOffsetCheckBox";
            this.RemoveOffsetCheckBox.Size = new System.Drawing.Size(97, 17);
            this.RemoveOffsetCheckBox.TabIndex = 19;
            this.RemoveOffsetCheckBox.Text = "Remove Offset";
            this.RemoveOffsetCheckBox.UseVisualStyleBackColor = true;
            // 
            // DeviceDataGridView
            // 
            this.DeviceDataGridView.AllowUserToAddRows = false;
            this.DeviceDataGridView.AllowUserToDeleteRows = false;
            this.DeviceDataGridView.AllowUserToOrderColumns = true;
            this.DeviceDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DeviceDataGridView.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.DeviceDataGridView.Location = new System.Drawing.Point(0, 66);
            this.DeviceDataGridView.Name = "DeviceDataGridView";
            this.DeviceDataGridView.ReadOnly = true;
            this.DeviceDataGridView.Size = new System.Drawing.Size(1014, 567);
            this.DeviceDataGridView.TabIndex = 20;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(7, 43);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(463, 20);
            this.label1.TabIndex = 21;
            this.label1.Text = "Select Devices to Process and Click the \'Process\' Button";
            // 
            // ChangeSerialNumberTypeButton
            // 
            this.ChangeSerialNumberTypeButton.Location = new System.Drawing.Point(836, 12);
            this.ChangeSerialNumberTypeButton.Name = "ChangeSerialNumberTypeButton";
            this.ChangeSerialNumberTypeButton.Size = new System.Drawing.Size(166, 23);
            this.ChangeSerialNumberTypeButton.TabIndex = 22;
            this.ChangeSerialNumberTypeButton.Text = "Change Serial NumberType";
            this.ChangeSerialNumberTypeButton.UseVisualStyleBackColor = true;
            this.ChangeSerialNumberTypeButton.Click += new System.EventHandler(this.ChangeSerialNumberTypeButton_Click);
            // 
            // SerialNumberTypeComboBox
            // 
            this.SerialNumberTypeComboBox.FormattingEnabled = true;
            this.SerialNumberTypeComboBox.Location = new System.Drawing.Point(675, 30);
            this.SerialNumberTypeComboBox.Name = "SerialNumberTypeComboBox";
            this.SerialNumberTypeComboBox.Size = new System.Drawing.Size(142, 21);
            this.SerialNumberTypeComboBox.TabIndex = 23;
            // 
            // SerialNumberTypeLabel
            // 
            this.SerialNumberTypeLabel.AutoSize = true;
            this.SerialNumberTypeLabel.Location = new System.Drawing.Point(675, 11);
            this.SerialNumberTypeLabel.Name = "SerialNumberTypeLabel";
            this.SerialNumberTypeLabel.Size = new System.Drawing.Size(94, 13);
            this.SerialNumberTypeLabel.TabIndex = 24;
            this.SerialNumberTypeLabel.Text = "SerialNumberType";
            // 
            // TxIdConverter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1014, 633);
            this.Controls.Add(this.SerialNumberTypeLabel);
            this.Controls.Add(this.SerialNumberTypeComboBox);
            this.Controls.Add(this.ChangeSerialNumberTypeButton);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.DeviceDataGridView);
            this.Controls.Add(this.RemoveOffsetCheckBox);
            this.Controls.Add(this.ProcessButton);
            this.Controls.Add(this.SelectedFileTextBox);
            this.Controls.Add(this.SelectFileButton);
            this.Name = "TxIdConverter";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "TxIdConverter";
            ((System.ComponentModel.ISupportInitialize)(this.DeviceDataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button SelectFileButton;
        private System.Windows.Forms.TextBox SelectedFileTextBox;
        private System.Windows.Forms.Button ProcessButton;
        private System.Windows.Forms.CheckBox RemoveOffsetCheckBox;
        private System.Windows.Forms.DataGridView DeviceDataGridView;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button ChangeSerialNumberTypeButton;
        private System.Windows.Forms.ComboBox SerialNumberTypeComboBox;
        private System.Windows.Forms.Label SerialNumberTypeLabel;
    }
}
