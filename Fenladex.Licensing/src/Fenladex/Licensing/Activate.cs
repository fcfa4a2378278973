using System;
using System.Windows.Forms;

namespace Fenladex.Licensing
{
	///<summary>
	///Activate form used to enter the serial number and activate the license.
	///</summary>
	public class Activate : System.Windows.Forms.Form
	{
		#region Constructors
		///<summary>
		///Constructor. Creates an instance of the class (Activate) and intitializes
		///all of its components.
		///</summary>
		public Activate()
		{
			//constructor.
			InitializeComponent();
		}
		#endregion

		#region Public Members
		///<summary>
		///Gets or sets the SerialNumber.
		///</summary>
		public string SerialNumber
		{
			get { return _serialNumber; }
			set { _serialNumber = value; }
		}
		#endregion		
		#region Protected Methods
		///<summary>
		///ONLOAD
		///</summary>
		///<param name="e">Event for onload method.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			//Insert the serial number into the serial number textbox control.
			tbxSerialNumber.Text = SerialNumber;
		}
		#endregion		
		#region Private Methods
		///<summary>
		///Event handler method for the Submit Button.
		///</summary>
		///<param name="sender">Sender.</param>
		///<param name="e">Event for submitting the form.</param>
		private void Submit_Button_Click(object sender, EventArgs e)
		{
			//Retrieve the Serial Number and place it into the LicenseManager so it can
			//be accessed later when activating the license key.
			SerialNumber = tbxSerialNumber.Text;

			//Signal that everything went fine. (main application uses 
			//the result to determine whether to process code).
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Close();
		}

		///<summary>
		///Cancel Button
		///</summary>
		///<param name="sender">Sender.</param>
		///<param name="e">Event</param>
		private void Cancel_Button_Click(object sender, EventArgs e)
		{
			//Signal the main application to know that the cancel was clicked.
			this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Close();
		}
		///<summary>
		///Activate by phone call Button.
		///</summary>
		///<param name="sender">Sender.</param>
		///<param name="e">Event</param>
		private void Phone_Button_Click(object sender, EventArgs e)
		{
			//Display the PhoneActivation form and pass the Serial Number 
			//that was entered.
			PhoneActivation pa = new PhoneActivation(tbxSerialNumber.Text);

			//Display the dialog.
			if (pa.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				//Set the serial number.
				SerialNumber = tbxSerialNumber.Text;

				//DialogResult.Yes means the automated license activation was rejected
				//by the user, but they did a manual activation.
				this.DialogResult = System.Windows.Forms.DialogResult.Yes;
			}
			else
			{
				//DialogResult.Cancel means both the automated license and manual/phone
				//activation was rejected.
				this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			}
			this.Close();
		}

		///<summary>
		///Serial Number has been entered event.
		///</summary>
		///<param name="sender">Sender.</param>
		///<param name="e">Event</param>
		private void tbxSerialNumber_TextChanged(object sender, EventArgs e)
		{
			if (tbxSerialNumber.Text.Length == 0)
			{
				btnSubmit.Enabled = false;
				btnPhone.Enabled = false;
			}
			else
			{
				btnSubmit.Enabled = true;
				btnPhone.Enabled = true;
			}
		}
		#endregion

		#region Private Variables
		private string _serialNumber;
		#endregion		

		#region Windows Form Designer
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		///<summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		///</summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Activate));
			this.lblSerialNumber = new System.Windows.Forms.Label();
			this.tbxSerialNumber = new System.Windows.Forms.TextBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnSubmit = new System.Windows.Forms.Button();
			this.btnPhone = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// lblSerialNumber
			//
			this.lblSerialNumber.AutoSize = true;
			this.lblSerialNumber.Location = new System.Drawing.Point(12, 23);
			this.lblSerialNumber.Name = "lblSerialNumber";
			this.lblSerialNumber.Size = new System.Drawing.Size(85, 13);
			this.lblSerialNumber.TabIndex = 0;
			this.lblSerialNumber.Text = "Serial number:";
			//
			// tbxSerialNumber
			//
			this.tbxSerialNumber.Location = new System.Drawing.Point(103, 20);
			this.tbxSerialNumber.Name = "tbxSerialNumber";
			this.tbxSerialNumber.Size = new System.Drawing.Size(373, 20);
			this.tbxSerialNumber.TabIndex = 1;
			this.tbxSerialNumber.TextChanged += new System.EventHandler(this.tbxSerialNumber_TextChanged);
			//
			// btnCancel
			//
			this.btnCancel.Location = new System.Drawing.Point(401, 80);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.Cancel_Button_Click);
			//
			// btnSubmit
			//
			this.btnSubmit.Enabled = false;
			this.btnSubmit.Image = ((System.Drawing.Image)(resources.GetObject("btnSubmit.Image")));
			this.btnSubmit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnSubmit.Location = new System.Drawing.Point(278, 80);
			this.btnSubmit.Name = "btnSubmit";
			this.btnSubmit.Size = new System.Drawing.Size(117, 23);
			this.btnSubmit.TabIndex = 3;
			this.btnSubmit.Text = "Automatic";
			this.btnSubmit.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnSubmit.UseVisualStyleBackColor = true;
			this.btnSubmit.Click += new System.EventHandler(this.Submit_Button_Click);
			//
			// btnPhone
			//
			this.btnPhone.Enabled = false;
			this.btnPhone.Image = ((System.Drawing.Image)(resources.GetObject("btnPhone.Image")));
			this.btnPhone.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnPhone.Location = new System.Drawing.Point(158, 80);
			this.btnPhone.Name = "btnPhone";
			this.btnPhone.Size = new System.Drawing.Size(114, 23);
			this.btnPhone.TabIndex = 4;
			this.btnPhone.Text = "Phone Activation";
			this.btnPhone.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnPhone.UseVisualStyleBackColor = true;
			this.btnPhone.Click += new System.EventHandler(this.Phone_Button_Click);
			//
			// Activate
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(488, 115);
			this.Controls.Add(this.btnPhone);
			this.Controls.Add(this.btnSubmit);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.tbxSerialNumber);
			this.Controls.Add(this.lblSerialNumber);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Activate";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Activate license";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		private System.Windows.Forms.Label lblSerialNumber;
		private System.Windows.Forms.TextBox tbxSerialNumber;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnSubmit;
		private System.Windows.Forms.Button btnPhone;
		private System.ComponentModel.IContainer components;
		#endregion
	}
}
