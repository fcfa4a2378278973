using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Windows.Forms;
using System.Xml.Linq;
using CylaRo;
using Fenladex.Common.AuditItems;
using Fenladex.Common.ExcelServices;
using Fenladex.Common.PasswordManager;
using Fenladex.Licensing;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using Xunit;
using PasswordSettings = Fenladex.Common.PasswordManager.Properties.Settings;
using Color = System.Drawing.Color;

/// <summary>
/// The main window's jobs, run from their menus, toolbar, option grid, list and tabs on workbooks made here. Each test is
/// a new user (a trial licence under a temp XDG_CONFIG_HOME, settings under a temp XDG_DATA_HOME); every dialog the job
/// raises is answered by the test.
/// </summary>
public class CylaRoJobsTests : IDisposable
{
    private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
    private readonly string folder = Path.Combine(Path.GetTempPath(), "cylaro-jobs-" + Guid.NewGuid().ToString("N"));
    private readonly string savedConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
    private readonly string savedData = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
    private readonly List<Form1> windows = new List<Form1>();
    private readonly ExcelServicesTests books = new ExcelServicesTests();
    private readonly string original;
    private readonly string modified;

    public CylaRoJobsTests()
    {
        Directory.CreateDirectory(folder);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(folder, "config"));
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(folder, "data"));
        PasswordSettings.Default.PasswordData = string.Empty;
        PasswordSettings.Default.GlobalPasswordPath = string.Empty;
        PasswordSettings.Default.ServerEnabled = false;
        // The modified version: Qty of Apples changed, a row inserted at 3, the Pears formula changed, the owner changed.
        original = books.Book("v1.xlsx", new[] { "Budget", "Item;Qty;Total", "Apples;3;=B2*2|6", "Pears;4;=B3*2|8" }, new[] { "Notes", "Owner;Ann" });
        modified = books.Book("v2.xlsx", new[] { "Budget", "Item;Qty;Total", "Apples;7;=B2*2|14", "Kiwis;2;=B3*2|4", "Pears;4;=B4*3|12" }, new[] { "Notes", "Owner;Bob" });
    }

    public void Dispose()
    {
        foreach (Form1 window in windows)
        {
            window.Close();
        }
        PasswordSettings.Default.PasswordData = string.Empty;
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", savedConfig);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", savedData);
        Directory.Delete(folder, true);
        books.Dispose();
    }

    [Fact]
    public void CompareFilesListsChartsAndHighlightsTheDifferencesAndSaysWhenThereAreNone()
    {
        Form1 window = Compared(original, modified);

        Assert.Equal(new[] { "Budget", "Notes" }, Get<TabBarSplitterControl>(window, "FirstTabBar").TabBarPages.Cast<TabPage>().Select(p => p.Text));
        Assert.Equal(new[] { "Budget", "Notes" }, Get<TabBarSplitterControl>(window, "SecondTabBar").TabBarPages.Cast<TabPage>().Select(p => p.Text));
        // Entered values (option row 8) are not ticked at start: B2 and the owner are compared but not listed.
        Assert.Equal(new[] { "ExcelStructural Budget 3:3 | | Added row", "ExcelFormula Budget C4 =B3*2|=B4*3", "ExcelCalculatedValue Budget C2 6|14",
            "ExcelCalculatedValue Budget C4 8|12" }, Records(window, "auditRecords"));
        Assert.Equal(6, Get<List<AuditRecord>>(window, "SourceRecords").Count);
        Assert.Equal(new object[] { 1, 1, 0, 0, 0, 2, 0, 0, 0, 0, 0 }, Stats(window));
        Assert.Equal("Compare v1.xlsx with v2.xlsx - differences: 4", Get<ToolStripStatusLabel>(window, "statusLabel").Text);
        ListView list = Get<ListView>(window, "DifferenceList");
        Assert.Equal(new[] { Color.Green, Color.LightSeaGreen, Color.Red, Color.Red }, Enumerable.Range(0, list.VirtualListSize).Select(i => list.Items[i].ForeColor));

        // Each grid as big as its sheet; the changed cells coloured by kind, the original's through the row inserted.
        Assert.Equal(new[] { 3, 3, 4, 3 }, new[] { Count(window, "LeftGridRowCount"), Count(window, "LeftGridColCount"), Count(window, "RightGridRowCount"), Count(window, "RightGridColCount") });
        Assert.Equal(Color.LightSeaGreen, Cell(window, "RightGridQueryCellInfo", 4, 3).BackColor);
        Assert.Equal(Color.LightSeaGreen, Cell(window, "LeftGridQueryCellInfo", 3, 3).BackColor);
        Assert.Equal(Color.Red, Cell(window, "LeftGridQueryCellInfo", 2, 3).BackColor);
        Assert.True(Cell(window, "RightGridQueryCellInfo", 3, 3).BackColor.IsEmpty);
        Assert.Equal("Kiwis", Cell(window, "RightGridQueryCellInfo", 3, 1).Text);

        string copy = Path.Combine(folder, "copy.xlsx");
        File.Copy(original, copy);
        Compare(window, original, copy, DialogResult.OK);
        Assert.Equal(new[] { "None   | | There are no Cell Changes..." }, Records(window, "auditRecords"));
        Assert.Equal(new object[11].Select(o => (object)0), Stats(window));
    }

    [Fact]
    public void OptionRowsFilterTheListCountsAndCellsAndSwitchFormulasFontsAndHighlighting()
    {
        Form1 window = Compared(original, modified);
        DataGridView options = (DataGridView)window.Controls.Find("calculationResultDataGridView", true).Single();

        options.Rows[8].Cells[0].Value = true;
        Assert.Equal(6, Get<ListView>(window, "DifferenceList").VirtualListSize);
        Assert.Contains("ExcelEnteredValue Notes B1 Ann|Bob", Records(window, "auditRecords"));
        Assert.Equal(2, Stats(window)[4]);
        Assert.Equal(Color.SkyBlue, Cell(window, "RightGridQueryCellInfo", 2, 2).BackColor);
        Assert.EndsWith("differences: 6", Get<ToolStripStatusLabel>(window, "statusLabel").Text);

        options.Rows[5].Cells[0].Value = false;
        Assert.DoesNotContain(Records(window, "auditRecords"), r => r.StartsWith("ExcelFormula", StringComparison.Ordinal));
        Assert.Equal(0, Stats(window)[1]);
        Assert.Equal(Color.Red, Cell(window, "RightGridQueryCellInfo", 4, 3).BackColor);

        // Row 0 shows formulas instead of values, row 1 the workbook's fonts, row 3 (cleared) no highlighting.
        Assert.Equal("14", Cell(window, "RightGridQueryCellInfo", 2, 3).Text);
        options.Rows[0].Cells[0].Value = true;
        Assert.Equal("=B2*2", Cell(window, "RightGridQueryCellInfo", 2, 3).Text);
        Assert.Null(Cell(window, "RightGridQueryCellInfo", 2, 3).Font.Facename);
        options.Rows[1].Cells[0].Value = true;
        Assert.False(string.IsNullOrEmpty(Cell(window, "RightGridQueryCellInfo", 2, 3).Font.Facename));
        options.Rows[3].Cells[0].Value = false;
        Assert.NotEqual(Color.Red, Cell(window, "RightGridQueryCellInfo", 2, 3).BackColor);
    }

    [Fact]
    public void ClickingADifferenceSelectsItsCellOnBothSidesAndDoubleClickingDiffsItsValues()
    {
        Form1 window = Compared(original, modified);
        ListView list = Get<ListView>(window, "DifferenceList");

        // The formula at C4 of the modified sheet was at C3 in the original (a row was inserted above it).
        list.SelectedIndices.Add(1);
        Call(window, "OnSelectedRecordChanged", list, EventArgs.Empty);
        Assert.Equal(new Point(2, 3), Current(window, "SecondGrid"));
        Assert.Equal(new Point(2, 2), Current(window, "FirstGrid"));

        Drive(() => Call(window, "OnDifferenceDoubleClick", list, EventArgs.Empty));
        string diff = Path.Combine(Path.GetTempPath(), "CylaRo-diff");
        Assert.Equal("=B3*2", File.ReadAllText(Path.Combine(diff, "Original.txt")));
        Assert.Equal("=B4*3", File.ReadAllText(Path.Combine(diff, "Modified.txt")));

        // A difference on the second sheet brings both sides to that sheet.
        ((DataGridView)window.Controls.Find("calculationResultDataGridView", true).Single()).Rows[8].Cells[0].Value = true;
        list.SelectedIndices.Clear();
        list.SelectedIndices.Add(Records(window, "auditRecords").IndexOf("ExcelEnteredValue Notes B1 Ann|Bob"));
        Call(window, "OnSelectedRecordChanged", list, EventArgs.Empty);
        Assert.Equal(1, Get<TabBarSplitterControl>(window, "SecondTabBar").ActivePageIndex);
        Assert.Equal(1, Get<TabBarSplitterControl>(window, "FirstTabBar").ActivePageIndex);
        Assert.Equal(new Point(1, 0), Current(window, "SecondGrid"));
    }

    [Fact]
    public void ASheetTabShowsItsSheetAndTheSyncBoxKeepsBothSidesOnTheSameSheet()
    {
        Form1 window = Compared(original, modified);
        TabBarSplitterControl first = Get<TabBarSplitterControl>(window, "FirstTabBar");
        TabBarSplitterControl second = Get<TabBarSplitterControl>(window, "SecondTabBar");

        first.ActivePageIndex = 1;
        Assert.Same(first.TabBarPages[1], Get<GridControl>(window, "FirstGrid").Parent);
        Assert.Equal(1, second.ActivePageIndex);
        Assert.Same(second.TabBarPages[1], Get<GridControl>(window, "SecondGrid").Parent);
        Assert.Equal(new[] { 1, 2 }, new[] { Count(window, "LeftGridRowCount"), Count(window, "LeftGridColCount") });
        Assert.Equal("Bob", Cell(window, "RightGridQueryCellInfo", 1, 2).Text);

        Get<Syncfusion.Windows.Forms.Tools.ToolStripCheckBox>(window, "SyncTabsCheckBox").Checked = false;
        second.ActivePageIndex = 0;
        Assert.Equal(1, first.ActivePageIndex);
        Assert.Equal("Kiwis", Cell(window, "RightGridQueryCellInfo", 3, 1).Text);
        Assert.Equal("Ann", Cell(window, "LeftGridQueryCellInfo", 1, 2).Text);
    }

    [Fact]
    public void SaveMessageFileExportsTheListedDifferencesThroughExcel()
    {
        Form1 window = Compared(original, modified);
        string report = Path.Combine(folder, "report.xlsx");
        SaveFileDialog save = Get<SaveFileDialog>(window, "SaveDialog");

        Drive(() => Item(window, "_fileToolStripMenuItem", "_exportToolStripMenuItem").PerformClick(), dialog =>
        {
            ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", Private).GetValue(save)).Text = report;
            ((Button)typeof(FileDialog).GetField("openSaveButton", Private).GetValue(save)).PerformClick();
        });

        XNamespace ss = "urn:schemas-microsoft-com:office:spreadsheet";
        XElement[] sheets = XDocument.Load(report).Root.Elements(ss + "Worksheet").ToArray();
        Assert.Equal(new[] { "Audit Trail", "Excel Documents" }, sheets.Select(s => (string)s.Attribute(ss + "Name")));
        string[][] rows = sheets.Select(s => s.Descendants(ss + "Row").Select(r => string.Join("|", r.Descendants(ss + "Data").Select(d => d.Value))).ToArray()).ToArray();
        Assert.Equal(new[] { "Name|Item|Old Value|New Value|Description", "Budget|3:3|||Added row" }, rows[0].Take(2));
        Assert.StartsWith("Budget|C4|'=B3*2|'=B4*3|Changed formula", rows[0][2]);
        Assert.Equal(5, rows[0].Length);
        Assert.Equal(new[] { "Report|" + original, "Report|" + modified }, rows[1].Skip(1).Take(2));
    }

    [Fact]
    public void ClearResultsCopiesTheListedDifferencesToTheClipboard()
    {
        Form1 window = Compared(original, modified);
        Item(window, "_fileToolStripMenuItem", "_clearAllResultToolStripMenuItem").PerformClick();
        string[] lines = Clipboard.GetText().Split(new[] { "\r\n" }, StringSplitOptions.None);
        Assert.Equal(6, lines.Length);
        Assert.Equal("Budget C4 Left Excel Value: =B3*2 Right Excel Value: =B4*3 Description: Changed formula in address <OldValue> from <FormulaA> to <FormulaB>", lines[2]);

        // Plain text: a plain heading, and values as they are in the workbooks.
        string other = books.Book("v3.xlsx", new[] { "Budget", "Item;Qty;Total", "Apples;3;=B2*2|6", "Pears;4;=IF(B3>3,B3*2,0)|8" }, new[] { "Notes", "Owner;Ann" });
        Compare(window, original, other, DialogResult.OK);
        Item(window, "_fileToolStripMenuItem", "_clearAllResultToolStripMenuItem").PerformClick();
        Assert.Equal("Item Description Left Excel Value Right Excel Value\r\nBudget C3 Left Excel Value: =B3*2 Right Excel Value: =IF(B3>3,B3*2,0) Description: "
            + "Changed formula in address <OldValue> from <FormulaA> to <FormulaB>\r\n", Clipboard.GetText());
    }

    [Fact]
    public void SaveSourceDestinationReloadsThePairOfTheLastWindowAndTheToolbarComparesIt()
    {
        Form1 window = Compared(original, modified);
        window.Close();

        window = Shown();
        Item(window, "_fileToolStripMenuItem", "_saveFileToolStripMenuItem").PerformClick();
        Assert.Equal(new[] { "Budget", "Notes" }, Get<TabBarSplitterControl>(window, "FirstTabBar").TabBarPages.Cast<TabPage>().Select(p => p.Text));
        Assert.Equal("Fenladex Spreadsheet Compare - v1.xlsx -> v2.xlsx ", window.Text);
        Assert.Empty(Records(window, "auditRecords"));

        ((ToolStrip)window.Controls.Find("toolStrip1", true).Single()).Items["splitViewToolStripButton"].PerformClick();
        Assert.Equal(4, Records(window, "auditRecords").Count);
    }

    [Fact]
    public void OpeningOneWorkbookShowsItsSheetsAndAMissingFileShowsNone()
    {
        Form1 window = Shown();
        Set(window, "File2Path", modified);
        Assert.True((bool)Call(window, "LoadRightWorkbook"));
        Assert.Equal(new[] { "Budget", "Notes" }, Get<TabBarSplitterControl>(window, "SecondTabBar").TabBarPages.Cast<TabPage>().Select(p => p.Text));
        Assert.Equal(4, Count(window, "RightGridRowCount"));

        Set(window, "File2Path", Path.Combine(folder, "missing.xlsx"));
        Assert.False((bool)Call(window, "LoadRightWorkbook"));
        Assert.Null(Get<OpenXmlDetails>(window, "SecondWorkbook"));
    }

    [Fact]
    public void AProtectedWorkbookOpensWithAStoredPasswordOrAfterThePromptAsksForOne()
    {
        ManagePasswords.SavePasswords(true, new Collection<PasswordClass> { new PasswordClass { Password = "stored", Description = "mine" } });
        string byManager = Path.Combine(folder, "stored.xlsx");
        string byPrompt = Path.Combine(folder, "typed.xlsx");
        File.Copy(original, byManager);
        File.Copy(original, byPrompt);
        ExcelServicesWorkbookTests.Encrypt(byManager, "stored");
        ExcelServicesWorkbookTests.Encrypt(byPrompt, "typed");
        Form1 window = Shown();

        // The password manager's passwords are tried first: no prompt.
        bool loaded = false;
        Set(window, "File1Path", byManager);
        Drive(() => loaded = (bool)Call(window, "LoadLeftWorkbook"));
        Assert.True(loaded);
        Assert.Equal(new[] { "stored" }, Get<IApplication>(window, "excelApplication").PasswordList);

        loaded = false;
        Set(window, "File1Path", byPrompt);
        List<string> seen = Drive(() => loaded = (bool)Call(window, "LoadLeftWorkbook"), Answer(DialogResult.OK), dialog =>
        {
            dialog.Controls.Find("txtETPassCode", true).Single().Text = "typed";
            dialog.Controls.Find("txtETCnfrmPassCode", true).Single().Text = "typed";
            ((Button)dialog.Controls.Find("btn_Ok", true).Single()).PerformClick();
        });
        Assert.True(loaded);
        Assert.Equal(new[] { "Fenladex Spreadsheet Compare", "typed.xlsx" }, seen);
        Assert.Equal(new[] { "stored", "typed" }, Get<IApplication>(window, "excelApplication").PasswordList);
        Assert.Equal(new[] { "Budget", "Notes" }, Get<TabBarSplitterControl>(window, "FirstTabBar").TabBarPages.Cast<TabPage>().Select(p => p.Text));
    }

    [Fact]
    public void TheWindowStartsInTheTrialWithItsOptionRowsAndTheLicenceMenuRefusesActivationAndDeactivation()
    {
        Form1 window = Shown();
        Assert.StartsWith("Fenladex Spreadsheet Compare - ", window.Text);
        DataGridView options = (DataGridView)window.Controls.Find("calculationResultDataGridView", true).Single();
        Assert.Equal(15, options.Rows.Count);
        Assert.Equal("Structural", options.Rows[4].Cells[1].Value);
        Assert.Equal(Color.Brown, options.Rows[14].Cells[1].Style.BackColor);

        Drive(() => Item(window, "_helpToolStripMenuItem", "activateMenuItem").PerformClick(), dialog =>
        {
            dialog.Controls.Find("tbxSerialNumber", true).Single().Text = "ABC-123";
            ((Button)dialog.Controls.Find("btnSubmit", true).Single()).PerformClick();
        }, Answer(DialogResult.OK));
        Drive(() => Call(window, "OnDeactivateClick", window, EventArgs.Empty), Answer(DialogResult.Yes), Answer(DialogResult.OK));

        Assert.True(Item(window, "_helpToolStripMenuItem", "buyMenuItem").Available);
        Assert.True(Item(window, "_helpToolStripMenuItem", "activateMenuItem").Available);
        Assert.False(Item(window, "_helpToolStripMenuItem", "deactivateMenuItem").Available);
    }

    [Fact]
    public void AnExpiredLicenceStopsTheWindow()
    {
        // A trial that ended yesterday, written by the licence manager itself.
        SecureString key = new SecureString();
        foreach (char c in "PLACEHOLDER")
        {
            key.AppendChar(c);
        }
        using (LicenseManager manager = new LicenseManager())
        {
            manager.InitLicenseManager(key, "https://127.0.0.1", "https://127.0.0.1/buy", "Fenladex", "CylaRo", -1);
        }

        Form1 window = new Form1();
        List<string> seen = Drive(() =>
        {
            window.Show();
            Application.DoEvents();
        }, Answer(DialogResult.OK), Answer(DialogResult.OK));
        Assert.True(window.IsDisposed);
        Assert.Equal(new[] { "License Manager", "Fenladex Spreadsheet Compare" }, seen);
    }

    private Form1 Shown()
    {
        Form1 window = new Form1();
        windows.Add(window);
        window.Show();
        Application.DoEvents();
        return window;
    }

    private Form1 Compared(string file1, string file2)
    {
        Form1 window = Shown();
        Compare(window, file1, file2, DialogResult.OK);
        return window;
    }

    private static void Compare(Form1 window, string file1, string file2, DialogResult answer)
    {
        Drive(() => Item(window, "_fileToolStripMenuItem", "_openFileToolStripMenuItem").PerformClick(), dialog =>
        {
            ((CompareFiles)dialog).File1 = file1;
            ((CompareFiles)dialog).File2 = file2;
            dialog.DialogResult = answer;
        });
    }

    /// <summary>Runs the job; each dialog it opens goes in turn to the next step, which fills it in and closes it.</summary>
    private static List<string> Drive(Action job, params Action<Form>[] steps)
    {
        List<string> seen = new List<string>();
        HashSet<Form> handled = new HashSet<Form>(Application.OpenForms.Cast<Form>());
        Exception failure = null;
        using (Timer user = new Timer { Interval = 50 })
        {
            user.Tick += (sender, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal && !handled.Contains(f));
                if (dialog == null)
                {
                    return;
                }
                handled.Add(dialog);
                seen.Add(dialog.Text);
                Action<Form> step = seen.Count <= steps.Length ? steps[seen.Count - 1] : Answer(DialogResult.Cancel);
                dialog.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        step(dialog);
                    }
                    catch (Exception ex)
                    {
                        failure = ex;
                        dialog.Close();
                    }
                }));
            };
            user.Start();
            job();
        }
        if (failure != null)
        {
            throw new InvalidOperationException("A step failed", failure);
        }
        Assert.Equal(steps.Length, seen.Count);
        return seen;
    }

    private static Action<Form> Answer(DialogResult result)
    {
        return dialog =>
        {
            dialog.DialogResult = result;
            dialog.Close();
        };
    }

    private static ToolStripMenuItem Item(Form1 window, string menu, string item)
    {
        return (ToolStripMenuItem)((ToolStripMenuItem)window.MainMenuStrip.Items[menu]).DropDownItems[item];
    }

    private static T Get<T>(object owner, string field)
    {
        return (T)owner.GetType().GetField(field, Private).GetValue(owner);
    }

    private static void Set(object owner, string field, object value)
    {
        owner.GetType().GetField(field, Private).SetValue(owner, value);
    }

    private static object Call(object owner, string method, params object[] arguments)
    {
        return owner.GetType().GetMethod(method, Private).Invoke(owner, arguments);
    }

    private static List<string> Records(Form1 window, string list)
    {
        return Get<List<AuditRecord>>(window, list).Select(r => r.ItemType + " " + r.Name + " " + r.Item + " " + r.OldValue + "|" + r.NewValue
            + (r.ItemType == AuditItemType.ExcelStructural || r.ItemType == AuditItemType.None ? " | " + r.Description : string.Empty)).ToList();
    }

    private static object[] Stats(Form1 window)
    {
        return Get<DataSet1>(window, "StatsDataSet").Stats.Rows[0].ItemArray;
    }

    /// <summary>What the grid's count event handler (LeftGridRowCount, ...) answers.</summary>
    private static int Count(Form1 window, string handler)
    {
        GridRowColCountEventArgs e = new GridRowColCountEventArgs();
        Call(window, handler, window, e);
        return e.Count;
    }

    /// <summary>How the grid's cell event handler shows the cell at the 1-based row and column.</summary>
    private static GridStyleInfo Cell(Form1 window, string handler, int row, int column)
    {
        GridQueryCellInfoEventArgs e = new GridQueryCellInfoEventArgs(row, column);
        Call(window, handler, window, e);
        return e.Style;
    }

    /// <summary>The current cell of a grid: X the 0-based column, Y the 0-based row.</summary>
    private static Point Current(Form1 window, string grid)
    {
        DataGridViewCell cell = Get<GridControl>(window, grid).Controls.OfType<DataGridView>().Single().CurrentCell;
        return new Point(cell.ColumnIndex, cell.RowIndex);
    }
}
