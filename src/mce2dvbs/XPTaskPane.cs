/*
 * A scrollable container paints a vertical gradient background from its color table and passes
 * that table to each XPTaskPaneGroup child. Groups get the table when they are added and again
 * whenever ColorTable is replaced. GroupMoved shifts every other group lying below a given top by
 * the same delta.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

namespace Syretro.Mce.mce2dvbs {
    [ToolboxBitmap(typeof(XPTaskPane), "XPTaskPane.bmp")]
    public sealed class XPTaskPane : ContainerControl {
        IColorTable colorTable;

        /// <summary>
        /// The styles give owner-drawn, double-buffered painting that redraws fully on resize.
        /// </summary>
        public XPTaskPane()
            : base() {
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            this.colorTable = ColorTables.Dynamic;
            // ResumeLayout(false) applies these settings without forcing an immediate layout pass.
            this.SuspendLayout();
            this.AutoScroll = true;
            this.Name = "XPTaskPane";
            this.Size = new System.Drawing.Size(168, 408);
            this.ResizeRedraw = true;
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
        }

        #region layout
        /// <summary>
        /// The exact type comparison skips subclasses of XPTaskPaneGroup. The moving flag is raised
        /// only around the Top change, and any exception from one control is swallowed so the loop
        /// continues. Example: delta 20 and top 100 move a group at 150 to 170, while a group at 80
        /// stays where it is.
        /// </summary>
        public void GroupMoved(string name, int delta, int top) {
            foreach (Control c in this.Controls) {
                try {
                    if (c.GetType().Equals(typeof(XPTaskPaneGroup)) &&
                         !c.Name.Equals(name) && c.Top > top) {
                        // group is far enough below name to need moving
                        XPTaskPaneGroup group = (XPTaskPaneGroup)c;
                        group.moving = true; // let the group know it is being moved
                        group.Top += delta;
                        group.moving = false;
                    }
                } catch (Exception) {
                }
            }
        }
        #endregion
        #region events
        /// <summary>
        /// A group added after ColorTable was set still gets the current table.
        /// </summary>
        protected override void OnControlAdded(ControlEventArgs e) {
            base.OnControlAdded(e);
            if (e.Control is XPTaskPaneGroup)
                (e.Control as XPTaskPaneGroup).ColorTable = this.colorTable;
        }
        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
        }
        /// <summary>
        /// The display rectangle is widened by DockPadding so the gradient also covers the padded
        /// border.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent) {
            // calculate effective display rectangle
            Rectangle clipRect = new Rectangle(
                DisplayRectangle.Left - this.DockPadding.Left,
                DisplayRectangle.Top - this.DockPadding.Top,
                DisplayRectangle.Width + this.DockPadding.Left + this.DockPadding.Right,
                DisplayRectangle.Height + this.DockPadding.Top + this.DockPadding.Bottom);
            // A LinearGradientBrush cannot be built from a rectangle with zero width or height,
            // which happens when the pane is collapsed.
            if (clipRect.Width > 0 && clipRect.Height > 0) {
                // only draw background when actually needs drawing
                LinearGradientBrush brush = new LinearGradientBrush(clipRect,
                    ColorTable.Colors[TableColor.TaskPaneStart],
                    ColorTable.Colors[TableColor.TaskPaneEnd],
                    LinearGradientMode.Vertical);
                pevent.Graphics.FillRectangle(brush, clipRect);
                brush.Dispose();
            }
        }
        #endregion
        #region helpers
        void UpdateColorTable() {
            // tell the groups to update themselves with the new color table
            foreach (Control c in this.Controls) {
                if (c is XPTaskPaneGroup)
                    (c as XPTaskPaneGroup).ColorTable = this.colorTable;
            }
        }
        #endregion
        #region props
        /// <summary>
        /// Always reports Transparent and ignores assignments, so the gradient is the only
        /// background.
        /// </summary>
        [ReadOnly(true)]
        [Browsable(false)]
        public override Color BackColor {
            get { return Color.Transparent; }
            set { }
        }

        public IColorTable ColorTable {
            get {
                return this.colorTable;
            }

            // Pushes the new table to every group before the pane repaints itself.
            set {
                this.colorTable = value;
                UpdateColorTable();
                Refresh();
            }
        }
        #endregion
    }
}
