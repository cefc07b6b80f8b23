using System.Windows.Forms;

namespace TextToSpeechConverter
{
    /// <summary>
    /// Asks for the email address at which to receive the licence
    /// </summary>
    public partial class QLicenseEmailControl : UserControl
    {
        public QLicenseEmailControl()
        {
            InitializeComponent();
        }
    }
}
