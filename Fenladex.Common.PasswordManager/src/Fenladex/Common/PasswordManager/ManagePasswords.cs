/*
 * Keeps password lists encrypted with a fixed key, either in user settings (local) or in
 * GlobalPasswords.txt under a configured folder (global), and merges them with lists fetched from
 * a password web service. Both retrieval methods do work only when given the expected passcode;
 * otherwise they return an empty collection. Reachability of the server is probed by fetching its
 * metadata, and the result is cached in isOnline. The first retrieval call on an instance with an
 * enabled server triggers that probe automatically. LoadPasswords and SavePasswords share a line
 * format of "password|description\n", and ServerConfiguration maps server settings to and from
 * user settings.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Linq;
using PasswordCrypto;

namespace Fenladex.Common.PasswordManager
{
    /// <summary>
    /// Manage passwords for Fenladex
    /// </summary>
    public sealed class ManagePasswords
    {
        /// <summary>
        /// Result of the most recent probe or explicit SetOnline(false). Online only reads this
        /// value and never contacts the server.
        /// </summary>
        private bool isOnline = false;

        /// <summary>
        /// Used by PasswordCipher both to encrypt in SavePasswords and to decrypt in LoadPasswords,
        /// so data saved under one value must be loaded with the same value.
        /// </summary>
        private static string passwordListKey = "IBV|62011P-";

        /// <summary>
        /// Checks if online
        /// </summary>
        public bool Online
        {
            get
            {
                return isOnline;
            }
        }

        /// <summary>
        /// Compared case-insensitively by both retrieval methods.
        /// </summary>
        static string expectedPassCode = "FenladexManage.cs";

        /// <summary>
        /// Makes the automatic probe run at most once per instance, even when that probe failed.
        /// Later calls use the cached isOnline unless SetOnline is called directly.
        /// </summary>
        private bool isOnlineChecked = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="ManagePasswords"/> class. 
        /// </summary>
        public ManagePasswords()
        {
        }

        /// <summary>
        /// Sets to On line
        /// </summary>
        /// <returns>Returns true if setting to online succeeded, else false</returns>
        public bool SetOnline(bool online)
        {

            // Going offline needs no network call. Asking for online while already online returns
            // true without probing again.
            if (online == false)
            {
                isOnline = false;
            }
            else if (Online == false)
            {
                // When the server is disabled or has no URL, isOnline stays false and false is
                // returned.
                ServerSetting newSettings = ServerConfiguration;
                if (newSettings.Enabled && newSettings.Server != null)
                {
                    Uri address = new Uri(newSettings.Server.TrimEnd('/') + "/PasswordService.svc/mex");
                    // An https URL selects Transport security. Anything else selects
                    // TransportCredentialOnly. Both use Windows credentials.
                    bool isSsl = newSettings.Server.ToLower(CultureInfo.CurrentCulture)
                        .StartsWith("https", StringComparison.CurrentCultureIgnoreCase);
                    BasicHttpBinding binding = new BasicHttpBinding(isSsl ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.TransportCredentialOnly);
                    binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
                    using (PasswordServiceClient client = new PasswordServiceClient(binding, new EndpointAddress(address))) 
                    {
                        try
                        {
                            System.ServiceModel.Description.MetadataExchangeClient mexClient = new System.ServiceModel.Description.MetadataExchangeClient(address, System.ServiceModel.Description.MetadataExchangeClientMode.HttpGet);
                            mexClient.OperationTimeout = new TimeSpan(0, 0, 30);
                            // Reachability is decided by whether this metadata fetch finishes
                            // within the 30-second timeout. Only the three exception types below
                            // mark the server offline; any other exception propagates.
                            mexClient.GetMetadata();
                            isOnline = true;
                        }
                        catch (InvalidOperationException)
                        {
                            isOnline = false;
                        }
                        catch (ArgumentException)
                        {
                            isOnline = false;
                        }
                        catch (CommunicationException)
                        {
                            isOnline = false;
                        }
                    }
                }
            }
            return isOnline;
        }

        /// <summary>
        /// Gets all the password except the global passwords
        /// </summary>
        /// <returns>The passwords as a collection of strings, returns empty collection in case no passwords exist.</returns>
        /// <exception cref="System.InvalidOperationException">See message for exception details.</exception>
        public Collection<string> GetAllPasswords(string passCode)
        {
            // An empty collection, not null, is returned when the passcode does not match.
            Collection<string> passwords = new Collection<string>();
            if (string.Compare(passCode, expectedPassCode, StringComparison.OrdinalIgnoreCase) == 0)
            {
                // When text files exist in a Password Storage folder under local application data,
                // their contents are copied into the settings, which are then saved, and the files
                // are deleted. A failed delete is ignored, so the file stays and is imported again
                // on the next call.
                string sourceLocation = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                    + @"\Prodiance\Password Storage";
                string oldPwdPathFile = sourceLocation + @"\PasswordPath.txt";
                if (File.Exists(oldPwdPathFile))
                {
                    Properties.Settings.Default.GlobalPasswordPath = File.ReadAllText(oldPwdPathFile);
                    Properties.Settings.Default.Save();
                    try { File.Delete(oldPwdPathFile); }
                    catch (IOException) { }
                }
                string oldPasswordFile = sourceLocation + @"\Password.txt";
                if (File.Exists(oldPasswordFile))
                {
                    Properties.Settings.Default.PasswordData = File.ReadAllText(oldPasswordFile);
                    Properties.Settings.Default.Save();
                    try { File.Delete(oldPasswordFile); }
                    catch (IOException) { }
                }

                // Results are ordered local, then global, then online. Duplicates between local
                // and global are kept. An online entry is added only if the same string is not
                // already in the list.
                Collection<PasswordClass> passwordCollection = LoadPasswords(true);
                for (int i = 0; i < passwordCollection.Count; i++)
                {
                    passwords.Add(passwordCollection[i].Password);
                }
                // The global file is read only when the folder setting is non-empty and the file
                // exists there.
                if (!string.IsNullOrEmpty(Properties.Settings.Default.GlobalPasswordPath) &&
                    File.Exists(Path.Combine(Properties.Settings.Default.GlobalPasswordPath, @"GlobalPasswords.txt")))
                {
                    passwordCollection = LoadPasswords(false);
                    for (int i = 0; i < passwordCollection.Count; i++)
                    {
                        passwords.Add(passwordCollection[i].Password);
                    }
                }

                ServerSetting settings = ServerConfiguration;
                if (isOnlineChecked == false && settings.Enabled && settings.Server != null)
                {
                    this.SetOnline(true);
                    isOnlineChecked = true;
                }

                // Exceptions from AddOnlinePasswords reach the caller, including service faults
                // rewrapped as InvalidOperationException.
                if (settings.Enabled && this.Online && settings.Server != null)
                {
                    AddOnlinePasswords(settings.Server, passwords, null);
                }
            }

                return passwords;
        }
        /// <summary>
        /// Gets all the password including the file passwords
        /// </summary>
        /// <returns>The passwords as a collection of strings, returns empty collection in case no passwords exist.</returns>
        /// <exception cref="System.InvalidOperationException">See message for exception details.</exception>
        public Collection<string> GetFileGlobalPasswords(string passCode, string filePath)
        {
            // Returns only server-side passwords; local and global lists are not included. The
            // result is empty on a passcode mismatch, when the server is disabled, or when it is
            // offline. It is null when the server is reachable but returns no entries. A null or
            // empty filePath fetches the global list instead of a file's list.
            Collection<string> passwords = new Collection<string>();
            if (string.Compare(passCode, expectedPassCode, StringComparison.OrdinalIgnoreCase) == 0)
            {
                ServerSetting settings = ServerConfiguration;
                if (isOnlineChecked == false && settings.Enabled && settings.Server != null)
                {
                    this.SetOnline(true);
                    isOnlineChecked = true;
                }

                if (settings.Enabled && this.Online && settings.Server != null && !AddOnlinePasswords(settings.Server, passwords, filePath))
                {
                    passwords = null;
                }
            }

            return passwords;
        }

        /// <summary>
        /// Displays the password manager UI
        /// </summary>
        public static void ShowUI()
        {
            MainUI form = new MainUI();
            form.ShowDialog();
        }

        /// <summary>
        /// Reads either the settings string or the global file; a missing source gives an empty
        /// collection. The decrypted text is split on '\n' and blank lines are skipped. Only
        /// IOException raised while decrypting or parsing is swallowed, giving whatever entries
        /// were added before it.
        /// </summary>
        internal static Collection<PasswordClass> LoadPasswords(bool local)
        {
            string encryptedData = string.Empty;
            if (local)
            {
                encryptedData = Properties.Settings.Default.PasswordData;
            }
            else if (
                !string.IsNullOrEmpty(Properties.Settings.Default.GlobalPasswordPath) &&
                File.Exists(Path.Combine(Properties.Settings.Default.GlobalPasswordPath, @"GlobalPasswords.txt")))
            {
                encryptedData = File.ReadAllText(Path.Combine(Properties.Settings.Default.GlobalPasswordPath, @"GlobalPasswords.txt"));
            }

            Collection<PasswordClass> passwordList = new Collection<PasswordClass>();
            if (!string.IsNullOrEmpty(encryptedData))
            {
                try
                {
                    string passStr = PasswordCipher.DecryptWithPassword(encryptedData, passwordListKey);
                    string[] passwordArr = passStr.Split('\n');
                    for (int i = 0; i < passwordArr.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(passwordArr[i]))
                        {
                            // Splitting at most once keeps any later '|' in the description.
                            // "abc|my|desc" gives Password "abc" and Description "my|desc"; "abc"
                            // alone gives an empty Description.
                            string[] strArr = passwordArr[i].Split(new char[] { '|' }, 2);
                            PasswordClass pass = new PasswordClass();
                            pass.Password = strArr[0];
                            pass.Description = strArr.Length > 1 ? strArr[1] : string.Empty;
                            passwordList.Add(pass);
                        }
                    }
                }
                catch (IOException)
                {
                }
            }
            return passwordList;
        }


        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        internal static void SavePasswords(bool local, Collection<PasswordClass> passwordList)
        {
            // Each entry becomes "password|description\n", which LoadPasswords parses back. An
            // empty list encrypts an empty string.
            string newPassStr = "";
            for (int i = 0; i < passwordList.Count; i++)
            {
                newPassStr += passwordList[i].Password + "|" + passwordList[i].Description + "\n";
            }

            // Encryption runs outside the try, so its exceptions reach the caller unwrapped.
            string encData = PasswordCipher.EncryptWithPassword(newPassStr, passwordListKey);
            try
            {
                if (local)
                {
                    Properties.Settings.Default.PasswordData = encData;
                    Properties.Settings.Default.Save();
                }
                else
                {
                    // The global folder is created when missing. Any failure while storing is
                    // rethrown as InvalidOperationException with the same message and the original
                    // exception as inner.
                    if (!Directory.Exists(Properties.Settings.Default.GlobalPasswordPath))
                    {
                        Directory.CreateDirectory(Properties.Settings.Default.GlobalPasswordPath);
                    }
                    File.WriteAllText(Path.Combine(Properties.Settings.Default.GlobalPasswordPath, @"GlobalPasswords.txt"), encData);
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(ex.Message, ex);
            }
        }


        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        internal static ServerSetting ServerConfiguration
        {
            get
            {
                // A new object is built on every read, so changing the returned instance has no
                // effect until it is assigned back through the setter.
                ServerSetting settings = new ServerSetting();
                settings.Enabled = Properties.Settings.Default.ServerEnabled;
                settings.Server = Properties.Settings.Default.ServerUrl;
                return settings;
            }
            set
            {
                // Null is ignored. A null Server keeps the stored URL, but Enabled is still
                // written and saved.
                if (value != null)
                {
                    if (value.Server != null)
                    {
                        Properties.Settings.Default.ServerUrl = value.Server;
                    }
                    Properties.Settings.Default.ServerEnabled = value.Enabled;
                    Properties.Settings.Default.Save();
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static bool AddOnlinePasswords(string server, Collection<string> passwordsList, string filePath)
        {
            bool hasPasswords = false;
            try
            {
                // Targets the service itself rather than the /mex metadata address used by
                // SetOnline, with the same trimming and binding choice.
                Uri address = new Uri(server.TrimEnd('/') + "/PasswordService.svc");
                bool isSsl = server.ToLower(CultureInfo.CurrentCulture).
                    StartsWith("https", StringComparison.CurrentCultureIgnoreCase);
                BasicHttpBinding binding = new BasicHttpBinding(isSsl ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.TransportCredentialOnly);
                binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
                using (PasswordServiceClient client = new PasswordServiceClient(binding, new EndpointAddress(address)))
                {
                    ReadOnlyCollection<string> roCollection = null;
                    // An empty or null filePath asks for the global list; otherwise the list for
                    // that file is requested.
                    if (string.IsNullOrEmpty(filePath))
                    {
                        roCollection = client.GetEncryptedGlobalPasswordList();
                    }
                    else
                    {
                        roCollection = client.GetEncryptedFilePasswordList(filePath);
                    }



                    if (roCollection != null && roCollection.Count() > 0)
                    {                        
                        foreach (string encryptedPassword in roCollection)
                        {
                            // Each entry is decrypted with the stored key and skipped if that
                            // exact string is already in the list.
                            string password = PasswordCipher.DecryptWithStoredKey(encryptedPassword);
                            if (!passwordsList.Contains(password))
                            {
                                passwordsList.Add(password);
                            }
                        }
                        // Set to true whenever the service returned at least one entry, even if
                        // every entry was a duplicate.
                        hasPasswords = true;
                    }
                }
            }
            catch (FaultException<InvalidOperationException> ex)
            {
                // Service faults carrying InvalidOperationException are rethrown with their detail
                // message. Other exceptions, such as communication failures, propagate unchanged.
                throw new InvalidOperationException("More details : " + ex.Detail.Message);
            }

            return hasPasswords;
        }
    }
}
