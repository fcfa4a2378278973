using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography;
using Fenladex.Cryptography;

namespace Fenladex.Licensing
{
	///<summary>
	///Shared helpers of the License Manager: the user settings (license) file, messages and the computer id.
	///</summary>
	internal static class GlobalDefinitions
	{
		private const string Caption = "License Manager";

		///<summary>
		///Path of the license file in the user's application data folder.
		///</summary>
		public static string GetUserSettings(string productName, string companyName)
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), companyName, productName, "license.dat");
		}

		///<summary>
		///Writes the encrypted license record read back by LicenseManager.IsLicenseActivated:
		///version, fromDb, serial, computer id, user name, company, expiration date, last used date.
		///</summary>
		public static void WriteUserSettings(string version, string serialNumber, DateTime expiration, string userName, string productName, string companyName)
		{
			string file = GetUserSettings(productName, companyName);
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			string text = String.Join(" ", version, "False", serialNumber, GetComputerHardwareID(), userName, companyName,
				expiration.ToString("s", System.Globalization.CultureInfo.InvariantCulture),
				DateTime.Now.ToString("s", System.Globalization.CultureInfo.InvariantCulture));
			File.WriteAllText(file, LicenseCrypto.Encrypt(text, LocalPhrase()));
		}

		public static void ShowMessage(string message)
		{
			MessageBox.Show(message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		public static void ShowError(string message)
		{
			MessageBox.Show(message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public static DialogResult AskYesOrNot(string message)
		{
			return MessageBox.Show(message, Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
		}

		///<summary>
		///Pass phrase of the license file and of the phone activation codes.
		///</summary>
		public static string LocalPhrase()
		{
			return "PHRASE_PLACEHOLDER";
		}

		///<summary>
		///Id of this computer (a hash of its name), the customer code read out for phone activation.
		///</summary>
		public static string GetComputerHardwareID()
		{
			using (SHA1 sha = SHA1.Create())
			{
				byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName));
				return BitConverter.ToString(hash, 0, 8).Replace("-", "");
			}
		}
	}
}
