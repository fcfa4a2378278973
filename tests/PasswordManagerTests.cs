using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Fenladex.Common.PasswordManager;
using Xunit;
using Settings = Fenladex.Common.PasswordManager.Properties.Settings;

/// <summary>
/// The password manager's jobs. Per-user settings go under a temp XDG_DATA_HOME, the global list in a temp folder;
/// the web service is a closed loopback port.
/// </summary>
public class PasswordManagerTests : IDisposable
{
    private const string PassCode = "FenladexManage.cs";
    private readonly string root = Path.Combine(Path.GetTempPath(), "pm-" + Guid.NewGuid().ToString("N"));
    private readonly string savedDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
    private readonly string global;

    public PasswordManagerTests()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", root);
        global = Path.Combine(root, "global");
        Settings.Default.PasswordData = string.Empty;
        Settings.Default.GlobalPasswordPath = string.Empty;
        Settings.Default.ServerEnabled = false;
        Settings.Default.ServerUrl = string.Empty;
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", savedDataHome);
        if (Directory.Exists(root))
            Directory.Delete(root, true);
    }

    /// <summary>Plays the user: each step runs once the topmost window has been of its type for a tick; any failure closes all windows.</summary>
    private static void Drive(Action show, params (string form, Action<Form> act)[] steps)
    {
        int next = 0;
        Exception failure = null;
        Form seen = null;
        DateTime end = DateTime.Now.AddSeconds(30);
        Form[] before = Application.OpenForms.Cast<Form>().ToArray();
        using (Timer user = new Timer { Interval = 100 })
        {
            user.Tick += (sender, e) =>
            {
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && !before.Contains(f));
                if (top == null)
                    return;
                if (failure == null && DateTime.Now > end)
                    failure = new TimeoutException("stuck before step " + next + " on " + top.GetType().Name);
                if (failure != null)
                    top.Close();
                else if (top != seen)
                    seen = top; // a window is played once it has stood a tick: a dialog that was just shown or closed may still be busy
                else if (next < steps.Length && top.GetType().Name == steps[next].form)
                {
                    Action<Form> act = steps[next++].act;
                    seen = null;
                    top.BeginInvoke(new Action(() =>
                    {
                        try { act(top); }
                        catch (Exception ex) { failure = ex; }
                    }));
                }
            };
            user.Start();
            show();
        }
        if (failure != null)
            throw new Exception("UI step failed", failure);
        Assert.Equal(steps.Length, next);
    }

    private static T Find<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

    private static void Click(Form form, string button) => Find<Button>(form, button).PerformClick();

    private static (string, Action<Form>) Enter(string password, string confirm, string description) => ("GetPassword", f =>
    {
        Find<TextBox>(f, "txtETPassCode").Text = password;
        Find<TextBox>(f, "txtETCnfrmPassCode").Text = confirm;
        Find<TextBox>(f, "txtETDesc").Text = description;
        Click(f, "btn_Ok");
    });

    /// <summary>Checks the message box's text, then closes it.</summary>
    private static (string, Action<Form>) Box(string text) => ("MessageBoxForm", f =>
    {
        Assert.StartsWith(text, (string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
        f.Close();
    });

    private static string[] Items(Form form, string list) =>
        Find<ListView>(form, list).Items.Cast<ListViewItem>().Select(i => i.Name + "|" + i.Text).ToArray();

    [Fact]
    public void ManagerWindow_EditsBothListsSavesAndShowsWhatWasSaved()
    {
        string import = Path.Combine(root, "import.csv");
        Directory.CreateDirectory(global);
        File.WriteAllText(import, "imp1,Imported one\n\nimp2\n");
        Form ui = null;
        Drive(ManagePasswords.ShowUI,
            ("MainUI", f => Click(f, "btnAdd")),
            Enter("p1", "p2", "First"),
            Box("Passwords do not match."),
            Enter("p1", "p1", "First"),
            ("MainUI", f => Click(f, "btnAdd")),
            Enter("gone", "gone", "To remove"),
            ("MainUI", f =>
            {
                Find<ListView>(f, "lstLocalPasswords").Items[1].Selected = true;
                Click(f, "btnRemove");
                Find<ListView>(f, "lstLocalPasswords").Items[0].Selected = true;
                Click(f, "btnModify");
            }),
            ("GetPassword", f =>
            {
                Assert.Equal("p1", Find<TextBox>(f, "txtETPassCode").Text);
                Assert.Equal("First", Find<TextBox>(f, "txtETDesc").Text);
                Enter("p1x", "p1x", "First local").Item2(f);
            }),
            ("MainUI", f =>
            {
                ui = f;
                Click(f, "btnImport");
            }),
            ("DialogForm", f =>
            {
                FileDialog open = Field<FileDialog>(ui, typeof(MainUI), "openFileDialog");
                Field<ComboBox>(open, typeof(FileDialog), "fileNameComboBox").Text = import;
                Field<Button>(open, typeof(FileDialog), "openSaveButton").PerformClick();
            }),
            ("MainUI", f =>
            {
                Find<TabControl>(f, "tabControl").SelectedIndex = 1;
                Find<TextBox>(f, "txtGlobalPath").Text = global;
                Click(f, "btnBrowse");
            }),
            ("DialogForm", f => Field<Button>(Field<FolderBrowserDialog>(ui, typeof(MainUI), "fbdGlobalPath"), typeof(FolderBrowserDialog), "okButton").PerformClick()),
            ("MainUI", f => Click(f, "btnAdd")),
            Enter("g1", "g1", "Global one"),
            ("MainUI", f => Click(f, "btnSave")));

        string[] local = { "p1x|First local", "imp1|Imported one", "imp2|No description" };
        Assert.Equal(new[] { "p1x", "imp1", "imp2", "g1" }, new ManagePasswords().GetAllPasswords(PassCode));
        Drive(ManagePasswords.ShowUI,
            ("MainUI", f =>
            {
                Assert.Equal(local, Items(f, "lstLocalPasswords"));
                Assert.Equal(new[] { "g1|Global one" }, Items(f, "lstGlobalPasswords"));
                Assert.Equal(global, Find<TextBox>(f, "txtGlobalPath").Text);
                // Entering and leaving the unchanged path box keeps the unsaved edits; Cancel drops them.
                Find<ListView>(f, "lstGlobalPasswords").Items.Add("g2", "Unsaved", 0);
                f.ActiveControl = Find<TextBox>(f, "txtGlobalPath");
                f.ActiveControl = Find<ListView>(f, "lstGlobalPasswords");
                Assert.Equal(2, Find<ListView>(f, "lstGlobalPasswords").Items.Count);
                Click(f, "btnCancel");
            }));
        Assert.Equal(new[] { "p1x", "imp1", "imp2", "g1" }, new ManagePasswords().GetAllPasswords(PassCode));
    }

    /// <summary>Saves one local and one global password, as the window's Save does.</summary>
    private void SaveLists()
    {
        Settings.Default.GlobalPasswordPath = global;
        ManagePasswords.SavePasswords(true, new Collection<PasswordClass> { new PasswordClass { Password = "l1", Description = "Local" } });
        ManagePasswords.SavePasswords(false, new Collection<PasswordClass> { new PasswordClass { Password = "g1", Description = "Global" } });
    }

    [Fact]
    public void PassCode_WrongOneGetsNoPasswords()
    {
        SaveLists();
        ManagePasswords manager = new ManagePasswords();
        Assert.Empty(manager.GetAllPasswords("wrong"));
        Assert.Empty(manager.GetFileGlobalPasswords("wrong", "book.xlsx"));
        Assert.Equal(new[] { "l1", "g1" }, manager.GetAllPasswords(PassCode.ToUpperInvariant()));
        // Without the web service there is no per-file list: an empty one, not null.
        Assert.Empty(manager.GetFileGlobalPasswords(PassCode, "book.xlsx"));
    }

    [Fact]
    public void WebService_SaveShowsTheErrorAndPasswordsStillLoad()
    {
        SaveLists();
        Settings.Default.ServerEnabled = true;
        Settings.Default.ServerUrl = "http://127.0.0.1:9/";
        ManagePasswords manager = new ManagePasswords();
        Assert.Equal(new[] { "l1", "g1" }, manager.GetAllPasswords(PassCode));
        Assert.False(manager.Online);
        Drive(ManagePasswords.ShowUI,
            ("MainUI", f =>
            {
                Assert.True(Find<CheckBox>(f, "cbxEnableWebservice").Checked);
                Find<TextBox>(f, "txtWebserviceURL").Text = string.Empty;
                Click(f, "btnSave");
            }),
            Box("A web service URL"),
            ("MainUI", f =>
            {
                Assert.Equal(2, Find<TabControl>(f, "tabControl").SelectedIndex);
                Find<TextBox>(f, "txtWebserviceURL").Text = "http://127.0.0.1:9";
                Click(f, "btnSave");
            }),
            Box("No configuration data has been found"),
            ("MainUI", f => Click(f, "btnCancel")));
        Assert.Equal("http://127.0.0.1:9/", Settings.Default.ServerUrl);
    }

    [Fact]
    public void ManagerWindow_SaveShowsAFailedGlobalSaveAndKeepsAnUncheckedServiceUrlOut()
    {
        string notAFolder = Path.Combine(root, "file");
        Directory.CreateDirectory(root);
        File.WriteAllText(notAFolder, string.Empty);
        Drive(ManagePasswords.ShowUI,
            ("MainUI", f =>
            {
                Find<TabControl>(f, "tabControl").SelectedIndex = 1;
                Find<TextBox>(f, "txtGlobalPath").Text = Path.Combine(notAFolder, "global");
                Click(f, "btnAdd");
            }),
            Enter("g1", "g1", "Global one"),
            ("MainUI", f => Click(f, "btnSave")),
            Box("Error: "),
            ("MainUI", f =>
            {
                // The window stays open with the unsaved global list; a good folder saves it.
                Assert.Equal(new[] { "g1|Global one" }, Items(f, "lstGlobalPasswords"));
                Find<TextBox>(f, "txtGlobalPath").Text = global;
                Find<CheckBox>(f, "cbxEnableWebservice").Checked = true;
                Find<TextBox>(f, "txtWebserviceURL").Text = "not a url";
                Find<CheckBox>(f, "cbxEnableWebservice").Checked = false;
                Click(f, "btnSave");
            }));
        Assert.Equal(new[] { "g1" }, new ManagePasswords().GetAllPasswords(PassCode));
    }

    [Fact]
    public void Lists_KeepDescriptionsWithPipesAndLoadAPastedLineBreak()
    {
        ManagePasswords.SavePasswords(true, new Collection<PasswordClass>
        {
            new PasswordClass { Password = "l1", Description = "Finance | Q3" },
            new PasswordClass { Password = "pasted\nline", Description = "Pasted" },
            new PasswordClass { Password = "l2", Description = "Local" },
        });
        string[] loaded = ManagePasswords.LoadPasswords(true).Select(p => p.Password + "|" + p.Description).ToArray();
        Assert.Contains("l1|Finance | Q3", loaded);
        Assert.Contains("l2|Local", loaded);
    }

    private static T Field<T>(object owner, Type type, string name) =>
        (T)type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
}
