#pragma warning disable 1591

namespace CylaRo
{
    #region

    using System.ComponentModel;
    using System.Data;
    using System.Windows.Forms;

    using Infragistics.Win.UltraWinChart;
    using Infragistics.UltraChart.Data;
    using Infragistics.UltraChart.Resources;
    using Infragistics.UltraChart.Resources.Appearance;
    using Infragistics.UltraChart.Shared.Styles;
    using Syncfusion.Windows.Forms;

    using Syncfusion.Windows.Forms.Tools;

    #endregion

    /// <summary>
    /// Class Form1.
    /// </summary>
    public partial class Form1
    {
        #region Methods

        /// <summary>
        /// Initializes the component.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            Infragistics.UltraChart.Resources.Appearance.PaintElement paintElement1 = new Infragistics.UltraChart.Resources.Appearance.PaintElement();
            Infragistics.UltraChart.Resources.Appearance.GradientEffect gradientEffect1 = new Infragistics.UltraChart.Resources.Appearance.GradientEffect();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            menuStrip1 = new System.Windows.Forms.MenuStrip();
            _fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            _openFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            _sourceFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            _destinationFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            _saveFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            _optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            _exportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            _clearAllResultToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
            _quitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            _helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            _helpTopicsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
            buyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            activateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            deactivateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            _aboutWhisperECMcompareStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            statusStrip1 = new System.Windows.Forms.StatusStrip();
            statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            toolStrip1 = new System.Windows.Forms.ToolStrip();
            openFileToolStripButton = new System.Windows.Forms.ToolStripButton();
            sourceFileButton = new System.Windows.Forms.ToolStripButton();
            destinationFileButton = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            saveFileToolStripButton = new System.Windows.Forms.ToolStripButton();
            printToolStripButton = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            splitViewToolStripButton = new System.Windows.Forms.ToolStripButton();
            helpToolStripButton = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            SyncTabsCheckBox = new Syncfusion.Windows.Forms.Tools.ToolStripCheckBox();
            resultsContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            _sourceDestinationContextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem10 = new System.Windows.Forms.ToolStripSeparator();
            _saveContextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            _clearAllResultContextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            SaveDialog = new System.Windows.Forms.SaveFileDialog();
            MainSplitter = new System.Windows.Forms.SplitContainer();
            LeftSplitter = new System.Windows.Forms.SplitContainer();
            FirstTabBar = new Syncfusion.Windows.Forms.TabBarSplitterControl();
            sourceCellExtendedNumbersPage = new Syncfusion.Windows.Forms.TabBarPage();
            destinationCellsPage = new Syncfusion.Windows.Forms.TabBarPage();
            calculatedDifferencesPage = new Syncfusion.Windows.Forms.TabBarPage();
            SecondTabBar = new Syncfusion.Windows.Forms.TabBarSplitterControl();
            sourceTabBarPage = new Syncfusion.Windows.Forms.TabBarPage();
            destinationTabBarPage = new Syncfusion.Windows.Forms.TabBarPage();
            differenceTabBarPage = new Syncfusion.Windows.Forms.TabBarPage();
            RightSplitter = new System.Windows.Forms.SplitContainer();
            OptionsGrid = new System.Windows.Forms.DataGridView();
            isAddedColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            columnHeaderNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            BottomSplitter = new System.Windows.Forms.SplitContainer();
            DifferenceList = new System.Windows.Forms.ListView();
            _workbook = new System.Windows.Forms.ColumnHeader();
            _worksheet = new System.Windows.Forms.ColumnHeader();
            _cell = new System.Windows.Forms.ColumnHeader();
            _left = new System.Windows.Forms.ColumnHeader();
            _right = new System.Windows.Forms.ColumnHeader();
            sourceChart = new Infragistics.Win.UltraWinChart.UltraChart();
            StatsDataSet = new DataSet1();
            menuStrip1.SuspendLayout();
            statusStrip1.SuspendLayout();
            toolStrip1.SuspendLayout();
            resultsContextMenuStrip.SuspendLayout();
            MainSplitter.Panel1.SuspendLayout();
            MainSplitter.Panel2.SuspendLayout();
            MainSplitter.SuspendLayout();
            LeftSplitter.Panel1.SuspendLayout();
            LeftSplitter.Panel2.SuspendLayout();
            LeftSplitter.SuspendLayout();
            this.FirstTabBar.SuspendLayout();
            this.SecondTabBar.SuspendLayout();
            RightSplitter.Panel1.SuspendLayout();
            RightSplitter.Panel2.SuspendLayout();
            RightSplitter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OptionsGrid)).BeginInit();
            BottomSplitter.Panel1.SuspendLayout();
            BottomSplitter.Panel2.SuspendLayout();
            BottomSplitter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sourceChart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.StatsDataSet)).BeginInit();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            _fileToolStripMenuItem,
            _helpToolStripMenuItem});
            menuStrip1.Location = new System.Drawing.Point(0, 0);
            menuStrip1.Name = "menuStrip1";
            menuStrip1.Size = new System.Drawing.Size(888, 24);
            menuStrip1.TabIndex = 2;
            menuStrip1.Text = "menuStrip1";
            // 
            // _fileToolStripMenuItem
            // 
            _fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            _openFileToolStripMenuItem,
            toolStripMenuItem1,
            _sourceFileToolStripMenuItem,
            _destinationFileToolStripMenuItem,
            _saveFileToolStripMenuItem,
            toolStripMenuItem3,
            _optionsToolStripMenuItem,
            toolStripMenuItem4,
            _exportToolStripMenuItem,
            _clearAllResultToolStripMenuItem,
            toolStripMenuItem6,
            _quitToolStripMenuItem});
            _fileToolStripMenuItem.Name = "_fileToolStripMenuItem";
            _fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            _fileToolStripMenuItem.Text = "&File";
            // 
            // _openFileToolStripMenuItem
            // 
            _openFileToolStripMenuItem.Image = ((System.Drawing.Image)(global::CylaRo.Properties.Resources.folders));
            _openFileToolStripMenuItem.Name = "_openFileToolStripMenuItem";
            _openFileToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            _openFileToolStripMenuItem.Text = "Select Source/Destination";
            _openFileToolStripMenuItem.Click += new System.EventHandler(this.OnOpenComparisonClick);
            // 
            // toolStripMenuItem1
            // 
            toolStripMenuItem1.Name = "toolStripMenuItem1";
            toolStripMenuItem1.Size = new System.Drawing.Size(209, 6);
            // 
            // _sourceFileToolStripMenuItem
            // 
            _sourceFileToolStripMenuItem.Image = ((System.Drawing.Image)(global::CylaRo.Properties.Resources.folder_blue));
            _sourceFileToolStripMenuItem.Name = "_sourceFileToolStripMenuItem";
            _sourceFileToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            _sourceFileToolStripMenuItem.Text = "Source Folder";
            _sourceFileToolStripMenuItem.Click += new System.EventHandler(this.OnOpenLeftFile);
            // 
            // _destinationFileToolStripMenuItem
            // 
            _destinationFileToolStripMenuItem.Image = ((System.Drawing.Image)(global::CylaRo.Properties.Resources.folder_green));
            _destinationFileToolStripMenuItem.Name = "_destinationFileToolStripMenuItem";
            _destinationFileToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            _destinationFileToolStripMenuItem.Text = "Destination Folder";
            _destinationFileToolStripMenuItem.Click += new System.EventHandler(this.OnOpenRightFile);
            // 
            // _saveFileToolStripMenuItem
            // 
            _saveFileToolStripMenuItem.Image = ((System.Drawing.Image)(global::CylaRo.Properties.Resources.folders));
            _saveFileToolStripMenuItem.Name = "_saveFileToolStripMenuItem";
            _saveFileToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            _saveFileToolStripMenuItem.Text = "Save Source/Destination";
            _saveFileToolStripMenuItem.Click += new System.EventHandler(this.LoadLastComparison);
            // 
            // toolStripMenuItem3
            // 
            toolStripMenuItem3.Name = "toolStripMenuItem3";
            toolStripMenuItem3.Size = new System.Drawing.Size(209, 6);
            // 
            // _optionsToolStripMenuItem
            // 
            _optionsToolStripMenuItem.Name = "_optionsToolStripMenuItem";
            _optionsToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            _optionsToolStripMenuItem.Text = "&Options...";
            _optionsToolStripMenuItem.Click += new System.EventHandler(this.OnOptionsClick);
            // 
            // toolStripMenuItem4
            // 
            toolStripMenuItem4.Name = "toolStripMenuItem4";
            toolStripMenuItem4.Size = new System.Drawing.Size(209, 6);
            // 
            // _exportToolStripMenuItem
            // 
            _exportToolStripMenuItem.Image = ((System.Drawing.Image)(global::CylaRo.Properties.Resources.export2));
            _exportToolStripMenuItem.Name = "_exportToolStripMenuItem";
            _exportToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            _exportToolStripMenuItem.Text = "Save message file...";
            _exportToolStripMenuItem.Click += new System.EventHandler(this.OnExportClicked);
            // 
            // _clearAllResultToolStripMenuItem
            // 
            _clearAllResultToolStripMenuItem.Name = "_clearAllResultToolStripMenuItem";
            _clearAllResultToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            _clearAllResultToolStripMenuItem.Text = "Clear results and selections";
            _clearAllResultToolStripMenuItem.Click += new System.EventHandler(this.OnCopyReportClick);
            // 
            // toolStripMenuItem6
            // 
            toolStripMenuItem6.Name = "toolStripMenuItem6";
            toolStripMenuItem6.Size = new System.Drawing.Size(209, 6);
            // 
            // _quitToolStripMenuItem
            // 
            _quitToolStripMenuItem.Image = ((System.Drawing.Image)(global::CylaRo.Properties.Resources.exit));
            _quitToolStripMenuItem.Name = "_quitToolStripMenuItem";
            _quitToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            _quitToolStripMenuItem.Text = "&Quit";
            _quitToolStripMenuItem.Click += new System.EventHandler(this.OnExitClick);
            // 
            // _helpToolStripMenuItem
            // 
            _helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            _helpTopicsToolStripMenuItem,
            toolStripMenuItem7,
            buyMenuItem,
            activateMenuItem,
            deactivateMenuItem,
            _aboutWhisperECMcompareStripMenuItem});
            _helpToolStripMenuItem.Name = "_helpToolStripMenuItem";
            _helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            _helpToolStripMenuItem.Text = "Help";
            // 
            // _helpTopicsToolStripMenuItem
            // 
            _helpTopicsToolStripMenuItem.Image = ((System.Drawing.Image)(global::CylaRo.Properties.Resources.help2));
            _helpTopicsToolStripMenuItem.Name = "_helpTopicsToolStripMenuItem";
            _helpTopicsToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            _helpTopicsToolStripMenuItem.Text = "&Help Topics";
            _helpTopicsToolStripMenuItem.Click += new System.EventHandler(this.OnOpenFolderClick);
            // 
            // toolStripMenuItem7
            // 
            toolStripMenuItem7.Name = "toolStripMenuItem7";
            toolStripMenuItem7.Size = new System.Drawing.Size(165, 6);
            // 
            // buyMenuItem
            // 
            buyMenuItem.Image = ((System.Drawing.Image)(global::CylaRo.Properties.Resources.shoppingcart));
            buyMenuItem.Name = "buyMenuItem";
            buyMenuItem.Size = new System.Drawing.Size(168, 22);
            buyMenuItem.Text = "Compliance on the &Web...";
            buyMenuItem.Visible = false;
            buyMenuItem.Click += new System.EventHandler(this.OnBuyClick);
            // 
            // activateMenuItem
            // 
            activateMenuItem.Name = "activateMenuItem";
            activateMenuItem.Size = new System.Drawing.Size(168, 22);
            activateMenuItem.Text = "&Activate...";
            activateMenuItem.Visible = false;
            activateMenuItem.Click += new System.EventHandler(this.OnActivateClick);
            // 
            // deactivateMenuItem
            // 
            deactivateMenuItem.Name = "deactivateMenuItem";
            deactivateMenuItem.Size = new System.Drawing.Size(168, 22);
            deactivateMenuItem.Text = "&Deactivate...";
            deactivateMenuItem.Visible = false;
            deactivateMenuItem.Click += new System.EventHandler(this.OnDeactivateClick);
            // 
            // _aboutWhisperECMcompareStripMenuItem
            // 
            _aboutWhisperECMcompareStripMenuItem.Image = ((System.Drawing.Image)(global::CylaRo.Properties.Resources.about));
            _aboutWhisperECMcompareStripMenuItem.Name = "_aboutWhisperECMcompareStripMenuItem";
            _aboutWhisperECMcompareStripMenuItem.Size = new System.Drawing.Size(168, 22);
            _aboutWhisperECMcompareStripMenuItem.Text = "&About WhisperECM";
            _aboutWhisperECMcompareStripMenuItem.Click += new System.EventHandler(this.OnAboutClick);
            // 
            // statusStrip1
            // 
            statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            statusLabel});
            statusStrip1.Location = new System.Drawing.Point(0, 468);
            statusStrip1.Name = "statusStrip1";
            statusStrip1.Size = new System.Drawing.Size(888, 22);
            statusStrip1.TabIndex = 3;
            statusStrip1.Text = "statusStrip1";
            // 
            // statusLabel
            // 
            statusLabel.Name = "statusLabel";
            statusLabel.Size = new System.Drawing.Size(39, 17);
            statusLabel.Text = "Ready";
            // 
            // toolStrip1
            // 
            toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            openFileToolStripButton,
            sourceFileButton,
            destinationFileButton,
            toolStripSeparator1,
            saveFileToolStripButton,
            printToolStripButton,
            toolStripSeparator3,
            splitViewToolStripButton,
            helpToolStripButton,
            toolStripSeparator2,
            SyncTabsCheckBox});
            toolStrip1.Location = new System.Drawing.Point(0, 24);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.Size = new System.Drawing.Size(888, 25);
            toolStrip1.TabIndex = 4;
            toolStrip1.Text = "toolStrip1";
            // 
            // openFileToolStripButton
            // 
            openFileToolStripButton.Image = ((System.Drawing.Image)(global::CylaRo.Properties.Resources.folders));
            openFileToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            openFileToolStripButton.Name = "openFileToolStripButton";
            openFileToolStripButton.Size = new System.Drawing.Size(50, 22);
            openFileToolStripButton.Text = "Both";
            openFileToolStripButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            openFileToolStripButton.Click += new System.EventHandler(this.OnOpenComparisonClick);
            // 
            // sourceFileButton
            // 
            sourceFileButton.Image = ((System.Drawing.Image)(global::CylaRo.Properties.Resources.folder_blue));
            sourceFileButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            sourceFileButton.Name = "sourceFileButton";
            sourceFileButton.Size = new System.Drawing.Size(86, 22);
            sourceFileButton.Text = "Source\r\nfolder";
            sourceFileButton.Click += new System.EventHandler(this.OnOpenLeftFile);
            // 
            // destinationFileButton
            // 
            destinationFileButton.Image = ((System.Drawing.Image)(global::CylaRo.Properties.Resources.folder_green));
            destinationFileButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            destinationFileButton.Name = "destinationFileButton";
            destinationFileButton.Size = new System.Drawing.Size(86, 22);
            destinationFileButton.Text = "Destination\r\nfolder";
            destinationFileButton.Click += new System.EventHandler(this.OnOpenRightFile);
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // saveFileToolStripButton
            // 
            saveFileToolStripButton.Image = ((System.Drawing.Image)(global::CylaRo.Properties.Resources.documents_new));
            saveFileToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            saveFileToolStripButton.Name = "saveFileToolStripButton";
            saveFileToolStripButton.Size = new System.Drawing.Size(110, 22);
            saveFileToolStripButton.Text = "Save message file";
            saveFileToolStripButton.Click += new System.EventHandler(this.FocusSecondGrid);
            // 
            // printToolStripButton
            // 
            printToolStripButton.Image = ((System.Drawing.Image)(global::CylaRo.Properties.Resources.documents));
            printToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            printToolStripButton.Name = "printToolStripButton";
            printToolStripButton.Size = new System.Drawing.Size(76, 22);
            printToolStripButton.Text = "Print PDF";
            printToolStripButton.Click += new System.EventHandler(this.FocusFirstGrid);
            // 
            // toolStripSeparator3
            // 
            toolStripSeparator3.Name = "toolStripSeparator3";
            toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // splitViewToolStripButton
            // 
            splitViewToolStripButton.Image = ((System.Drawing.Image)(global::CylaRo.Properties.Resources.window_split_hor));
            splitViewToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            splitViewToolStripButton.Name = "splitViewToolStripButton";
            splitViewToolStripButton.Size = new System.Drawing.Size(171, 22);
            splitViewToolStripButton.Text = "Split kept/excluded viewing";
            splitViewToolStripButton.Click += new System.EventHandler(this.OnCompareClick);
            // 
            // helpToolStripButton
            // 
            helpToolStripButton.Image = ((System.Drawing.Image)(global::CylaRo.Properties.Resources.text_rich_colored));
            helpToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            helpToolStripButton.Name = "helpToolStripButton";
            helpToolStripButton.Size = new System.Drawing.Size(105, 22);
            helpToolStripButton.Text = "Help Manual";
            helpToolStripButton.Click += new System.EventHandler(this.AutoFitGrids);
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // SyncTabsCheckBox
            // 
            SyncTabsCheckBox.Checked = true;
            SyncTabsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            SyncTabsCheckBox.Name = "showMatchingCellsCheckBox";
            SyncTabsCheckBox.Size = new System.Drawing.Size(81, 22);
            SyncTabsCheckBox.Text = "Show kept";
            // 
            // resultsContextMenuStrip
            // 
            resultsContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            _sourceDestinationContextMenuItem,
            toolStripMenuItem10,
            _saveContextMenuItem,
            _clearAllResultContextMenuItem});
            resultsContextMenuStrip.Name = "printContextMenuStrip";
            resultsContextMenuStrip.Size = new System.Drawing.Size(228, 76);
            // 
            // _sourceDestinationContextMenuItem
            // 
            _sourceDestinationContextMenuItem.Image = ((System.Drawing.Image)(global::CylaRo.Properties.Resources.window_split_hor));
            _sourceDestinationContextMenuItem.Name = "_sourceDestinationContextMenuItem";
            _sourceDestinationContextMenuItem.Size = new System.Drawing.Size(227, 22);
            _sourceDestinationContextMenuItem.Text = "Split kept/excluded viewing";
            _sourceDestinationContextMenuItem.Click += new System.EventHandler(this.OnCompareClick);
            // 
            // toolStripMenuItem10
            // 
            toolStripMenuItem10.Name = "toolStripMenuItem10";
            toolStripMenuItem10.Size = new System.Drawing.Size(224, 6);
            // 
            // _saveContextMenuItem
            // 
            _saveContextMenuItem.Image = ((System.Drawing.Image)(global::CylaRo.Properties.Resources.export2));
            _saveContextMenuItem.Name = "_saveContextMenuItem";
            _saveContextMenuItem.Size = new System.Drawing.Size(227, 22);
            _saveContextMenuItem.Text = "Save message file...";
            _saveContextMenuItem.Click += new System.EventHandler(this.OnExportClicked);
            // 
            // _clearAllResultContextMenuItem
            // 
            _clearAllResultContextMenuItem.Name = "_clearAllResultContextMenuItem";
            _clearAllResultContextMenuItem.Size = new System.Drawing.Size(227, 22);
            _clearAllResultContextMenuItem.Text = "Clear results and selections";
            _clearAllResultContextMenuItem.Click += new System.EventHandler(this.OnCopyReportClick);
            // 
            // openFileDialog1
            // 
            openFileDialog1.FileName = "openFileDialog1";
            // 
            // MainSplitter
            // 
            MainSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
            MainSplitter.Location = new System.Drawing.Point(0, 49);
            MainSplitter.Name = "splitContainer1";
            MainSplitter.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // MainSplitter.Panel1
            // 
            MainSplitter.Panel1.Controls.Add(LeftSplitter);
            // 
            // MainSplitter.Panel2
            // 
            MainSplitter.Panel2.Controls.Add(RightSplitter);
            MainSplitter.Size = new System.Drawing.Size(888, 419);
            MainSplitter.SplitterDistance = 258;
            MainSplitter.TabIndex = 5;
            // 
            // LeftSplitter
            // 
            LeftSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
            LeftSplitter.Location = new System.Drawing.Point(0, 0);
            LeftSplitter.Name = "splitContainer2";
            // 
            // LeftSplitter.Panel1
            // 
            LeftSplitter.Panel1.Controls.Add(this.FirstTabBar);
            // 
            // LeftSplitter.Panel2
            // 
            LeftSplitter.Panel2.Controls.Add(this.SecondTabBar);
            LeftSplitter.Size = new System.Drawing.Size(888, 258);
            LeftSplitter.SplitterDistance = 442;
            LeftSplitter.TabIndex = 0;
            // 
            // FirstTabBar
            // 
            this.FirstTabBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.FirstTabBar.Controls.Add(this.sourceCellExtendedNumbersPage);
            this.FirstTabBar.Controls.Add(this.destinationCellsPage);
            this.FirstTabBar.Controls.Add(this.calculatedDifferencesPage);
            this.FirstTabBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FirstTabBar.EnabledColor = System.Drawing.SystemColors.WindowText;
            this.FirstTabBar.Location = new System.Drawing.Point(0, 0);
            this.FirstTabBar.Name = "tabBarSplitterControl1";
            this.FirstTabBar.Office2007ScrollBars = true;
            this.FirstTabBar.RepeatClickDelay = 5;
            this.FirstTabBar.ScrollBehavior = Syncfusion.Windows.Forms.InternalTabBarScrollBehavior.CanScrollLeftInactive;
            this.FirstTabBar.Size = new System.Drawing.Size(442, 258);
            this.FirstTabBar.SplitBars = ((Syncfusion.Windows.Forms.DynamicSplitBars)((Syncfusion.Windows.Forms.DynamicSplitBars.Horizontal | Syncfusion.Windows.Forms.DynamicSplitBars.Vertical)));
            this.FirstTabBar.Style = Syncfusion.Windows.Forms.TabBarSplitterStyle.Office2007;
            this.FirstTabBar.TabFolderDelta = 11;
            this.FirstTabBar.TabIndex = 0;
            this.FirstTabBar.Text = "tabBarSplitterControl1";
            this.FirstTabBar.ThemesEnabled = false;
            this.FirstTabBar.ActivePageChanged += new System.Windows.Forms.ControlEventHandler(this.OnFirstActivePageChanged);
            // 
            // sourceCellExtendedNumbersPage
            // 
            this.sourceCellExtendedNumbersPage.Location = new System.Drawing.Point(0, 0);
            this.sourceCellExtendedNumbersPage.Name = "sourceCellExtendedNumbersPage";
            this.sourceCellExtendedNumbersPage.SplitBars = ((Syncfusion.Windows.Forms.DynamicSplitBars)((Syncfusion.Windows.Forms.DynamicSplitBars.Horizontal | Syncfusion.Windows.Forms.DynamicSplitBars.Vertical)));
            this.sourceCellExtendedNumbersPage.TabBackColor = System.Drawing.SystemColors.Control;
            this.sourceCellExtendedNumbersPage.Text = "Source cell";
            this.sourceCellExtendedNumbersPage.ThemesEnabled = false;
            // 
            // destinationCellsPage
            // 
            this.destinationCellsPage.Location = new System.Drawing.Point(0, 0);
            this.destinationCellsPage.Name = "destinationCellsPage";
            this.destinationCellsPage.SplitBars = ((Syncfusion.Windows.Forms.DynamicSplitBars)((Syncfusion.Windows.Forms.DynamicSplitBars.Horizontal | Syncfusion.Windows.Forms.DynamicSplitBars.Vertical)));
            this.destinationCellsPage.TabBackColor = System.Drawing.SystemColors.Control;
            this.destinationCellsPage.Text = "Destination cell";
            this.destinationCellsPage.ThemesEnabled = false;
            // 
            // calculatedDifferencesPage
            // 
            this.calculatedDifferencesPage.Location = new System.Drawing.Point(0, 0);
            this.calculatedDifferencesPage.Name = "calculatedDifferencesPage";
            this.calculatedDifferencesPage.SplitBars = ((Syncfusion.Windows.Forms.DynamicSplitBars)((Syncfusion.Windows.Forms.DynamicSplitBars.Horizontal | Syncfusion.Windows.Forms.DynamicSplitBars.Vertical)));
            this.calculatedDifferencesPage.TabBackColor = System.Drawing.SystemColors.Control;
            this.calculatedDifferencesPage.Text = "Difference";
            this.calculatedDifferencesPage.ThemesEnabled = false;
            // 
            // SecondTabBar
            // 
            this.SecondTabBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.SecondTabBar.Controls.Add(this.sourceTabBarPage);
            this.SecondTabBar.Controls.Add(this.destinationTabBarPage);
            this.SecondTabBar.Controls.Add(this.differenceTabBarPage);
            this.SecondTabBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SecondTabBar.EnabledColor = System.Drawing.SystemColors.WindowText;
            this.SecondTabBar.Location = new System.Drawing.Point(0, 0);
            this.SecondTabBar.Name = "tabBarSplitterControl3";
            this.SecondTabBar.Office2007ScrollBars = true;
            this.SecondTabBar.ScrollBehavior = Syncfusion.Windows.Forms.InternalTabBarScrollBehavior.CanScrollLeftInactive;
            this.SecondTabBar.Size = new System.Drawing.Size(442, 258);
            this.SecondTabBar.SplitBars = ((Syncfusion.Windows.Forms.DynamicSplitBars)((Syncfusion.Windows.Forms.DynamicSplitBars.Horizontal | Syncfusion.Windows.Forms.DynamicSplitBars.Vertical)));
            this.SecondTabBar.Style = Syncfusion.Windows.Forms.TabBarSplitterStyle.Office2007;
            this.SecondTabBar.TabFolderDelta = 11;
            this.SecondTabBar.TabIndex = 0;
            this.SecondTabBar.Text = "tabBarSplitterControl3";
            this.SecondTabBar.ThemesEnabled = false;
            this.SecondTabBar.ActivePageChanged += new System.Windows.Forms.ControlEventHandler(this.OnSecondActivePageChanged);
            // 
            // sourceTabBarPage
            // 
            this.sourceTabBarPage.Location = new System.Drawing.Point(0, 0);
            this.sourceTabBarPage.Name = "sourceTabBarPage";
            this.sourceTabBarPage.SplitBars = ((Syncfusion.Windows.Forms.DynamicSplitBars)((Syncfusion.Windows.Forms.DynamicSplitBars.Horizontal | Syncfusion.Windows.Forms.DynamicSplitBars.Vertical)));
            this.sourceTabBarPage.TabBackColor = System.Drawing.SystemColors.Control;
            this.sourceTabBarPage.Text = "Source file";
            this.sourceTabBarPage.ThemesEnabled = false;
            // 
            // destinationTabBarPage
            // 
            this.destinationTabBarPage.Location = new System.Drawing.Point(0, 0);
            this.destinationTabBarPage.Name = "destinationTabBarPage";
            this.destinationTabBarPage.SplitBars = ((Syncfusion.Windows.Forms.DynamicSplitBars)((Syncfusion.Windows.Forms.DynamicSplitBars.Horizontal | Syncfusion.Windows.Forms.DynamicSplitBars.Vertical)));
            this.destinationTabBarPage.TabBackColor = System.Drawing.SystemColors.Control;
            this.destinationTabBarPage.Text = "Destination file";
            this.destinationTabBarPage.ThemesEnabled = false;
            // 
            // differenceTabBarPage
            // 
            this.differenceTabBarPage.Location = new System.Drawing.Point(0, 0);
            this.differenceTabBarPage.Name = "differenceTabBarPage";
            this.differenceTabBarPage.SplitBars = ((Syncfusion.Windows.Forms.DynamicSplitBars)((Syncfusion.Windows.Forms.DynamicSplitBars.Horizontal | Syncfusion.Windows.Forms.DynamicSplitBars.Vertical)));
            this.differenceTabBarPage.TabBackColor = System.Drawing.SystemColors.Control;
            this.differenceTabBarPage.Text = "Difference";
            this.differenceTabBarPage.ThemesEnabled = false;
            // 
            // RightSplitter
            // 
            RightSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
            RightSplitter.Location = new System.Drawing.Point(0, 0);
            RightSplitter.Name = "splitContainer3";
            // 
            // RightSplitter.Panel1
            // 
            RightSplitter.Panel1.Controls.Add(this.OptionsGrid);
            // 
            // RightSplitter.Panel2
            // 
            RightSplitter.Panel2.Controls.Add(BottomSplitter);
            RightSplitter.Size = new System.Drawing.Size(888, 157);
            RightSplitter.SplitterDistance = 181;
            RightSplitter.TabIndex = 0;
            // 
            // OptionsGrid
            // 
            this.OptionsGrid.AllowUserToAddRows = false;
            this.OptionsGrid.AllowUserToDeleteRows = false;
            this.OptionsGrid.AllowUserToResizeRows = false;
            this.OptionsGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle7.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle7.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle7.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle7.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle7.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.OptionsGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle7;
            this.OptionsGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.isAddedColumn,
            this.columnHeaderNameColumn});
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle8.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle8.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle8.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle8.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle8.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.OptionsGrid.DefaultCellStyle = dataGridViewCellStyle8;
            this.OptionsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OptionsGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnKeystroke;
            this.OptionsGrid.Location = new System.Drawing.Point(0, 0);
            this.OptionsGrid.MultiSelect = false;
            this.OptionsGrid.Name = "calculationResultDataGridView";
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle9.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle9.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle9.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle9.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle9.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.OptionsGrid.RowHeadersDefaultCellStyle = dataGridViewCellStyle9;
            this.OptionsGrid.RowHeadersWidth = 5;
            this.OptionsGrid.Size = new System.Drawing.Size(181, 157);
            this.OptionsGrid.TabIndex = 1;
            this.OptionsGrid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellClickCommitEdit);
            this.OptionsGrid.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnOptionsGridCellEndEdit);
            this.OptionsGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnOptionsGridCellValueChanged);
            this.OptionsGrid.ColumnAdded += new System.Windows.Forms.DataGridViewColumnEventHandler(this.DisableColumnSort);
            this.OptionsGrid.MouseMove += new System.Windows.Forms.MouseEventHandler(this.FocusSelectionGrid);
            // 
            // isAddedColumn
            // 
            this.isAddedColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.isAddedColumn.HeaderText = "Keep?";
            this.isAddedColumn.Name = "isAddedColumn";
            this.isAddedColumn.Width = 46;
            // 
            // columnHeaderNameColumn
            // 
            this.columnHeaderNameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.columnHeaderNameColumn.HeaderText = "Column name";
            this.columnHeaderNameColumn.Name = "columnHeaderNameColumn";
            this.columnHeaderNameColumn.ReadOnly = true;
            this.columnHeaderNameColumn.Width = 63;
            // 
            // BottomSplitter
            // 
            BottomSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
            BottomSplitter.Location = new System.Drawing.Point(0, 0);
            BottomSplitter.Name = "splitContainer4";
            // 
            // BottomSplitter.Panel1
            // 
            BottomSplitter.Panel1.Controls.Add(this.DifferenceList);
            // 
            // BottomSplitter.Panel2
            // 
            BottomSplitter.Panel2.Controls.Add(this.sourceChart);
            BottomSplitter.Size = new System.Drawing.Size(703, 157);
            BottomSplitter.SplitterDistance = 442;
            BottomSplitter.TabIndex = 0;
            // 
            // DifferenceList
            // 
            this.DifferenceList.BackColor = System.Drawing.Color.White;
            this.DifferenceList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._workbook,
            this._worksheet,
            this._cell,
            this._left,
            this._right});
            this.DifferenceList.ContextMenuStrip = this.resultsContextMenuStrip;
            this.DifferenceList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DifferenceList.FullRowSelect = true;
            this.DifferenceList.GridLines = true;
            this.DifferenceList.Location = new System.Drawing.Point(0, 0);
            this.DifferenceList.MultiSelect = false;
            this.DifferenceList.Name = "resultsTreeView";
            this.DifferenceList.Size = new System.Drawing.Size(442, 157);
            this.DifferenceList.TabIndex = 1;
            this.DifferenceList.UseCompatibleStateImageBehavior = false;
            this.DifferenceList.View = System.Windows.Forms.View.Details;
            this.DifferenceList.VirtualMode = true;
            this.DifferenceList.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler(this.OnRetrieveRecordItem);
            this.DifferenceList.Click += new System.EventHandler(this.OnSelectedRecordChanged);
            this.DifferenceList.DoubleClick += new System.EventHandler(this.OnDifferenceDoubleClick);
            // 
            // _workbook
            // 
            this._workbook.Text = "Name";
            this._workbook.Width = 107;
            // 
            // _worksheet
            // 
            this._worksheet.Text = "Sheet";
            // 
            // _cell
            // 
            this._cell.Text = "Cell";
            this._cell.Width = 95;
            // 
            // _left
            // 
            this._left.Text = "Source2";
            this._left.Width = 95;
            // 
            // _right
            // 
            this._right.Text = "Destination";
            this._right.Width = 250;
            // 
            // sourceChart
            // 
            this.sourceChart.Axis.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(248)))), ((int)(((byte)(220)))));
            paintElement1.ElementType = Infragistics.UltraChart.Shared.Styles.PaintElementType.None;
            paintElement1.Fill = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(248)))), ((int)(((byte)(220)))));
            this.sourceChart.Axis.PE = paintElement1;
            this.sourceChart.Axis.X.Extent = 113;
            this.sourceChart.Axis.X.Labels.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.sourceChart.Axis.X.Labels.FontColor = System.Drawing.Color.DimGray;
            this.sourceChart.Axis.X.Labels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this.sourceChart.Axis.X.Labels.ItemFormatString = "<ITEM_LABEL>";
            this.sourceChart.Axis.X.Labels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.sourceChart.Axis.X.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.Horizontal;
            this.sourceChart.Axis.X.Labels.SeriesLabels.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.sourceChart.Axis.X.Labels.SeriesLabels.FontColor = System.Drawing.Color.DimGray;
            this.sourceChart.Axis.X.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Center;
            this.sourceChart.Axis.X.Labels.SeriesLabels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.sourceChart.Axis.X.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalRightFacing;
            this.sourceChart.Axis.X.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.sourceChart.Axis.X.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.sourceChart.Axis.X.LineThickness = 1;
            this.sourceChart.Axis.X.MajorGridLines.AlphaLevel = ((byte)(255));
            this.sourceChart.Axis.X.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            this.sourceChart.Axis.X.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.sourceChart.Axis.X.MajorGridLines.Visible = true;
            this.sourceChart.Axis.X.MinorGridLines.AlphaLevel = ((byte)(255));
            this.sourceChart.Axis.X.MinorGridLines.Color = System.Drawing.Color.LightGray;
            this.sourceChart.Axis.X.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.sourceChart.Axis.X.MinorGridLines.Visible = false;
            this.sourceChart.Axis.X.TickmarkStyle = Infragistics.UltraChart.Shared.Styles.AxisTickStyle.Smart;
            this.sourceChart.Axis.X.Visible = true;
            this.sourceChart.Axis.X2.Labels.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.sourceChart.Axis.X2.Labels.FontColor = System.Drawing.Color.Gray;
            this.sourceChart.Axis.X2.Labels.HorizontalAlign = System.Drawing.StringAlignment.Far;
            this.sourceChart.Axis.X2.Labels.ItemFormatString = "<ITEM_LABEL>";
            this.sourceChart.Axis.X2.Labels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.sourceChart.Axis.X2.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.Horizontal;
            this.sourceChart.Axis.X2.Labels.SeriesLabels.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.sourceChart.Axis.X2.Labels.SeriesLabels.FontColor = System.Drawing.Color.Gray;
            this.sourceChart.Axis.X2.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Center;
            this.sourceChart.Axis.X2.Labels.SeriesLabels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.sourceChart.Axis.X2.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalRightFacing;
            this.sourceChart.Axis.X2.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.sourceChart.Axis.X2.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.sourceChart.Axis.X2.LineThickness = 1;
            this.sourceChart.Axis.X2.MajorGridLines.AlphaLevel = ((byte)(255));
            this.sourceChart.Axis.X2.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            this.sourceChart.Axis.X2.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.sourceChart.Axis.X2.MajorGridLines.Visible = true;
            this.sourceChart.Axis.X2.MinorGridLines.AlphaLevel = ((byte)(255));
            this.sourceChart.Axis.X2.MinorGridLines.Color = System.Drawing.Color.LightGray;
            this.sourceChart.Axis.X2.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.sourceChart.Axis.X2.MinorGridLines.Visible = false;
            this.sourceChart.Axis.X2.TickmarkStyle = Infragistics.UltraChart.Shared.Styles.AxisTickStyle.Smart;
            this.sourceChart.Axis.X2.Visible = false;
            this.sourceChart.Axis.Y.Extent = 27;
            this.sourceChart.Axis.Y.Labels.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.sourceChart.Axis.Y.Labels.FontColor = System.Drawing.Color.DimGray;
            this.sourceChart.Axis.Y.Labels.HorizontalAlign = System.Drawing.StringAlignment.Far;
            this.sourceChart.Axis.Y.Labels.ItemFormatString = "<DATA_VALUE:0.00>";
            this.sourceChart.Axis.Y.Labels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.sourceChart.Axis.Y.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalRightFacing;
            this.sourceChart.Axis.Y.Labels.SeriesLabels.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.sourceChart.Axis.Y.Labels.SeriesLabels.FontColor = System.Drawing.Color.DimGray;
            this.sourceChart.Axis.Y.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Center;
            this.sourceChart.Axis.Y.Labels.SeriesLabels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.sourceChart.Axis.Y.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.Horizontal;
            this.sourceChart.Axis.Y.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.sourceChart.Axis.Y.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.sourceChart.Axis.Y.LineThickness = 1;
            this.sourceChart.Axis.Y.MajorGridLines.AlphaLevel = ((byte)(255));
            this.sourceChart.Axis.Y.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            this.sourceChart.Axis.Y.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.sourceChart.Axis.Y.MajorGridLines.Visible = true;
            this.sourceChart.Axis.Y.MinorGridLines.AlphaLevel = ((byte)(255));
            this.sourceChart.Axis.Y.MinorGridLines.Color = System.Drawing.Color.LightGray;
            this.sourceChart.Axis.Y.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.sourceChart.Axis.Y.MinorGridLines.Visible = false;
            this.sourceChart.Axis.Y.TickmarkInterval = 100;
            this.sourceChart.Axis.Y.TickmarkStyle = Infragistics.UltraChart.Shared.Styles.AxisTickStyle.Smart;
            this.sourceChart.Axis.Y.Visible = true;
            this.sourceChart.Axis.Y2.Labels.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.sourceChart.Axis.Y2.Labels.FontColor = System.Drawing.Color.Gray;
            this.sourceChart.Axis.Y2.Labels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this.sourceChart.Axis.Y2.Labels.ItemFormatString = "<DATA_VALUE:0.00>";
            this.sourceChart.Axis.Y2.Labels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.sourceChart.Axis.Y2.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalRightFacing;
            this.sourceChart.Axis.Y2.Labels.SeriesLabels.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.sourceChart.Axis.Y2.Labels.SeriesLabels.FontColor = System.Drawing.Color.Gray;
            this.sourceChart.Axis.Y2.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Center;
            this.sourceChart.Axis.Y2.Labels.SeriesLabels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.sourceChart.Axis.Y2.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.Horizontal;
            this.sourceChart.Axis.Y2.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.sourceChart.Axis.Y2.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.sourceChart.Axis.Y2.LineThickness = 1;
            this.sourceChart.Axis.Y2.MajorGridLines.AlphaLevel = ((byte)(255));
            this.sourceChart.Axis.Y2.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            this.sourceChart.Axis.Y2.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.sourceChart.Axis.Y2.MajorGridLines.Visible = true;
            this.sourceChart.Axis.Y2.MinorGridLines.AlphaLevel = ((byte)(255));
            this.sourceChart.Axis.Y2.MinorGridLines.Color = System.Drawing.Color.LightGray;
            this.sourceChart.Axis.Y2.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.sourceChart.Axis.Y2.MinorGridLines.Visible = false;
            this.sourceChart.Axis.Y2.TickmarkInterval = 100;
            this.sourceChart.Axis.Y2.TickmarkStyle = Infragistics.UltraChart.Shared.Styles.AxisTickStyle.Smart;
            this.sourceChart.Axis.Y2.Visible = false;
            this.sourceChart.Axis.Z.Labels.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.sourceChart.Axis.Z.Labels.FontColor = System.Drawing.Color.DimGray;
            this.sourceChart.Axis.Z.Labels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this.sourceChart.Axis.Z.Labels.ItemFormatString = "";
            this.sourceChart.Axis.Z.Labels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.sourceChart.Axis.Z.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalRightFacing;
            this.sourceChart.Axis.Z.Labels.SeriesLabels.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.sourceChart.Axis.Z.Labels.SeriesLabels.FontColor = System.Drawing.Color.DimGray;
            this.sourceChart.Axis.Z.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Center;
            this.sourceChart.Axis.Z.Labels.SeriesLabels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.sourceChart.Axis.Z.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalRightFacing;
            this.sourceChart.Axis.Z.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.sourceChart.Axis.Z.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.sourceChart.Axis.Z.LineThickness = 1;
            this.sourceChart.Axis.Z.MajorGridLines.AlphaLevel = ((byte)(255));
            this.sourceChart.Axis.Z.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            this.sourceChart.Axis.Z.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.sourceChart.Axis.Z.MajorGridLines.Visible = true;
            this.sourceChart.Axis.Z.MinorGridLines.AlphaLevel = ((byte)(255));
            this.sourceChart.Axis.Z.MinorGridLines.Color = System.Drawing.Color.LightGray;
            this.sourceChart.Axis.Z.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.sourceChart.Axis.Z.MinorGridLines.Visible = false;
            this.sourceChart.Axis.Z.TickmarkStyle = Infragistics.UltraChart.Shared.Styles.AxisTickStyle.Smart;
            this.sourceChart.Axis.Z.Visible = false;
            this.sourceChart.Axis.Z2.Labels.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.sourceChart.Axis.Z2.Labels.FontColor = System.Drawing.Color.Gray;
            this.sourceChart.Axis.Z2.Labels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this.sourceChart.Axis.Z2.Labels.ItemFormatString = "";
            this.sourceChart.Axis.Z2.Labels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.sourceChart.Axis.Z2.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalRightFacing;
            this.sourceChart.Axis.Z2.Labels.SeriesLabels.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.sourceChart.Axis.Z2.Labels.SeriesLabels.FontColor = System.Drawing.Color.Gray;
            this.sourceChart.Axis.Z2.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Center;
            this.sourceChart.Axis.Z2.Labels.SeriesLabels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.sourceChart.Axis.Z2.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalRightFacing;
            this.sourceChart.Axis.Z2.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.sourceChart.Axis.Z2.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.sourceChart.Axis.Z2.LineThickness = 1;
            this.sourceChart.Axis.Z2.MajorGridLines.AlphaLevel = ((byte)(255));
            this.sourceChart.Axis.Z2.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            this.sourceChart.Axis.Z2.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.sourceChart.Axis.Z2.MajorGridLines.Visible = true;
            this.sourceChart.Axis.Z2.MinorGridLines.AlphaLevel = ((byte)(255));
            this.sourceChart.Axis.Z2.MinorGridLines.Color = System.Drawing.Color.LightGray;
            this.sourceChart.Axis.Z2.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.sourceChart.Axis.Z2.MinorGridLines.Visible = false;
            this.sourceChart.Axis.Z2.TickmarkStyle = Infragistics.UltraChart.Shared.Styles.AxisTickStyle.Smart;
            this.sourceChart.Axis.Z2.Visible = false;
            this.sourceChart.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.sourceChart.ColorModel.AlphaLevel = ((byte)(150));
            this.sourceChart.ColorModel.ColorBegin = System.Drawing.Color.Pink;
            this.sourceChart.ColorModel.ColorEnd = System.Drawing.Color.DarkRed;
            this.sourceChart.ColorModel.ModelStyle = Infragistics.UltraChart.Shared.Styles.ColorModels.CustomLinear;
            this.sourceChart.Data.DataMember = "Sales";
            this.sourceChart.Data.UseRowLabelsColumn = true;
            this.sourceChart.DataMember = "Stats";
            this.sourceChart.DataSource = this.StatsDataSet;
            this.sourceChart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sourceChart.Effects.Effects.Add(gradientEffect1);
            this.sourceChart.Location = new System.Drawing.Point(0, 0);
            this.sourceChart.Name = "sourceChart";
            this.sourceChart.Size = new System.Drawing.Size(257, 157);
            this.sourceChart.TabIndex = 0;
            this.sourceChart.TitleLeft.HorizontalAlign = System.Drawing.StringAlignment.Center;
            this.sourceChart.TitleLeft.Text = "Sale";
            this.sourceChart.TitleLeft.Visible = true;
            this.sourceChart.Tooltips.HighlightFillColor = System.Drawing.Color.DimGray;
            this.sourceChart.Tooltips.HighlightOutlineColor = System.Drawing.Color.DarkGray;
            // 
            // StatsDataSet
            // 
            this.StatsDataSet.DataSetName = "NewDataSet";
            this.StatsDataSet.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(888, 490);
            this.Controls.Add(MainSplitter);
            this.Controls.Add(toolStrip1);
            this.Controls.Add(statusStrip1);
            this.Controls.Add(menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("WhecmIcon")));
            this.MainMenuStrip = menuStrip1;
            this.Name = "Form1";
            this.Text = "Whisper Enterprise Content Management Compare";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormClosingEvent);
            menuStrip1.ResumeLayout(false);
            menuStrip1.PerformLayout();
            statusStrip1.ResumeLayout(false);
            statusStrip1.PerformLayout();
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            resultsContextMenuStrip.ResumeLayout(false);
            MainSplitter.Panel1.ResumeLayout(false);
            MainSplitter.Panel2.ResumeLayout(false);
            MainSplitter.ResumeLayout(false);
            LeftSplitter.Panel1.ResumeLayout(false);
            LeftSplitter.Panel2.ResumeLayout(false);
            LeftSplitter.ResumeLayout(false);
            this.FirstTabBar.ResumeLayout(false);
            this.SecondTabBar.ResumeLayout(false);
            RightSplitter.Panel1.ResumeLayout(false);
            RightSplitter.Panel2.ResumeLayout(false);
            RightSplitter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.OptionsGrid)).EndInit();
            BottomSplitter.Panel1.ResumeLayout(false);
            BottomSplitter.Panel2.ResumeLayout(false);
            BottomSplitter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sourceChart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.StatsDataSet)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem _fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _openFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem _sourceFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _destinationFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _saveFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem _optionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem _exportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _clearAllResultToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem6;
        private System.Windows.Forms.ToolStripMenuItem _quitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _helpTopicsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem7;
        private System.Windows.Forms.ToolStripMenuItem buyMenuItem;
        private System.Windows.Forms.ToolStripMenuItem activateMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deactivateMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _aboutWhisperECMcompareStripMenuItem;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel statusLabel;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton openFileToolStripButton;
        private System.Windows.Forms.ToolStripButton sourceFileButton;
        private System.Windows.Forms.ToolStripButton destinationFileButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton saveFileToolStripButton;
        private System.Windows.Forms.ToolStripButton printToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton splitViewToolStripButton;
        private System.Windows.Forms.ToolStripButton helpToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private Syncfusion.Windows.Forms.Tools.ToolStripCheckBox SyncTabsCheckBox;
        private System.Windows.Forms.ContextMenuStrip resultsContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem _sourceDestinationContextMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem10;
        private System.Windows.Forms.ToolStripMenuItem _saveContextMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _clearAllResultContextMenuItem;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.SaveFileDialog SaveDialog;
        private System.Windows.Forms.SplitContainer MainSplitter;
        private System.Windows.Forms.SplitContainer LeftSplitter;
        private System.Windows.Forms.SplitContainer RightSplitter;
        private System.Windows.Forms.SplitContainer BottomSplitter;
        private Syncfusion.Windows.Forms.TabBarSplitterControl FirstTabBar;
        private Syncfusion.Windows.Forms.TabBarPage sourceCellExtendedNumbersPage;
        private Syncfusion.Windows.Forms.TabBarPage destinationCellsPage;
        private Syncfusion.Windows.Forms.TabBarPage calculatedDifferencesPage;
        private Syncfusion.Windows.Forms.TabBarSplitterControl SecondTabBar;
        private Syncfusion.Windows.Forms.TabBarPage sourceTabBarPage;
        private Syncfusion.Windows.Forms.TabBarPage destinationTabBarPage;
        private Syncfusion.Windows.Forms.TabBarPage differenceTabBarPage;
        private System.Windows.Forms.DataGridView OptionsGrid;
        private System.Windows.Forms.DataGridViewCheckBoxColumn isAddedColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnHeaderNameColumn;
        private System.Windows.Forms.ListView DifferenceList;
        private System.Windows.Forms.ColumnHeader _workbook;
        private System.Windows.Forms.ColumnHeader _worksheet;
        private System.Windows.Forms.ColumnHeader _cell;
        private System.Windows.Forms.ColumnHeader _left;
        private System.Windows.Forms.ColumnHeader _right;
        private Infragistics.Win.UltraWinChart.UltraChart sourceChart;
        private DataSet1 StatsDataSet;
    }
}

#pragma warning restore 1591
