using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security;
using System.Windows.Forms;
using CylaRo;
using Fenladex.Licensing;
using Xunit;

/// <summary>
/// The main window and the rules its start rests on. Each test gets a new user's application data folder
/// (XDG_CONFIG_HOME), where the licence manager keeps its licence record.
/// </summary>
public class CylaRoTests : IDisposable
{
    private readonly string appData = Path.Combine(Path.GetTempPath(), "cylaro-" + Guid.NewGuid().ToString("N"));
    private readonly string savedAppData = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

    public CylaRoTests()
    {
        Directory.CreateDirectory(appData);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", appData);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", savedAppData);
        Directory.Delete(appData, true);
    }

    /// <summary>Shows the window; message boxes it raises are answered No and their captions returned.</summary>
    private static List<string> Show(Form1 window)
    {
        List<string> captions = new List<string>();
        using (Timer answer = new Timer { Interval = 100 })
        {
            answer.Tick += (sender, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if (box != null)
                {
                    captions.Add(box.Text);
                    box.DialogResult = DialogResult.No;
                    box.Close();
                }
            };
            answer.Start();
            window.Show();
            Application.DoEvents();
        }
        return captions;
    }

    [Fact]
    public void TheWindowStartsInTheTrialWithItsOptionRowsAndTheLicenceMenu()
    {
        Form1 window = new Form1();
        try
        {
            Assert.Empty(Show(window));
            Assert.True(window.Visible);
            Assert.StartsWith("Fenladex Spreadsheet Compare - ", window.Text);

            ToolStripItemCollection help = ((ToolStripMenuItem)window.MainMenuStrip.Items["_helpToolStripMenuItem"]).DropDownItems;
            Assert.True(help["buyMenuItem"].Available);
            Assert.True(help["activateMenuItem"].Available);
            Assert.False(help["deactivateMenuItem"].Available);

            DataGridView options = (DataGridView)window.Controls.Find("calculationResultDataGridView", true).Single();
            Assert.Equal(15, options.Rows.Count);
            Assert.Equal("Structural", options.Rows[4].Cells[1].Value);
            Assert.Equal(Color.Brown, options.Rows[14].Cells[1].Style.BackColor);
        }
        finally
        {
            window.Close();
        }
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
        List<string> captions = Show(window);
        Assert.True(window.IsDisposed);
        Assert.Equal(new[] { "License Manager", "Fenladex Spreadsheet Compare" }, captions);
    }

    [Fact]
    public void ExcelFormulaParserTurnsA1ReferencesIntoPointsAndBack()
    {
        Assert.Equal(new Point(2, 3), ExcelFormulaParser.A1RefToPoint(ExcelFormulaParser.FileType.Type2003AndXP, "B3"));
        Assert.Equal(new Point(28, 10), ExcelFormulaParser.A1RefToPoint(ExcelFormulaParser.FileType.Type2003AndXP, "$ab$10"));
        Assert.Equal(new Point(16384, 1048576), ExcelFormulaParser.A1RefToPoint(ExcelFormulaParser.FileType.Type2007AndLater, "XFD1048576"));
        Assert.Equal("A1", ExcelFormulaParser.PointToA1Ref(new Point(1, 1)));
        Assert.Equal("Z9", ExcelFormulaParser.PointToA1Ref(new Point(26, 9)));
        Assert.Equal("AA10", ExcelFormulaParser.PointToA1Ref(new Point(27, 10)));
        Assert.Equal("IV65536", ExcelFormulaParser.PointToA1Ref(ExcelFormulaParser.A1RefToPoint(ExcelFormulaParser.FileType.Type2003AndXP, "IV65536")));

        // Past the last column or row of the format, and text that is no reference.
        Assert.Throws<ArgumentOutOfRangeException>(() => ExcelFormulaParser.A1RefToPoint(ExcelFormulaParser.FileType.Type2003AndXP, "IW1"));
        Assert.Throws<ArgumentOutOfRangeException>(() => ExcelFormulaParser.A1RefToPoint(ExcelFormulaParser.FileType.Type2003AndXP, "A65537"));
        foreach (string text in new[] { "", "B", "3", "B0", "3B", "B3C" })
        {
            Assert.Throws<FormatException>(() => ExcelFormulaParser.A1RefToPoint(ExcelFormulaParser.FileType.Type2003AndXP, text));
        }
        Assert.Throws<ArgumentOutOfRangeException>(() => ExcelFormulaParser.PointToA1Ref(new Point(0, 1)));
    }
}
