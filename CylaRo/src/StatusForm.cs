using System.Drawing;
using System.Windows.Forms;

namespace CylaRo
{
    /// <summary>
    /// A small window over the main window that says what the program is busy with.
    /// </summary>
    public class StatusForm : Form
    {
        private readonly Label message = new Label();

        public StatusForm()
        {
            message.Dock = DockStyle.Fill;
            message.TextAlign = ContentAlignment.MiddleCenter;
            Controls.Add(message);
            ClientSize = new Size(360, 60);
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = Properties.Resources.Title;
        }

        public void SetStatus(string status)
        {
            message.Text = status;
            Refresh();
        }
    }
}
