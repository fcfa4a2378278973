using System.Drawing;
using System.Windows.Forms;

namespace CylaRo
{
    /// <summary>
    /// Shows the program's settings; OK keeps the changes made, Cancel drops them.
    /// </summary>
    public class CompareOptions : Form
    {
        public CompareOptions()
        {
            PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = Properties.Settings.Default, ToolbarVisible = false };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(grid);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            ClientSize = new Size(420, 260);
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Options";
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                Properties.Settings.Default.Save();
            }
            else
            {
                Properties.Settings.Default.Reload();
            }
            base.OnFormClosed(e);
        }
    }
}
