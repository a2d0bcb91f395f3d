/*
 * Lets the user build a new channel order in two lists and apply it to MCE: the left list shows
 * the channel collection loaded from AppRun.ServiceManager, and the right list holds the order
 * being built. Both lists are backed by shared GenericServiceCollection fields wrapped in
 * GenericServiceView objects that carry the filter text and the remembered Position. refreshLists
 * rebuilds those collections and redrawLists refills the list boxes from the views. Moves,
 * blocking and imports edit the collections and then redraw. Saving pushes blocked-state changes,
 * the new order and a save call to the service manager, then reloads. Deactivate, Refresh and
 * import first go through ensureSaved, which asks about unsaved work whenever the right list is
 * not empty.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Syretro.Mce;
using Syretro.Mce.Services;

namespace Syretro.Mce.UI.Controls
{
	/// <summary>
	/// Displays and handles order/block functionality 
	/// </summary>
	public class ctlReorderServices : UserControl, ILoadable
	{
		#region Konstanten
		/// <summary>
		/// Outer margin used by the resize layout. With Width 728 each group box gets (728 - (50 +
		/// 2*20)) / 2 = 319 pixels; the left box sits at 20 and the right box at 20 + 319 + 50 =
		/// 389.
		/// </summary>
		private const int BAND_WITH = 20;
		/// <summary>
		/// Gap between the two group boxes, where the two move links are placed.
		/// </summary>
		private const int SPACE_WITH = 50;
		#endregion

		#region Daten für das Control
		private System.Windows.Forms.ListBox lstMceChannels;
		private System.Windows.Forms.GroupBox groupMceChannals;
		private System.Windows.Forms.Label lblInfo;
		private System.Windows.Forms.GroupBox groupFilterMce;
		private System.Windows.Forms.TextBox txtFilterMce;
		private System.Windows.Forms.LinkLabel lnkLeftToRight;
		private System.Windows.Forms.LinkLabel lnkRightToLeft;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.LinkLabel lnkExport;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.LinkLabel lnkLeftReverse;
		private System.Windows.Forms.LinkLabel lnkRightReverse;
		private System.Windows.Forms.LinkLabel lnkImport;
		private System.Windows.Forms.GroupBox groupFavoritOrder;
		private System.Windows.Forms.GroupBox groupFilterFavorit;
		private System.Windows.Forms.TextBox txtFilterFavorit;
		private System.Windows.Forms.ListBox lstFavoritOrder;
		private System.Windows.Forms.LinkLabel lnkBlock;
		private System.Windows.Forms.LinkLabel lnkSaveFavoritList;
		private System.Windows.Forms.LinkLabel lnkAllNotBlocked;

		// Required designer variable.
		private System.ComponentModel.Container components = null;

		// Eigene Daten
		private Image leftActive = null;
		/// <summary>
		/// Greyed copies made by getInactive in Load; the mouse-down handler shows them while a
		/// move link is pressed.
		/// </summary>
		private Image leftInactive = null;
		private Image rightActive = null;
		private Image rightInactive = null;
		/// <summary>
		/// Left-side collection from the service manager; the other three fields are null until
		/// refreshLists runs and again after clearStatus. Most methods return early while they are
		/// null.
		/// </summary>
		private GenericServiceCollection mceList = null;
		/// <summary>
		/// Right-side collection holding the desired order; moveEntry, mapChannels and
		/// moveAllNotBlocked move service objects between it and mceList.
		/// </summary>
		private GenericServiceCollection orderList = null;
		/// <summary>
		/// Views over the two collections; redrawLists reads their filtered contents and their
		/// Position to fill and select the list boxes.
		/// </summary>
		private GenericServiceView mceView = null;
		private GenericServiceView orderView = null;
		/// <summary>
		/// File that refreshLists loads the right list from. While it is empty, no existing file
		/// matches, so the right list starts empty; clearStatus resets it.
		/// </summary>
		private string orderImportPath = string.Empty;
		/// <summary>
		/// When true, the next redrawLists keeps the fresh scroll position instead of restoring
		/// TopIndex; refreshLists sets it and redrawLists clears it at the end of each redraw.
		/// </summary>
		private bool _notRestoreListIndex = true;

		/// <summary>
		/// Toolbar buttons taken from the main form in Load; they stay null when the host is not
		/// frmMain, and every use checks for that.
		/// </summary>
		private Syretro.Mce.mce2dvbs.CommandBarButton _saveButton = null;
		private Syretro.Mce.mce2dvbs.CommandBarButton _leftButton = null;
		private Syretro.Mce.mce2dvbs.CommandBarButton _rightButton = null;
		#endregion

		public ctlReorderServices()
		{
			// This call is required by the Designer.
			InitializeComponent();
		}

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lstMceChannels = new System.Windows.Forms.ListBox();
			this.lstFavoritOrder = new System.Windows.Forms.ListBox();
			this.groupMceChannals = new System.Windows.Forms.GroupBox();
			this.groupFilterMce = new System.Windows.Forms.GroupBox();
			this.txtFilterMce = new System.Windows.Forms.TextBox();
			this.groupFavoritOrder = new System.Windows.Forms.GroupBox();
			this.groupFilterFavorit = new System.Windows.Forms.GroupBox();
			this.txtFilterFavorit = new System.Windows.Forms.TextBox();
			this.lblInfo = new System.Windows.Forms.Label();
			this.lnkLeftToRight = new System.Windows.Forms.LinkLabel();
			this.lnkRightToLeft = new System.Windows.Forms.LinkLabel();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.lnkSaveFavoritList = new System.Windows.Forms.LinkLabel();
			this.lnkExport = new System.Windows.Forms.LinkLabel();
			this.lnkImport = new System.Windows.Forms.LinkLabel();
			this.lnkBlock = new System.Windows.Forms.LinkLabel();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.lnkLeftReverse = new System.Windows.Forms.LinkLabel();
			this.lnkRightReverse = new System.Windows.Forms.LinkLabel();
			this.lnkAllNotBlocked = new System.Windows.Forms.LinkLabel();
			this.groupMceChannals.SuspendLayout();
			this.groupFilterMce.SuspendLayout();
			this.groupFavoritOrder.SuspendLayout();
			this.groupFilterFavorit.SuspendLayout();
			this.SuspendLayout();
			// 
			// lstMceChannels
			// 
			this.lstMceChannels.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.lstMceChannels.Location = new System.Drawing.Point(16, 96);
			this.lstMceChannels.Name = "lstMceChannels";
			this.lstMceChannels.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.lstMceChannels.Size = new System.Drawing.Size(288, 277);
			this.lstMceChannels.TabIndex = 0;
			this.lstMceChannels.DoubleClick += new System.EventHandler(this.MoveEntry_LeftToRight);
			this.lstMceChannels.MouseEnter += new System.EventHandler(this.Lists_MouseEnter);
			this.lstMceChannels.SelectedIndexChanged += new System.EventHandler(this.PositionChanged);
			// 
			// lstFavoritOrder
			// 
			this.lstFavoritOrder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.lstFavoritOrder.Location = new System.Drawing.Point(16, 96);
			this.lstFavoritOrder.Name = "lstFavoritOrder";
			this.lstFavoritOrder.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.lstFavoritOrder.Size = new System.Drawing.Size(288, 277);
			this.lstFavoritOrder.TabIndex = 1;
			this.lstFavoritOrder.DoubleClick += new System.EventHandler(this.MoveEntry_RightToLeft);
			this.lstFavoritOrder.MouseEnter += new System.EventHandler(this.Lists_MouseEnter);
			this.lstFavoritOrder.SelectedIndexChanged += new System.EventHandler(this.PositionChanged);
			// 
			// groupMceChannals
			// 
			this.groupMceChannals.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
			this.groupMceChannals.Controls.Add(this.groupFilterMce);
			this.groupMceChannals.Controls.Add(this.lstMceChannels);
			this.groupMceChannals.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupMceChannals.Location = new System.Drawing.Point(BAND_WITH, 96);
			this.groupMceChannals.Name = "groupMceChannals";
			this.groupMceChannals.Size = new System.Drawing.Size(320, 384);
			this.groupMceChannals.TabIndex = 2;
			this.groupMceChannals.TabStop = false;
			this.groupMceChannals.Text = "Aktuelle Sortierung";
			// 
			// groupFilterMce
			// 
			this.groupFilterMce.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupFilterMce.Controls.Add(this.txtFilterMce);
			this.groupFilterMce.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupFilterMce.Location = new System.Drawing.Point(16, 32);
			this.groupFilterMce.Name = "groupFilterMce";
			this.groupFilterMce.Size = new System.Drawing.Size(288, 48);
			this.groupFilterMce.TabIndex = 2;
			this.groupFilterMce.TabStop = false;
			this.groupFilterMce.Text = "Filtern";
			// 
			// txtFilterMce
			// 
			this.txtFilterMce.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtFilterMce.Location = new System.Drawing.Point(8, 19);
			this.txtFilterMce.Name = "txtFilterMce";
			this.txtFilterMce.Size = new System.Drawing.Size(272, 20);
			this.txtFilterMce.TabIndex = 0;
			this.txtFilterMce.Text = "";
			this.txtFilterMce.TextChanged += new System.EventHandler(this.SortChanged);
			// 
			// groupFavoritOrder
			// 
			this.groupFavoritOrder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
			this.groupFavoritOrder.Controls.Add(this.groupFilterFavorit);
			this.groupFavoritOrder.Controls.Add(this.lstFavoritOrder);
			this.groupFavoritOrder.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupFavoritOrder.Location = new System.Drawing.Point(376, 96);
			this.groupFavoritOrder.Name = "groupFavoritOrder";
			this.groupFavoritOrder.Size = new System.Drawing.Size(320, 384);
			this.groupFavoritOrder.TabIndex = 0;
			this.groupFavoritOrder.TabStop = false;
			this.groupFavoritOrder.Text = "Gewünschte Sortierung";
			// 
			// groupFilterFavorit
			// 
			this.groupFilterFavorit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupFilterFavorit.Controls.Add(this.txtFilterFavorit);
			this.groupFilterFavorit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupFilterFavorit.Location = new System.Drawing.Point(16, 32);
			this.groupFilterFavorit.Name = "groupFilterFavorit";
			this.groupFilterFavorit.Size = new System.Drawing.Size(288, 48);
			this.groupFilterFavorit.TabIndex = 3;
			this.groupFilterFavorit.TabStop = false;
			this.groupFilterFavorit.Text = "Filtern";
			// 
			// txtFilterFavorit
			// 
			this.txtFilterFavorit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtFilterFavorit.Location = new System.Drawing.Point(8, 19);
			this.txtFilterFavorit.Name = "txtFilterFavorit";
			this.txtFilterFavorit.Size = new System.Drawing.Size(272, 20);
			this.txtFilterFavorit.TabIndex = 0;
			this.txtFilterFavorit.Text = "";
			this.txtFilterFavorit.TextChanged += new System.EventHandler(this.SortChanged);
			// 
			// lblInfo
			// 
			this.lblInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblInfo.Location = new System.Drawing.Point(24, 16);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size(672, 64);
			this.lblInfo.TabIndex = 3;
			// 
			// lnkLeftToRight
			// 
			this.lnkLeftToRight.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.lnkLeftToRight.Location = new System.Drawing.Point(352, 280);
			this.lnkLeftToRight.Name = "lnkLeftToRight";
			this.lnkLeftToRight.Size = new System.Drawing.Size(24, 16);
			this.lnkLeftToRight.TabIndex = 4;
			this.toolTip1.SetToolTip(this.lnkLeftToRight, "Der Eintrag wird in die rechte Liste vor dem ersten markierten Eintrag eingefügt" +
				".");
			this.lnkLeftToRight.Click += new System.EventHandler(this.MoveEntry_LeftToRight);
			this.lnkLeftToRight.MouseUp += new System.Windows.Forms.MouseEventHandler(this.links_MouseUp);
			this.lnkLeftToRight.MouseDown += new System.Windows.Forms.MouseEventHandler(this.links_MouseDown);
			// 
			// lnkRightToLeft
			// 
			this.lnkRightToLeft.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.lnkRightToLeft.Location = new System.Drawing.Point(352, 320);
			this.lnkRightToLeft.Name = "lnkRightToLeft";
			this.lnkRightToLeft.Size = new System.Drawing.Size(24, 16);
			this.lnkRightToLeft.TabIndex = 5;
			this.toolTip1.SetToolTip(this.lnkRightToLeft, "Der Eintrag wird in die linke Liste vor dem ersten markierten Eintrag eingefügt.");
			this.lnkRightToLeft.Click += new System.EventHandler(this.MoveEntry_RightToLeft);
			this.lnkRightToLeft.MouseUp += new System.Windows.Forms.MouseEventHandler(this.links_MouseUp);
			this.lnkRightToLeft.MouseDown += new System.Windows.Forms.MouseEventHandler(this.links_MouseDown);
			// 
			// lnkSaveFavoritList
			// 
			this.lnkSaveFavoritList.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.lnkSaveFavoritList.Enabled = false;
			this.lnkSaveFavoritList.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.lnkSaveFavoritList.Location = new System.Drawing.Point(560, 488);
			this.lnkSaveFavoritList.Name = "lnkSaveFavoritList";
			this.lnkSaveFavoritList.Size = new System.Drawing.Size(136, 24);
			this.lnkSaveFavoritList.TabIndex = 6;
			this.lnkSaveFavoritList.TabStop = true;
			this.lnkSaveFavoritList.Text = "Sortierung übernehmen";
			this.lnkSaveFavoritList.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.toolTip1.SetToolTip(this.lnkSaveFavoritList, "Die gewünschte Sortierung wird in MCE übernommen.");
			this.lnkSaveFavoritList.VisitedLinkColor = System.Drawing.Color.Blue;
			this.lnkSaveFavoritList.Click += new System.EventHandler(this.lnkSaveExclusionList_LinkClicked);
			// 
			// lnkExport
			// 
			this.lnkExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.lnkExport.Location = new System.Drawing.Point(544, 528);
			this.lnkExport.Name = "lnkExport";
			this.lnkExport.Size = new System.Drawing.Size(152, 24);
			this.lnkExport.TabIndex = 8;
			this.lnkExport.TabStop = true;
			this.lnkExport.Text = "Sortierung exportieren";
			this.lnkExport.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.toolTip1.SetToolTip(this.lnkExport, "Die gewünschte Reihenfolge in eine Datei speichern.");
			this.lnkExport.VisitedLinkColor = System.Drawing.Color.Blue;
			this.lnkExport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkExport_LinkClicked);
			// 
			// lnkImport
			// 
			this.lnkImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.lnkImport.Location = new System.Drawing.Point(544, 552);
			this.lnkImport.Name = "lnkImport";
			this.lnkImport.Size = new System.Drawing.Size(152, 24);
			this.lnkImport.TabIndex = 9;
			this.lnkImport.TabStop = true;
			this.lnkImport.Text = "Sortierung importieren";
			this.lnkImport.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.toolTip1.SetToolTip(this.lnkImport, "Die gewünschte Reihenfolge laden.");
			this.lnkImport.VisitedLinkColor = System.Drawing.Color.Blue;
			this.lnkImport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkImport_LinkClicked);
			// 
			// lnkBlock
			// 
			this.lnkBlock.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lnkBlock.ImageAlign = System.Drawing.ContentAlignment.TopRight;
			this.lnkBlock.Location = new System.Drawing.Point(32, 552);
			this.lnkBlock.Name = "lnkBlock";
			this.lnkBlock.Size = new System.Drawing.Size(200, 24);
			this.lnkBlock.TabIndex = 7;
			this.lnkBlock.TabStop = true;
			this.lnkBlock.Text = "Alle verbliebenen Dienste blockieren";
			this.lnkBlock.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lnkBlock.VisitedLinkColor = System.Drawing.Color.Blue;
			this.lnkBlock.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkBlock_LinkClicked);
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Filter = "ExclusionList (*.xml)|*.xml|Alle Dateien (*.*)|*.*";
			// 
			// saveFileDialog1
			// 
			this.saveFileDialog1.DefaultExt = "xml";
			this.saveFileDialog1.Filter = "ExclusionList (*.xml)|*.xml|Alle Dateien (*.*)|*.*";
			// 
			// lnkLeftReverse
			// 
			this.lnkLeftReverse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lnkLeftReverse.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
			this.lnkLeftReverse.Location = new System.Drawing.Point(32, 488);
			this.lnkLeftReverse.Name = "lnkLeftReverse";
			this.lnkLeftReverse.Size = new System.Drawing.Size(128, 24);
			this.lnkLeftReverse.TabIndex = 11;
			this.lnkLeftReverse.TabStop = true;
			this.lnkLeftReverse.Text = "Auswahl umkehren";
			this.lnkLeftReverse.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lnkLeftReverse.VisitedLinkColor = System.Drawing.Color.Blue;
			this.lnkLeftReverse.Click += new System.EventHandler(this.lnkReverse_Click);
			// 
			// lnkRightReverse
			// 
			this.lnkRightReverse.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.lnkRightReverse.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.lnkRightReverse.Location = new System.Drawing.Point(392, 488);
			this.lnkRightReverse.Name = "lnkRightReverse";
			this.lnkRightReverse.Size = new System.Drawing.Size(128, 24);
			this.lnkRightReverse.TabIndex = 12;
			this.lnkRightReverse.TabStop = true;
			this.lnkRightReverse.Text = "Auswahl umkehren";
			this.lnkRightReverse.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.lnkRightReverse.VisitedLinkColor = System.Drawing.Color.Blue;
			this.lnkRightReverse.Click += new System.EventHandler(this.lnkReverse_Click);
			// 
			// lnkAllNotBlocked
			// 
			this.lnkAllNotBlocked.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lnkAllNotBlocked.ImageAlign = System.Drawing.ContentAlignment.TopRight;
			this.lnkAllNotBlocked.Location = new System.Drawing.Point(32, 522);
			this.lnkAllNotBlocked.Name = "lnkAllNotBlocked";
			this.lnkAllNotBlocked.Size = new System.Drawing.Size(216, 24);
			this.lnkAllNotBlocked.TabIndex = 13;
			this.lnkAllNotBlocked.TabStop = true;
			this.lnkAllNotBlocked.Text = "Alle nicht blockierten Dienste verschieben";
			this.lnkAllNotBlocked.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lnkAllNotBlocked.VisitedLinkColor = System.Drawing.Color.Blue;
			this.lnkAllNotBlocked.Click += new System.EventHandler(this.lnkAllNotBlocked_Clicked);
			// 
			// ctlReorderServices
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.lnkAllNotBlocked);
			this.Controls.Add(this.lnkRightReverse);
			this.Controls.Add(this.lnkLeftReverse);
			this.Controls.Add(this.lnkImport);
			this.Controls.Add(this.lnkExport);
			this.Controls.Add(this.lnkBlock);
			this.Controls.Add(this.lnkSaveFavoritList);
			this.Controls.Add(this.lnkRightToLeft);
			this.Controls.Add(this.lnkLeftToRight);
			this.Controls.Add(this.lblInfo);
			this.Controls.Add(this.groupMceChannals);
			this.Controls.Add(this.groupFavoritOrder);
			this.Name = "ctlReorderServices";
			this.Size = new System.Drawing.Size(728, 592);
			this.Tag = "Sortierung";
			this.Resize += new System.EventHandler(this.ctlReorderServices_Resize);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.links_MouseUp);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.links_MouseDown);
			this.groupMceChannals.ResumeLayout(false);
			this.groupFilterMce.ResumeLayout(false);
			this.groupFavoritOrder.ResumeLayout(false);
			this.groupFilterFavorit.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region User Control Interface
		/// <summary>
		/// Gets a singleton of this usercontrol (for quicker loading &amp; better state saving).
		/// </summary>
		/// <returns>The wanted or created instance.</returns>		
		public static ctlReorderServices CreateInstance()
		{
			// Returns the instance registered with CtlManager, creating and registering it on
			// first use so later calls get the same control and its loaded lists.
			Control ctl = CtlManager.GetControl( typeof(ctlReorderServices) );
			if( ctl==null )
			{
				ctl = new ctlReorderServices();
				CtlManager.RegisterNewControl( typeof(ctlReorderServices), ctl );
			}
			return (ctlReorderServices)ctl;
		}

		/// <summary>
		/// Called when control should be unloaded. Returns false if the
		/// user cancels saving pending changes.
		/// </summary>
		public bool Unload()
		{
			// Same result as Deactivate: false when the user cancels the save prompt or the save
			// fails.
			return Deactivate();
		}
		#endregion

		#region ILoadable Implementation
		/// <summary>
		/// Called when activated
		/// </summary>
		public bool Activate()
		{
			// Enables the toolbar buttons and attaches the move and save handlers; Deactivate
			// detaches them with equal delegates (same target and method), which removes these
			// subscriptions.
			if (_leftButton != null)
			{
				_leftButton.IsEnabled = true;
				_leftButton.Click += new EventHandler(MoveEntry_LeftToRight);
			}

			if (_rightButton != null)
			{
				_rightButton.IsEnabled = true;
				_rightButton.Click += new EventHandler(MoveEntry_RightToLeft);
			}

			if (_saveButton != null)
			{
				_saveButton.IsEnabled = true;
				_saveButton.Click += new EventHandler(lnkSaveExclusionList_LinkClicked);
			}

			// Reloads both lists without the wait window; an import path set before deactivation
			// was cleared by clearStatus, so the right list starts empty.
			refreshLists(false);
			return true;
		}

		/// <summary>
		/// Called when deactivated
		/// </summary>
		/// <returns></returns>
		public bool Deactivate()
		{
			// Nothing is torn down unless ensureSaved allows it, so a cancelled prompt leaves the
			// control active with its lists and handlers.
			bool saved = ensureSaved();

			if (saved)
			{
				// Dropping the collections here makes the next Activate load fresh data from the
				// service manager.
				clearStatus();

				if (_leftButton != null)
				{
					_leftButton.IsEnabled = false;
					_leftButton.Click -= new EventHandler(MoveEntry_LeftToRight);
				}

				if (_rightButton != null)
				{
					_rightButton.IsEnabled = false;
					_rightButton.Click -= new EventHandler(MoveEntry_RightToLeft);
				}

				if (_saveButton != null)
				{
					_saveButton.IsEnabled = false;
					_saveButton.Click -= new EventHandler(lnkSaveExclusionList_LinkClicked);
				}
			}

			return saved;
		}

		/// <summary>
		/// Refresh data in form
		/// </summary>
		void ILoadable.Refresh()
		{
			// A cancelled or failed save keeps the current lists untouched; otherwise the state,
			// including any import path, is dropped and reloaded with a wait window.
			if (!ensureSaved())
			{
				return;
			}

			clearStatus();
			refreshLists(true);
		}

		/// <summary>
		/// Loads the control
		/// </summary>
		bool ILoadable.Load()
		{
			lblInfo.Text = "In der linken Liste wird die aktuelle Sortierung in MCE angezeigt. Sie können gewünschte Dienste in die rechte Liste verschieben. Alle verbliebenen Dienste in der lienken Liste können blockiert werden. Diese Einstellung wird in MCE erst dann übernommen, wenn Sie die neue Reihenfolge in der rechten Liste speichern. Nach dem Speichern werden die Dienste aus der rechten Liste in die angezeigte Reihenfolge gebracht.";

			// Load must run before the mouse handlers use these images. The forward image goes on
			// the left-to-right link and the back image on the right-to-left link.
			leftActive   = frmMain.Images.Forward;
			rightActive  = frmMain.Images.Back;
			leftInactive = getInactive(leftActive);
			rightInactive= getInactive(rightActive);

			lnkLeftToRight.Image  = leftActive;
			lnkRightToLeft.Image = rightActive;
			lnkSaveFavoritList.Image = frmMain.Images.Save;
			lnkBlock.Image = ((frmMain)this.TopLevelControl).imageList1.Images[2];
			lnkLeftReverse.Image = frmMain.Images.Undo;
			lnkRightReverse.Image = frmMain.Images.Redo;           

			// The toolbar buttons are taken only when the host is frmMain; otherwise they stay
			// null and all button code skips them.
			frmMain frm = this.TopLevelControl as frmMain;

			if (frm != null)
			{
				_leftButton  = frm.LeftButton;
				_rightButton = frm.RightButton;
				_saveButton  = frm.SaveButton;
			}

			return true;
		}

		public string HelpKeyword
		{ 
			get { return "05_Sortieren.htm"; }
		}
		#endregion

		#region Private implementation methods
		/// <summary>
		/// SizeChange - den Controls angepasste Positionierung der Listen
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ctlReorderServices_Resize(object sender, EventArgs e)
		{
			// Layout is skipped while the control has no host form or the form is minimized.
			Form frm = this.TopLevelControl as Form;
			if (frm == null || frm.WindowState == FormWindowState.Minimized)  return;

			// Größe der Gruppenboxen
			int w = (this.Width - (SPACE_WITH + 2 * BAND_WITH)) / 2;
			// Splits the free width evenly between the two group boxes around the fixed margins
			// and gap (see the example at the constants).
			groupMceChannals.Width     = w;
			groupMceChannals.Left      = BAND_WITH;
			groupFavoritOrder.Width    = w;
			groupFavoritOrder.Left     = BAND_WITH + w + SPACE_WITH;

			// Position der Verschiebebuttons
			int top = groupMceChannals.Top + lstMceChannels.Top + (lstMceChannels.Height/2) -
				      lnkLeftToRight.Height*2 - 10;
			// Centres the move links on the left list. With group top 96, list top 96, height 277
			// and link height 16: 96+96+138-32-10 = 288, so the second link lands at 288+16+10 =
			// 314. The links move only while that value stays below the group's top.
			if( top>groupMceChannals.Top ) 
			{
				lnkLeftToRight.Top  = top;
				lnkRightToLeft.Top = lnkLeftToRight.Top + lnkLeftToRight.Height + 10;
			}

			// An den linken Rand der rechten Liste setzen
			lnkRightReverse.Left  = groupFavoritOrder.Left + lstFavoritOrder.Left;
		}

		/// <summary>
		/// Gives focus to the list under the pointer when the mouse enters it.
		/// </summary>
		private void Lists_MouseEnter(object sender, EventArgs e)
		{
			( (Control)sender ).Focus();
		}

		/// <summary>
		/// Die Liste hat sich geändert.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SortChanged(object sender, EventArgs e)
		{
			// Both filter boxes share this handler; redrawLists applies both filters again, not
			// just the one that changed.
			redrawLists();
		}

		/// <summary>
		/// Mit dem Mausklick einen Button auf "inaktiv" setzen.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void links_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Also wired to the control itself, where the sender matches neither link and nothing
			// changes.
			if( sender==lnkLeftToRight ) {
				lnkLeftToRight.Image = leftInactive;
			} else if( sender==lnkRightToLeft ) {
				lnkRightToLeft.Image = rightInactive;
			}
		}

		/// <summary>
		/// Beim Loslassen der Maustaste einen Button wieder auf "aktiv" setzen.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void links_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if( sender==lnkLeftToRight ) {
				lnkLeftToRight.Image = leftActive;
			} else if( sender==lnkRightToLeft ) {
				lnkRightToLeft.Image = rightActive;
			}
		}

		/// <summary>
		/// Mit dem doppelten Mausklick ausgewählte Werte in die neue Liste nehmen.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MoveEntry_LeftToRight(object sender, EventArgs e)
		{
			// Reached from a double-click on the left list, the arrow link and the toolbar left
			// button.
			moveEntry(true);
		}

		/// <summary>
		/// Mit dem doppelten Mausklick ausgewählte Werte in die alte Liste nehmen
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MoveEntry_RightToLeft(object sender, EventArgs e)
		{
			moveEntry(false);
		}

		private void lnkBlock_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			blockAllServices();
		}

		private void lnkSaveExclusionList_LinkClicked(object sender, EventArgs e)
		{
			saveFavoritList();
		}

		private void lnkExport_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			exportFavoritList();
		}

		private void lnkImport_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			importFavoritList();
		}

		/// <summary>
		/// Merkt sich die Position in der Liste
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PositionChanged(object sender, EventArgs e)
		{
			// Stores the selection in the matching view so the next redrawLists can reselect it.
			// In multi-select mode SelectedIndex is the lowest selected index.
			ListBox box = sender as ListBox;
			if( box==null ) return;

			GenericServiceView view = (box==lstMceChannels) ? mceView : orderView;
			if( view!=null ) view.Position = box.SelectedIndex;
		}

		/// <summary>
		/// Auswahl umkehren
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void lnkReverse_Click(object sender, EventArgs e)
		{
			LinkLabel label = sender as LinkLabel;
			if( label==null ) return;

			// Any sender other than the left reverse link targets the right list.
			ListBox box = (label==lnkLeftReverse) ? lstMceChannels : lstFavoritOrder;
			
			// Inverts the selection of every row; BeginUpdate/EndUpdate avoid a repaint per row.
			box.BeginUpdate();

			for( int i=0; i<box.Items.Count; i++ )
			{
				box.SetSelected(i,!box.GetSelected(i));
			}
			box.EndUpdate();
		}

		/// <summary>
		/// Moves all not blocked services
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void lnkAllNotBlocked_Clicked(object sender, EventArgs e)
		{
			moveAllNotBlocked();
		}

		/// <summary>
		/// Refresht beide Listen.
		/// </summary>
		/// <param name="withWait">Es wird ein Wartefenster geöffnet</param>
		private void refreshLists(bool withWait)
		{
			// The inner finally hides the wait window on every path. The outer catches turn a bad
			// import file into a reload without it, and any other failure into empty lists plus an
			// error message.
			try
			{
				try
				{
					if( withWait ) ctlWaitForm.ShowWait(this);
					// New content, so the old scroll offset is not restored on the coming redraw.
					_notRestoreListIndex = true;

					mceList = AppRun.ServiceManager.GetChannelCollection();

					// File.Exists is false for an empty path, so without an import the else branch
					// runs.
					if( System.IO.File.Exists(orderImportPath) ) 
					{
						try
						{
							orderList = new GenericServiceCollection();
							// Loads the saved order, then mapChannels swaps the loaded entries for
							// the matching live channels; save is enabled because this order is
							// not yet in MCE.
							orderList.Deserialize(orderImportPath);
							mapChannels(mceList, orderList);
							saveEnabled(true);
						}
						catch
						{
							// Every load or mapping failure becomes a FormatException; the outer
							// catch clears the import path and retries, so the retry takes the
							// empty branch.
							throw new System.FormatException();
						}
					}
					else
					{
						orderList = new GenericServiceCollection();
						saveEnabled(false);
					}

					orderList.SynchronizeCollections(mceList);
				
					// Fresh views start with their default Position; redrawLists then applies the
					// current filter texts.
					mceView   = new GenericServiceView(mceList);
					orderView = new GenericServiceView(orderList);

					redrawLists();
				}
				finally
				{
					if( withWait ) ctlWaitForm.HideWait(this);
				}
			}
			catch( System.FormatException )
			{
				clearStatus();
				refreshLists(withWait);
				System.Windows.Forms.MessageBox.Show("Unbekanntes Format.", this.Tag.ToString(),
					           System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
			catch( Exception ex )
			{
				lstFavoritOrder.Items.Clear();
				lstMceChannels.Items.Clear();
				AppRun.ShowErrorMessage("Die Applikation konnte auf MCE nicht zugreifen.", ex);
			}
		}

		/// <summary>
		/// Zeichnet die Listen neu.
		/// </summary>
		private void redrawLists()
		{
			// After clearStatus the views are null, and both boxes are simply emptied.
			if( mceView==null || orderView==null )
			{
				lstFavoritOrder.Items.Clear();
				lstMceChannels.Items.Clear();
				return;
			}

			try
			{
				// Applies the filter before reading the view's items.
				mceView.BeginInit();
				mceView.DisplayNameFilter = txtFilterMce.Text;
				mceView.EndInit();

				// Keeps the scroll offset across the refill and clamps it to the new last row: top
				// 40 with 30 filtered rows becomes 29.
				int topIndex = lstMceChannels.TopIndex;
				lstMceChannels.BeginUpdate();
				lstMceChannels.Items.Clear();
				lstMceChannels.Items.AddRange(mceView.ToArray());
				if( lstMceChannels.Items.Count>0 && !_notRestoreListIndex ) 
				{
					if( topIndex>lstMceChannels.Items.Count-1 ) topIndex = lstMceChannels.Items.Count-1;
					lstMceChannels.TopIndex = topIndex;
				}
				lstMceChannels.SelectedIndex = mceView.Position;
			}
			finally
			{
				lstMceChannels.EndUpdate();
				// The left-to-right link and button are usable only while the left list shows
				// rows.
				leftToRightEnabled( (lstMceChannels.Items.Count>0) );
			}

			try 
			{
				orderView.BeginInit();
				orderView.DisplayNameFilter = txtFilterFavorit.Text;
				orderView.EndInit();

				int topIndex = lstFavoritOrder.TopIndex;
				lstFavoritOrder.BeginUpdate();
				lstFavoritOrder.Items.Clear();
				lstFavoritOrder.Items.AddRange(orderView.ToArray());
				if( lstFavoritOrder.Items.Count>0 && !_notRestoreListIndex ) 
				{
					if( topIndex>lstFavoritOrder.Items.Count-1 ) topIndex = lstFavoritOrder.Items.Count-1;
					lstFavoritOrder.TopIndex = topIndex;
				}
				lstFavoritOrder.SelectedIndex = orderView.Position;
			}
			finally
			{
				// Reset only here, after both lists are filled, so both skip the scroll restore on
				// the first redraw after a reload.
				_notRestoreListIndex = false;
				lstFavoritOrder.EndUpdate();
				rightToLeftEnabled( (lstFavoritOrder.Items.Count>0) );
			}			
		}

		/// <summary>
		/// Ob die Liste verändert wurde.
		/// </summary>
		/// <returns>Changed</returns>
		private bool orderListChanged()
		{
			// Any visible row in the right list counts as unsaved work. Because it counts list-box
			// rows, a filter that hides every entry makes this false.
			return (lstFavoritOrder.Items.Count>0);
		}

		/// <summary>
		/// Übernimmt die Liste in die Konfiguration von MCE.
		/// </summary>
		private void saveFavoritList()
		{
			if (orderList == null)  return;

			try
			{
				ctlWaitForm.ShowWait(this);

				if (mceList != null)
				{
					// Geblockte Sender
					System.Collections.ArrayList changeList=new System.Collections.ArrayList();

					// Collects channels whose blocked flag changed and that have a native channel
					// with at least one service, and submits them in one ChangeChannelState call.
					for (int i = mceList.Count-1; i > -1; i--)
					{	
						MceChannel mcechannel = mceList[i] as MceChannel;

						if (mcechannel != null && mcechannel.BlockedChanged && mcechannel.NativChannel != null &&
						    mcechannel.NativChannel.Services.Length > 0)
						{  
							changeList.Add(mcechannel);
						}
					}

					if (changeList.Count > 0)
					{
						AppRun.ServiceManager.ChangeChannelState(true, (MceChannel[])changeList.ToArray(typeof(MceChannel)));
					}
				}
               
				// Änderungen an das DVB-System übermitteln
				AppRun.ServiceManager.ReorderChannels(orderList);
               
				// Und so die Änderungen in MCE übernehmen
				AppRun.ServiceManager.Save();

				// Sortierung in das sichtbare Fremdsystem übernehmen
				clearStatus();
				// Reloads from the service manager with the import path cleared, so the right list
				// comes back empty; on success orderListChanged is then false, which ensureSaved
				// relies on.
				refreshLists(true);
           
				saveEnabled(false);
			}
			catch(Exception ex)
			{
				// On failure the lists stay as they were, so the right list still counts as
				// changed.
				AppRun.ShowErrorMessage("Speichern ist fehlgeschlagen.", ex);
			}
			finally
			{
				ctlWaitForm.HideWait(this);
			}
		}

		/// <summary>
		/// Verschiebt die Auswahl aus der Quell- in die Zielliste.
		/// </summary>
		/// <param name="leftToRight">Von der linken in die rechte Liste verschieben</param>
		private void moveEntry(bool leftToRight)
		{
			// Selection and target depend on the direction: the selected rows in the source list
			// are inserted after the single selected row in the target list.
			bool unnamedEntryError = false;
			ListBox          selectionBox = leftToRight ? lstMceChannels : lstFavoritOrder;
			ListBox          positionBox  = leftToRight ? lstFavoritOrder : lstMceChannels;
			GenericServiceCollection selectionList = leftToRight ? mceList : orderList;
			GenericServiceCollection positionList  = leftToRight ? orderList : mceList;
			GenericServiceView selectionView = leftToRight ? mceView : orderView;
			GenericServiceView positionView  = leftToRight ? orderView : mceView;

			// Nothing to do before the lists are loaded.
			if (selectionList==null || positionList==null || selectionView==null || positionView==null)
				return;

			try 
			{
				// 1. Auswahlkontrolle
				// mindesten 1 Zeile in der Auswahlliste ausgewählt 
				if( selectionBox.SelectedIndices.Count==0 ) 
				{
					return;
				}

				// oder
				// wenn nichts in der Positionsliste steht, können eh alle reinkopiert werden...
				if( positionBox.Items.Count>0 )
				{
					// aber wenn was drin steht, muß mind. 1 Eintrag als Ziel ausgewählt sein
					if( positionBox.SelectedItems.Count==0 )
					{
						System.Windows.Forms.MessageBox.Show("Bitte wählen Sie einen Eintrag in der Zielliste aus. " +
							"Die Einträge aus der Quelliste werden nach diesem eingefügt.", this.Tag.ToString(),
							System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
						return;
					}
					// aber nur 1 Eintrag als Ziel ausgewählt sein
					if( positionBox.SelectedItems.Count>1 )
					{
						System.Windows.Forms.MessageBox.Show("Sie haben mehrere Einträge in der Zielliste ausgewählt. " +
							"Bitte wählen Sie EINEN Eintrag in der Zielliste aus. " +
							"Die Einträge aus der Quelliste werden nach diesem eingefügt.", this.Tag.ToString(),
							System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
						return;
					}
				}

				// 2. Verschieben in die jeweilige Liste
				// 2.1 Einfügepunkt
				int insertPoint = positionList.IndexOf(positionBox.SelectedItem)+1;

				// 2.2 Positionen merken
				int positionSelect = positionBox.SelectedIndex;
				// The view index of the first selected source row becomes the source Position, so
				// selection stays near the same spot after the move.
				int positionSource = selectionView.IndexOf(selectionBox.SelectedItems[0]);

				// 2.3 Auswahl kopieren
				GenericService[] selections = new GenericService[selectionBox.SelectedItems.Count];
				// Snapshot of the selected services taken before the collections change.
				selectionBox.SelectedItems.CopyTo(selections,0);

				// 2.4 Selektionen in die neue Liste und an die richtige Stelle
				for( int i=selections.Length; i>0; i-- ) 
				{
					// Walks the selection backwards and inserts every entry at the same point, so
					// the moved block keeps its original order after the target row.
					GenericService service = selections[i-1];
					if( service.Name.Length==0 ) 
					{
						// Entries with an empty name are left where they are and reported after
						// the redraw. positionSelect counts only the entries that moved: target
						// index 3 with two moved entries gives 5.
						unnamedEntryError = true;
					}
					else
					{
						selectionList.MoveServiceTo(service,insertPoint,positionList);
						positionSelect++;
					}
				}

				// 3. Positionen in der Anzeigeliste setzen
				positionView.Position = positionSelect;
				selectionView.Position = positionSource;

				// 4. Anzeigen
				 redrawLists();
			}
			finally
			{
				// Runs on every path, including the early returns, so the save control follows
				// whether the right list has rows.
				saveEnabled( orderListChanged() );
			}

			if (unnamedEntryError)
			{
				// Shown after the finally block, so the lists are already redrawn when the message
				// appears.
				System.Windows.Forms.MessageBox.Show("Nicht konfigurierte Dienste können nicht verschoben werden.", this.Tag.ToString(),
					           System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// Exportiert die momentane Reihenfolge in eine Datei.
		/// </summary>
		private void exportFavoritList()
		{
			// Writes the whole right-side collection, including entries hidden by the filter.
			if (orderList == null)  return;
			if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				try
				{
					orderList.Serialize(saveFileDialog1.FileName);
				}
				catch(Exception ex)
				{
					AppRun.ShowErrorMessage("Datei konnte nicht gespeichert werden", ex);
				}
			}
		}

		/// <summary>
		/// Holt sich die Sortierung aus der anzugebenden Datei.
		/// </summary>
		private void importFavoritList()
		{
			// The current order must be saved or discarded first; the chosen path then drives
			// refreshLists and stays set until clearStatus runs.
			if (!ensureSaved())  return;
			if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				orderImportPath = openFileDialog1.FileName;
				refreshLists(true);
			}
		}

		/// <summary>
		/// Blockiert alle momentanen zu sehenden Sender - MCE macht von diesen Blockierungen aber nur bei Feeds gebrauch.
		/// </summary>
		private void blockAllServices()
		{
			// Sets IsBlocked on every entry still in the left collection, filtered or not; the
			// change reaches MCE only through the BlockedChanged check in saveFavoritList.
			if( mceList==null ) return;

			for( int i=0; i<mceList.Count; i++ ) 
			{
				mceList[i].IsBlocked = true;
			}
			redrawLists();
		}

		/// <summary>
		/// Alle nicht blockierten Sender in die zweite Liste verschieben - in der aktuell vom Anwender eingegebenen Reihenfolge
		/// </summary>
		private void moveAllNotBlocked()
		{
			// Liste der nicht blockierten Dienste
			System.Collections.ArrayList notBlockedList = new System.Collections.ArrayList();
			if( mceList==null || orderList==null ) return;
			try 
			{
				// Alle, die nicht geblockt sind, sammeln
				for (int i=0;i<mceList.Count;i++)
				{
					// Unblocked services are copied to a separate list first, so the loop index is
					// not disturbed as entries leave mceList.
					if (mceList[i] != null && !mceList[i].IsBlocked )
					{
						notBlockedList.Add(mceList[i]);
					}
				}

				// Da das Verschieben die Quellliste verändert,
				// muß mit der Kopie gearbeitet werden.
				for( int i=0; i<notBlockedList.Count; i++ )
				{
					// Int32.MaxValue is passed as the insert point to place each service at the
					// end of orderList, in collection order.
					mceList.MoveServiceTo((GenericService)notBlockedList[i],Int32.MaxValue,orderList);
				}
			}
			catch{}
	
			// Both selections go back to the first row after the bulk move.
			mceView.Position = 0;
			orderView.Position = 0;

			redrawLists();

			saveEnabled( orderListChanged() );
		}

		/// <summary>
		/// Löscht alle Verweise.
		/// </summary>
		private void clearStatus()
		{
			// Drops the import path and all four collections and views; redrawLists afterwards
			// only empties the boxes until refreshLists runs.
			orderImportPath = string.Empty;
			mceList   = null;
			mceView   = null;
			orderList = null;
			orderView = null;
		}

		/// <summary>
		/// Mapped die Kanäle der virtuellen Liste auf die Kanäle aus dem MCE-Service.
		/// </summary>
		/// <param name="originalServices"></param>
		/// <param name="virtualServices"></param>
		private void mapChannels(GenericServiceCollection originalServices, GenericServiceCollection virtualServices) 
		{
			// Keeps the file's order but uses the live channel objects. Names that are empty or
			// not found are dropped: a file with X, an empty name, Y (unknown) and Z gives X, Z on
			// the right, and X and Z leave the left collection.
			if( originalServices==null || virtualServices==null ) return;
			System.Collections.ArrayList mappedServices = new System.Collections.ArrayList(virtualServices.Count);

			// Sortierung nachbilden
			for (int i = 0; i < virtualServices.Count; i++) 
			{
				if( virtualServices[i].Name.Length>0 ) 
				{
					GenericService originalService = originalServices.FindByName(virtualServices[i].Name);
					if (originalService != null)
					{
						mappedServices.Add(originalService);
					}
				}
			}

			// Die virtuelle Liste auf die echte Liste hiermit umbiegen
			virtualServices.Clear();
			for (int i = 0; i < mappedServices.Count; i++) 
			{
				GenericService service = mappedServices[i] as GenericService;
				if( service!=null ) originalServices.MoveServiceTo(service,i,virtualServices);
			}
		}

		/// <summary>
		/// Inaktives Icon erzeugen
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private Image getInactive(Image source)
		{
			// Draws a disabled rendering of the source into a new bitmap of the same size; the
			// Graphics object is released and the caller owns the bitmap.
			Bitmap img = new Bitmap(source.Width,source.Height);
			Graphics gr = Graphics.FromImage(img);
			ControlPaint.DrawImageDisabled(gr,source,0,0,Color.Transparent);
			gr.Dispose();
			return img;
		}

		/// <summary>
		/// Prüft vor dem Deaktivieren oder beim Aufruf von "Neu Laden", ob die Sortierung im MCE neu angewendet werden soll.
		/// </summary>
		/// <returns>ok</returns>
		private bool ensureSaved()
		{
			// The prompt appears only when the right list has visible rows; otherwise the caller
			// continues at once.
			bool ret = true;
			if (orderListChanged())
			{
				// Yes saves first and lets the caller continue once the save went through. No
				// discards the changes. Cancel, closing the box or a failed save returns false, so
				// Deactivate, Refresh and import stop.
				System.Windows.Forms.DialogResult handleChange = System.Windows.Forms.MessageBox.Show(
					       "Die Liste wurde geändert. Möchten Sie die Änderungen speichern?", this.Tag.ToString(),
					       System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question);

				switch( handleChange )
				{
					case System.Windows.Forms.DialogResult.No:
						break;
					case System.Windows.Forms.DialogResult.Yes:
						saveFavoritList();
						ret = !orderListChanged();
						break;
					default: 
						ret = false;
						break;
				}
			}

			return ret;
		}

		/// <summary>
		/// Save-Steuerung
		/// </summary>
		/// <param name="enabled"></param>
		private void saveEnabled( bool enabled )
		{
			// Keeps the save link and the toolbar save button in the same state.
			lnkSaveFavoritList.Enabled = enabled;
			if( _saveButton!=null ) _saveButton.IsEnabled = enabled;
		}

		/// <summary>
		/// Steuerung links nach rechts
		/// </summary>
		/// <param name="enabled"></param>
		private void leftToRightEnabled( bool enabled )
		{
			// Keeps the left-to-right link and toolbar button in step; redrawLists sets both from
			// the left list's row count.
			lnkLeftToRight.Enabled = enabled;
			if( _leftButton!=null ) _leftButton.IsEnabled = enabled;
		}

		/// <summary>
		/// Steuerung rechts nach links
		/// </summary>
		/// <param name="enabled"></param>
		private void rightToLeftEnabled( bool enabled )
		{
			// Same for the right-to-left link and button, set from the right list's row count.
			lnkRightToLeft.Enabled = enabled;
			if( _rightButton!=null ) _rightButton.IsEnabled = enabled;
		}
		#endregion
	}
}
