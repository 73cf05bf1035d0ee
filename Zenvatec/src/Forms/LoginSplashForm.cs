/*
 * Modal login dialog that collects a username and a masked password. The result starts as Retry;
 * Submit sets OK, which closes the dialog, only when both fields are non-empty, and Cancel sets
 * Cancel. The text boxes are public so the caller reads the credentials after the dialog returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zenvatec.Forms
{
    public class LoginSplashForm : Form
    {
        private Label label1;
        private Label label2;
        private Button LoginSubmitButton;
        private Button LoginCancelButton;
        public TextBox UsernameTextBox;
        public MaskedTextBox PasswordMaskedTextBox;
        private System.ComponentModel.IContainer components = null;

        public LoginSplashForm()
        {
            InitializeComponent();
            DialogResult = DialogResult.Retry;
        }

        private void LoginSubmitButton_Click(object sender, EventArgs e)
        {
            // An empty field leaves the result unchanged, so the dialog stays open.
            if (string.IsNullOrEmpty(UsernameTextBox.Text) || string.IsNullOrEmpty(PasswordMaskedTextBox.Text))
                return;
            DialogResult = DialogResult.OK;
        }

        private void LoginCancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.UsernameTextBox = new TextBox();
            this.label2 = new Label();
            this.PasswordMaskedTextBox = new MaskedTextBox();
            this.LoginSubmitButton = new Button();
            this.LoginCancelButton = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(23, 14);
            this.label1.Name = "label1";
            this.label1.Size = new Size(58, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Username:";
            // 
            // UsernameTextBox
            // 
            this.UsernameTextBox.Location = new Point(87, 11);
            this.UsernameTextBox.Name = "UsernameTextBox";
            this.UsernameTextBox.Size = new Size(198, 20);
            this.UsernameTextBox.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(23, 47);
            this.label2.Name = "label2";
            this.label2.Size = new Size(56, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Password:";
            // 
            // PasswordMaskedTextBox
            // 
            this.PasswordMaskedTextBox.Location = new Point(87, 39);
            this.PasswordMaskedTextBox.Name = "PasswordMaskedTextBox";
            this.PasswordMaskedTextBox.PasswordChar = '*';
            this.PasswordMaskedTextBox.Size = new Size(198, 20);
            this.PasswordMaskedTextBox.TabIndex = 3;
            // 
            // LoginSubmitButton
            // 
            this.LoginSubmitButton.Location = new Point(75, 79);
            this.LoginSubmitButton.Name = "LoginSubmitButton";
            this.LoginSubmitButton.Size = new Size(75, 23);
            this.LoginSubmitButton.TabIndex = 4;
            this.LoginSubmitButton.Text = "Submit";
            this.LoginSubmitButton.UseVisualStyleBackColor = true;
            this.LoginSubmitButton.Click += new EventHandler(this.LoginSubmitButton_Click);
            // 
            // LoginCancelButton
            // 
            this.LoginCancelButton.DialogResult = DialogResult.Cancel;
            this.LoginCancelButton.Location = new Point(161, 79);
            this.LoginCancelButton.Name = "LoginCancelButton";
            this.LoginCancelButton.Size = new Size(75, 23);
            this.LoginCancelButton.TabIndex = 5;
            this.LoginCancelButton.Text = "Cancel";
            this.LoginCancelButton.UseVisualStyleBackColor = true;
            this.LoginCancelButton.Click += new EventHandler(this.LoginCancelButton_Click);
            // 
            // LoginSplashForm
            // 
            this.AcceptButton = this.LoginSubmitButton;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.LoginCancelButton;
            this.ClientSize = new Size(310, 113);
            this.ControlBox = false;
            this.Controls.Add(this.LoginCancelButton);
            this.Controls.Add(this.LoginSubmitButton);
            this.Controls.Add(this.PasswordMaskedTextBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.UsernameTextBox);
            this.Controls.Add(this.label1);
            this.MinimizeBox = false;
            this.Name = "LoginSplashForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "service.example Login";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
