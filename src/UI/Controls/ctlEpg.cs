using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Syretro.Mce.UI.Controls {
	/// <summary>
	/// Placeholder page that only shows a notice; it has no data and no ILoadable members.
	/// </summary>
	public class ctlEpg : System.Windows.Forms.UserControl {
        private System.Windows.Forms.Label label1;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ctlEpg() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.Location = new System.Drawing.Point(174, 112);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Ist noch in Planung";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ctlEpg
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.label1);
            this.Name = "ctlEpg";
            this.Size = new System.Drawing.Size(448, 296);
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Returns the one instance registered with CtlManager, creating and registering it on
        /// first use so every caller gets the same control.
        /// </summary>
        public static ctlEpg CreateInstance() {
            ctlEpg ctl = (ctlEpg) CtlManager.GetControl(typeof (ctlEpg));
            if (ctl == null) {
                ctl = new ctlEpg();
                CtlManager.RegisterNewControl(typeof (ctlEpg), ctl);
            }

            return ctl;
		}
	}
}
