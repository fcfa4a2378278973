using System;
using System.Drawing;
using System.Windows.Forms;

namespace UploadProgress
{
    /// <summary>
    /// A small modeless window showing the progress of a file transfer, with a Cancel button.
    /// </summary>
    internal class UploadProgressForm : Form
    {
        private ProgressBar progressBar;
        private Label messageLabel;
        private Button cancelButton;
        private bool cancelRequested;

        public UploadProgressForm(string caption, string message)
        {
            this.Text = caption;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ClientSize = new Size(400, 110);

            this.messageLabel = new Label();
            this.messageLabel.Text = message;
            this.messageLabel.AutoEllipsis = true;
            this.messageLabel.SetBounds(12, 10, 376, 32);

            this.progressBar = new ProgressBar();
            this.progressBar.SetBounds(12, 46, 376, 20);

            this.cancelButton = new Button();
            this.cancelButton.Text = "Cancel";
            this.cancelButton.SetBounds(313, 74, 75, 25);
            this.cancelButton.Click += delegate { this.cancelRequested = true; };

            this.Controls.AddRange(new Control[] { this.messageLabel, this.progressBar, this.cancelButton });
        }

        public int Progress
        {
            set { this.progressBar.Value = Math.Max(0, Math.Min(100, value)); }
        }

        public bool IsCancelRequested()
        {
            return this.cancelRequested;
        }
    }
}
