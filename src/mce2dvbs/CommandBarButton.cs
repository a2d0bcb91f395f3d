using System.Windows.Forms;

namespace Syretro.Mce.mce2dvbs {
    /// <summary>
    /// A button of the main window's command bar; the active page enables it and wires its Click.
    /// </summary>
    public class CommandBarButton : ToolStripButton {
        public CommandBarButton()
            : base() {
        }

        /// <summary>
        /// Whether the button can be clicked.
        /// </summary>
        public bool IsEnabled {
            get { return this.Enabled; }
            set { this.Enabled = value; }
        }
    }
}
