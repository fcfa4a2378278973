// Stand-in for the Syncfusion TabBarSplitterControl and TabBarPage (Syncfusion.Windows.Forms): a WinForms TabControl
// with its tabs along the bottom, like a workbook's sheet tabs, raising ActivePageChanged when another page is shown.
namespace Syncfusion.Windows.Forms
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    [Flags]
    public enum DynamicSplitBars
    {
        Horizontal = 1,
        Vertical = 2
    }

    public enum InternalTabBarScrollBehavior
    {
        CanScrollLeftInactive
    }

    public enum TabBarSplitterStyle
    {
        Office2007
    }

    /// <summary>One page (tab) of a <see cref="TabBarSplitterControl"/>.</summary>
    public class TabBarPage : TabPage
    {
        public DynamicSplitBars SplitBars { get; set; }

        public Color TabBackColor { get; set; }

        public bool ThemesEnabled { get; set; }
    }

    /// <summary>Pages with their tabs at the bottom; the active page fills the control.</summary>
    public class TabBarSplitterControl : TabControl
    {
        public TabBarSplitterControl()
        {
            Alignment = TabAlignment.Bottom;
        }

        /// <summary>Raised when another page becomes the active one; the control of the event is that page.</summary>
        public event ControlEventHandler ActivePageChanged;

        public TabPageCollection TabBarPages
        {
            get { return TabPages; }
        }

        public int ActivePageIndex
        {
            get { return SelectedIndex; }
            set { SelectedIndex = value; }
        }

        public BorderStyle BorderStyle { get; set; }

        public Color EnabledColor { get; set; }

        public bool Office2007ScrollBars { get; set; }

        public int RepeatClickDelay { get; set; }

        public InternalTabBarScrollBehavior ScrollBehavior { get; set; }

        public DynamicSplitBars SplitBars { get; set; }

        public TabBarSplitterStyle Style { get; set; }

        public int TabFolderDelta { get; set; }

        public bool ThemesEnabled { get; set; }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (ActivePageChanged != null)
            {
                ActivePageChanged(this, new ControlEventArgs(SelectedTab));
            }
        }
    }
}
