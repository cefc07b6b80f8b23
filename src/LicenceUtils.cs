/*
 * Decides at startup whether the application may run, using a license kept in the registry and
 * getting a new one from an activation server when needed. CheckLicenseStatusAsync loads the
 * embedded certificate's public key into a shared static field. It then reads the stored license,
 * the last-run time and the email, and either parses the stored license or treats the application
 * as unlicensed. The resulting status decides whether ValidateLicence runs, and ValidateLicence
 * reads that same key field, so the check must run first. A parsed license is kept in
 * Program.License, which ShowLicenseInfo prints by reflecting over properties marked with
 * ShowInLicenseInfoAttribute.
 */
using GenericLicense;
using QLicense;
using QLicense.Activation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.ComponentModel;

namespace TextToSpeechConverter
{
    class LicenceUtils
    {
        /// <summary>
        /// Public key bytes of the embedded certificate, refilled on every CheckLicenseStatusAsync
        /// call and read again by ValidateLicence when it parses the server's reply; it is null
        /// until the first check runs.
        /// </summary>
        static byte[]? _certPubicKeyData;

        /// <summary>
        /// Perform the license status check and if needed, validate the license license
        /// </summary>
        /// <returns></returns>
        public static async Task<bool> CheckLicenseStatusAsync()
        {
            // Cleared first so that a skipped or failed parse leaves no earlier license behind for
            // the switch below or for ShowLicenseInfo.
            Program.License = null; // Clear existing license option

            Assembly assembly = Assembly.GetExecutingAssembly();

            LicenseStatus licenseStatus;

            using (MemoryStream ms = new())
            {
                // The resource stream is copied into a memory stream only to turn it into the byte
                // array the license parser takes.
                assembly.GetManifestResourceStream("TextToSpeechConverter.QLicenseActivation.LicenseVerify.cer").CopyTo(ms);
                _certPubicKeyData = ms.ToArray();
            }

            // The stored license is base64 text; a missing or blank value sends the code to the
            // unlicensed branch below.
            var encodedLicense = RegistrySettings.ReadRegistry(Program.AssemblyTitle, "License");

            DateTime lastRun;

            try
            {
                // LastRunDate holds a Windows file time as a decimal string; any failure to read
                // or parse it lands in the catch, which treats this as the first run.
                lastRun = DateTime.FromFileTime(long.Parse(RegistrySettings.ReadRegistry(Program.AssemblyTitle, "LastRunDate")));
                EventLogger.LogInformation($"Updating QLicense status check. The previous execution was on {lastRun}");
            }
            catch
            {
                EventLogger.LogInformation($"Initiating QLicense status check. This application has not been run before.");
                // On a first run the current time is both used and saved, so the seven-day test
                // below measures from this moment.
                lastRun = DateTime.Now;
                RegistrySettings.WriteRegistry(Program.AssemblyTitle, "LastRunDate", lastRun.ToFileTime().ToString());
            }

            var lastEmail = RegistrySettings.ReadRegistry(Program.AssemblyTitle, "Email");

            // A stored license is parsed only if one exists and fewer than seven days have passed
            // since LastRunDate; for example, a last run eight days ago gives 8 >= 7, so the
            // status becomes NotLicensed and the switch falls to its default case, which re-runs
            // activation.
            if (string.IsNullOrWhiteSpace(encodedLicense) || DateTime.Now - lastRun >= TimeSpan.FromDays(7))
            {
                licenseStatus = LicenseStatus.NotLicensed;

                // The email prompt appears only when none is stored; a stored address is left for
                // ValidateLicence to reuse.
                if (string.IsNullOrWhiteSpace(lastEmail))
                {
                    EventLogger.LogInformation("Requesting email address for a new license");
                    // The user needs to enter email address
                    QLicenseEmailForm qLicenseEmailForm = new();
                    qLicenseEmailForm.qLicenseEmailControl.customMessage.Text = "your free perpetual license.";

                    if (qLicenseEmailForm.ShowDialog() == DialogResult.OK)
                    {
                        // Only non-empty text that fails IsValidEmail stops startup here; an empty
                        // entry passes this test and is written to the registry as is.
                        if (!string.IsNullOrWhiteSpace(qLicenseEmailForm.qLicenseEmailControl.emailAddressBox.Text)
                            && !IsValidEmail(qLicenseEmailForm.qLicenseEmailControl.emailAddressBox.Text))
                        {
                            EventLogger.LogWarning("The email address entered does not appear to be a valid address");
                            MessageBox.Show("The email address that you have entered appears to be invalid. Please restart this program and try again.",
                                "Invalid Email", MessageBoxButtons.OK, MessageBoxIcon.Question);
                            return false;
                        }

                        RegistrySettings.WriteRegistry(Program.AssemblyTitle, "Email", qLicenseEmailForm.qLicenseEmailControl.emailAddressBox.Text);
                    }
                    else
                    {
                        // Cancelling the prompt ends the check with false, so no activation is
                        // attempted.
                        EventLogger.LogError("The email entry dialog box was cancelled");
                        return false;
                    }

                    qLicenseEmailForm.Dispose();
                }
            }
            else
            {
                // The parser also returns the status that the switch below acts on, so this branch
                // alone can yield IsValid without a network call.
                EventLogger.LogInformation("Validating QLicense status using the current license key");

                // Decode the license using the public key of the certificate that has the
                // private key that was used to sign this license
                Program.License = (GenericLicense.GenericLicense?)LicenseHandler.ParseLicenseFromBASE64String(typeof(GenericLicense.GenericLicense), Program.AssemblyTitle, encodedLicense,
                    _certPubicKeyData, out licenseStatus, out var licenseReason);
            }

            bool returnStatus;
            // Only IsValid passes without contacting the server; Expired asks the user first, and
            // every other status, including NotLicensed from the branch above, runs
            // ValidateLicence.
            switch (licenseStatus)
            {
                case LicenseStatus.IsValid:

                    EventLogger.LogInformation("QLicense is valid");
                    returnStatus = true;
                    break;

                case LicenseStatus.Expired:

                    EventLogger.LogWarning("QLicense has expired");

                    // The expiry date shown comes from the license just parsed into
                    // Program.License.
                    if (MessageBox.Show($"Your license has expired on {Program.License.ExpiryDate}" + Environment.NewLine + "Would you like to renew it? (Y/N)",
                              "License Expired", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        // ValidateLicence is synchronous; Task.Run moves it off the calling thread
                        // and its bool becomes this method's result.
                        returnStatus = await Task.Run(() => ValidateLicence());
                    }
                    else
                    {
                        EventLogger.LogWarning("The user has declined the invitation to renew this application license.");
                        MessageBox.Show("The license to use this software has expired.", "License Expired", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        returnStatus = false;
                    }

                    break;

                case LicenseStatus.ApplicationSignatureInvalid:

                    EventLogger.LogWarning("QLicense is invalid. Repeating validation.");
                    returnStatus = await Task.Run(() => ValidateLicence());
                    break;


                default:

                    EventLogger.LogWarning("QLicense is invalid. Repeating validation.");
                    returnStatus = await Task.Run(() => ValidateLicence());
                    break;
            }
            return returnStatus;
        }

        // Check if the provided email address looks valid
        private static bool IsValidEmail(string email)
        {
            if (string.IsNullOrEmpty(email))
                return false;

            // Regular expression for validating email address
            string pattern = @"^[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,}$";

            // Create a Regex object with the provided pattern
            Regex regex = new Regex(pattern);

            // Check if the email matches the pattern
            return regex.IsMatch(email);
        }

        /// <summary>
        /// Validates this applciation license with the license server
        /// </summary>
        /// <returns></returns>
        private static bool ValidateLicence()
        {
            EventLogger.LogInformation("QLicense validation requested");

            // 1) Get the customer email used to license QLicense
            var email = RegistrySettings.ReadRegistry(Program.AssemblyTitle, "Email");

            // If the dialog below is cancelled, only an error is logged and activation still goes
            // ahead with the email as read from the registry.
            if (String.IsNullOrEmpty(email))
            {
                EventLogger.LogInformation("Requesting license email address");

                // The user needs to enter email address
                QLicenseEmailForm qLicenseEmailForm = new();

                if (qLicenseEmailForm.ShowDialog() == DialogResult.OK)
                {
                    // The same rule as in CheckLicenseStatusAsync: an empty entry is accepted and
                    // saved, while non-empty text that fails the pattern returns false.
                    if (!string.IsNullOrWhiteSpace(qLicenseEmailForm.qLicenseEmailControl.emailAddressBox.Text) && !IsValidEmail(qLicenseEmailForm.qLicenseEmailControl.emailAddressBox.Text))
                    {
                        EventLogger.LogWarning("The email address entered does not appear to be a valid address");
                        MessageBox.Show("The email address that you have entered appears to be invalid. Please restart this program and try again.", "Invalid Email", MessageBoxButtons.OK, MessageBoxIcon.Question);
                        return false;
                    }

                    RegistrySettings.WriteRegistry(Program.AssemblyTitle, "Email", qLicenseEmailForm.qLicenseEmailControl.emailAddressBox.Text);
                    // The new address is used for this activation as well as saved for later runs.
                    email = qLicenseEmailForm.qLicenseEmailControl.emailAddressBox.Text;
                }
                else
                {
                    EventLogger.LogError("The email entry dialog box was cancelled");
                }
            }

            // The application needs to be registered
            using (NetworkLicenseActivate activate = new(Program.AssemblyTitle, Program.AssemblyVersion, Program.ActivationURL))
            {
                EventLogger.LogInformation("QLicense network registration commenced");

                activate.AppName = Program.AssemblyTitle;

                // ClientID is read and written with the one-argument registry calls, unlike the
                // settings keyed by Program.AssemblyTitle; once a GUID is created and saved, later
                // activations send that same client id.
                if (!Guid.TryParse(RegistrySettings.ReadRegistry("ClientID"), out Guid guid))
                {
                    EventLogger.LogInformation("GUID creation initiated.");
                    guid = Guid.NewGuid();
                    RegistrySettings.WriteRegistry("ClientID", guid.ToString());
                }

                // Only a successful activation writes the returned license to the registry, where
                // the next CheckLicenseStatusAsync will find and parse it.
                if (activate.ActivateLicense(guid, email))
                {
                    EventLogger.LogInformation("QLicense network registration successful");

                    RegistrySettings.WriteRegistry(Program.AssemblyTitle, "License", activate.LicenseBASE64String);
                }
                else
                {
                    EventLogger.LogError("QLicense network registration failed");
                }

                // Decode the license using the public key of the certificate that has the
                // private key that was used to sign this license
                if (!string.IsNullOrWhiteSpace(activate.LicenseBASE64String))
                {
                    // The server's text is parsed whenever it is non-blank, even after
                    // ActivateLicense reported failure, and Program.License is set before the
                    // status is checked.
                    Program.License = (GenericLicense.GenericLicense?)LicenseHandler.ParseLicenseFromBASE64String(typeof(GenericLicense.GenericLicense),
                        Program.AssemblyTitle, activate.LicenseBASE64String, _certPubicKeyData, out var licenseStatus, out var licenseReason);

                    // Only IsValid counts as success; any other status from the server's license
                    // returns false.
                    if (licenseStatus != LicenseStatus.IsValid)
                    {
                        EventLogger.LogError($"QLicense returned by the license server is not valid: {licenseStatus}");
                        return false;
                    }

                    return true;
                }

                // Reached when the server returned no license text, so there is nothing to parse.
                return false;
            }
        }

        /// <summary>
        /// Display license information to the console
        /// </summary>
        public static void ShowLicenseInfo()
        {
            // Nothing is printed until a license has been parsed into Program.License.
            if (Program.License == null)
                return;

            try
            {
                StringBuilder resultString = new(1024);

                PropertyInfo[] properties = Program.License.GetType().GetProperties();

                object? propertyValue = null;
                string propertyDisplayValue = string.Empty;

                // Each property has its own try, so a failing getter or lookup drops only that
                // property; its label may already be in the output by then.
                foreach (PropertyInfo property in properties)
                {
                    try
                    {
                        // check if we need to show the property
                        if (System.Attribute.GetCustomAttribute(property, typeof(ShowInLicenseInfoAttribute))
                            is ShowInLicenseInfoAttribute showInLicenseInfo && showInLicenseInfo.ShowInLicenseInfo)
                        {
                            // get value of the property
                            propertyValue = property.GetValue(Program.License, null);

                            // display as
                            resultString.Append(showInLicenseInfo.DisplayAs);
                            // Each shown property becomes one line of the form "DisplayAs: value";
                            // a null value leaves only the label and colon.
                            resultString.Append(": ");

                            // string value
                            if (propertyValue != null)
                            {
                                switch (showInLicenseInfo.DataFormatType)
                                {
                                    case ShowInLicenseInfoAttribute.FormatType.Upper:
                                        // The value's text is printed in upper case.
                                        propertyDisplayValue = propertyValue.ToString().ToUpper();
                                        break;
                                    case ShowInLicenseInfoAttribute.FormatType.FormatDate:
                                        // FormatDate and Format give the same result: a DateTime
                                        // uses its default ToString, and any other type uses its
                                        // own ToString.
                                        if (property.PropertyType == typeof(DateTime))
                                            propertyDisplayValue = ((DateTime)propertyValue).ToString();
                                        else
                                            propertyDisplayValue = propertyValue.ToString();
                                        break;
                                    case ShowInLicenseInfoAttribute.FormatType.Format:
                                        if (property.PropertyType == typeof(DateTime))
                                            propertyDisplayValue = ((DateTime)propertyValue).ToString();
                                        else
                                            propertyDisplayValue = propertyValue.ToString();
                                        break;
                                    case ShowInLicenseInfoAttribute.FormatType.LookupEnumItemFromDescription:
                                        // check if property type is an Enum
                                        string? propertyName = Enum.GetName(property.PropertyType, propertyValue);
                                        if (propertyName != null)
                                        {
                                            // The named enum field is looked up so that its
                                            // DescriptionAttribute text, if present, is shown in
                                            // place of the member name.
                                            DescriptionAttribute? descriptionAttr = System.Attribute.GetCustomAttribute(property.PropertyType.GetField(propertyName),
                                                typeof(DescriptionAttribute))
                                                as DescriptionAttribute;

                                            if (descriptionAttr != null)
                                                propertyDisplayValue = descriptionAttr.Description;
                                            else
                                                propertyDisplayValue = propertyValue.ToString();
                                        }
                                        else
                                            propertyDisplayValue = propertyValue.ToString();
                                        break;
                                }
                                resultString.Append(propertyDisplayValue);
                            }
                            // The line break is added even when the value was null, so every shown
                            // property takes exactly one line.
                            resultString.Append("\r\n");
                        }
                    }
                    catch
                    {
                        // Ignore
                    }
                }
                // The whole block is written in one call; any error outside the per-property
                // handling is swallowed by the outer catch, and then nothing is printed.
                Console.WriteLine(resultString);
            }
            catch
            {
                // Ignore
            }
        }
    }
}
