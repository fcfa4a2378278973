namespace CylaRo
{
    /// <summary>
    /// Asks for the password that opens a workbook: the password manager's password dialog, described by the
    /// workbook's path.
    /// </summary>
    public class Password : Fenladex.Common.PasswordManager.GetPassword
    {
        public Password(string fileName)
            : base(string.Empty, fileName)
        {
            Text = System.IO.Path.GetFileName(fileName);
        }

        /// <summary>The password that was typed.</summary>
        public string NewPassword
        {
            get { return Password; }
        }
    }
}
