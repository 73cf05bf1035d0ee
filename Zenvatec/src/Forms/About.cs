/*
 * An About dialog showing the title from the resources, the executing assembly's version and the
 * greatest version in the database upgrade list. The constructor fills the labels after
 * InitializeComponent has created them.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using Infragistics.Win.Misc;


namespace Zenvatec
{
    /// <summary>
    /// The program's name, its version and the version of the cache database that it is built for.
    /// </summary>
    public class About : Form
    {
        private UltraLabel productLabel;
        private UltraLabel versionLabel;
        private UltraLabel databaseVersionLabel;
        private UltraButton okButton;
        private System.ComponentModel.IContainer components = null;

        public About()
        {
            this.InitializeComponent();

            this.Text = "About " + Properties.Resources.ApplicationTitleCaption;
            this.productLabel.Text = Properties.Resources.ApplicationTitleCaption;
            this.versionLabel.Text = "Version " + this.AssemblyVersion;
            this.databaseVersionLabel.Text = "Database Version " + this.DatabaseVersion;
        }

        /// <summary>The program's (the assembly's) version, e.g. 2.3.9.205.</summary>
        public string AssemblyVersion
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        /// <summary>
        /// The newest cache database version that the program's upgrade steps reach (as the
        /// steps write it, with two decimals): the version of the database that the start has
        /// built, or checked and upgraded.
        /// </summary>
        public string DatabaseVersion
        {
            // The result is the greatest of the Version values in the upgrade list.
            get { return TapWatch.Databases.Update.Versions.Max(v => v.Version); }
        }

        #region Windows Forms Code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The OK button is both AcceptButton and CancelButton, so Enter and Esc both close the
        /// dialog with OK.
        /// </summary>
        private void InitializeComponent()
        {
            this.productLabel = new Infragistics.Win.Misc.UltraLabel();
            this.versionLabel = new Infragistics.Win.Misc.UltraLabel();
            this.databaseVersionLabel = new Infragistics.Win.Misc.UltraLabel();
            this.okButton = new Infragistics.Win.Misc.UltraButton();
            this.SuspendLayout();
            // 
            // productLabel
            // 
            this.productLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.productLabel.Location = new System.Drawing.Point(15, 15);
            this.productLabel.Name = "productLabel";
            this.productLabel.Size = new System.Drawing.Size(290, 20);
            this.productLabel.TabIndex = 0;
            // 
            // versionLabel
            // 
            this.versionLabel.Location = new System.Drawing.Point(15, 45);
            this.versionLabel.Name = "versionLabel";
            this.versionLabel.Size = new System.Drawing.Size(290, 15);
            this.versionLabel.TabIndex = 1;
            // 
            // databaseVersionLabel
            // 
            this.databaseVersionLabel.Location = new System.Drawing.Point(15, 65);
            this.databaseVersionLabel.Name = "databaseVersionLabel";
            this.databaseVersionLabel.Size = new System.Drawing.Size(290, 15);
            this.databaseVersionLabel.TabIndex = 2;
            // 
            // okButton
            // 
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(220, 95);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(85, 25);
            this.okButton.TabIndex = 100;
            this.okButton.Text = "OK";
            // 
            // About
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.okButton;
            this.ClientSize = new System.Drawing.Size(320, 132);
            this.Controls.Add(this.productLabel);
            this.Controls.Add(this.versionLabel);
            this.Controls.Add(this.databaseVersionLabel);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "About";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
        #endregion
    }
}
