// Stand-in for the Syncfusion ToolStripCheckBox (Syncfusion.Windows.Forms.Tools): a WinForms CheckBox hosted in a tool strip.
namespace Syncfusion.Windows.Forms.Tools
{
    using System.Windows.Forms;

    public class ToolStripCheckBox : ToolStripControlHost
    {
        public ToolStripCheckBox()
            : base(new CheckBox())
        {
        }

        public CheckBox CheckBox
        {
            get { return (CheckBox)Control; }
        }

        public bool Checked
        {
            get { return CheckBox.Checked; }
            set { CheckBox.Checked = value; }
        }

        public CheckState CheckState
        {
            get { return CheckBox.CheckState; }
            set { CheckBox.CheckState = value; }
        }
    }
}
