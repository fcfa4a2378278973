using System;
using System.Windows.Forms;

namespace Fenladex.Licensing
{
	///<summary>
	///PhoneActivation form: shows the customer code to read out on the phone and takes the activation code given back.
	///</summary>
	public class PhoneActivation : System.Windows.Forms.Form
	{
		#region Constructors
		///<summary>
		///Constructor for the serial number being activated.
		///</summary>
		public PhoneActivation(string serialNumber)
		{
			_serialNumber = serialNumber;
			InitializeComponent();
			tbxCustomerCode.Text = GlobalDefinitions.GetComputerHardwareID();
		}
		#endregion

		#region Private Methods
		///<summary>
		///OK Button: accepted only when the activation code matches the serial number and customer code.
		///</summary>
		private void OK_Button_Click(object sender, EventArgs e)
		{
			if (String.CompareOrdinal(tbxActivationCode.Text.Trim(), LicenseManager.GetPhoneActivationCode(_serialNumber, tbxCustomerCode.Text)) == 0)
			{
				this.DialogResult = System.Windows.Forms.DialogResult.OK;
				this.Close();
			}
			else
			{
				GlobalDefinitions.ShowError("Incorrect activation code. Please check the code and try again.");
			}
		}

		private void tbxActivationCode_TextChanged(object sender, EventArgs e)
		{
			btnOK.Enabled = tbxActivationCode.Text.Length != 0;
		}
		#endregion

		#region Private Variables
		private string _serialNumber;
		#endregion

		#region Windows Form Designer
		private void InitializeComponent()
		{
			this.lblInfo = new System.Windows.Forms.Label();
			this.lblCustomerCode = new System.Windows.Forms.Label();
			this.tbxCustomerCode = new System.Windows.Forms.TextBox();
			this.lblActivationCode = new System.Windows.Forms.Label();
			this.tbxActivationCode = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// lblInfo
			//
			this.lblInfo.Location = new System.Drawing.Point(12, 9);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size(464, 30);
			this.lblInfo.Text = "Call us with your serial number and the customer code below, then type the activation code we give you.";
			//
			// lblCustomerCode
			//
			this.lblCustomerCode.AutoSize = true;
			this.lblCustomerCode.Location = new System.Drawing.Point(12, 49);
			this.lblCustomerCode.Name = "lblCustomerCode";
			this.lblCustomerCode.Text = "Customer code:";
			//
			// tbxCustomerCode
			//
			this.tbxCustomerCode.Location = new System.Drawing.Point(113, 46);
			this.tbxCustomerCode.Name = "tbxCustomerCode";
			this.tbxCustomerCode.ReadOnly = true;
			this.tbxCustomerCode.Size = new System.Drawing.Size(363, 20);
			this.tbxCustomerCode.TabIndex = 0;
			//
			// lblActivationCode
			//
			this.lblActivationCode.AutoSize = true;
			this.lblActivationCode.Location = new System.Drawing.Point(12, 75);
			this.lblActivationCode.Name = "lblActivationCode";
			this.lblActivationCode.Text = "Activation code:";
			//
			// tbxActivationCode
			//
			this.tbxActivationCode.Location = new System.Drawing.Point(113, 72);
			this.tbxActivationCode.Name = "tbxActivationCode";
			this.tbxActivationCode.Size = new System.Drawing.Size(363, 20);
			this.tbxActivationCode.TabIndex = 1;
			this.tbxActivationCode.TextChanged += new System.EventHandler(this.tbxActivationCode_TextChanged);
			//
			// btnOK
			//
			this.btnOK.Enabled = false;
			this.btnOK.Location = new System.Drawing.Point(320, 108);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.OK_Button_Click);
			//
			// btnCancel
			//
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(401, 108);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			//
			// PhoneActivation
			//
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(488, 143);
			this.Controls.Add(this.lblInfo);
			this.Controls.Add(this.lblCustomerCode);
			this.Controls.Add(this.tbxCustomerCode);
			this.Controls.Add(this.lblActivationCode);
			this.Controls.Add(this.tbxActivationCode);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PhoneActivation";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Phone activation";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		private System.Windows.Forms.Label lblInfo;
		private System.Windows.Forms.Label lblCustomerCode;
		private System.Windows.Forms.TextBox tbxCustomerCode;
		private System.Windows.Forms.Label lblActivationCode;
		private System.Windows.Forms.TextBox tbxActivationCode;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		#endregion
	}
}
