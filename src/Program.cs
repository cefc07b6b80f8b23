using System;
using System.Configuration;
using System.Reflection;
using System.Windows.Forms;

namespace TextToSpeechConverter
{
    static class Program
    {
        /// <summary>
        /// The licence that the last licence check parsed, or null
        /// </summary>
        public static GenericLicense.GenericLicense? License { get; set; }

        public static string AssemblyTitle => Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyTitleAttribute>().Title;

        public static string AssemblyVersion => Assembly.GetExecutingAssembly().GetName().Version.ToString();

        public static string ActivationURL => ConfigurationManager.AppSettings["ActivationURL"];

        /// <summary>
        /// The main entry point for the application. Exits with 0 when licensed, else 1.
        /// </summary>
        [STAThread]
        static int Main()
        {
            // The email dialog would otherwise install a WindowsFormsSynchronizationContext on this
            // thread, and the wait below would then block the continuations that it waits for.
            WindowsFormsSynchronizationContext.AutoInstall = false;

            if (!LicenceUtils.CheckLicenseStatusAsync().GetAwaiter().GetResult())
                return 1;

            LicenceUtils.ShowLicenseInfo();
            return 0;
        }
    }
}
