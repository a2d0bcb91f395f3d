/*
 * Draws a label as a clickable link that changes colour and gains an underline while the mouse is
 * over it. The mouse enter and leave handlers flip a hover flag and invalidate, and OnPaint reads
 * that flag. OnPaint calls GetParams to place the optional image and the text, then picks the
 * normal and hover colours from a color table or from the control's own colours. A disabled
 * control is drawn in gray text with a grayscale, partly transparent image.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Design;
using System.Drawing;

namespace Syretro.Mce.mce2dvbs {
    [ToolboxBitmap(typeof(XPLink), "XPLink.bmp")]
    public partial class XPLink : Label {
        /// <summary>
        /// Source of the link colours when useColorTable is true; it must be non-null then, because
        /// OnPaint indexes it.
        /// </summary>
        IColorTable colorTable;
        Color hotForeColor;
        /// <summary>
        /// Set only by the mouse handlers and read by OnPaint to choose the colour and the
        /// underline.
        /// </summary>
        bool mouseOver;
        bool useColorTable;

        public XPLink() : base() {
            this.hotForeColor = SystemColors.HotTrack;
            this.useColorTable = true;
            this.mouseOver = false;

            // SupportsTransparentBackColor has to be set before the next assignment, because
            // WinForms rejects a transparent BackColor without it.
            base.SetStyle(ControlStyles.SupportsTransparentBackColor |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.UserPaint |
                ControlStyles.DoubleBuffer, true);

            this.BackColor = Color.Transparent;
            this.ResizeRedraw = true;

            // Default size; ResizeRedraw makes any later resize repaint the whole control.
            Size = new Size(112, 16);
            Cursor = Cursors.Hand;

            // set some default properties
            this.ImageAlign = ContentAlignment.MiddleLeft;
            this.TextAlign = ContentAlignment.MiddleLeft;

            this.colorTable = ColorTables.Dynamic;
        }

        /// <summary>
        /// Base first so Label's MouseEnter event still fires, then the flag and a repaint, since
        /// nothing else triggers one on hover.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e) {
            base.OnMouseEnter(e);
            this.mouseOver = true;
            // refresh since we're using "faux-hover"
            Invalidate();
        }

        /// <summary>
        /// Mirror of OnMouseEnter: clears the flag and repaints so the underline and hover colour
        /// go away.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e) {
            base.OnMouseLeave(e);
            this.mouseOver = false;
            Invalidate();
        }

        /// <summary>
        /// Replaces Label painting entirely, because UserPaint is set in the constructor.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            StringFormat stringFormat;
            Rectangle imageRect, textRect;
            GetParams(out stringFormat, out imageRect, out textRect);

            Color hot, normal;
            if (this.useColorTable) {
                hot = this.colorTable.Colors[TableColor.LinkColorHover];
                normal = this.colorTable.Colors[TableColor.LinkColorNormal];
            } else {
                hot = this.hotForeColor;
                normal = this.ForeColor;
            }
            // Overrides both colours, so a disabled link looks the same hovered or not.
            if (!Enabled) {
                // grayout template
                hot = normal = SystemColors.GrayText;
            }
            if (Image != null) {
                ImageAttributes disAttr = new ImageAttributes();
                if (!Enabled) {
                    // grayscale color matrix
                    disAttr.SetColorMatrix(new ColorMatrix(
                            new float[][] { 
                            new float[] {0.2222f, 0.2222f, 0.2222f, 0, 0},
                            new float[] {0.2222f, 0.2222f, 0.2222f, 0, 0},
                            new float[] {0.2222f, 0.2222f, 0.2222f, 0, 0},
                            new float[] {0.3333f, 0.3333f, 0.3333f, 0.75f, 0},
                            new float[] {0, 0, 0, 0, 1}
                    }));
                }
                // The source rectangle is the image's full pixel size, because imageRect is built
                // from Image.Width and Image.Height.
                e.Graphics.DrawImage(Image,
                    imageRect,
                    0, 0, imageRect.Width, imageRect.Height,
                    GraphicsUnit.Pixel,
                    disAttr);
                disAttr.Dispose();
            }

            Brush text = new SolidBrush(mouseOver ? hot : normal);
            // The width reaches from the text's left edge to the control's right edge, so the
            // layout rectangle is the same as textRect.
            RectangleF r = new RectangleF(textRect.X, textRect.Y, Width - textRect.X, Height);
            // A temporary font adds Underline only while hovering; it is disposed below together
            // with the brush and the format made in GetParams.
            Font f = new Font(Font, mouseOver ? Font.Style | FontStyle.Underline : Font.Style);
            e.Graphics.DrawString(Text, f, text, r, stringFormat);
            text.Dispose();
            f.Dispose();
            stringFormat.Dispose();
        }

        #region layout
        /// <summary>
        /// Lays the link out: the image at the left, placed vertically by ImageAlign, and the text
        /// after it, aligned by TextAlign.
        /// </summary>
        void GetParams(out StringFormat stringFormat, out Rectangle imageRect, out Rectangle textRect) {
            stringFormat = new StringFormat();
            stringFormat.Alignment = Horizontal(TextAlign);
            stringFormat.LineAlignment = Vertical(TextAlign);
            stringFormat.Trimming = StringTrimming.EllipsisCharacter;

            imageRect = Rectangle.Empty;
            if (Image != null) {
                int top = 0;
                // Example: Height 16 with a 10-pixel image gives top 3 for Middle and 6 for
                // Bottom. An image taller than the control gives a negative top.
                if (Vertical(ImageAlign) == StringAlignment.Center) {
                    top = (Height - Image.Height) / 2;
                } else if (Vertical(ImageAlign) == StringAlignment.Far) {
                    top = Height - Image.Height;
                }
                imageRect = new Rectangle(0, top, Image.Width, Image.Height);
            }

            // A 4-pixel gap separates the image from the text; with no image the text starts at 0.
            int textLeft = (Image != null) ? imageRect.Right + 4 : 0;
            textRect = new Rectangle(textLeft, 0, Width - textLeft, Height);
        }

        /// <summary>
        /// Example: MiddleRight is 0x40, which matches 0x444, so the text goes Far; MiddleCenter,
        /// 0x20, matches 0x222 and gives Center.
        /// </summary>
        static StringAlignment Horizontal(ContentAlignment alignment) {
            // ContentAlignment holds one bit for each of the nine places, left ones in 0x111
            if (((int)alignment & 0x444) != 0) {
                return StringAlignment.Far;
            }
            return (((int)alignment & 0x222) != 0) ? StringAlignment.Center : StringAlignment.Near;
        }

        /// <summary>
        /// Example: BottomLeft is 0x100, which matches 0x700 and gives Far; TopRight is 0x004,
        /// which matches neither mask and gives Near.
        /// </summary>
        static StringAlignment Vertical(ContentAlignment alignment) {
            // top places in 0x007, middle ones in 0x070, bottom ones in 0x700
            if (((int)alignment & 0x700) != 0) {
                return StringAlignment.Far;
            }
            return (((int)alignment & 0x070) != 0) ? StringAlignment.Center : StringAlignment.Near;
        }
        #endregion

        [Browsable(false)]
        public IColorTable ColorTable {
            get {
                return this.colorTable;
            }

            // Refresh repaints at once so the new colours show immediately.
            set {
                this.colorTable = value;
                this.Refresh();
            }
        }

        [Category("Appearance")]
        [Description("The foreground color of the control when the mouse is over it.")]
        public Color HotForeColor {
            get { return this.hotForeColor; }
            set {
                this.hotForeColor = value;
                Refresh();
            }
        }

        [DefaultValue(true)]
        [Category("Appearance")]
        [Description("Use the default XP-style colors for the link? (Set this to True for a task pane link, or False for a standalone link)")]
        public bool UseColorTable {
            get { return this.useColorTable; }
            // False makes OnPaint use HotForeColor and ForeColor instead of the table.
            set {
                this.useColorTable = value;
                this.Refresh();
            }
        }
    }
}
