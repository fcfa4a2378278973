using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Fenladex.Common.PasswordManager
{
    /// <summary>
    /// The client of the password web service (the password operations of the Compliance service).
    /// </summary>
    internal class PasswordServiceClient : ClientBase<Compliance.IComplianceConfig>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PasswordServiceClient"/> class.
        /// </summary>
        /// <param name="binding">The binding.</param>
        /// <param name="remoteAddress">The service address.</param>
        public PasswordServiceClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        /// <summary>Gets the encrypted global passwords.</summary>
        /// <exception cref="FaultException{InvalidOperationException}">The service failed.</exception>
        public ReadOnlyCollection<string> GetEncryptedGlobalPasswordList()
        {
            return base.Channel.GetEncryptedGlobalPasswordList();
        }

        /// <summary>Gets the encrypted passwords of a file.</summary>
        /// <param name="path">The file path.</param>
        /// <exception cref="FaultException{InvalidOperationException}">The service failed.</exception>
        public ReadOnlyCollection<string> GetEncryptedFilePasswordList(string path)
        {
            return base.Channel.GetEncryptedFilePasswordList(path);
        }
    }
}
