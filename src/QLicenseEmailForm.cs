using System.Windows.Forms;

namespace TextToSpeechConverter
{
    /// <summary>
    /// The dialog that asks for the email address of the licence
    /// </summary>
    public partial class QLicenseEmailForm : Form
    {
        public QLicenseEmailForm()
        {
            InitializeComponent();
        }
    }
}
