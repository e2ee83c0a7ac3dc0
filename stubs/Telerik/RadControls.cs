// Stand-in for Telerik UI for WinForms (RadListView, RadMenu and its items), built on the Windows
// Forms ListBox and MenuStrip. It holds only the members that the simulator calls.
using System.ComponentModel;
using System.Windows.Forms;

namespace Telerik.WinControls
{
    public class RadItem : ToolStripMenuItem
    {
    }
}

namespace Telerik.WinControls.UI
{
    /// <summary>
    /// A list of text lines; Items.Insert(0, item) puts the newest on top.
    /// </summary>
    public class RadListView : ListBox, ISupportInitialize
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class ListViewDataItem
    {
        private readonly string text;

        public ListViewDataItem(string text)
        {
            this.text = text;
        }

        public override string ToString() => text;
    }

    public class RadMenu : MenuStrip, ISupportInitialize
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    /// <summary>
    /// A menu item whose Items drop down under it.
    /// </summary>
    public class RadMenuItem : RadItem
    {
        public ToolStripItemCollection Items => DropDownItems;

        public bool UseCompatibleTextRendering { get; set; }
    }

    public class RadMenuButtonItem : RadItem
    {
    }
}
