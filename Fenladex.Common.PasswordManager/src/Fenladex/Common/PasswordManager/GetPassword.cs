/*
 * Modal dialog that collects a password typed twice and a description. The constructor pre-fills
 * all three boxes. OK copies the typed values into the backing fields and closes with
 * DialogResult.OK only when both password boxes match; otherwise it shows an error and the dialog
 * stays open. Cancel, by button or Esc, closes with DialogResult.Cancel and leaves Password and
 * Description as they were (null unless an earlier OK set them). Callers should check the dialog
 * result before reading them.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

namespace Fenladex.Common.PasswordManager
{
    /// <summary>
    /// Get password from an user
    /// </summary>
    public class GetPassword : Form
    {        
        /// <summary>
        /// Filled only by a successful OK click; read through Password.
        /// </summary>
        private string passcode;

        /// <summary>
        /// The password
        /// </summary>
        public string Password
        {
            get { return passcode; }
        }

        private string desc;

        /// <summary>
        /// The description
        /// </summary>
        public string Description
        {
            get { return desc; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GetPassword" /> class
        /// </summary>
        /// <param name="setPassword">The set password.</param>
        /// <param name="description">The description.</param>
        public GetPassword(string setPassword, string description)
            : base()
        {
            InitializeComponent();
            // Both password boxes get the same starting value, so an unchanged pre-filled password
            // passes the match check on OK.
            this.txtETPassCode.Text = setPassword;
            this.txtETCnfrmPassCode.Text = setPassword;
            this.txtETDesc.Text = description;
        }

        [SuppressMessage("Microsoft.Globalization", "CA1300:SpecifyMessageBoxOptions")]
        private void btn_OK_Click(System.Object sender, System.EventArgs e)
        {
            // String == is ordinal and case-sensitive, so "abc" and "ABC" count as a mismatch.
            if (this.txtETPassCode.Text == this.txtETCnfrmPassCode.Text)
            {
                this.passcode = this.txtETPassCode.Text;
                this.desc = this.txtETDesc.Text;
                // Setting DialogResult is what makes ShowDialog return OK to the caller.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else
            {
                MessageBox.Show("Passwords do not match.", this.Text, MessageBoxButtons.OK,
                    MessageBoxIcon.Error); 
            }
        }

        /// <summary>
        /// Clean any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Tab order runs password, confirm, description, OK, Cancel. AcceptButton sends Enter to
        /// the OK handler. CancelButton sends Esc to Cancel, whose preset DialogResult.Cancel
        /// closes the modal form without running any handler.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GetPassword));
            this.btn_Cncl = new System.Windows.Forms.Button();
            this.btn_Ok = new System.Windows.Forms.Button();
            this.lblPassCode = new System.Windows.Forms.Label();
            this.lblCnfrmPassCode = new System.Windows.Forms.Label();
            this.txtETPassCode = new System.Windows.Forms.TextBox();
            this.txtETCnfrmPassCode = new System.Windows.Forms.TextBox();
            this.lblDesc = new System.Windows.Forms.Label();
            this.txtETDesc = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            //
            //btn_Cncl
            //
            this.btn_Cncl.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_Cncl.Location = new System.Drawing.Point(291, 97);
            this.btn_Cncl.Name = "btn_Cncl";
            this.btn_Cncl.Size = new System.Drawing.Size(75, 23);
            this.btn_Cncl.TabIndex = 4;
            this.btn_Cncl.Text = "Cancel";
            this.btn_Cncl.UseVisualStyleBackColor = true;
            //
            //btn_Ok
            //
            this.btn_Ok.Location = new System.Drawing.Point(210, 97);
            this.btn_Ok.Name = "btn_Ok";
            this.btn_Ok.Size = new System.Drawing.Size(75, 23);
            this.btn_Ok.TabIndex = 3;
            this.btn_Ok.Text = "OK";
            this.btn_Ok.UseVisualStyleBackColor = true;
            this.btn_Ok.Click += new System.EventHandler(this.btn_OK_Click);
            //
            //lblPassCode
            //
            this.lblPassCode.AutoSize = true;
            this.lblPassCode.Location = new System.Drawing.Point(12, 20);
            this.lblPassCode.Name = "lblPassCode";
            this.lblPassCode.Size = new System.Drawing.Size(56, 13);
            this.lblPassCode.TabIndex = 2;
            this.lblPassCode.Text = "Password:";
            //
            //lblCnfrmPassCode
            //
            this.lblCnfrmPassCode.AutoSize = true;
            this.lblCnfrmPassCode.Location = new System.Drawing.Point(12, 46);
            this.lblCnfrmPassCode.Name = "lblCnfrmPassCode";
            this.lblCnfrmPassCode.Size = new System.Drawing.Size(94, 13);
            this.lblCnfrmPassCode.TabIndex = 3;
            this.lblCnfrmPassCode.Text = "Confirm Password:";
            //
            //txtETPassCode
            //
            this.txtETPassCode.Location = new System.Drawing.Point(133, 17);
            this.txtETPassCode.Name = "txtETPassCode";
            this.txtETPassCode.PasswordChar = '*';
            this.txtETPassCode.Size = new System.Drawing.Size(233, 20);
            this.txtETPassCode.TabIndex = 0;
            //
            //txtETCnfrmPassCode
            //
            this.txtETCnfrmPassCode.Location = new System.Drawing.Point(133, 43);
            this.txtETCnfrmPassCode.Name = "txtETCnfrmPassCode";
            this.txtETCnfrmPassCode.PasswordChar = '*';
            this.txtETCnfrmPassCode.Size = new System.Drawing.Size(233, 20);
            this.txtETCnfrmPassCode.TabIndex = 1;
            //
            //lblDesc
            //
            this.lblDesc.AutoSize = true;
            this.lblDesc.Location = new System.Drawing.Point(12, 72);
            this.lblDesc.Name = "lblDesc";
            this.lblDesc.Size = new System.Drawing.Size(63, 13);
            this.lblDesc.TabIndex = 4;
            this.lblDesc.Text = "Description:";
            //
            //txtETDesc
            //
            this.txtETDesc.Location = new System.Drawing.Point(133, 69);
            this.txtETDesc.Name = "txtETDesc";
            this.txtETDesc.Size = new System.Drawing.Size(233, 20);
            this.txtETDesc.TabIndex = 2;
            //
            //GetPassword
            //
            this.AcceptButton = this.btn_Ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 13.0f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btn_Cncl;
            this.ClientSize = new System.Drawing.Size(378, 132);
            this.Controls.Add(this.txtETDesc);
            this.Controls.Add(this.lblDesc);
            this.Controls.Add(this.txtETCnfrmPassCode);
            this.Controls.Add(this.txtETPassCode);
            this.Controls.Add(this.lblCnfrmPassCode);
            this.Controls.Add(this.lblPassCode);
            this.Controls.Add(this.btn_Ok);
            this.Controls.Add(this.btn_Cncl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GetPassword";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Fenladex Password Manager";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private IContainer components;
        private Button btn_Cncl;
        private Button btn_Ok;
        private Label lblPassCode;
        private Label lblCnfrmPassCode;
        private TextBox txtETPassCode;
        private TextBox txtETCnfrmPassCode;
        private Label lblDesc;
        private TextBox txtETDesc;
    }
}
