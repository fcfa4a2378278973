/*
 * Manages a product license through a remote WCF license service and a local encrypted settings
 * file. InitLicenseManager must run first: it checks the caller's key, builds the service client
 * with a client certificate, and writes trial settings if no settings file exists;
 * ActivateLicense, DeactivateLicense, Buy and IsLicenseActivated throw InvalidOperationException
 * until then. ActivateLicense shows the Activate dialog and either confirms the serial with the
 * server or accepts a phone activation, then rewrites the settings. IsLicenseActivated decrypts
 * the settings file and derives a LicenseStatus from its fields, refreshing the shared serial,
 * user and company fields.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Fenladex.Cryptography;

namespace Fenladex.Licensing
{
	///<summary>
	///LicenseManager Class - where the magic all happens.
	///</summary>
	public class LicenseManager : IDisposable
	{
		#region Constructor
		/// <summary>
		/// The constructor makes no network call; it only sets the key material and starts both
		/// times at the current moment.
		/// </summary>
		public LicenseManager()
			: base()
		{
			_safeServerCert = new char[] { 'P', 'L', 'A', 'C', 'E', 'H', 'O', 'L', 'D', 'E', 'R' };
			// Each entry is shifted right by its one-based position in DecryptString to yield one
			// character of the certificate password.
			_serial = new Int64[] { 160, 260, 664, 1328, 2784, 5056, 10496, 17408 };
			_activationTime = System.DateTime.Now;
			_lastuseddate = System.DateTime.Now;
		}
		#endregion

		#region PUrivate Methods
        /// <summary>
        /// Builds the certificate password one character per _serial entry: the loop index starts
        /// at 1 so the shift equals the position while _serial[i - 1] reads from the start; for
        /// instance an entry of 96 in the third slot becomes 96 &gt;&gt; 3 = 12 before
        /// Convert.ToChar.
        /// </summary>
        private SecureString DecryptString()
        {
            SecureString result = new SecureString();
            for (int i = 1; i < _serial.Count() + 1; ++i)
            {
                result.AppendChar(Convert.ToChar(_serial[i - 1] >> i));
            }
            return result;
        }

        /// <summary>
        /// Returns true only when testKey matches _safeServerCert exactly, using an ordinal and
        /// case-sensitive comparison.
        /// </summary>
        private unsafe bool StaticChecksum(SecureString testKey)
        {
            bool result = false;
            // The array is pinned so its address stays valid while the SecureString constructor
            // reads it.
            fixed (char* s = this._safeServerCert)
            {

                SecureString secure2 = new SecureString(s, _safeServerCert.Length);

                // Both secure strings are copied into BSTRs so they can be read as managed strings
                // for the comparison.
                IntPtr valuePtr1 = Marshal.SecureStringToBSTR(secure2);
                string value1 = Marshal.PtrToStringBSTR(valuePtr1);

                IntPtr valuePtr2 = Marshal.SecureStringToBSTR(testKey);
                string value2 = Marshal.PtrToStringBSTR(valuePtr2);

                if (String.CompareOrdinal(value1, value2) == 0)
                {
                    result = true;
                }

                // Zeroing before freeing clears the plain-text BSTR copies from unmanaged memory.
                Marshal.ZeroFreeBSTR(valuePtr1);
                Marshal.ZeroFreeBSTR(valuePtr2);
            }

            return result;
        }
		#endregion PRIVATE

        #region PUBLIC
        /// <summary> 
        /// Initialize an instance of the License Manager class.
        /// </summary>
        /// <param name="licenseKey">Initialisation key.</param>
        /// <param name="serverUrl">Web API url for Licening Server</param>
        /// <param name="buyUrl">Url to buy/renew Licenses</param>
        /// <param name="companyName">Company name you software</param>
        /// <param name="productName">Your application's name</param>
        /// <param name="trialDays">Maximum allowed trial days before you need to buy/renew a License Key. </param>
        [SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings", MessageId = "0#")]
        [SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings", MessageId = "1#")]
        [SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings", MessageId = "2#")]
        public void InitLicenseManager(System.Security.SecureString licenseKey, string serverUrl, string buyUrl, string companyName, string productName, int trialDays)
        {
            //if key was not correct, throw an exception
            if (StaticChecksum(licenseKey) == false)
                throw new InvalidOperationException("You are trying to initialize License Manager with an incorrect key");

            //manager has been initialized
            _initialized = true;

            // These values are stored only after the key check passes; _productName and
            // _companyName also locate the settings file used by every later call.
            _productName = productName;
            _companyName = companyName;
            _buyLicenseUrl = buyUrl;


            Uri remoteAddress = new Uri(serverUrl + "/Fenladex.LicenseServer.WSHttp/Impl/ServiceLicenseManager.svc");
            // The timeouts and 10,000,000-byte limits raise the binding's defaults so slow or
            // large license responses are accepted.
            BasicHttpBinding b1 = new BasicHttpBinding();
            b1.SendTimeout = TimeSpan.FromMinutes(5);
            b1.ReceiveTimeout = TimeSpan.FromMinutes(10);
            b1.OpenTimeout = TimeSpan.FromMinutes(5);
            b1.MaxBufferSize = 10000000;
            b1.MaxReceivedMessageSize = 10000000;
            b1.ReaderQuotas.MaxArrayLength = 10000000;//share an array

            // TransportWithMessageCredential runs over HTTPS and adds the client certificate as a
            // message credential, so serverUrl must use the https scheme.
            b1.Security.Mode = BasicHttpSecurityMode.TransportWithMessageCredential;
            b1.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
            b1.Security.Message.ClientCredentialType = BasicHttpMessageCredentialType.Certificate;

            _serviceLicenseManager = new ServiceLicenseManagerClient(b1, new EndpointAddress(remoteAddress));
            // The client certificate is loaded from an embedded resource and opened with the
            // password DecryptString rebuilds from _serial.
            _certObj = new X509Certificate2(Resource1.thevault_fenladex_com, DecryptString());
			
            // The same certificate is used as the client credential and as the default service
            // certificate.
            _serviceLicenseManager.ClientCredentials.ClientCertificate.Certificate = _certObj;
            _serviceLicenseManager.ClientCredentials.ServiceCertificate.DefaultCertificate = _certObj;
            _serviceLicenseManager.ClientCredentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.None; 

            //Before getting any info, first we should make sure that the user settings are there
            if (File.Exists(GlobalDefinitions.GetUserSettings(_productName, _companyName)) == false)
            {
                // Runs only when no settings file exists, so initializing again does not restart
                // the trial; the expiry is trialDays from now, e.g. 30 gives a date thirty days
                // ahead.
                GlobalDefinitions.WriteUserSettings( //set trial settings
                    "0000",
                    "TRIAL",
                    System.DateTime.Now.AddDays(trialDays),
                    "TRIAL",
                    _productName,
                    _companyName);
            }
			
        }
        /// <summary>
        /// Gets the serial number.
        /// </summary>
        /// <value>The serial number.</value>
        public string SerialNumber
        {
            // Filled by ActivateLicense or by reading the settings file in IsLicenseActivated;
            // null before either runs.
            get { return _serialNumber; }
        }

        /// <summary>
        /// Gets the name of the user.
        /// </summary>
        /// <value>The name of the user.</value>
        public string UserName
        {
            // Set by the server during automatic activation or read from the settings file.
            get { return _userName; }
        }

        /// <summary>
        /// Gets the name of the company.
        /// </summary>
        /// <value>The name of the company.</value>
        public string CompanyName
        {
            // Starts as the value passed to InitLicenseManager but is replaced by the settings
            // file's company field in IsLicenseActivated.
            get { return _companyName; }
        }

        /// <summary>
        /// Activate the license. This method shows the activate dialog only.
        /// In order to check if the license is valid call IsLicenseActivated instead.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public bool ActivateLicense()
        {
            if (_initialized == false)
                throw new InvalidOperationException("You need to initialize License Manager before1 you can call methods on it");
            bool ok = false;

            try
            {
                Activate acf = new Activate();
                // ShowDialog blocks until the form closes; Activate returns OK for the automatic
                // button, Yes after a successful phone activation, and Cancel otherwise.
                DialogResult result = acf.ShowDialog();
                // The serial is copied from the form for every result, Cancel included.
                _serialNumber = acf.SerialNumber;
                switch (result)
                {
                    case DialogResult.OK:
                        // The service fills _userName and _activationTime through ref; a return
                        // code of 0 means accepted and any other value means rejected.
                        Int32 ret = _serviceLicenseManager.ActivateLicense(_serialNumber, ref _userName, ref _activationTime);
                        if (ret == 0)
                        {
                            // Settings are rewritten only after the server accepts the serial.
                            GlobalDefinitions.WriteUserSettings(
                                "",
                            _serialNumber,
                            _activationTime,
                            _userName,
                            _productName,
                            _companyName);
                            GlobalDefinitions.ShowMessage("Your software has been successfully activated.");
                            ok = true;
                        }
                        else
                        {
                            GlobalDefinitions.ShowError("Incorrect license key. This license key was not found. Please try to activate this software with a different license key!");
                            ok = false;
                        }
                        break;

                    // Phone activation has already been confirmed in its own dialog, so no server
                    // call is made; _userName and _activationTime keep their current values,
                    // initially the constructor time.
                    case DialogResult.Yes:
                        GlobalDefinitions.WriteUserSettings(
                                "",
                            _serialNumber,
                            _activationTime,
                            _userName,
                            _productName,
                            _companyName);
                        GlobalDefinitions.ShowMessage("Your software has been successfully activated."); ok = true;
                        break;

                    default:
                        ok = false;
                        break;

                }
            }
            catch (Exception oe)
            {
                // Any exception, whether from the dialog, the service or the settings write, is
                // shown to the user and the method returns false.
                GlobalDefinitions.ShowError("An error occured while trying to communicate with the license server: " + oe.Message);
            }
            return ok;
        }
        /// <summary>
        /// Deactivates the license.
        /// </summary>
        /// <param name="serialNumber">The serial number of the license to be deactivated</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public Int32 DeactivateLicense(string serialNumber)
        {
            if (_initialized == false)
                throw new InvalidOperationException("You need to initialize License Manager before10 you can call methods on it");

            // -1 is returned when the user declines or an exception occurs; otherwise the server's
            // own code, 0 meaning success.
            int ret = -1;

            try
            {
                if (GlobalDefinitions.AskYesOrNot("Deactivating this license will terminate your access to this software!\nDo you want to deactivate the license?") == DialogResult.Yes)
                {
                    ret = _serviceLicenseManager.DeactivateLicense(serialNumber);
                    if (ret == 0)
                    {
                        // The settings file is rewritten only when the server reports success.
                        GlobalDefinitions.WriteUserSettings(
                            "",
                            serialNumber,
                            _activationTime,
                            _userName,
                            _productName,
                            _companyName);

                        GlobalDefinitions.ShowMessage("The license has been successfully deactivated");
                    }
                    else
                    {
                        GlobalDefinitions.ShowError("The license could not be deactivated because this license key was not found in the database. This is possible if the license was activated with an older software version which did not support license deactivation");
                    }
                }
                //else nothing to do
            }
            catch (Exception oe)
            {
                GlobalDefinitions.ShowError("An error occured while trying to connect to the license server: " + oe.Message);
            }
            return ret;
        }
        /// <summary>
        /// Buy method runs the WEB browser at the specified url and navigates to the corresponding
        /// web page.
        /// </summary>
        public void Buy()
        {
            if (_initialized == false)
                throw new InvalidOperationException("You need to initialize License Manager before2 you can call methods on it");
            // On Unix the quoted URL is passed to xdg-open; elsewhere Process.Start hands the URL
            // to the shell.
            if (Environment.OSVersion.Platform == PlatformID.Unix) //Mono's shell execute does not open urls
                Process.Start("xdg-open", "\"" + _buyLicenseUrl + "\"");
            else
            Process.Start(_buyLicenseUrl);
        }
        /// <summary>
        /// This method checks if the license is valid. If not the calling application should exit otherwise the application
        /// is allowed to run.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "1#")]
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "version")]
        [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "0#")]
        public bool IsLicenseActivated(ref string message, ref LicenseStatus state)
        {
            if (_initialized == false)
                throw new InvalidOperationException("You need to initialize License Manager before3 you can call methods on it");

            // Starts from valid; later checks overwrite state and message, so the last check that
            // matches decides the result.
            state = LicenseStatus.LicenseValid;
            message = "License is valid.";
            bool activated = false;
            string sSettingsFile = GlobalDefinitions.GetUserSettings(_productName, _companyName);

            if (File.Exists(sSettingsFile))
            {
                //read old key
                string text = File.ReadAllText(sSettingsFile);
                // The file holds Base64 ciphertext made with the local phrase; content not in that
                // form throws from Decrypt and is not caught here.
                text=LicenseCrypto.Decrypt(text, GlobalDefinitions.LocalPhrase());
                // Fields are read by position: 0 version (unused), 1 flag, 2 serial, 3 hardware
                // ID, 4 user, 5 company, 6 expiration, 7 last-used date; fewer than eight fields
                // throws IndexOutOfRangeException.
                string[] keys = text.Split("".ToCharArray());
                string version = keys[0];
                _fromDb = keys[1];
                // Only "False", in any case, counts as activated; "True" leaves activated false
                // and only changes the message.
                if (String.Compare(_fromDb, "False", StringComparison.OrdinalIgnoreCase) == 0)
                    activated = true;
                else
                    activated = false;
                if (String.Compare(_fromDb, "True", StringComparison.OrdinalIgnoreCase) == 0)
                    message = "License is valid but was provided by a stand-by license server.";

                _serialNumber = keys[2];
                // A TRIAL serial sets the trial state, but the hardware and expiry checks below
                // can still replace it.
                if (String.Compare(_serialNumber, "TRIAL", StringComparison.OrdinalIgnoreCase) == 0)
                    state = LicenseStatus.LicenseTrial;
                
                string activatedOnComp = keys[3];
                _userName = keys[4];
                _companyName = keys[5];
                string expirationDay = keys[6];
                // Dates are parsed with the invariant culture, so the file's format does not
                // depend on the machine's locale.
                _lastuseddate = Convert.ToDateTime(keys[7], System.Globalization.CultureInfo.InvariantCulture);

                // The hardware check comes first; when it fails the expiration date is never
                // examined.
                if (String.Compare(GlobalDefinitions.GetComputerHardwareID(), activatedOnComp, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    message = "License is valid but was activated on a different computer.";
                    activated = false;
                    state = LicenseStatus.LicenseComputerMismatch;
                }
                //examine if the license has expired
                else if (!String.IsNullOrEmpty(expirationDay))
                {
                    System.DateTime dtExpiration =
                            Convert.ToDateTime(expirationDay, System.Globalization.CultureInfo.InvariantCulture);

                    // A date earlier than now counts as expired; an expiration two days ago yields
                    // LicenseExpired, one tomorrow leaves the earlier state.
                    if (System.DateTime.Compare(dtExpiration, System.DateTime.Now) < 0)
                    {
                        message = "License has expired.";
                        // Settings are rewritten before the browser is offered, and the state
                        // becomes expired whether or not the user opens it.
                        GlobalDefinitions.WriteUserSettings(
                            "",
                            _serialNumber,
                            _activationTime,
                            _userName,
                            _productName,
                            _companyName);
                        activated = false;

                        if (GlobalDefinitions.AskYesOrNot("Run the web browser to extend you software Licensing?") == DialogResult.Yes)
                        {
                            Buy();
                        }
                        state = LicenseStatus.LicenseExpired;
                    }
                }
                //nothing to do - license is valid
            }
            else
            {
                // no license found
                activated = false;
                // With no settings file the license is reported as not found and the method
                // returns false.
                message = "No license for this product was found. Please purchase a license first.";
                state = LicenseStatus.LicenseNotFound;
            }
            return activated;
        }
        /// <summary>
        /// Calculates the sum of the character codes of the string.
        /// </summary>
        /// <param name="secStringValue">The string value.</param>
        /// <returns>The sum as a string</returns>
        private static string CalcCharAcc(string secStringValue)
        {
            // Sums the UTF-16 code units: "AB" gives 65 + 66 = 131, returned as "131"; an empty
            // string gives "0".
            int intSummator = 0;
            for (int i = 0; i < secStringValue.Length; i++)
            {
                intSummator = intSummator + secStringValue[i];
            }
           return intSummator.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Calculates the phone activation code.
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        /// <returns>This method returns the phone activation code</returns>
        public static string GetPhoneActivationCode(string serialNumber, string customerCode)
        {
            // The code is the first six characters of the uppercased Base64 encryption of
            // customerCode followed by CalcCharAcc(serialNumber); for serial "AB" it ends in
            // "131". An empty customerCode comes back empty from Encrypt, so Substring throws
            // ArgumentOutOfRangeException.
            string sActivationCode = (LicenseCrypto.Encrypt(customerCode, GlobalDefinitions.LocalPhrase())).ToUpper(System.Globalization.CultureInfo.CurrentCulture).Substring(0, 6) + CalcCharAcc(serialNumber);
            return sActivationCode;
        }
        ///
        /// Implements Dispose
        /// 
        /// <summary>
        /// Cleans up this object and disconnects from the remote server.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // if required.
                if (_serviceLicenseManager != null)
                {
                    // Close is called only on an opened channel, since closing a faulted WCF
                    // channel throws.
                    if (_serviceLicenseManager.State == CommunicationState.Opened)
                    {
                        _serviceLicenseManager.Close();
                    }
                }
                // The reference is cleared in every state, so a second Dispose finds nothing to
                // close.
                _serviceLicenseManager = null;
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
        #region PRIVATE VARIABLES
        private string _userName;
        private string _companyName;
        private string _serialNumber;
        /// <summary>
        /// Holds the constructor time until automatic activation replaces it; it is written to the
        /// settings file on each rewrite.
        /// </summary>
        private DateTime _activationTime;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        private DateTime _lastuseddate;
        /// <summary>
        /// Raw flag field from the settings file, compared against "False" and "True" in
        /// IsLicenseActivated.
        /// </summary>
        private string _fromDb;

        private string _buyLicenseUrl;
        private string _productName;

        ServiceLicenseManagerClient _serviceLicenseManager;
        X509Certificate2 _certObj;
        /// <summary>
        /// Key that InitLicenseManager's argument must equal exactly, as checked by StaticChecksum.
        /// </summary>
        char[] _safeServerCert;
         /// <summary>
         /// Guards the public methods; set once the key check in InitLicenseManager passes.
         /// </summary>
         bool _initialized = false;
        /// <summary>
        /// Encoded certificate password, decoded by DecryptString through position-based right
        /// shifts.
        /// </summary>
        Int64[] _serial;
        #endregion
    }//end of class
}
