using System;
using System.Windows.Forms;
using Zenvatec.TapWatch.Databases.DataEntities;
using Zenvatec.TapWatch.Shared;

namespace Zenvatec.Security {
    public class GenerateFirstGlobalAdminKey : System.Windows.Forms.Form {

        private Infragistics.Win.UltraWinEditors.UltraTextEditor passwordEditor;
        private System.ComponentModel.IContainer components = null;

        public GenerateFirstGlobalAdminKey() {
            InitializeComponent();
        }

        private void passwordEditor_EditorButtonClick(Object sender, Infragistics.Win.UltraWinEditors.EditorButtonEventArgs e) {
            if(e.Button.Key == "Cancel") {
                this.Close();
            }

            if(e.Button.Key == "Done") {
                if(passwordEditor.Text == "<SETUP_PASSWORD>") {
                    using(TapWatchDataContext ctx = Context.GetCacheDataContext()) {
                        AccessKey inovoGlobalAdmin = new AccessKey() {
                            ID = Guid.NewGuid(),
                            AllowIpConnect = true,
                            CompanyName = "Example Labs Ltd",
                            FullName = "Global Administrator",
                            NetworkKey = Guid.Parse("{00000000-0000-0000-0000-000000000000}"),
                            Role = Zenvatec.TapWatch.Shared.Security.Role.GlobalAdministrator.Code,
                            SystemKey = Zenvatec.TapWatch.Shared.Security.SystemKey.GetSystemKey().ID,
                        };

                        ctx.AccessKeys.InsertOnSubmit(inovoGlobalAdmin);
                        ctx.SubmitChanges();
                        ctx.Connection.Close();
                    }

                    SecurityClient.RaiseSecurityContextChanged();
                    this.Close();
                }
            }
        }

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            Infragistics.Win.UltraWinEditors.EditorButton editorButton1 = new Infragistics.Win.UltraWinEditors.EditorButton("Done");
            Infragistics.Win.UltraWinEditors.EditorButton editorButton2 = new Infragistics.Win.UltraWinEditors.EditorButton("Cancel");
            this.passwordEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            ((System.ComponentModel.ISupportInitialize)(this.passwordEditor)).BeginInit();
            this.SuspendLayout();
            // 
            // passwordEditor
            // 
            this.passwordEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            editorButton1.Key = "Done";
            editorButton1.Text = "Done";
            editorButton2.Key = "Cancel";
            editorButton2.Text = "Cancel";
            this.passwordEditor.ButtonsRight.Add(editorButton1);
            this.passwordEditor.ButtonsRight.Add(editorButton2);
            this.passwordEditor.Location = new System.Drawing.Point(5, 5);
            this.passwordEditor.Name = "passwordEditor";
            this.passwordEditor.PasswordChar = '#';
            this.passwordEditor.Size = new System.Drawing.Size(371, 21);
            this.passwordEditor.TabIndex = 0;
            this.passwordEditor.EditorButtonClick += this.passwordEditor_EditorButtonClick;
            // 
            // GenerateFirstGlobalAdminKey
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(380, 32);
            this.ControlBox = false;
            this.Controls.Add(this.passwordEditor);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "GenerateFirstGlobalAdminKey";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.passwordEditor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

    }


}
