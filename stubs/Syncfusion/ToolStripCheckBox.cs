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

        public bool Checked
        {
            get { return ((CheckBox)Control).Checked; }
            set { ((CheckBox)Control).Checked = value; }
        }

        public CheckState CheckState
        {
            set { ((CheckBox)Control).CheckState = value; }
        }
    }
}
