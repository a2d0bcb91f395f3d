/*
 * Main window that swaps pages in the right-hand panel. Each task pane link creates its page
 * through CreateInstance and hands it to showPage, which first asks the current page to Deactivate
 * and keeps it if it refuses. Pages that implement ILoadable get Load on their first showing and
 * Activate on every showing. Refresh, Help and closing the window are passed on to the current
 * page. Speichern and the arrow buttons start disabled and are exposed for the pages to wire up.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Syretro.Mce.mce2dvbs;
using Syretro.Mce.UI.Controls;

namespace Syretro.Mce.UI
{
	/// <summary>
	/// The main window: the task pane with a link for each page on the left, the command bar on
	/// top and the active page in the rest.
	/// </summary>
	public class frmMain : System.Windows.Forms.Form
	{
		#region Images
		/// <summary>
		/// Images of the pages' links and buttons; blank placeholders.
		/// </summary>
		public sealed class Images
		{
			/// <summary>
			/// The private constructor leaves the class as a holder of static fields only.
			/// </summary>
			private Images()
			{
			}

			public static readonly Image Save = new Bitmap(16, 16);
			public static readonly Image Undo = new Bitmap(16, 16);
			public static readonly Image Redo = new Bitmap(16, 16);
			public static readonly Image Forward = new Bitmap(16, 16);
			public static readonly Image Back = new Bitmap(16, 16);
			public static readonly Image Delete = new Bitmap(16, 16);
		}
		#endregion

		private System.Windows.Forms.ToolStrip cmdBar;
		private Syretro.Mce.mce2dvbs.CommandBarButton btnSave;
		private Syretro.Mce.mce2dvbs.CommandBarButton btnLeft;
		private Syretro.Mce.mce2dvbs.CommandBarButton btnRight;
		private System.Windows.Forms.ToolStripSeparator sepCmdBar;
		private Syretro.Mce.mce2dvbs.CommandBarButton btnRefresh;
		private Syretro.Mce.mce2dvbs.CommandBarButton btnHelp;
		private Syretro.Mce.mce2dvbs.XPTaskPane taskPane;
		private Syretro.Mce.mce2dvbs.XPTaskPaneGroup grpPages;
		private Syretro.Mce.mce2dvbs.XPLink lnkExclusionList;
		private Syretro.Mce.mce2dvbs.XPLink lnkBlock;
		private Syretro.Mce.mce2dvbs.XPLink lnkReorder;
		private Syretro.Mce.mce2dvbs.XPLink lnkEpg;
		private System.Windows.Forms.Panel pnlPage;
		internal System.Windows.Forms.ImageList imageList1;
		private System.ComponentModel.IContainer components;

		#region private member variables
		/// <summary>
		/// The page now inside pnlPage, or null before the first showPage; Refresh, Help and
		/// closing act on it.
		/// </summary>
		private Control _current = null;
		/// <summary>
		/// Pages that have had Load called; Contains finds the same page object, so a new object
		/// from CreateInstance would be loaded again.
		/// </summary>
		private ArrayList _loaded = new ArrayList();
		#endregion

		public frmMain()
		{
			// Required for Windows Form Designer support
			InitializeComponent();

			// The list is empty after InitializeComponent; this loop fills indexes 0 to 6.
			for (int i = 0; i < 7; i++)
			{
				// blank placeholders: 2 marks a blocked row, 6 an unblocked one
				imageList1.Images.Add(new Bitmap(16, 16));
			}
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.cmdBar = new System.Windows.Forms.ToolStrip();
			this.btnSave = new Syretro.Mce.mce2dvbs.CommandBarButton();
			this.btnLeft = new Syretro.Mce.mce2dvbs.CommandBarButton();
			this.btnRight = new Syretro.Mce.mce2dvbs.CommandBarButton();
			this.sepCmdBar = new System.Windows.Forms.ToolStripSeparator();
			this.btnRefresh = new Syretro.Mce.mce2dvbs.CommandBarButton();
			this.btnHelp = new Syretro.Mce.mce2dvbs.CommandBarButton();
			this.taskPane = new Syretro.Mce.mce2dvbs.XPTaskPane();
			this.grpPages = new Syretro.Mce.mce2dvbs.XPTaskPaneGroup();
			this.lnkExclusionList = new Syretro.Mce.mce2dvbs.XPLink();
			this.lnkBlock = new Syretro.Mce.mce2dvbs.XPLink();
			this.lnkReorder = new Syretro.Mce.mce2dvbs.XPLink();
			this.lnkEpg = new Syretro.Mce.mce2dvbs.XPLink();
			this.pnlPage = new System.Windows.Forms.Panel();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.cmdBar.SuspendLayout();
			this.taskPane.SuspendLayout();
			this.grpPages.SuspendLayout();
			this.SuspendLayout();
			// 
			// cmdBar
			// 
			this.cmdBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.cmdBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.btnSave,
				this.btnLeft,
				this.btnRight,
				this.sepCmdBar,
				this.btnRefresh,
				this.btnHelp});
			this.cmdBar.Location = new System.Drawing.Point(0, 0);
			this.cmdBar.Name = "cmdBar";
			this.cmdBar.Size = new System.Drawing.Size(984, 25);
			this.cmdBar.TabIndex = 0;
			// 
			// btnSave
			// 
			this.btnSave.Enabled = false;
			this.btnSave.Name = "btnSave";
			this.btnSave.Text = "Speichern";
			this.btnSave.ToolTipText = "Änderungen speichern";
			// 
			// btnLeft
			// 
			this.btnLeft.Enabled = false;
			this.btnLeft.Name = "btnLeft";
			this.btnLeft.Text = "→";
			this.btnLeft.ToolTipText = "Auswahl von links nach rechts verschieben";
			// 
			// btnRight
			// 
			this.btnRight.Enabled = false;
			this.btnRight.Name = "btnRight";
			this.btnRight.Text = "←";
			this.btnRight.ToolTipText = "Auswahl von rechts nach links verschieben";
			// 
			// sepCmdBar
			// 
			this.sepCmdBar.Name = "sepCmdBar";
			// 
			// btnRefresh
			// 
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.Text = "Neu laden";
			this.btnRefresh.ToolTipText = "Daten neu aus MCE laden";
			this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
			// 
			// btnHelp
			// 
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Text = "Hilfe";
			this.btnHelp.ToolTipText = "Hilfe zu dieser Seite";
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// taskPane
			// 
			this.taskPane.Controls.Add(this.grpPages);
			this.taskPane.Dock = System.Windows.Forms.DockStyle.Left;
			this.taskPane.Location = new System.Drawing.Point(0, 25);
			this.taskPane.Name = "taskPane";
			this.taskPane.Size = new System.Drawing.Size(200, 636);
			this.taskPane.TabIndex = 1;
			// 
			// grpPages
			// 
			this.grpPages.Controls.Add(this.lnkExclusionList);
			this.grpPages.Controls.Add(this.lnkBlock);
			this.grpPages.Controls.Add(this.lnkReorder);
			this.grpPages.Controls.Add(this.lnkEpg);
			this.grpPages.Location = new System.Drawing.Point(12, 12);
			this.grpPages.Name = "grpPages";
			this.grpPages.Size = new System.Drawing.Size(176, 128);
			this.grpPages.TabIndex = 0;
			this.grpPages.Text = "Dienste verwalten";
			// 
			// lnkExclusionList
			// 
			this.lnkExclusionList.Location = new System.Drawing.Point(12, 36);
			this.lnkExclusionList.Name = "lnkExclusionList";
			this.lnkExclusionList.Size = new System.Drawing.Size(152, 16);
			this.lnkExclusionList.TabIndex = 0;
			this.lnkExclusionList.Text = "ExclusionList";
			this.lnkExclusionList.Click += new System.EventHandler(this.lnkExclusionList_Click);
			// 
			// lnkBlock
			// 
			this.lnkBlock.Location = new System.Drawing.Point(12, 58);
			this.lnkBlock.Name = "lnkBlock";
			this.lnkBlock.Size = new System.Drawing.Size(152, 16);
			this.lnkBlock.TabIndex = 1;
			this.lnkBlock.Text = "Blockieren";
			this.lnkBlock.Click += new System.EventHandler(this.lnkBlock_Click);
			// 
			// lnkReorder
			// 
			this.lnkReorder.Location = new System.Drawing.Point(12, 80);
			this.lnkReorder.Name = "lnkReorder";
			this.lnkReorder.Size = new System.Drawing.Size(152, 16);
			this.lnkReorder.TabIndex = 2;
			this.lnkReorder.Text = "Sortierung";
			this.lnkReorder.Click += new System.EventHandler(this.lnkReorder_Click);
			// 
			// lnkEpg
			// 
			this.lnkEpg.Location = new System.Drawing.Point(12, 102);
			this.lnkEpg.Name = "lnkEpg";
			this.lnkEpg.Size = new System.Drawing.Size(152, 16);
			this.lnkEpg.TabIndex = 3;
			this.lnkEpg.Text = "EPG";
			this.lnkEpg.Click += new System.EventHandler(this.lnkEpg_Click);
			// 
			// pnlPage
			// 
			this.pnlPage.BackColor = System.Drawing.Color.White;
			this.pnlPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlPage.Location = new System.Drawing.Point(200, 25);
			this.pnlPage.Name = "pnlPage";
			this.pnlPage.Size = new System.Drawing.Size(784, 636);
			this.pnlPage.TabIndex = 2;
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// frmMain
			// 
			this.ClientSize = new System.Drawing.Size(984, 661);
			this.Controls.Add(this.pnlPage);
			this.Controls.Add(this.taskPane);
			this.Controls.Add(this.cmdBar);
			this.MinimumSize = new System.Drawing.Size(800, 600);
			this.Name = "frmMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "mce2dvbs";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
			this.cmdBar.ResumeLayout(false);
			this.cmdBar.PerformLayout();
			this.taskPane.ResumeLayout(false);
			this.grpPages.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region command bar
		/// <summary>
		/// Speichern: the active page wires its save handler to it.
		/// </summary>
		public CommandBarButton SaveButton
		{
			get { return btnSave; }
		}

		/// <summary>
		/// →: moves the selection from the left list to the right one.
		/// </summary>
		public CommandBarButton LeftButton
		{
			get { return btnLeft; }
		}

		/// <summary>
		/// ←: moves the selection from the right list to the left one.
		/// </summary>
		public CommandBarButton RightButton
		{
			get { return btnRight; }
		}
		#endregion

		/// <summary>
		/// Shows the first page; runs while the splash window is shown.
		/// </summary>
		public void StartUp()
		{
			// With _current still null, no page is asked to Deactivate here.
			showPage(ctlExclusionList.CreateInstance());
		}

		#region Event Handlers
		private void lnkExclusionList_Click(object sender, System.EventArgs e)
		{
			showPage(ctlExclusionList.CreateInstance());
		}

		private void lnkBlock_Click(object sender, System.EventArgs e)
		{
			showPage(ctlBlockServices.CreateInstance());
		}

		private void lnkReorder_Click(object sender, System.EventArgs e)
		{
			showPage(ctlReorderServices.CreateInstance());
		}

		private void lnkEpg_Click(object sender, System.EventArgs e)
		{
			showPage(ctlEpg.CreateInstance());
		}

		private void btnRefresh_Click(object sender, System.EventArgs e)
		{
			// Pages that are not ILoadable get no Refresh; showPage also disables the button for
			// them.
			ILoadable page = _current as ILoadable;
			if (page != null) page.Refresh();
		}

		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			ILoadable page = _current as ILoadable;
			// HelpKeyword names a file in the program folder, so it is combined with
			// Application.StartupPath.
			if (page != null) Help.ShowHelp(this, Path.Combine(Application.StartupPath, page.HelpKeyword));
		}

		private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
		{
			ILoadable page = _current as ILoadable;
			// Only the current page is asked.
			if (page != null && !page.Unload()) e.Cancel = true;
		}
		#endregion

		/// <summary>
		/// Shows page instead of the current one, unless the current page refuses to go. A page is
		/// loaded the first time it stands inside the window, then activated.
		/// </summary>
		private void showPage(Control page)
		{
			// If the same page object comes back, nothing happens: no Deactivate and no second
			// Activate.
			if (page == _current) return;

			ILoadable current = _current as ILoadable;
			// Returning here, before the panel changes, leaves the old page shown and _current
			// unchanged.
			if (current != null && !current.Deactivate()) return;

			// Clear takes the old page out of the panel without disposing it, so it can be shown
			// again.
			pnlPage.Controls.Clear();
			page.Dock = DockStyle.Fill;
			pnlPage.Controls.Add(page);
			_current = page;

			ILoadable loadable = page as ILoadable;
			// Refresh and Help are enabled only for pages that can answer them.
			btnRefresh.IsEnabled = (loadable != null);
			btnHelp.IsEnabled = (loadable != null);
			if (loadable == null) return;

			// Load runs once per page object, on its first showing, and always before Activate.
			if (!_loaded.Contains(page))
			{
				loadable.Load();
				_loaded.Add(page);
			}
			loadable.Activate();
		}
	}
}
