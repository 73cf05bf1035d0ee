/*
 * Shows a borderless, topmost splash window while the main form loads, then hands focus to that
 * form. The constructor stores the main form and hooks checkMainWindow to a timer that
 * InitializeComponent has already enabled. Each tick checks Context.PropertyListLoaded, and once
 * it is true the main form is brought to the front and the splash closes. On load, the label shows
 * the executing assembly's version.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.Misc;

#endregion // Using directives


namespace Zenvatec.Forms {
    public class SplashForm : Form {
        #region Private Fields

        private Form main;
        private Panel panel;
        private System.Windows.Forms.Timer formTimer;
        private UltraLabel buildLabel;
        private UltraLabel buildVersionLabel;
        private IContainer components = null;

        #endregion // Private Fields


        #region Constructor

        public SplashForm(Form main) {
            InitializeComponent();

            otherInitialization(main);
        }

        #endregion // Constructor


        #region Event Handlers

        /// <summary>
        /// Polls every 100 ms, the WinForms Timer default, because Interval is never set; it does
        /// nothing until the flag turns true.
        /// </summary>
        private void checkMainWindow(object sender, EventArgs e) {
            // Close once the property list has been loaded
            if(Context.PropertyListLoaded) {
                main.BringToFront();
                Close();
            }
        }

        private void SplashForm_Activated(object sender, EventArgs e) {
            // Let the rest of the following lines be processed before closing the form
            Application.DoEvents();
        }

        /// <summary>
        // Purpose:     Form "Load' event handler to retrieve this assembly's version and
        //              display it on the form.
        // Scope:       Private to this class.
        // Inputs:      Object that fired the event (the form).
        //              Event parameters (not used).
        /// </summary>
        private void SplashForm_Load(object sender, EventArgs e) {
            buildVersionLabel.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        #endregion // Event Handlers


        #region Methods

        private void otherInitialization(Form main) {
            this.main = main;

            formTimer.Tick += new EventHandler(checkMainWindow);
        }

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new Container();
            Infragistics.Win.Appearance versionAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance buildAppearance = new Infragistics.Win.Appearance();
            this.panel = new Panel();
            this.buildVersionLabel = new UltraLabel();
            this.buildLabel = new UltraLabel();
            this.formTimer = new System.Windows.Forms.Timer(this.components);
            this.panel.SuspendLayout();
            this.SuspendLayout();
            //
            // panel
            //
            this.panel.BackgroundImage = Zenvatec.Properties.Resources.splash;
            this.panel.BackgroundImageLayout = ImageLayout.Center;
            this.panel.BorderStyle = BorderStyle.FixedSingle;
            this.panel.Controls.Add(this.buildVersionLabel);
            this.panel.Controls.Add(this.buildLabel);
            this.panel.Dock = DockStyle.Fill;
            this.panel.Location = new Point(0, 0);
            this.panel.Name = "panel";
            this.panel.Size = new Size(499, 252);
            this.panel.TabIndex = 0;
            //
            // buildVersionLabel
            //
            versionAppearance.BackColor = Color.Transparent;
            versionAppearance.TextHAlignAsString = "Left";
            versionAppearance.TextVAlignAsString = "Middle";
            this.buildVersionLabel.Appearance = versionAppearance;
            this.buildVersionLabel.Location = new Point(390, 25);
            this.buildVersionLabel.Name = "buildVersionLabel";
            this.buildVersionLabel.Size = new Size(95, 20);
            this.buildVersionLabel.TabIndex = 2;
            //
            // buildLabel
            //
            buildAppearance.BackColor = Color.Transparent;
            buildAppearance.TextHAlignAsString = "Right";
            buildAppearance.TextVAlignAsString = "Middle";
            this.buildLabel.Appearance = buildAppearance;
            this.buildLabel.Location = new Point(325, 25);
            this.buildLabel.Name = "buildLabel";
            this.buildLabel.Size = new Size(50, 20);
            this.buildLabel.TabIndex = 1;
            this.buildLabel.Text = "Build #:";
            //
            // formTimer
            //
            this.formTimer.Enabled = true;
            //
            // SplashForm
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.ClientSize = new Size(499, 252);
            this.ControlBox = false;
            this.Controls.Add(this.panel);
            this.Cursor = Cursors.AppStarting;
            this.FormBorderStyle = FormBorderStyle.None;
            this.MinimumSize = new Size(340, 120);
            this.Name = "SplashForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "SplashForm";
            this.TopMost = true;
            this.Load += new EventHandler(this.SplashForm_Load);
            this.Activated += new EventHandler(this.SplashForm_Activated);
            this.panel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion // Methods
    }
}
