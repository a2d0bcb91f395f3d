using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Syretro.Mce.UI.Controls
{
    /// <summary>
    /// "Bitte warten …" shown over a page while it works, with the wait cursor. Calls nest: the
    /// notice goes only with the last HideWait.
    /// </summary>
    public class ctlWaitForm : System.Windows.Forms.UserControl
    {
        private System.Windows.Forms.Label lblWait;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// The notice shown over each control, with how often ShowWait was called for it.
        /// </summary>
        private static Hashtable _waits = new Hashtable();

        private int _count = 0;
        private Cursor _cursor = null;

        public ctlWaitForm()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblWait = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblWait
            // 
            this.lblWait.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblWait.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.lblWait.Location = new System.Drawing.Point(0, 0);
            this.lblWait.Name = "lblWait";
            this.lblWait.Size = new System.Drawing.Size(198, 62);
            this.lblWait.TabIndex = 0;
            this.lblWait.Text = "Bitte warten …";
            this.lblWait.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ctlWaitForm
            // 
            this.BackColor = System.Drawing.Color.White;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.lblWait);
            this.Name = "ctlWaitForm";
            this.Size = new System.Drawing.Size(200, 64);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Shows the notice in the middle of ctl and the wait cursor over it.
        /// </summary>
        public static void ShowWait(Control ctl)
        {
            ctlWaitForm wait = (ctlWaitForm)_waits[ctl];
            if (wait == null)
            {
                wait = new ctlWaitForm();
                wait._cursor = ctl.Cursor;
                wait.Location = new Point((ctl.ClientSize.Width - wait.Width) / 2, (ctl.ClientSize.Height - wait.Height) / 2);
                ctl.Controls.Add(wait);
                wait.BringToFront();
                ctl.Cursor = Cursors.WaitCursor;
                _waits[ctl] = wait;
                // the work runs on the UI thread, so the notice is painted now
                wait.Refresh();
            }
            wait._count++;
        }

        /// <summary>
        /// Takes the notice away once each ShowWait has its HideWait; without ShowWait it does
        /// nothing.
        /// </summary>
        public static void HideWait(Control ctl)
        {
            ctlWaitForm wait = (ctlWaitForm)_waits[ctl];
            if (wait == null) return;

            if (--wait._count > 0) return;

            _waits.Remove(ctl);
            ctl.Controls.Remove(wait);
            ctl.Cursor = wait._cursor;
            wait.Dispose();
        }
    }
}
