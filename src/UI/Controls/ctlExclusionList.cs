/*
 * Lets the user manage which services appear: services reported by the service manager on the
 * left, entries of the exclusion list on the right, moved between the two by buttons,
 * double-clicks or the main form's toolbar. refreshLists builds both collections, from the service
 * manager and from either an imported file or the stored list, and wraps each in a
 * GenericServiceView. redrawLists then pushes each view's filtered and sorted contents into its
 * list box, and moveEntry changes the collections and redraws. The collections, views and import
 * path are shared state that clearStatus resets. Load must run before Activate so the toolbar
 * buttons exist to be wired, and Deactivate, Refresh, import and delete all go through
 * ensureSaved's save prompt first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Syretro.Mce.ExclusionLists;
using Syretro.Mce.Services;
using Syretro.Mce.mce2dvbs;
using SortOrder = Syretro.Mce.Services.SortOrder;

namespace Syretro.Mce.UI.Controls
{
    /// <summary>
    /// Summary description for ctlExclusionList.
    /// </summary>
    public class ctlExclusionList : System.Windows.Forms.UserControl, ILoadable
    {
        /// <summary>
        /// Outer margin in pixels on each side, used by the resize layout and as the left group's
        /// starting X.
        /// </summary>
        private const int BAND_WITH = 20;
        /// <summary>
        /// Horizontal gap in pixels between the two groups, where the transfer links sit.
        /// </summary>
        private const int SPACE_WITH = 50;

        private System.Windows.Forms.ListBox lstMceChannels;
        private System.Windows.Forms.ListBox lstExclusionList;
        private System.Windows.Forms.GroupBox groupMceChannals;
        private System.Windows.Forms.GroupBox groupExclusionLst;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.GroupBox groupSortMce;
        private System.Windows.Forms.RadioButton optNoSortMce;
        private System.Windows.Forms.GroupBox groupExList;
        private System.Windows.Forms.RadioButton optAscExList;
        private System.Windows.Forms.RadioButton optNoSortExList;
        private System.Windows.Forms.RadioButton optAscMce;
        private System.Windows.Forms.GroupBox groupFilterMce;
        private System.Windows.Forms.TextBox txtFilterMce;
        private System.Windows.Forms.GroupBox groupFilterExList;
        private System.Windows.Forms.TextBox txtFilterExList;
        private System.Windows.Forms.LinkLabel lnkLeftToRight;
        private System.Windows.Forms.LinkLabel lnkRightToLeft;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.LinkLabel lnkDeleteServices;
        private System.Windows.Forms.LinkLabel lnkExport;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.LinkLabel lnkAllBlocked;
        private System.Windows.Forms.LinkLabel lnkLeftReverse;
        private System.Windows.Forms.LinkLabel lnkRightReverse;
        private System.Windows.Forms.LinkLabel lnkImport;
        private System.Windows.Forms.LinkLabel lnkSaveExclusionList;
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Arrow images for the two transfer links; the inactive versions are greyed copies shown
        /// while a mouse button is held on a link.
        /// </summary>
        private Image leftActive = null;
        private Image leftInactive = null;
        private Image rightActive = null;
        private Image rightInactive = null;

        /// <summary>
        /// Both collections are rebuilt by refreshLists and set to null by clearStatus; moveEntry
        /// moves services between them.
        /// </summary>
        private ExclusionListCollection mceList = null;
        private ExclusionListCollection exList = null;
        /// <summary>
        /// Views over the two collections that hold the filter text, sort order and remembered
        /// position that redrawLists applies.
        /// </summary>
        private GenericServiceView mceView = null;
        private GenericServiceView exView = null;

        /// <summary>
        /// When this names an existing file, refreshLists reads the exclusion list from it instead
        /// of the stored list; any non-empty value makes exclusionListChanged report a change until
        /// clearStatus empties it.
        /// </summary>
        private String exclusionListImportPath = String.Empty;
        /// <summary>
        /// Set by refreshLists so the next redrawLists starts each list at the top instead of
        /// restoring the old scroll position; redrawLists clears it again.
        /// </summary>
        private Boolean _notRestoreListIndex = false;

        /// <summary>
        /// Toolbar buttons of the hosting main form, taken in Load; they stay null when the control
        /// is not inside frmMain, and then only the link labels act.
        /// </summary>
        private CommandBarButton _saveButton = null;
        private CommandBarButton _leftButton = null;
        private CommandBarButton _rightButton = null;

        public ctlExclusionList()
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

        #region Vom Komponenten-Designer generierter Code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lstMceChannels = new System.Windows.Forms.ListBox();
            this.lstExclusionList = new System.Windows.Forms.ListBox();
            this.groupMceChannals = new System.Windows.Forms.GroupBox();
            this.groupFilterMce = new System.Windows.Forms.GroupBox();
            this.txtFilterMce = new System.Windows.Forms.TextBox();
            this.groupSortMce = new System.Windows.Forms.GroupBox();
            this.optAscMce = new System.Windows.Forms.RadioButton();
            this.optNoSortMce = new System.Windows.Forms.RadioButton();
            this.groupExclusionLst = new System.Windows.Forms.GroupBox();
            this.groupFilterExList = new System.Windows.Forms.GroupBox();
            this.txtFilterExList = new System.Windows.Forms.TextBox();
            this.groupExList = new System.Windows.Forms.GroupBox();
            this.optAscExList = new System.Windows.Forms.RadioButton();
            this.optNoSortExList = new System.Windows.Forms.RadioButton();
            this.lblInfo = new System.Windows.Forms.Label();
            this.lnkLeftToRight = new System.Windows.Forms.LinkLabel();
            this.lnkRightToLeft = new System.Windows.Forms.LinkLabel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.lnkSaveExclusionList = new System.Windows.Forms.LinkLabel();
            this.lnkDeleteServices = new System.Windows.Forms.LinkLabel();
            this.lnkExport = new System.Windows.Forms.LinkLabel();
            this.lnkImport = new System.Windows.Forms.LinkLabel();
            this.lnkAllBlocked = new System.Windows.Forms.LinkLabel();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.lnkLeftReverse = new System.Windows.Forms.LinkLabel();
            this.lnkRightReverse = new System.Windows.Forms.LinkLabel();
            this.groupMceChannals.SuspendLayout();
            this.groupFilterMce.SuspendLayout();
            this.groupSortMce.SuspendLayout();
            this.groupExclusionLst.SuspendLayout();
            this.groupFilterExList.SuspendLayout();
            this.groupExList.SuspendLayout();
            this.SuspendLayout();
            // 
            // lstMceChannels
            // 
            this.lstMceChannels.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lstMceChannels.Location = new System.Drawing.Point(16, 144);
            this.lstMceChannels.Name = "lstMceChannels";
            this.lstMceChannels.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstMceChannels.Size = new System.Drawing.Size(288, 225);
            this.lstMceChannels.TabIndex = 0;
            this.lstMceChannels.DoubleClick += new System.EventHandler(this.MoveEntry_LeftToRight);
            this.lstMceChannels.MouseEnter += new System.EventHandler(this.Lists_MouseEnter);
            this.lstMceChannels.SelectedIndexChanged += new System.EventHandler(this.PositionChanged);
            // 
            // lstExclusionList
            // 
            this.lstExclusionList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lstExclusionList.Location = new System.Drawing.Point(16, 144);
            this.lstExclusionList.Name = "lstExclusionList";
            this.lstExclusionList.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstExclusionList.Size = new System.Drawing.Size(288, 225);
            this.lstExclusionList.TabIndex = 1;
            this.lstExclusionList.DoubleClick += new System.EventHandler(this.MoveEntry_RightToLeft);
            this.lstExclusionList.MouseEnter += new System.EventHandler(this.Lists_MouseEnter);
            this.lstExclusionList.SelectedIndexChanged += new System.EventHandler(this.PositionChanged);
            // 
            // groupMceChannals
            // 
            this.groupMceChannals.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.groupMceChannals.Controls.Add(this.groupFilterMce);
            this.groupMceChannals.Controls.Add(this.groupSortMce);
            this.groupMceChannals.Controls.Add(this.lstMceChannels);
            this.groupMceChannals.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupMceChannals.Location = new System.Drawing.Point(BAND_WITH, 96);
            this.groupMceChannals.Name = "groupMceChannals";
            this.groupMceChannals.Size = new System.Drawing.Size(320, 384);
            this.groupMceChannals.TabIndex = 2;
            this.groupMceChannals.TabStop = false;
            this.groupMceChannals.Text = "MCE Dienste";
            // 
            // groupFilterMce
            // 
            this.groupFilterMce.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupFilterMce.Controls.Add(this.txtFilterMce);
            this.groupFilterMce.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupFilterMce.Location = new System.Drawing.Point(16, 80);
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
            // groupSortMce
            // 
            this.groupSortMce.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupSortMce.Controls.Add(this.optAscMce);
            this.groupSortMce.Controls.Add(this.optNoSortMce);
            this.groupSortMce.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupSortMce.Location = new System.Drawing.Point(16, 24);
            this.groupSortMce.Name = "groupSortMce";
            this.groupSortMce.Size = new System.Drawing.Size(288, 48);
            this.groupSortMce.TabIndex = 1;
            this.groupSortMce.TabStop = false;
            this.groupSortMce.Text = "Sortieren";
            // 
            // optAscMce
            // 
            this.optAscMce.Location = new System.Drawing.Point(168, 16);
            this.optAscMce.Name = "optAscMce";
            this.optAscMce.TabIndex = 1;
            this.optAscMce.Tag = "1";
            this.optAscMce.Text = "Aufsteigend";
            this.optAscMce.CheckedChanged += new System.EventHandler(this.SortChanged);
            // 
            // optNoSortMce
            // 
            this.optNoSortMce.Checked = true;
            this.optNoSortMce.Location = new System.Drawing.Point(3, 16);
            this.optNoSortMce.Name = "optNoSortMce";
            this.optNoSortMce.Size = new System.Drawing.Size(133, 24);
            this.optNoSortMce.TabIndex = 0;
            this.optNoSortMce.TabStop = true;
            this.optNoSortMce.Tag = "0";
            this.optNoSortMce.Text = "Unsortiert (original)";
            this.optNoSortMce.CheckedChanged += new System.EventHandler(this.SortChanged);
            // 
            // groupExclusionLst
            // 
            this.groupExclusionLst.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.groupExclusionLst.Controls.Add(this.groupFilterExList);
            this.groupExclusionLst.Controls.Add(this.groupExList);
            this.groupExclusionLst.Controls.Add(this.lstExclusionList);
            this.groupExclusionLst.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupExclusionLst.Location = new System.Drawing.Point(376, 96);
            this.groupExclusionLst.Name = "groupExclusionLst";
            this.groupExclusionLst.Size = new System.Drawing.Size(320, 384);
            this.groupExclusionLst.TabIndex = 0;
            this.groupExclusionLst.TabStop = false;
            this.groupExclusionLst.Text = "ExclusionList";
            // 
            // groupFilterExList
            // 
            this.groupFilterExList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupFilterExList.Controls.Add(this.txtFilterExList);
            this.groupFilterExList.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupFilterExList.Location = new System.Drawing.Point(16, 80);
            this.groupFilterExList.Name = "groupFilterExList";
            this.groupFilterExList.Size = new System.Drawing.Size(288, 48);
            this.groupFilterExList.TabIndex = 3;
            this.groupFilterExList.TabStop = false;
            this.groupFilterExList.Text = "Filtern";
            // 
            // txtFilterExList
            // 
            this.txtFilterExList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFilterExList.Location = new System.Drawing.Point(8, 19);
            this.txtFilterExList.Name = "txtFilterExList";
            this.txtFilterExList.Size = new System.Drawing.Size(272, 20);
            this.txtFilterExList.TabIndex = 0;
            this.txtFilterExList.Text = "";
            this.txtFilterExList.TextChanged += new System.EventHandler(this.SortChanged);
            // 
            // groupExList
            // 
            this.groupExList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupExList.Controls.Add(this.optAscExList);
            this.groupExList.Controls.Add(this.optNoSortExList);
            this.groupExList.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupExList.Location = new System.Drawing.Point(16, 24);
            this.groupExList.Name = "groupExList";
            this.groupExList.Size = new System.Drawing.Size(288, 48);
            this.groupExList.TabIndex = 2;
            this.groupExList.TabStop = false;
            this.groupExList.Text = "Sortieren";
            // 
            // optAscExList
            // 
            this.optAscExList.Location = new System.Drawing.Point(168, 16);
            this.optAscExList.Name = "optAscExList";
            this.optAscExList.TabIndex = 1;
            this.optAscExList.Tag = "3";
            this.optAscExList.Text = "Aufsteigend";
            this.optAscExList.CheckedChanged += new System.EventHandler(this.SortChanged);
            // 
            // optNoSortExList
            // 
            this.optNoSortExList.Checked = true;
            this.optNoSortExList.Location = new System.Drawing.Point(3, 16);
            this.optNoSortExList.Name = "optNoSortExList";
            this.optNoSortExList.Size = new System.Drawing.Size(133, 24);
            this.optNoSortExList.TabIndex = 0;
            this.optNoSortExList.TabStop = true;
            this.optNoSortExList.Tag = "2";
            this.optNoSortExList.Text = "Unsortiert (original)";
            this.optNoSortExList.CheckedChanged += new System.EventHandler(this.SortChanged);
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
            this.toolTip1.SetToolTip(this.lnkLeftToRight, "Der Eintrag wird in der ExclusionList nach dem ersten markierten Eintrag eingefüg" +
                    "t.");
            this.lnkLeftToRight.Click += new System.EventHandler(this.MoveEntry_LeftToRight);
            this.lnkLeftToRight.MouseUp += new MouseEventHandler(this.links_MouseUp);
            this.lnkLeftToRight.MouseDown += new MouseEventHandler(this.links_MouseDown);
            // 
            // lnkRightToLeft
            // 
            this.lnkRightToLeft.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lnkRightToLeft.Location = new System.Drawing.Point(352, 320);
            this.lnkRightToLeft.Name = "lnkRightToLeft";
            this.lnkRightToLeft.Size = new System.Drawing.Size(24, 16);
            this.lnkRightToLeft.TabIndex = 5;
            this.toolTip1.SetToolTip(this.lnkRightToLeft, "Der Eintrag wird in der Kanalliste nach dem ersten markierten Eintrag eingefügt.");
            this.lnkRightToLeft.Click += new System.EventHandler(this.MoveEntry_RightToLeft);
            this.lnkRightToLeft.MouseUp += new MouseEventHandler(this.links_MouseUp);
            this.lnkRightToLeft.MouseDown += new MouseEventHandler(this.links_MouseDown);
            // 
            // lnkSaveExclusionList
            // 
            this.lnkSaveExclusionList.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkSaveExclusionList.Enabled = false;
            this.lnkSaveExclusionList.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.lnkSaveExclusionList.Location = new System.Drawing.Point(560, 488);
            this.lnkSaveExclusionList.Name = "lnkSaveExclusionList";
            this.lnkSaveExclusionList.Size = new System.Drawing.Size(136, 24);
            this.lnkSaveExclusionList.TabIndex = 6;
            this.lnkSaveExclusionList.TabStop = true;
            this.lnkSaveExclusionList.Text = "ExclusionList speichern";
            this.lnkSaveExclusionList.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolTip1.SetToolTip(this.lnkSaveExclusionList, "ExclusionList wird in die Registry eingetragen");
            this.lnkSaveExclusionList.VisitedLinkColor = System.Drawing.Color.Blue;
            this.lnkSaveExclusionList.Click += new System.EventHandler(this.lnkSaveExclusionList_LinkClicked);
            // 
            // lnkDeleteServices
            // 
            this.lnkDeleteServices.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Bottom)));
            this.lnkDeleteServices.ImageAlign = System.Drawing.ContentAlignment.TopRight;
            this.lnkDeleteServices.Location = new System.Drawing.Point(32, 552);
            this.lnkDeleteServices.Name = "lnkDeleteServices";
            this.lnkDeleteServices.Size = new System.Drawing.Size(128, 24);
            this.lnkDeleteServices.TabIndex = 7;
            this.lnkDeleteServices.TabStop = true;
            this.lnkDeleteServices.Text = "Alle Dienste löschen";
            this.lnkDeleteServices.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolTip1.SetToolTip(this.lnkDeleteServices, "Alle Dienste werden direkt in MCE gelöscht. VORSICHT! Danach muss man einen neuen" +
                    " Scan in MCE durchfüren.");
            this.lnkDeleteServices.VisitedLinkColor = System.Drawing.Color.Blue;
            this.lnkDeleteServices.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkDeleteServices_LinkClicked);
            // 
            // lnkExport
            // 
            this.lnkExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkExport.Location = new System.Drawing.Point(544, 528);
            this.lnkExport.Name = "lnkExport";
            this.lnkExport.Size = new System.Drawing.Size(152, 24);
            this.lnkExport.TabIndex = 8;
            this.lnkExport.TabStop = true;
            this.lnkExport.Text = "ExclusionList exportieren";
            this.lnkExport.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.toolTip1.SetToolTip(this.lnkExport, "ExclusionList wird in eine Datei geschrieben.");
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
            this.lnkImport.Text = "ExclusionList importieren";
            this.lnkImport.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolTip1.SetToolTip(this.lnkImport, "ExclusionList wird aus einer Datei gelesen.");
            this.lnkImport.VisitedLinkColor = System.Drawing.Color.Blue;
            this.lnkImport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkImport_LinkClicked);
            // 
            // lnkAllBlocked
            // 
            this.lnkAllBlocked.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.lnkAllBlocked.Location = new System.Drawing.Point(216, 552);
            this.lnkAllBlocked.Name = "lnkAllBlocked";
            this.lnkAllBlocked.Size = new System.Drawing.Size(296, 24);
            this.lnkAllBlocked.TabIndex = 10;
            this.lnkAllBlocked.TabStop = true;
            this.lnkAllBlocked.Text = "Alle blockierten Dienste in die ExclusionList übernehmen";
            this.lnkAllBlocked.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolTip1.SetToolTip(this.lnkAllBlocked, "Alle blockieren Dienste werden in die rechte Liste verschoben");
            this.lnkAllBlocked.VisitedLinkColor = System.Drawing.Color.Blue;
            this.lnkAllBlocked.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkAllBlocked_LinkClicked);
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
            this.lnkLeftReverse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Bottom)));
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
            // ctlExclusionList
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.lnkRightReverse);
            this.Controls.Add(this.lnkLeftReverse);
            this.Controls.Add(this.lnkAllBlocked);
            this.Controls.Add(this.lnkImport);
            this.Controls.Add(this.lnkExport);
            this.Controls.Add(this.lnkDeleteServices);
            this.Controls.Add(this.lnkSaveExclusionList);
            this.Controls.Add(this.lnkRightToLeft);
            this.Controls.Add(this.lnkLeftToRight);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.groupMceChannals);
            this.Controls.Add(this.groupExclusionLst);
            this.Name = "ctlExclusionList";
            this.Size = new System.Drawing.Size(728, 592);
            this.Tag = "ExclusionList";
            this.Resize += new System.EventHandler(this.ctlChannels_Resize);
            this.MouseUp += new MouseEventHandler(this.links_MouseUp);
            this.MouseDown += new MouseEventHandler(this.links_MouseDown);
            this.groupMceChannals.ResumeLayout(false);
            this.groupFilterMce.ResumeLayout(false);
            this.groupSortMce.ResumeLayout(false);
            this.groupExclusionLst.ResumeLayout(false);
            this.groupFilterExList.ResumeLayout(false);
            this.groupExList.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Returns the instance cached by CtlManager, creating and registering one on the first
        /// call, so later callers share the same control and its loaded state.
        /// </summary>
        public static ctlExclusionList CreateInstance()
        {
            Control ctl = CtlManager.GetControl(typeof(ctlExclusionList));
            if (ctl == null)
            {
                ctl = new ctlExclusionList();
                CtlManager.RegisterNewControl(typeof(ctlExclusionList), ctl);
            }
            return (ctlExclusionList)ctl;
        }

        #region ILoadable Members

        /// <summary>
        /// Goes through Deactivate, so unloading can be refused when the user cancels the save
        /// prompt.
        /// </summary>
        public bool Unload()
        {
            return Deactivate();
        }

        /// <summary>
        /// Enables the toolbar buttons and subscribes their Click events; Deactivate unsubscribes
        /// the same handlers, so the two must be called in pairs or a click would run a move twice.
        /// </summary>
        public bool Activate()
        {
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

            // Reloads both lists without the wait form.
            refreshLists(false);
            return true;
        }

        /// <summary>
        /// Returns false when the user cancels the save prompt or the save fails, leaving the state
        /// and toolbar wiring unchanged so the caller can keep this page active.
        /// </summary>
        public bool Deactivate()
        {

            bool ret = ensureSaved();
            if (ret)
            {
                // Dropping the loaded lists here means the next Activate reloads from the service
                // manager and the stored list.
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
            return ret;

        }

        /// <summary>
        /// Offers to save pending changes, then discards the state, including any import path, and
        /// reloads with the wait form shown.
        /// </summary>
        void ILoadable.Refresh()
        {
            if (!ensureSaved()) return;

            clearStatus();
            refreshLists();
        }

        /// <summary>
        /// Prepares texts, images and toolbar buttons; it needs the control already placed in
        /// frmMain, otherwise the buttons stay null.
        /// </summary>
        bool ILoadable.Load()
        {
            this.lblInfo.Text = "Hier kann man die Dienste, die in MCE grundsätzlich zur Verfügung stehen, verwalten. Links werden die Dienste aufgelistet, die in MCE gefunden wurden. Rechts werden die Dienste aufgelistet, die in der ExclusionList stehen. Durch verschieben der Dienste  aus einer Liste in die andere kann man bestimmen, ob entsprechende Dienste in MCE angezeigt werden. Die Änderungen werden erst dann sichtbar, wenn man einen neuen Scan in MCE durchführt. Dabei muss man die vorhandenen Dienste löschen.";

            leftActive = frmMain.Images.Forward;
            rightActive = frmMain.Images.Back;
            // Greyed copies are built once here and reused by the mouse-down handler.
            leftInactive = getInactive(leftActive);
            rightInactive = getInactive(rightActive);

            this.lnkLeftToRight.Image = leftActive;
            this.lnkRightToLeft.Image = rightActive;

            this.lnkSaveExclusionList.Image = frmMain.Images.Save;
            this.lnkDeleteServices.Image = frmMain.Images.Delete;

            this.lnkLeftReverse.Image = frmMain.Images.Undo;
            this.lnkRightReverse.Image = frmMain.Images.Redo;

            frmMain main = this.TopLevelControl as frmMain;
            if (main != null)
            {
                _leftButton = main.LeftButton;
                _rightButton = main.RightButton;
                _saveButton = main.SaveButton;
            }

            return true;
        }

        public string HelpKeyword
        {
            get { return "03_ExclusionList.htm"; }
        }

        #endregion

        #region Local Member

        /// <summary>
        /// Splits the width between the two groups; at a width of 728 each group gets (728 - 40 -
        /// 50) / 2 = 319 pixels, the left starting at 20 and the right at 389.
        /// </summary>
        private void ctlChannels_Resize(object sender, System.EventArgs e)
        {
            Form f = this.TopLevelControl as Form;
            if (f == null) return;
            // A minimized window reports a shrunken size, which would otherwise be written into
            // the layout.
            if (f.WindowState == FormWindowState.Minimized) return;

            int groupWidth = (this.Width - 2 * BAND_WITH - SPACE_WITH) / 2;

            this.groupMceChannals.Width = groupWidth;
            this.groupMceChannals.Left = BAND_WITH;

            this.groupExclusionLst.Width = groupWidth;
            // The right group starts after the left margin, the left group and the 50-pixel gap
            // between them.
            this.groupExclusionLst.Left = BAND_WITH + SPACE_WITH + groupWidth;

            // Places the transfer links around the vertical middle of the left list: with group
            // top 96, list top 144, list height 225 and link height 16 this gives 240 + 112 - 32 -
            // 10 = 310.
            int linkTop = this.groupMceChannals.Top + this.lstMceChannels.Top;
            linkTop = linkTop + this.lstMceChannels.Height / 2 - this.lnkLeftToRight.Height * 2 - 10;
            // When the lists are too short the links keep their previous position instead of
            // moving above the group's top.
            if (linkTop > this.groupMceChannals.Top)
            {
                this.lnkLeftToRight.Top = linkTop;
                this.lnkRightToLeft.Top = this.lnkLeftToRight.Top + this.lnkLeftToRight.Height + 10;
            }

            // Keeps the right list's reverse-selection link aligned with the left edge of the
            // exclusion list box.
            this.lnkRightReverse.Left = this.groupExclusionLst.Left + this.lstExclusionList.Left;
        }

        /// <summary>
        /// Focuses whichever list the pointer enters, so it takes keyboard input without a click.
        /// </summary>
        private void Lists_MouseEnter(object sender, System.EventArgs e)
        {
            ((Control)sender).Focus();
        }

        /// <summary>
        /// Shared by both filter boxes and all four sort radio buttons; a radio switch raises
        /// CheckedChanged on both buttons, so it redraws twice.
        /// </summary>
        private void SortChanged(object sender, System.EventArgs e)
        {
            redrawLists();
        }

        /// <summary>
        /// Also hooked on the control itself, where neither branch matches and nothing happens.
        /// </summary>
        private void links_MouseDown(object sender, MouseEventArgs e)
        {
            if (sender == lnkLeftToRight) { this.lnkLeftToRight.Image = leftInactive; return; }
            if (sender == lnkRightToLeft) { this.lnkRightToLeft.Image = rightInactive; return; }
        }

        private void links_MouseUp(object sender, MouseEventArgs e)
        {
            if (sender == lnkLeftToRight) { this.lnkLeftToRight.Image = leftActive; return; }
            if (sender == lnkRightToLeft) { this.lnkRightToLeft.Image = rightActive; return; }
        }

        /// <summary>
        /// Shared by the left list's double-click, the link and the toolbar button.
        /// </summary>
        private void MoveEntry_LeftToRight(object sender, System.EventArgs e)
        {
            moveEntry(true);
        }

        private void MoveEntry_RightToLeft(object sender, System.EventArgs e)
        {
            moveEntry(false);
        }

        private void lnkDeleteServices_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // The reload after deleting reads the stored list, so unsaved moves are offered for
            // saving first.
            if (!ensureSaved()) return;
            // Uses the default warning text and reloads the lists after deleting.
            deleteAllServices(null, true);
        }

        private void lnkSaveExclusionList_LinkClicked(object sender, System.EventArgs e)
        {
            saveExclusionList();
        }

        private void lnkExport_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            exportExclusionList();
        }

        private void lnkImport_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            importExclusionList();
        }

        /// <summary>
        /// Moves every blocked service that has a name from the left list to the end of the
        /// exclusion list, then redraws and updates the save state.
        /// </summary>
        private void lnkAllBlocked_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            if (mceList == null) return;

            bool empty = false;
            // End position is taken before the loop, so every moved service is inserted at the
            // same index.
            int end = exList.Count;
            // Going from the last entry to the first keeps the indices still to be visited valid
            // if MoveServiceTo takes the entry out of mceList.
            for (int i = mceList.Count - 1; i > -1; i--)
            {
                if (mceList[i].IsBlocked)
                {
                    // A service without a name counts as not configured and stays put; the user is
                    // told once after the loop.
                    if (mceList[i].Name.Length == 0)
                    {
                        empty = true;
                    }
                    else
                    {
                        // Inserting each one at the old end of the exclusion list, in front of
                        // the one moved before it, keeps the blocked services in their order.
                        mceList.MoveServiceTo(mceList[i], end, exList);
                    }
                }
            }

            redrawLists();
            saveEnabled(exclusionListChanged());

            if (empty)
            {
                MessageBox.Show("Nicht konfigurierte Dienste können nicht verschoben werden.", this.Tag.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Stores the list box's selected index in the matching view, so redrawLists can select it
        /// again after repopulating; with several items selected this is the lowest index, and -1
        /// when none.
        /// </summary>
        private void PositionChanged(object sender, System.EventArgs e)
        {
            ListBox ls = sender as ListBox;
            if (ls == null) return;

            GenericServiceView serviceView = (ls == this.lstMceChannels) ? mceView : exView;

            if (serviceView != null) serviceView.Position = ls.SelectedIndex;
        }

        /// <summary>
        /// Inverts the selection of every item in the list next to the clicked link; BeginUpdate
        /// and EndUpdate make the list repaint once instead of per item.
        /// </summary>
        private void lnkReverse_Click(object sender, System.EventArgs e)
        {
            LinkLabel lnkLabel = sender as LinkLabel;
            if (lnkLabel == null) return;

            ListBox listBox = (lnkLabel == lnkLeftReverse) ? lstMceChannels : lstExclusionList;

            listBox.BeginUpdate();
            for (int i = 0; i < listBox.Items.Count; i++)
            {
                listBox.SetSelected(i, !listBox.GetSelected(i));
            }
            listBox.EndUpdate();
        }
        #endregion

        #region Local Methods

        /// <summary>
        /// Same as refreshLists(true), which shows the wait form while loading.
        /// </summary>
        private void refreshLists() { refreshLists(true); }
        /// <summary>
        /// Rebuilds both collections and views and redraws; a failed import becomes a
        /// FormatException that clears the state and reloads from the stored list, and any other
        /// failure empties both list boxes and reports the error.
        /// </summary>
        private void refreshLists(Boolean withWait)
        {
            try
            {
                try
                {
                    if (withWait) ctlWaitForm.ShowWait(this);
                    // Set before redrawLists so the fresh lists are not scrolled to the old
                    // positions.
                    _notRestoreListIndex = true;

                    mceList = new ExclusionListCollection(AppRun.ServiceManager.GetGenericServices());

                    if (File.Exists(exclusionListImportPath))
                    {
                        try
                        {
                            exList = new ExclusionListCollection();
                            exList.Deserialize(exclusionListImportPath);
                            // An imported list differs from the stored one, so saving is offered
                            // right away.
                            saveEnabled(true);
                        }
                        catch
                        {
                            // Turns any read failure into the FormatException handled below.
                            throw new FormatException();
                        }
                    }
                    else
                    {
                        exList = new ExclusionListCollection();
                        exList.Open();
                        saveEnabled(false);
                    }

                    // Runs after both collections exist and before the views are built over them.
                    exList.SynchronizeCollections(mceList);

                    mceView = new GenericServiceView(mceList);
                    exView = new GenericServiceView(exList);

                    redrawLists();
                }
                finally
                {
                    if (withWait) ctlWaitForm.HideWait(this);
                }
            }
            catch (FormatException)
            {
                // clearStatus empties the import path, so the reload below takes the stored-list
                // branch and cannot fail the same way again.
                clearStatus();
                refreshLists();
                MessageBox.Show("Unbekanntes Format.", Tag.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                this.lstExclusionList.Items.Clear();
                this.lstMceChannels.Items.Clear();
                AppRun.ShowErrorMessage("Die Applikation konnte auf MCE nicht zugreifen.", ex);
            }

        }

        /// <summary>
        /// Empties both list boxes when nothing is loaded; otherwise applies each filter and sort
        /// order, repopulates and reselects the view's position, then enables a transfer direction
        /// only when its source list has items.
        /// </summary>
        private void redrawLists()
        {
            if (mceView == null || exView == null)
            {
                this.lstExclusionList.Items.Clear();
                this.lstMceChannels.Items.Clear();
                return;
            }

            try
            {
                mceView.BeginInit();
                mceView.DisplayNameFilter = this.txtFilterMce.Text;
                mceView.DisplayNameSortOrder = optNoSortMce.Checked ? SortOrder.NoSort : SortOrder.SortAscending;
                mceView.EndInit();

                // Scroll position is read before the list is cleared and restored after refilling,
                // clamped to the last item: a TopIndex of 40 with 25 new items becomes 24.
                int topIndexMce = this.lstMceChannels.TopIndex;

                this.lstMceChannels.BeginUpdate();
                this.lstMceChannels.Items.Clear();
                this.lstMceChannels.Items.AddRange(mceView.ToArray());
                if (this.lstMceChannels.Items.Count > 0 && !_notRestoreListIndex)
                {
                    if (topIndexMce > (this.lstMceChannels.Items.Count - 1)) topIndexMce = (this.lstMceChannels.Items.Count - 1);
                    this.lstMceChannels.TopIndex = topIndexMce;
                }
                this.lstMceChannels.SelectedIndex = mceView.Position;

            }
            finally
            {
                this.lstMceChannels.EndUpdate();
                leftToRightEnabled(this.lstMceChannels.Items.Count > 0);
            }

            try
            {
                exView.BeginInit();
                exView.DisplayNameFilter = this.txtFilterExList.Text;
                exView.DisplayNameSortOrder = optNoSortExList.Checked ? SortOrder.NoSort : SortOrder.SortAscending;
                exView.EndInit();

                int topIndexEx = this.lstExclusionList.TopIndex;

                this.lstExclusionList.BeginUpdate();
                this.lstExclusionList.Items.Clear();
                this.lstExclusionList.Items.AddRange(exView.ToArray());
                if (this.lstExclusionList.Items.Count > 0 && !_notRestoreListIndex)
                {
                    if (topIndexEx > (this.lstExclusionList.Items.Count - 1)) topIndexEx = (this.lstExclusionList.Items.Count - 1);
                    this.lstExclusionList.TopIndex = topIndexEx;
                }
                this.lstExclusionList.SelectedIndex = exView.Position;
            }
            finally
            {
                // Cleared in the finally after the second list, so exactly one redraw skips
                // restoring the scroll position, even if it throws.
                _notRestoreListIndex = false;
                this.lstExclusionList.EndUpdate();
                rightToLeftEnabled(this.lstExclusionList.Items.Count > 0);
            }
        }

        /// <summary>
        /// Reports a pending change when a file has been imported or the loaded exclusion list has
        /// changed; false when nothing is loaded.
        /// </summary>
        private bool exclusionListChanged()
        {
            if (exclusionListImportPath.Length > 0) return true;

            if (exList == null) return false;
            return exList.HasChanged;
        }

        /// <summary>
        /// Stores the exclusion list, offers to delete the existing services, then clears the state
        /// and reloads; a failed save is reported here and leaves the state untouched, so
        /// exclusionListChanged still reports the change.
        /// </summary>
        private void saveExclusionList()
        {
            if (exList == null) return;

            try
            {
                exList.Save();
                string msg = "InclusionList wurde übernommen. Damit die Änderungen sichtbar werden, müssen Sie in MCE den Suchvorgang nach neuen Diensten durchführen. Alle bestehenden Dienste müssen dabei gelöscht werden. Sie können die bestehenden Dienste in MCE oder direkt hier löschen. Möchten Sie die bestehenden Dienste jetzt löschen? ";
                // No reload is requested here because refreshLists follows anyway.
                deleteAllServices(msg, false);
                clearStatus();
                saveEnabled(false);
                refreshLists();
            }
            catch (Exception ex)
            {
                AppRun.ShowErrorMessage("Speichern ist fehlgeschlagen.", ex);
            }
        }

        /// <summary>
        /// Moves the selected source items into the other collection right after the single
        /// selected target item, or into an empty target; services without a name are skipped and
        /// reported after the move.
        /// </summary>
        private void moveEntry(bool leftToRight)
        {
            Boolean emptyMove = false;

            ListBox lsSource = leftToRight ? this.lstMceChannels : this.lstExclusionList;
            ListBox lsDest = leftToRight ? this.lstExclusionList : this.lstMceChannels;

            ExclusionListCollection source = leftToRight ? mceList : exList;
            ExclusionListCollection dest = leftToRight ? exList : mceList;

            GenericServiceView viewSource = leftToRight ? mceView : exView;
            GenericServiceView viewDest = leftToRight ? exView : mceView;

            if (source == null || dest == null || viewSource == null || viewDest == null) return;

            try
            {
                if (lsSource.SelectedIndices.Count == 0) return;
                if (lsDest.Items.Count > 0 && lsDest.SelectedItems.Count == 0) { MessageBox.Show("Bitte wählen Sie einen Eintrag in der Zielliste aus. Die Einträge aus der Quelliste werden nach diesem eingefügt.", this.Tag.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation); return; }
                if (lsDest.SelectedItems.Count > 1) { MessageBox.Show("Sie haben mehrere Einträge in der Zielliste ausgewählt. Bitte wählen Sie EINEN Eintrag in der Zielliste aus. Die Einträge aus der Quelliste werden nach diesem eingefügt.", this.Tag.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation); return; }

                // The insert position is an index in the collection, not the view, so with a
                // filter or sort on, items land after the chosen entry in the collection's own
                // order.
                int destStart = dest.IndexOf(lsDest.SelectedItem) + 1;
                int destNextSelect = lsDest.SelectedIndex;
                // Taken before moving, this view index lets the source selection fall on the entry
                // that moves up into the gap.
                int sourceNextSelect = viewSource.IndexOf(lsSource.SelectedItems[0]);

                GenericService[] toMove = new GenericService[lsSource.SelectedItems.Count];
                lsSource.SelectedItems.CopyTo(toMove, 0);

                // Inserting from the last selected item to the first at the same index keeps their
                // order: A, B, C moved to 4 go in as C, then B, then A, leaving A, B, C at 4 to 6.
                for (int i = toMove.Length; i > 0; i--)
                {
                    GenericService src = toMove[i - 1];

                    if (src.Name.Length == 0)
                    {
                        emptyMove = true;
                        continue;
                    }

                    source.MoveServiceTo(src, destStart, dest);
                    // Counts each moved item from the target's selected index, so with the target
                    // at index 3 and three items moved the selection goes to 6.
                    ++destNextSelect;
                }

                viewDest.Position = destNextSelect;
                viewSource.Position = sourceNextSelect;

                redrawLists();
            }
            finally
            {
                // Runs on the early returns too, so the save link always reflects the current
                // state.
                saveEnabled(exclusionListChanged());
            }
            if (emptyMove)
            {
                MessageBox.Show("Nicht konfigurierte Dienste können nicht verschoben werden.", this.Tag.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Writes the exclusion list as held in memory, including unsaved moves, to the chosen file
        /// without changing the save state.
        /// </summary>
        private void exportExclusionList()
        {
            if (exList == null) return;

            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    exList.Serialize(saveFileDialog1.FileName);
                }
                catch (Exception ex)
                {
                    AppRun.ShowErrorMessage("Datei konnte nicht gespeichert werden", ex);
                }
            }
        }

        /// <summary>
        /// Pending changes are offered for saving first, because the reload replaces the exclusion
        /// list with the file's contents.
        /// </summary>
        private void importExclusionList()
        {
            if (!ensureSaved()) return;

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    exclusionListImportPath = openFileDialog1.FileName;
                    // refreshLists reports its own failures; the catch below handles anything that
                    // still escapes it.
                    refreshLists();
                }
                catch
                {
                    MessageBox.Show("Unbekanntes Format.", Tag.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    redrawLists();
                }
            }
        }

        /// <summary>
        /// Does nothing when no services are loaded; asks with No as the default button, and hides
        /// the wait form in finally even when deleting fails.
        /// </summary>
        private void deleteAllServices(string msg, bool refresh)
        {
            if (this.mceList == null || this.mceList.Count == 0) return;

            if (msg == null || msg.Length == 0) msg = "Alle Dienste werden direkt in MCE gelöscht. VORSICHT! Danach muss man einen neuen Scan in MCE durchfüren. Möchten Sie alle Dienste in MCE löschen?";

            if (MessageBox.Show(msg, this.Tag.ToString(), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                try
                {
                    ctlWaitForm.ShowWait(this);
                    AppRun.ServiceManager.DeleteAllServices();
                    if (refresh) refreshLists();
                }
                catch (Exception ex)
                {
                    AppRun.ShowErrorMessage("Löschen ist fehlgeschlagen.", ex);
                }
                finally
                {
                    ctlWaitForm.HideWait(this);
                }
            }
        }

        /// <summary>
        /// After this, redrawLists empties both list boxes and exclusionListChanged returns false
        /// until the next load.
        /// </summary>
        private void clearStatus()
        {
            this.exclusionListImportPath = string.Empty;
            mceList = null;
            mceView = null;
            exList = null;
            exView = null;
        }

        /// <summary>
        /// Draws a greyed copy of the image onto a new bitmap of the same size and hands it to the
        /// caller.
        /// </summary>
        private Image getInactive(Image source)
        {

            Bitmap dest = new Bitmap(source.Width, source.Height);
            Graphics g = Graphics.FromImage(dest);
            ControlPaint.DrawImageDisabled(g, source, 0, 0, Color.Transparent);

            g.Dispose();
            return dest;
        }

        private bool ensureSaved()
        {
            // True when nothing changed, so callers continue without a prompt.
            bool ret = true;
            if (exclusionListChanged())
            {
                // Yes saves and continues once the save went through, No discards the changes and
                // continues, and Cancel or a failed save stops the caller.
                switch (MessageBox.Show("ExclusionList wurde geändert. Möchten Sie die Änderungen speichern?", Tag.ToString(), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
                {
                    case DialogResult.Cancel:
                        ret = false;
                        break;
                    case DialogResult.Yes:
                        saveExclusionList();
                        // saveExclusionList catches its own errors, so success is judged by
                        // checking again whether changes remain.
                        ret = !exclusionListChanged();
                        break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Keeps the save link and the toolbar save button in step.
        /// </summary>
        private void saveEnabled(bool enabled)
        {
            this.lnkSaveExclusionList.Enabled = enabled;
            if (_saveButton != null) _saveButton.IsEnabled = enabled;
        }

        /// <summary>
        /// Keeps the left-to-right link and toolbar button in step.
        /// </summary>
        private void leftToRightEnabled(bool enabled)
        {
            this.lnkLeftToRight.Enabled = enabled;
            if (_leftButton != null) _leftButton.IsEnabled = enabled;
        }

        /// <summary>
        /// Keeps the right-to-left link and toolbar button in step.
        /// </summary>
        private void rightToLeftEnabled(bool enabled)
        {
            this.lnkRightToLeft.Enabled = enabled;
            if (_rightButton != null) _rightButton.IsEnabled = enabled;
        }

        #endregion
    }
}
