using System;
using System.Drawing;
using System.Windows.Forms;

namespace CylaRo
{
    /// <summary>
    /// Asks for the original and the modified workbook. Compare closes it with OK, Compare with formulas with Yes.
    /// </summary>
    public class CompareFiles : Form
    {
        private TextBox file1Box;
        private TextBox file2Box;

        public CompareFiles()
        {
            InitializeComponent();
        }

        /// <summary>The original (left) workbook.</summary>
        public string File1
        {
            get { return file1Box.Text; }
            set { file1Box.Text = value; }
        }

        /// <summary>The modified (right) workbook.</summary>
        public string File2
        {
            get { return file2Box.Text; }
            set { file2Box.Text = value; }
        }

        private void Browse(TextBox box, string title)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = title;
                dialog.Filter = "Excel Workbooks (*.xls;*.xlsx;*.xlsm)|*.xls;*.xlsx;*.xlsm|All Files (*.*)|*.*";
                dialog.FileName = box.Text;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    box.Text = dialog.FileName;
                }
            }
        }

        private void InitializeComponent()
        {
            file1Box = new TextBox();
            file2Box = new TextBox();
            AddRow(Properties.Resources.OriginalText + ":", file1Box, 12, Properties.Resources.ChooseFileDialog);
            AddRow(Properties.Resources.ModifiedText + ":", file2Box, 40, Properties.Resources.ChooseNewFileDialog);
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            Button cancel = AddButton(buttons, "Cancel", DialogResult.Cancel);
            AddButton(buttons, "Compare with formulas", DialogResult.Yes);
            Button compare = AddButton(buttons, "Compare", DialogResult.OK);
            Controls.Add(buttons);
            AcceptButton = compare;
            CancelButton = cancel;
            ClientSize = new Size(477, 104);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Compare Workbooks";
        }

        private void AddRow(string label, TextBox box, int top, string browseTitle)
        {
            Controls.Add(new Label { Text = label, Location = new Point(12, top + 3), AutoSize = true });
            box.Location = new Point(80, top);
            box.Size = new Size(347, 20);
            Controls.Add(box);
            Button browse = new Button { Text = "...", Location = new Point(433, top - 1), Size = new Size(32, 22) };
            browse.Click += (sender, e) => Browse(box, browseTitle);
            Controls.Add(browse);
        }

        private static Button AddButton(FlowLayoutPanel buttons, string text, DialogResult result)
        {
            Button button = new Button { Text = text, DialogResult = result, AutoSize = true };
            buttons.Controls.Add(button);
            return button;
        }
    }
}
