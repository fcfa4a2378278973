namespace Fenladex.Common.PasswordManager
{
    /// <summary>
    /// The server setting
    /// </summary>
    public class ServerSetting
    {
        /// <summary>
        /// Starts false, with Server null, until set. Neither setter checks its value, so Enabled
        /// can be true with no Server.
        /// </summary>
        private bool enabled;
        /// <summary>
        /// Gets or sets a value indicating whether [enabled].
        /// </summary>
        /// <value><c>true</c> if [enabled]; otherwise, <c>false</c>.</value>
        public bool Enabled
        {
            get { return this.enabled; }
            set { this.enabled = value; }
        }

        private string server;
        /// <summary>
        /// Gets or sets the server.
        /// </summary>
        /// <value>The server.</value>
        public string Server
        {
            get { return this.server; }
            set { this.server = value; }
        }
    }
}
