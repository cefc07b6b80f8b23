/*
 * Tests LicenceUtils.CheckLicenseStatusAsync and ShowLicenseInfo through the registry values kept
 * by RegistrySettings and the console text that EventLogger writes. Each test starts from an empty
 * settings key, and its output is captured in its own writer. The dialog tests answer the email
 * dialog from a WinForms timer while the awaited check is waiting on it. Parallel runs are turned
 * off because all tests share the registry, Console.Out and the static Program.License.
 */
using GenericLicense;
using Microsoft.Win32;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using TextToSpeechConverter.Properties;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TextToSpeechConverter.Tests
{
    // Run under xvfb-run with their own HOME, where Mono keeps the registry. Nothing listens at the
    // ActivationURL, or the licence server stand-in does, so every activation is refused.
    public class LicenceUtilsTests
    {
        /// <summary>
        /// The constructor points Console.Out here. xUnit builds a new instance for every test, so
        /// each test sees only its own output.
        /// </summary>
        readonly StringWriter _output = new();

        public LicenceUtilsTests()
        {
            // As Program.Main does
            WindowsFormsSynchronizationContext.AutoInstall = false;
            // Passing false means a missing key does not throw, so the first test can run on an
            // empty registry. Clearing it removes the ClientID, Email, LastRunDate and License
            // values left by earlier tests.
            Registry.CurrentUser.DeleteSubKeyTree(RegistrySettings.BaseKey, false);
            Console.SetOut(_output);
        }

        [Fact]
        public async Task StoredEmailWithoutLicenceIsRefusedAndKeepsItsClientID()
        {
            // With an email already stored and no timer to answer the dialog, the check has to get
            // through without asking for one.
            RegistrySettings.WriteRegistry(Program.AssemblyTitle, "Email", "user@example.com");

            Assert.False(await LicenceUtils.CheckLicenseStatusAsync());
            // These values from the first run are kept so the second run can be compared with
            // them.
            string lastRun = RegistrySettings.ReadRegistry(Program.AssemblyTitle, "LastRunDate");
            string clientId = RegistrySettings.ReadRegistry("ClientID");
            Assert.True(Guid.TryParse(clientId, out _));

            // A second refused check must leave LastRunDate and ClientID as the first run wrote
            // them, and must still store no licence.
            Assert.False(await LicenceUtils.CheckLicenseStatusAsync());
            Assert.Equal(lastRun, RegistrySettings.ReadRegistry(Program.AssemblyTitle, "LastRunDate"));
            Assert.Equal(clientId, RegistrySettings.ReadRegistry("ClientID"));
            Assert.Null(RegistrySettings.ReadRegistry(Program.AssemblyTitle, "License"));
        }

        [Fact]
        public async Task StoredLicenceThatDoesNotVerifyIsRejectedAndActivationRunsAgain()
        {
            RegistrySettings.WriteRegistry(Program.AssemblyTitle, "Email", "user@example.com");
            // The last run is stored as a file time in decimal text, six days back.
            RegistrySettings.WriteRegistry(Program.AssemblyTitle, "LastRunDate", DateTime.Now.AddDays(-6).ToFileTime().ToString());
            // This is valid BASE64 of well-formed XML but has no Signature element. The check must
            // therefore reject it and then try a new activation.
            RegistrySettings.WriteRegistry(Program.AssemblyTitle, "License", Convert.ToBase64String(Encoding.UTF8.GetBytes(
                "<GenericLicense><AppName>TextToSpeechConverter</AppName><ExpiryDate>2100-01-01T00:00:00</ExpiryDate></GenericLicense>")));

            Assert.False(await LicenceUtils.CheckLicenseStatusAsync());
            Assert.Null(Program.License);
            Assert.Contains("Validating QLicense status using the current license key", _output.ToString());
            Assert.Contains("QLicense network registration failed", _output.ToString());
        }

        [Theory]
        [InlineData("user@example.com", true, "user@example.com")]
        [InlineData("abc", true, null)]
        [InlineData("user@example.com", false, null)]
        public async Task FirstRunAsksForTheEmail(string typed, bool pressOk, string? stored)
        {
            using Timer timer = new() { Interval = 100 };
            // A Forms timer raises Tick through window messages. The modal dialog's message loop
            // delivers those messages while the dialog is open.
            timer.Tick += (_, _) =>
            {
                // The forms are copied to a list first, because closing a form while looping over
                // Application.OpenForms would change that collection.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (form is not QLicenseEmailForm emailForm)
                        form.Close(); // the 'Invalid Email' message
                    else if (emailForm.qLicenseEmailControl.customMessage.Text == "your free perpetual license.")
                    {
                        // The timer only acts once the dialog's message has been changed from the
                        // designer's "your license." to the free perpetual text. Then it types the
                        // address and presses OK or Cancel.
                        emailForm.qLicenseEmailControl.emailAddressBox.Text = typed;
                        (pressOk ? emailForm.AcceptButton : emailForm.CancelButton).PerformClick();
                    }
                }
            };
            // The timer is started before the check, so it is already running when the dialog
            // opens.
            timer.Start();

            Assert.False(await LicenceUtils.CheckLicenseStatusAsync());
            // Only the valid address accepted with OK is stored. "abc" with OK and any address
            // with Cancel leave no email.
            Assert.Equal(stored, RegistrySettings.ReadRegistry(Program.AssemblyTitle, "Email"));
            // An activation is expected exactly when an email was accepted.
            Assert.Equal(stored != null, _output.ToString().Contains("QLicense network registration failed"));
        }

        [Fact]
        public void ShowLicenseInfoPrintsEachShownPropertyInItsFormat()
        {
            Guid clientId = Guid.NewGuid();
            DateTime expiry = new(2030, 1, 2);
            Program.License = new GenericLicense.GenericLicense
            {
                AppName = "TextToSpeechConverter",
                Email = "user@example.com",
                ClientID = clientId,
                Type = LicenseType.FreePerpetual,
                ExpiryDate = expiry
            };

            LicenceUtils.ShowLicenseInfo();

            // Each property marked as shown appears as "label: value" in declaration order, and
            // AppName, marked false, is left out. The ClientID is upper-cased, the type is shown
            // by its Description, "Free perpetual license", and the date uses its default text. A
            // final blank line follows.
            Assert.Equal($"Email: user@example.com\r\nClient ID: {clientId.ToString().ToUpper()}\r\nLicense Type: Free perpetual license\r\n"
                + $"Expiry Date: {expiry}\r\n" + Environment.NewLine, _output.ToString());
        }

        [Fact]
        public void EulaLoadsFromTheResources()
        {
            // The EULA resource must be built in and begin with its title.
            Assert.StartsWith("TextToSpeechConverter End-User Licence Agreement", Resources.EULA_TextToSpeech);
        }
    }
}
