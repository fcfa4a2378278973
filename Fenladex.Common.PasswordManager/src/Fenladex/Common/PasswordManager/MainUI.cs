#define CODE_ANALYSIS

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel.Description;

namespace Fenladex.Common.PasswordManager
{
    /// <summary>The user interface for maintaining passwords
    /// for Fenladex Compliance.</summary>
    public class MainUI : Form
    {
        /// <summary>The listview that has focus.</summary>
        private ListView focusedListView;

        /// <summary>Was the global path changed?</summary>
        private bool isPathChanged = false;

        /// <summary>Required designer variable.</summary>
        private IContainer components;

        private TabControl tabControl;
        private TabPage tabPageLocal;
        private ListView lstLocalPasswords;
        private TabPage tabPageGlobal;
        private Button btnCancel;
        private Button btnSave;
        private ColumnHeader colLocalDescription;
        private ListView lstGlobalPasswords;
        private ColumnHeader colGlobalDescription;
        private Label lblGlobalPath;
        private TextBox txtGlobalPath;
        private Button btnBrowse;
        private Button btnAdd;
        private Button btnRemove;
        private Button btnModify;
        private FolderBrowserDialog fbdGlobalPath;
        private Button btnImport;
        private OpenFileDialog openFileDialog;
        private TabPage tabPageWebService;
        private CheckBox cbxEnableWebservice;
        private Label lblWebserviceExample;
        private TextBox txtWebserviceURL;
        private Label lblWebserviceURL;

        /// <summary>
        /// Initializes a new instance of the <see cref="MainUI"/> class.
        /// </summary>
        public MainUI()
        {
            this.InitializeComponent();

            this.focusedListView = this.lstLocalPasswords;

            this.txtGlobalPath.Text = Properties.Settings.Default.GlobalPasswordPath;
            this.isPathChanged = false;

            MainUI.RefreshListViews(this.lstLocalPasswords, true);
            MainUI.RefreshListViews(this.lstGlobalPasswords, false);

            this.LoadWebserviceSettings();
        }

        /// <summary>Adds a password to the password list.</summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnAddButtonClick(object sender, EventArgs e)
        {
            GetPassword getPassword = new GetPassword(string.Empty, string.Empty);

            if (getPassword.ShowDialog() == DialogResult.OK)
            {
                this.focusedListView.Items.Add(getPassword.Password, getPassword.Description, 0);
            }
        }

        /// <summary>Removes a password from the password list.</summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnRemoveButtonClick(object sender, EventArgs e)
        {
            foreach (ListViewItem item in this.focusedListView.SelectedItems)
            {
                item.Remove();
            }
        }

        /// <summary>Modifies a password in the password list.</summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnModifyButtonClick(object sender, EventArgs e)
        {
            if (this.focusedListView.SelectedItems.Count > 0)
            {
                ListViewItem item = this.focusedListView.SelectedItems[0];
                int index = item.Index;

                GetPassword getPassword = new GetPassword(item.Name, item.Text);

                if (getPassword.ShowDialog() == DialogResult.OK)
                {
                    this.focusedListView.Items[index].Remove();
                    this.focusedListView.Items.Insert(index, getPassword.Password, getPassword.Description, 0);
                }

                this.focusedListView.Refresh();
            }
        }

        /// <summary>Selects the local or global password list</summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnTabControlIndexChanged(object sender, EventArgs e)
        {
            if (this.tabControl.SelectedIndex == 0)
            {
                this.focusedListView = this.lstLocalPasswords;
            }
            else
            {
                this.focusedListView = this.lstGlobalPasswords;
            }
        }

        /// <summary>Cancels out of the dialog.</summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;

            this.Close();
        }

        /// <summary>
        /// Saves the passwords shown in a listview.
        /// </summary>
        /// <param name="listView">The listview to save.</param>
        /// <param name="local">Is the listview local or global?</param>
        private static void SaveListView(ListView listView, Boolean local)
        {
            Collection<PasswordClass> list = new Collection<PasswordClass>();

            foreach (ListViewItem item in listView.Items)
            {
                PasswordClass password = new PasswordClass();

                password.Password = item.Name;
                password.Description = item.Text;

                list.Add(password);
            }

            ManagePasswords.SavePasswords(local, list);
        }

        /// <summary>
        /// Refresh the listviews.
        /// </summary>
        /// <param name="listView">The listview to refresh.</param>
        /// <param name="local">Is the listview local or global?</param>
        private static void RefreshListViews(ListView listView, Boolean local)
        {
            Collection<PasswordClass> list = ManagePasswords.LoadPasswords(local);

            listView.Items.Clear();

            for (int i = 0; i < list.Count; i++)
            {
                listView.Items.Add(list[i].Password, list[i].Description, 0);
            }
        }

        /// <summary>Saves changes and closes the dialog box.</summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void OnSaveButtonClick(object sender, EventArgs e)
        {
            if (this.IsWebserviceSettingsSet())
            {
                MainUI.SaveListView(this.lstLocalPasswords, true);

                if (!string.IsNullOrEmpty(this.txtGlobalPath.Text))
                {
                    try
                    {
                        Properties.Settings.Default.GlobalPasswordPath = this.txtGlobalPath.Text;
                        MainUI.SaveListView(this.lstGlobalPasswords, false);
                    }
                    catch (InvalidOperationException ex)
                    {
                        MessageBox.Show(Resources.Error + ex.Message, this.Text + Resources.CompanyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                this.SaveWebserviceSettings();

                Properties.Settings.Default.Save();
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>Selects a new location for the global password file.</summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnBrowseButtonClick(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.txtGlobalPath.Text))
            {
                this.fbdGlobalPath.SelectedPath = this.txtGlobalPath.Text;
            }

            if (this.fbdGlobalPath.ShowDialog() == DialogResult.OK)
            {
                this.txtGlobalPath.Text = this.fbdGlobalPath.SelectedPath;

                if (!string.IsNullOrEmpty(this.txtGlobalPath.Text))
                {
                    Properties.Settings.Default.GlobalPasswordPath = this.txtGlobalPath.Text;
                    MainUI.RefreshListViews(this.lstGlobalPasswords, false);
                }

                this.isPathChanged = false;
            }
        }

        /// <summary>Imports passwords into the current listbox.</summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        [SuppressMessage("Microsoft.Globalization", "CA1300:SpecifyMessageBoxOptions")]
        private void OnImportButtonClick(object sender, EventArgs e)
        {
            try
            {
                this.openFileDialog.Filter = Resources.OpenFilter;
                this.openFileDialog.FileName = string.Empty;

                if (this.openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    string[] lines = File.ReadAllLines(this.openFileDialog.FileName);

                    for (int i = 0; i < lines.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(lines[i]))
                        {
                            string[] columns = lines[i].Split(new char[] { ',' });
                            if (columns.Length > 1)
                            {
                                this.focusedListView.Items.Add(columns[0], columns[1], 0);
                            }
                            else
                            {
                                this.focusedListView.Items.Add(columns[0], Resources.NoDescription, 0);
                            }
                        }
                    }
                }
            }
            catch (IOException ex)
            {
                MessageBox.Show(Resources.Error + ex.Message, this.Text + Resources.CompanyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>Indicates the global password list path has changed.</summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void GlobalPasswordPathChanged(object sender, EventArgs e)
        {
            this.isPathChanged = true;
        }

        /// <summary>Refreshes the form if the global password file path has changed.</summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void GlobalPasswordPathLeave(object sender, EventArgs e)
        {
            if (this.isPathChanged && !string.IsNullOrEmpty(this.txtGlobalPath.Text))
            {
                Properties.Settings.Default.GlobalPasswordPath = this.txtGlobalPath.Text;

                MainUI.RefreshListViews(this.lstGlobalPasswords, false);
                this.isPathChanged = false;
            }
        }

        /// <summary>
        /// Enables or disables the buttons that change the password lists.
        /// </summary>
        /// <param name="enabled">if set to <c>true</c> the buttons are enabled.</param>
        private void EnableListButtons(bool enabled)
        {
            this.btnImport.Enabled = enabled;
            this.btnModify.Enabled = enabled;
            this.btnRemove.Enabled = enabled;
            this.btnAdd.Enabled = enabled;
        }

        /// <summary>Handles the web service tab.</summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnWebserviceTabSelected(object sender, TabControlEventArgs e)
        {
            this.EnableListButtons(this.tabControl.SelectedTab != this.tabPageWebService);
        }

        /// <summary>
        /// Loads the web service settings.
        /// </summary>
        private void LoadWebserviceSettings()
        {
            try
            {
                ServerSetting server = ManagePasswords.ServerConfiguration;
                this.cbxEnableWebservice.Checked = server.Enabled;
                this.txtWebserviceURL.Text = server.Server == null ? string.Empty : server.Server;
            }
            catch (InvalidOperationException loadException)
            {
                MessageBox.Show(Resources.CouldNotLoadConfiguration + loadException.Message, this.Text + Resources.DotDotDot, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
            }

            this.EnableUrlIfChecked();
        }

        /// <summary>
        /// Determines whether web service settings are set.
        /// </summary>
        /// <returns>whether web service settings are set.</returns>
        private bool IsWebserviceSettingsSet()
        {
            this.Cursor = Cursors.WaitCursor;

            if (this.cbxEnableWebservice.Checked && string.IsNullOrEmpty(this.txtWebserviceURL.Text))
            {
                this.Cursor = Cursors.Default;
                this.tabControl.SelectedTab = this.tabPageWebService;
                MessageBox.Show(Resources.HttpIsRequired, this.Text + Resources.DotDotDot, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                this.txtWebserviceURL.Focus();

                return false;
            }

            if (this.cbxEnableWebservice.Checked && !string.IsNullOrEmpty(this.txtWebserviceURL.Text))
            {
                Uri baseAddress = null;

                try
                {
                    baseAddress = new Uri(this.txtWebserviceURL.Text);
                }
                catch (UriFormatException format)
                {
                    this.Cursor = Cursors.Default;
                    this.tabControl.SelectedTab = this.tabPageWebService;
                    MessageBox.Show(format.Message, this.Text + Resources.SetupError, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                    this.txtWebserviceURL.Focus();
                    return false;
                }

                Uri endpointAddress = new Uri(baseAddress.ToString().TrimEnd('/') + "/PasswordService.svc/mex");

                bool isSecure = baseAddress.ToString().ToLower(CultureInfo.CurrentCulture).StartsWith("https", StringComparison.CurrentCultureIgnoreCase);
                BasicHttpBinding basicHttpBinding = new BasicHttpBinding(isSecure ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.TransportCredentialOnly);

                basicHttpBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;

                using (PasswordServiceClient webServiceClient = new PasswordServiceClient(basicHttpBinding, new EndpointAddress(endpointAddress)))
                {
                    try
                    {
                        MetadataExchangeClient metadataClient = new MetadataExchangeClient(endpointAddress, MetadataExchangeClientMode.HttpGet);
                        metadataClient.OperationTimeout = new TimeSpan(0, 0, 30);

                        metadataClient.GetMetadata();
                    }
                    catch (InvalidOperationException)
                    {
                        this.Cursor = Cursors.Default;
                        this.tabControl.SelectedTab = this.tabPageWebService;
                        MessageBox.Show(Resources.NoConfigurationDataHasBeenFound, this.Text + Resources.NotSet, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                        this.txtWebserviceURL.Focus();
                        return false;
                    }
                    catch (ArgumentException)
                    {
                        this.Cursor = Cursors.Default;
                        this.tabControl.SelectedTab = this.tabPageWebService;
                        MessageBox.Show(Resources.EndpointNotFound, this.Text + Resources.NotFound, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                        this.txtWebserviceURL.Focus();
                        return false;
                    }
                    catch (CommunicationException communicationException)
                    {
                        this.Cursor = Cursors.Default;
                        this.tabControl.SelectedTab = this.tabPageWebService;
                        MessageBox.Show(Resources.EndpointAddressWasUnreachable + communicationException.Message, this.Text + Resources.UnreachableAddress, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                        this.txtWebserviceURL.Focus();
                        return false;
                    }
                }
            }

            this.Cursor = Cursors.Default;
            return true;
        }

        /// <summary>
        /// Saves the web service settings.
        /// </summary>
        private bool SaveWebserviceSettings()
        {
            Uri webUri = null;

            if (!string.IsNullOrEmpty(this.txtWebserviceURL.Text))
            {
                Uri.TryCreate(this.txtWebserviceURL.Text, UriKind.Absolute, out webUri);
            }

            bool ok = false;

            try
            {
                ServerSetting ss = new ServerSetting();
                ss.Enabled = this.cbxEnableWebservice.Checked;
                if (webUri != null)
                {
                    ss.Server = webUri.ToString();
                }

                ManagePasswords.ServerConfiguration = ss;

                ok = true;
            }
            catch (InvalidOperationException exception)
            {
                MessageBox.Show(Resources.CouldNotSaveConfiguration + exception.Message, this.Text + Resources.DotDotDot,  MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
            }

            return ok;
        }

        /// <summary>Enables or disables the webservice controls checked.</summary>
        private void EnableUrlIfChecked()
        {
            this.txtWebserviceURL.Enabled = this.cbxEnableWebservice.Checked;
        }

        /// <summary>Enables or disables the webservice controls checked.</summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnEnableWebserviceChanged(object sender, EventArgs e)
        {
            this.EnableUrlIfChecked();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing) if (this.components != null) this.components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainUI));
            this.tabControl = new TabControl();
            this.tabPageLocal = new TabPage();
            this.lstLocalPasswords = new ListView();
            this.colLocalDescription = new ColumnHeader();
            this.tabPageGlobal = new TabPage();
            this.lstGlobalPasswords = new ListView();
            this.colGlobalDescription = new ColumnHeader();
            this.tabPageWebService = new TabPage();
            this.lblWebserviceExample = new Label();
            this.txtWebserviceURL = new TextBox();
            this.lblWebserviceURL = new Label();
            this.cbxEnableWebservice = new CheckBox();
            this.btnCancel = new Button();
            this.btnSave = new Button();
            this.lblGlobalPath = new Label();
            this.txtGlobalPath = new TextBox();
            this.btnBrowse = new Button();
            this.btnAdd = new Button();
            this.btnRemove = new Button();
            this.btnModify = new Button();
            this.fbdGlobalPath = new FolderBrowserDialog();
            this.btnImport = new Button();
            this.openFileDialog = new OpenFileDialog();
            this.tabControl.SuspendLayout();
            this.tabPageLocal.SuspendLayout();
            this.tabPageGlobal.SuspendLayout();
            this.tabPageWebService.SuspendLayout();
            this.SuspendLayout();

            // tabControl
            this.tabControl.Controls.Add(this.tabPageLocal);
            this.tabControl.Controls.Add(this.tabPageGlobal);
            this.tabControl.Controls.Add(this.tabPageWebService);
            this.tabControl.Location = new Point(12, 41);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new Size(673, 380);
            this.tabControl.TabIndex = 0;
            this.tabControl.Selected += new TabControlEventHandler(this.OnWebserviceTabSelected);
            this.tabControl.SelectedIndexChanged += new EventHandler(this.OnTabControlIndexChanged);

            // tabPageLocal
            this.tabPageLocal.Controls.Add(this.lstLocalPasswords);
            this.tabPageLocal.Location = new Point(4, 22);
            this.tabPageLocal.Name = "tabPageLocal";
            this.tabPageLocal.Padding = new Padding(3);
            this.tabPageLocal.Size = new Size(665, 354);
            this.tabPageLocal.TabIndex = 0;
            this.tabPageLocal.Text = "Local Passwords";
            this.tabPageLocal.UseVisualStyleBackColor = true;

            // lstLocalPasswords
            this.lstLocalPasswords.BackColor = Color.FromArgb(255, 255, 192);
            this.lstLocalPasswords.Columns.AddRange(new ColumnHeader[] { this.colLocalDescription });
            this.lstLocalPasswords.FullRowSelect = true;
            this.lstLocalPasswords.GridLines = true;
            this.lstLocalPasswords.Location = new Point(6, 6);
            this.lstLocalPasswords.Name = "lstLocalPasswords";
            this.lstLocalPasswords.Size = new Size(653, 336);
            this.lstLocalPasswords.TabIndex = 0;
            this.lstLocalPasswords.UseCompatibleStateImageBehavior = false;
            this.lstLocalPasswords.View = View.Details;

            // colLocalDescription
            this.colLocalDescription.Text = "Description";
            this.colLocalDescription.Width = 640;

            // tabPageGlobal
            this.tabPageGlobal.Controls.Add(this.lstGlobalPasswords);
            this.tabPageGlobal.Location = new Point(4, 22);
            this.tabPageGlobal.Name = "tabPageGlobal";
            this.tabPageGlobal.Padding = new Padding(3);
            this.tabPageGlobal.Size = new Size(665, 354);
            this.tabPageGlobal.TabIndex = 1;
            this.tabPageGlobal.Text = "Global Passwords";
            this.tabPageGlobal.UseVisualStyleBackColor = true;

            // lstGlobalPasswords
            this.lstGlobalPasswords.BackColor = Color.Honeydew;
            this.lstGlobalPasswords.Columns.AddRange(new ColumnHeader[] { this.colGlobalDescription });
            this.lstGlobalPasswords.FullRowSelect = true;
            this.lstGlobalPasswords.GridLines = true;
            this.lstGlobalPasswords.Location = new Point(6, 6);
            this.lstGlobalPasswords.Name = "lstGlobalPasswords";
            this.lstGlobalPasswords.Size = new Size(653, 336);
            this.lstGlobalPasswords.TabIndex = 1;
            this.lstGlobalPasswords.UseCompatibleStateImageBehavior = false;
            this.lstGlobalPasswords.View = View.Details;

            // colGlobalDescription
            this.colGlobalDescription.Text = "Description";
            this.colGlobalDescription.Width = 640;

            // tabPageWebService
            this.tabPageWebService.Controls.Add(this.lblWebserviceExample);
            this.tabPageWebService.Controls.Add(this.txtWebserviceURL);
            this.tabPageWebService.Controls.Add(this.lblWebserviceURL);
            this.tabPageWebService.Controls.Add(this.cbxEnableWebservice);
            this.tabPageWebService.Location = new Point(4, 22);
            this.tabPageWebService.Name = "tabPageWebService";
            this.tabPageWebService.Padding = new Padding(3);
            this.tabPageWebService.Size = new Size(665, 354);
            this.tabPageWebService.TabIndex = 2;
            this.tabPageWebService.Text = "Web Service";
            this.tabPageWebService.UseVisualStyleBackColor = true;

            // lblWebserviceExample
            this.lblWebserviceExample.AutoSize = true;
            this.lblWebserviceExample.ForeColor = Color.MediumBlue;
            this.lblWebserviceExample.Location = new Point(518, 57);
            this.lblWebserviceExample.Name = "lblWebserviceExample";
            this.lblWebserviceExample.Size = new Size(139, 13);
            this.lblWebserviceExample.TabIndex = 3;
            this.lblWebserviceExample.Text = "(e.g. https://host.example)";

            // txtWebserviceURL
            this.txtWebserviceURL.Location = new Point(98, 54);
            this.txtWebserviceURL.Name = "txtWebserviceURL";
            this.txtWebserviceURL.Size = new Size(414, 20);
            this.txtWebserviceURL.TabIndex = 2;

            // lblWebserviceURL
            this.lblWebserviceURL.AutoSize = true;
            this.lblWebserviceURL.Location = new Point(26, 57);
            this.lblWebserviceURL.Name = "lblWebserviceURL";
            this.lblWebserviceURL.Size = new Size(66, 13);
            this.lblWebserviceURL.TabIndex = 1;
            this.lblWebserviceURL.Text = "Service URL:";

            // cbxEnableWebservice
            this.cbxEnableWebservice.AutoSize = true;
            this.cbxEnableWebservice.Location = new Point(16, 31);
            this.cbxEnableWebservice.Name = "cbxEnableWebservice";
            this.cbxEnableWebservice.Size = new Size(256, 17);
            this.cbxEnableWebservice.TabIndex = 0;
            this.cbxEnableWebservice.Text = "Use a web service for the global passwords";
            this.cbxEnableWebservice.UseVisualStyleBackColor = true;
            this.cbxEnableWebservice.CheckedChanged += new EventHandler(this.OnEnableWebserviceChanged);

            // btnCancel
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(606, 427);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.OnCancelButtonClick);

            // btnSave
            this.btnSave.Location = new Point(525, 427);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(75, 23);
            this.btnSave.TabIndex = 2;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new EventHandler(this.OnSaveButtonClick);

            // lblGlobalPath
            this.lblGlobalPath.AutoSize = true;
            this.lblGlobalPath.Location = new Point(12, 432);
            this.lblGlobalPath.Name = "lblGlobalPath";
            this.lblGlobalPath.Size = new Size(132, 13);
            this.lblGlobalPath.TabIndex = 3;
            this.lblGlobalPath.Text = "Global password file path:";

            // txtGlobalPath
            this.txtGlobalPath.Location = new Point(151, 429);
            this.txtGlobalPath.Name = "txtGlobalPath";
            this.txtGlobalPath.Size = new Size(294, 20);
            this.txtGlobalPath.TabIndex = 4;
            this.txtGlobalPath.TextChanged += new EventHandler(this.GlobalPasswordPathChanged);
            this.txtGlobalPath.Leave += new EventHandler(this.GlobalPasswordPathLeave);

            // btnBrowse
            this.btnBrowse.Location = new Point(451, 427);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new Size(24, 23);
            this.btnBrowse.TabIndex = 5;
            this.btnBrowse.Text = "...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new EventHandler(this.OnBrowseButtonClick);

            // btnAdd
            this.btnAdd.Location = new Point(606, 12);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new Size(75, 23);
            this.btnAdd.TabIndex = 6;
            this.btnAdd.Text = "Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new EventHandler(this.OnAddButtonClick);

            // btnRemove
            this.btnRemove.Location = new Point(525, 12);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new Size(75, 23);
            this.btnRemove.TabIndex = 7;
            this.btnRemove.Text = "Remove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new EventHandler(this.OnRemoveButtonClick);

            // btnModify
            this.btnModify.Location = new Point(444, 12);
            this.btnModify.Name = "btnModify";
            this.btnModify.Size = new Size(75, 23);
            this.btnModify.TabIndex = 8;
            this.btnModify.Text = "Modify";
            this.btnModify.UseVisualStyleBackColor = true;
            this.btnModify.Click += new EventHandler(this.OnModifyButtonClick);

            // btnImport
            this.btnImport.Location = new Point(363, 12);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new Size(75, 23);
            this.btnImport.TabIndex = 9;
            this.btnImport.Text = "Import";
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new EventHandler(this.OnImportButtonClick);

            // openFileDialog
            this.openFileDialog.FileName = "openFileDialog";

            // MainUI
            this.AcceptButton = this.btnSave;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(697, 458);
            this.Controls.Add(this.btnImport);
            this.Controls.Add(this.btnModify);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.txtGlobalPath);
            this.Controls.Add(this.lblGlobalPath);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.tabControl);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainUI";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Password Manager";
            this.tabControl.ResumeLayout(false);
            this.tabPageLocal.ResumeLayout(false);
            this.tabPageGlobal.ResumeLayout(false);
            this.tabPageWebService.ResumeLayout(false);
            this.tabPageWebService.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
