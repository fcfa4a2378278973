namespace Fenladex.Common.PasswordManager
{
    /// <summary>
    /// The password class
    /// </summary>
    public class PasswordClass
    {
        /// <summary>
        /// Plain holder with no checks: null or empty values are stored and returned as given.
        /// </summary>
        private string password;
        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>The password.</value>
        public string Password
        {
            get { return this.password; }
            set { this.password = value; }
        }

        private string description;
        /// <summary>
        /// Gets or sets the password description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }
    }
}
