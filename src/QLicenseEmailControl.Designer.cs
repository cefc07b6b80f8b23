namespace TextToSpeechConverter
{
    partial class QLicenseEmailControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.promptLabel = new System.Windows.Forms.Label();
            this.customMessage = new System.Windows.Forms.Label();
            this.emailAddressBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // promptLabel
            // 
            this.promptLabel.AutoSize = true;
            this.promptLabel.Location = new System.Drawing.Point(3, 6);
            this.promptLabel.Name = "promptLabel";
            this.promptLabel.Text = "Please enter the email address at which to receive";
            // 
            // customMessage
            // 
            this.customMessage.AutoSize = true;
            this.customMessage.Location = new System.Drawing.Point(3, 24);
            this.customMessage.Name = "customMessage";
            this.customMessage.Text = "your license.";
            // 
            // emailAddressBox
            // 
            this.emailAddressBox.Location = new System.Drawing.Point(6, 48);
            this.emailAddressBox.Name = "emailAddressBox";
            this.emailAddressBox.Size = new System.Drawing.Size(300, 20);
            this.emailAddressBox.TabIndex = 0;
            // 
            // QLicenseEmailControl
            // 
            this.Controls.Add(this.promptLabel);
            this.Controls.Add(this.customMessage);
            this.Controls.Add(this.emailAddressBox);
            this.Name = "QLicenseEmailControl";
            this.Size = new System.Drawing.Size(312, 76);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label promptLabel;
        public System.Windows.Forms.Label customMessage;
        public System.Windows.Forms.TextBox emailAddressBox;
    }
}
