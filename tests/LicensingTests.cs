using System;
using System.IO;
using System.Security;
using System.Windows.Forms;
using Fenladex.Cryptography;
using Fenladex.Licensing;
using Xunit;

/// <summary>
/// The licence manager's jobs, each from a new user's application data folder (XDG_CONFIG_HOME), i.e. from the trial.
/// The licence server is at a closed loopback port; Mono's WCF refuses its binding before sending anything.
/// </summary>
public class LicensingTests : IDisposable
{
    private readonly string appData = Path.Combine(Path.GetTempPath(), "licensing-" + Guid.NewGuid().ToString("N"));
    private readonly string savedAppData = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
    private readonly LicenseManager manager = new LicenseManager();
    private readonly Timer user = new Timer { Interval = 100 };
    private string message;
    private LicenseStatus state;
    private EventHandler answering;

    public LicensingTests()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", appData);
    }

    public void Dispose()
    {
        user.Dispose();
        manager.Dispose();
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", savedAppData);
        if (Directory.Exists(appData))
            Directory.Delete(appData, true);
    }

    private string Record => GlobalDefinitions.GetUserSettings("CylaRo", "Fenladex");

    private void Init(int trialDays)
    {
        SecureString key = new SecureString();
        foreach (char c in "PLACEHOLDER")
            key.AppendChar(c);
        manager.InitLicenseManager(key, "https://127.0.0.1:1", "https://127.0.0.1:1/buy", "Fenladex", "CylaRo", trialDays);
    }

    /// <summary>Plays the user: types the serial (and phone code) and clicks on; every message box gets the answer.</summary>
    private void Answer(DialogResult answer, string serial = null, string phoneCode = null)
    {
        user.Tick -= answering;
        answering = (sender, e) =>
        {
            if (Application.OpenForms.Count == 0)
                return;
            Form top = Application.OpenForms[Application.OpenForms.Count - 1];
            string button;
            if (top is Activate)
            {
                top.Controls["tbxSerialNumber"].Text = serial;
                button = phoneCode == null ? "btnSubmit" : "btnPhone";
            }
            else if (top is PhoneActivation)
            {
                Control code = top.Controls["tbxActivationCode"];
                button = code.Text.Length == 0 ? "btnOK" : "btnCancel";
                code.Text = phoneCode;
            }
            else
            {
                top.DialogResult = answer;
                return;
            }
            top.BeginInvoke((Action)(() => ((Button)top.Controls[button]).PerformClick()));
        };
        user.Tick += answering;
        user.Start();
    }

    [Fact]
    public void TheTrialRecordIsValidUntilItComesFromAnotherComputerIsGoneOrHasExpired()
    {
        Init(30);
        string written = File.ReadAllText(Record);
        Init(30);
        Assert.Equal(written, File.ReadAllText(Record));
        Assert.True(manager.IsLicenseActivated(ref message, ref state));
        Assert.Equal(LicenseStatus.LicenseTrial, state);

        string[] keys = LicenseCrypto.Decrypt(written, GlobalDefinitions.LocalPhrase()).Split(' ');
        keys[3] = "0123456789ABCDEF";
        File.WriteAllText(Record, LicenseCrypto.Encrypt(string.Join(" ", keys), GlobalDefinitions.LocalPhrase()));
        Assert.False(manager.IsLicenseActivated(ref message, ref state));
        Assert.Equal(LicenseStatus.LicenseComputerMismatch, state);

        File.Delete(Record);
        Assert.False(manager.IsLicenseActivated(ref message, ref state));
        Assert.Equal(LicenseStatus.LicenseNotFound, state);

        Init(-1);
        Answer(DialogResult.No);
        Assert.False(manager.IsLicenseActivated(ref message, ref state));
        Assert.Equal(LicenseStatus.LicenseExpired, state);
    }

    [Fact]
    public void ActivationBySerialOrPhoneAndDeactivationAreRefused()
    {
        Init(30);
        string before = File.ReadAllText(Record);
        Answer(DialogResult.OK, "ABC-123");
        Assert.False(manager.ActivateLicense());
        Answer(DialogResult.OK, "ABC-123", "WRONG1");
        Assert.False(manager.ActivateLicense());
        Answer(DialogResult.Yes);
        Assert.NotEqual(0, manager.DeactivateLicense("ABC-123"));
        Assert.Equal(before, File.ReadAllText(Record));
    }
}
