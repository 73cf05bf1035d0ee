/*
 * Shows a "Group:" label beside a property-group combo that only accepts entries from its list;
 * the combo is a public field, so the hosting form reads the chosen group directly.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zenvatec.TapWatch.Databases;
using Zenvatec.TapWatch.Shared;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinSchedule;
using Zenvatec.Combos;


namespace Zenvatec.Scheduling
{
    public class SchedulingAppointmentComponent : System.Windows.Forms.UserControl
    {

        #region Control Creation
        private Infragistics.Win.Misc.UltraLabel scheduleGroupLabel;
        public Zenvatec.Combos.PropertyGroupCombo propertyGroupCombo;
        private System.ComponentModel.IContainer components = null;

        public SchedulingAppointmentComponent()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Frees designer-tracked components only on explicit disposal; the base call runs either
        /// way.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout stays suspended and the combo's initialization stays open until both controls are
        /// added.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.scheduleGroupLabel = new Infragistics.Win.Misc.UltraLabel();
            this.propertyGroupCombo = new Zenvatec.Combos.PropertyGroupCombo();
            ((System.ComponentModel.ISupportInitialize)(this.propertyGroupCombo)).BeginInit();
            this.SuspendLayout();
            // 
            // scheduleGroupLabel
            // 
            appearance1.TextHAlignAsString = "Left";
            this.scheduleGroupLabel.Appearance = appearance1;
            this.scheduleGroupLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.scheduleGroupLabel.Location = new System.Drawing.Point(8, 14);
            this.scheduleGroupLabel.Name = "scheduleGroupLabel";
            this.scheduleGroupLabel.Size = new System.Drawing.Size(84, 17);
            this.scheduleGroupLabel.TabIndex = 2;
            this.scheduleGroupLabel.Text = "Group:";
            // 
            // propertyGroupCombo
            // 
            this.propertyGroupCombo.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            this.propertyGroupCombo.LimitToList = true;
            this.propertyGroupCombo.Location = new System.Drawing.Point(110, 12);
            this.propertyGroupCombo.Name = "propertyGroupCombo";
            this.propertyGroupCombo.Size = new System.Drawing.Size(162, 21);
            this.propertyGroupCombo.TabIndex = 3;
            // 
            // SchedulingAppointmentComponent
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.scheduleGroupLabel);
            this.Controls.Add(this.propertyGroupCombo);
            this.Name = "SchedulingAppointmentComponent";
            this.Size = new System.Drawing.Size(356, 47);
            ((System.ComponentModel.ISupportInitialize)(this.propertyGroupCombo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
