/*
 * Lets the user mark MCE services as blocked or unblocked through the check boxes of a list,
 * filter the list by name and blocked state, sort it by column and save the result. Activate loads
 * the services from AppRun.ServiceManager into mceList and wraps them in a GenericServiceView, and
 * redrawLists rebuilds the ListView rows from that view. Check boxes and the bulk links write
 * IsBlocked straight onto the loaded service objects. hasChanged scans them for BlockedChanged to
 * enable both the local save link and the command-bar save button. Deactivate and Refresh pass
 * through ensureSaved, so unsaved edits are offered for saving before the data is dropped or
 * reloaded.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Syretro.Mce;
using Syretro.Mce.Services;
using Syretro.Mce.mce2dvbs;

namespace Syretro.Mce.UI.Controls {
    public class ctlBlockServices : System.Windows.Forms.UserControl, ILoadable {
        private System.Windows.Forms.GroupBox groupMceChannals;
        private System.Windows.Forms.ColumnHeader colBlock;
        private System.Windows.Forms.ColumnHeader colName;
        private System.Windows.Forms.ListView lstMceServices;
        private System.Windows.Forms.GroupBox groupFilterMce;
        private System.Windows.Forms.TextBox txtFilterMce;
        private System.Windows.Forms.GroupBox groupSortMce;
        private System.Windows.Forms.Label lblinfo;
        private System.Windows.Forms.LinkLabel lnkLeftReverse;
        private System.Windows.Forms.RadioButton optBlockedOnly;
        private System.Windows.Forms.RadioButton optShowAll;
        private System.Windows.Forms.RadioButton optUnBlockedOnly;
        private System.Windows.Forms.LinkLabel lnkSave;
        private System.Windows.Forms.LinkLabel lnkSelectAll;
        private System.Windows.Forms.LinkLabel lnkDeselectAll;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Service objects loaded by refreshLists; null before the first load and after resetState.
        /// Every edit is written into these objects, and hasChanged and saveChanges read it back
        /// from them.
        /// </summary>
        private Services.GenericServiceCollection mceList = null;
        /// <summary>
        /// Filtered and sorted view over mceList; the ListView rows are built from it in view
        /// order, so a row index is only meaningful against the current view.
        /// </summary>
        private GenericServiceView mceView = null;

        /// <summary>
        /// True while redrawLists fills the list, so the ItemCheck events raised by setting
        /// item.Checked are ignored instead of being written back to the services.
        /// </summary>
        bool initPhase = false;
        /// <summary>
        /// Set by the Load event; until then lstMceServices_ItemCheck ignores every check change.
        /// </summary>
        bool loadComplete = false;
        /// <summary>
        /// Set by refreshLists so the redraw after a fresh load starts at the top instead of
        /// restoring the old scroll position; redrawLists clears it again in its finally block.
        /// </summary>
        bool _notRestoreListIndex = false;

        // Save button in command bar
        CommandBarButton _saveButton = null;

        public ctlBlockServices() {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }
        
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.groupMceChannals = new System.Windows.Forms.GroupBox();
            this.lstMceServices = new System.Windows.Forms.ListView();
            this.colBlock = new System.Windows.Forms.ColumnHeader();
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.groupFilterMce = new System.Windows.Forms.GroupBox();
            this.txtFilterMce = new System.Windows.Forms.TextBox();
            this.groupSortMce = new System.Windows.Forms.GroupBox();
            this.optUnBlockedOnly = new System.Windows.Forms.RadioButton();
            this.optBlockedOnly = new System.Windows.Forms.RadioButton();
            this.optShowAll = new System.Windows.Forms.RadioButton();
            this.lblinfo = new System.Windows.Forms.Label();
            this.lnkSave = new System.Windows.Forms.LinkLabel();
            this.lnkLeftReverse = new System.Windows.Forms.LinkLabel();
            this.lnkSelectAll = new System.Windows.Forms.LinkLabel();
            this.lnkDeselectAll = new System.Windows.Forms.LinkLabel();
            this.groupMceChannals.SuspendLayout();
            this.groupFilterMce.SuspendLayout();
            this.groupSortMce.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupMceChannals
            // 
            this.groupMceChannals.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.groupMceChannals.Controls.Add(this.lstMceServices);
            this.groupMceChannals.Controls.Add(this.groupFilterMce);
            this.groupMceChannals.Controls.Add(this.groupSortMce);
            this.groupMceChannals.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupMceChannals.Location = new System.Drawing.Point(8, 80);
            this.groupMceChannals.Name = "groupMceChannals";
            this.groupMceChannals.Size = new System.Drawing.Size(768, 432);
            this.groupMceChannals.TabIndex = 3;
            this.groupMceChannals.TabStop = false;
            this.groupMceChannals.Text = "MCE Dienste";
            // 
            // lstMceServices
            // 
            this.lstMceServices.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.lstMceServices.CheckBoxes = true;
            this.lstMceServices.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							  this.colBlock,
																							  this.colName});
            this.lstMceServices.FullRowSelect = true;
            this.lstMceServices.HideSelection = false;
            this.lstMceServices.Location = new System.Drawing.Point(16, 144);
            this.lstMceServices.MultiSelect = false;
            this.lstMceServices.Name = "lstMceServices";
            this.lstMceServices.Size = new System.Drawing.Size(736, 272);
            this.lstMceServices.TabIndex = 3;
            this.lstMceServices.View = System.Windows.Forms.View.Details;
            this.lstMceServices.Resize += new System.EventHandler(this.lstMceServices_Resize);
            this.lstMceServices.MouseEnter += new System.EventHandler(this.lstMceServices_MouseEnter);
            this.lstMceServices.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lstMceServices_ColumnClick);
            this.lstMceServices.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lstMceServices_ItemCheck);
            // 
            // colBlock
            // 
            this.colBlock.Text = "Nummer";
            this.colBlock.Width = 80;
            // 
            // colName
            // 
            this.colName.Text = "Name";
            this.colName.Width = 648;
            // 
            // groupFilterMce
            // 
            this.groupFilterMce.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupFilterMce.Controls.Add(this.txtFilterMce);
            this.groupFilterMce.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupFilterMce.Location = new System.Drawing.Point(16, 80);
            this.groupFilterMce.Name = "groupFilterMce";
            this.groupFilterMce.Size = new System.Drawing.Size(736, 48);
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
            this.txtFilterMce.Size = new System.Drawing.Size(720, 20);
            this.txtFilterMce.TabIndex = 0;
            this.txtFilterMce.Text = "";
            this.txtFilterMce.TextChanged += new System.EventHandler(this.txtFilterMce_TextChanged);
            // 
            // groupSortMce
            // 
            this.groupSortMce.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupSortMce.Controls.Add(this.optUnBlockedOnly);
            this.groupSortMce.Controls.Add(this.optBlockedOnly);
            this.groupSortMce.Controls.Add(this.optShowAll);
            this.groupSortMce.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupSortMce.Location = new System.Drawing.Point(16, 24);
            this.groupSortMce.Name = "groupSortMce";
            this.groupSortMce.Size = new System.Drawing.Size(736, 48);
            this.groupSortMce.TabIndex = 1;
            this.groupSortMce.TabStop = false;
            this.groupSortMce.Text = "Sortieren";
            // 
            // optUnBlockedOnly
            // 
            this.optUnBlockedOnly.Location = new System.Drawing.Point(316, 16);
            this.optUnBlockedOnly.Name = "optUnBlockedOnly";
            this.optUnBlockedOnly.Size = new System.Drawing.Size(124, 24);
            this.optUnBlockedOnly.TabIndex = 2;
            this.optUnBlockedOnly.Tag = "1";
            this.optUnBlockedOnly.Text = "Nur nicht blockierte";
            this.optUnBlockedOnly.CheckedChanged += new System.EventHandler(this.FilterOptions_CheckedChanged);
            // 
            // optBlockedOnly
            // 
            this.optBlockedOnly.Location = new System.Drawing.Point(168, 16);
            this.optBlockedOnly.Name = "optBlockedOnly";
            this.optBlockedOnly.TabIndex = 1;
            this.optBlockedOnly.Tag = "1";
            this.optBlockedOnly.Text = "Nur blockierte";
            this.optBlockedOnly.CheckedChanged += new System.EventHandler(this.FilterOptions_CheckedChanged);
            // 
            // optShowAll
            // 
            this.optShowAll.Checked = true;
            this.optShowAll.Location = new System.Drawing.Point(3, 16);
            this.optShowAll.Name = "optShowAll";
            this.optShowAll.Size = new System.Drawing.Size(133, 24);
            this.optShowAll.TabIndex = 0;
            this.optShowAll.TabStop = true;
            this.optShowAll.Tag = "0";
            this.optShowAll.Text = "Alle anzeigen";
            this.optShowAll.CheckedChanged += new System.EventHandler(this.FilterOptions_CheckedChanged);
            // 
            // lblinfo
            // 
            this.lblinfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblinfo.Location = new System.Drawing.Point(24, 16);
            this.lblinfo.Name = "lblinfo";
            this.lblinfo.Size = new System.Drawing.Size(752, 40);
            this.lblinfo.TabIndex = 4;
            this.lblinfo.Text = "Hier können die Dienste aktiviert bzw. deaktiviert werden.";
            this.lblinfo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lnkSave
            // 
            this.lnkSave.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.lnkSave.Enabled = false;
            this.lnkSave.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.lnkSave.Location = new System.Drawing.Point(624, 528);
            this.lnkSave.Name = "lnkSave";
            this.lnkSave.Size = new System.Drawing.Size(136, 24);
            this.lnkSave.TabIndex = 7;
            this.lnkSave.TabStop = true;
            this.lnkSave.Text = "Änderungen speichern";
            this.lnkSave.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lnkSave.VisitedLinkColor = System.Drawing.Color.Blue;
            this.lnkSave.Click += new System.EventHandler(this.lnkSave_Click);
            // 
            // lnkLeftReverse
            // 
            this.lnkLeftReverse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lnkLeftReverse.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
            this.lnkLeftReverse.Location = new System.Drawing.Point(24, 528);
            this.lnkLeftReverse.Name = "lnkLeftReverse";
            this.lnkLeftReverse.Size = new System.Drawing.Size(128, 24);
            this.lnkLeftReverse.TabIndex = 12;
            this.lnkLeftReverse.TabStop = true;
            this.lnkLeftReverse.Text = "Auswahl umkehren";
            this.lnkLeftReverse.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lnkLeftReverse.VisitedLinkColor = System.Drawing.Color.Blue;
            this.lnkLeftReverse.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkLeftReverse_LinkClicked);
            // 
            // lnkSelectAll
            // 
            this.lnkSelectAll.Anchor = (System.Windows.Forms.AnchorStyles.Bottom);
            this.lnkSelectAll.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
            this.lnkSelectAll.Location = new System.Drawing.Point(304, 528);
            this.lnkSelectAll.Name = "lnkSelectAll";
            this.lnkSelectAll.Size = new System.Drawing.Size(104, 24);
            this.lnkSelectAll.TabIndex = 13;
            this.lnkSelectAll.TabStop = true;
            this.lnkSelectAll.Text = "Alle auswählen";
            this.lnkSelectAll.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lnkSelectAll.VisitedLinkColor = System.Drawing.Color.Blue;
            this.lnkSelectAll.Click += new System.EventHandler(this.changeSelection_Click);
            // 
            // lnkDeselectAll
            // 
            this.lnkDeselectAll.Anchor = (System.Windows.Forms.AnchorStyles.Bottom);
            this.lnkDeselectAll.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
            this.lnkDeselectAll.Location = new System.Drawing.Point(416, 528);
            this.lnkDeselectAll.Name = "lnkDeselectAll";
            this.lnkDeselectAll.Size = new System.Drawing.Size(96, 24);
            this.lnkDeselectAll.TabIndex = 14;
            this.lnkDeselectAll.TabStop = true;
            this.lnkDeselectAll.Text = "Alle abwählen";
            this.lnkDeselectAll.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lnkDeselectAll.VisitedLinkColor = System.Drawing.Color.Blue;
            this.lnkDeselectAll.Click += new System.EventHandler(this.changeSelection_Click);
            // 
            // ctlBlockServices
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.lnkDeselectAll);
            this.Controls.Add(this.lnkSelectAll);
            this.Controls.Add(this.lnkLeftReverse);
            this.Controls.Add(this.lnkSave);
            this.Controls.Add(this.lblinfo);
            this.Controls.Add(this.groupMceChannals);
            this.Name = "ctlBlockServices";
            this.Size = new System.Drawing.Size(808, 576);
            this.Tag = "Blockieren";
            this.Load += new System.EventHandler(this.ctlBlockServices_Load);
            this.groupMceChannals.ResumeLayout(false);
            this.groupFilterMce.ResumeLayout(false);
            this.groupSortMce.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Returns the instance registered with CtlManager, creating and registering one on the
        /// first call, so repeated calls share one control and its state.
        /// </summary>
        public static ctlBlockServices CreateInstance() {
            ctlBlockServices ctl = (ctlBlockServices) CtlManager.GetControl(typeof (ctlBlockServices));
            if (ctl == null) {
                ctl = new ctlBlockServices();
                CtlManager.RegisterNewControl(typeof (ctlBlockServices), ctl);
            }

            return ctl;
        }

        #region ILoadable Members

        public bool Unload() {
            return Deactivate();
        }

        /// <summary>
        /// Each call subscribes lnkSave_Click to the command-bar button once and each successful
        /// Deactivate removes it once. The reload runs without the wait form.
        /// </summary>
        public bool Activate() {
            if (_saveButton != null) {
                _saveButton.IsEnabled = true;
                _saveButton.Click += new EventHandler(lnkSave_Click);
            }
            refreshLists(false);
            return true;
        }

        /// <summary>
        /// Only when ensureSaved returns true (saved, discarded or nothing changed) are the lists
        /// dropped and the command-bar button released. On cancel or a failed save it returns false
        /// and leaves data and subscription untouched.
        /// </summary>
        public bool Deactivate() {
            bool result = ensureSaved();

            if (result) {
                resetState();
                if (_saveButton != null) {
                    _saveButton.IsEnabled = false;
                    _saveButton.Click -= new EventHandler(lnkSave_Click);
                }
            }

            return result;
        }

        /// <summary>
        /// Reloads from the service manager with the wait form. If the user cancels the save
        /// prompt, the current unsaved edits stay on screen.
        /// </summary>
        void ILoadable.Refresh() {
            if (!ensureSaved()) {
                return;
            }
            refreshLists();
        }

        bool ILoadable.Load() {
            // Initialization
            // Load images for links
            lnkSave.Image = frmMain.Images.Save;
            lnkLeftReverse.Image = frmMain.Images.Undo;
            // Image slots 2 and 6 are the same ones redrawLists uses as row icons for blocked and
            // unblocked services.
            lnkSelectAll.Image = ((Syretro.Mce.UI.frmMain) this.TopLevelControl).imageList1.Images[2];
            lnkDeselectAll.Image = ((Syretro.Mce.UI.frmMain) this.TopLevelControl).imageList1.Images[6];

            lstMceServices.SmallImageList = ((Syretro.Mce.UI.frmMain) this.TopLevelControl).imageList1;

            frmMain owner = this.TopLevelControl as frmMain;
            if (owner != null) {
                // Kept for Activate, Deactivate and saveEnabled; they skip the command bar while
                // this is null.
                _saveButton = owner.SaveButton;
            }
            return true;
        }

        public string HelpKeyword {
            get {
                return "04_Blocked.htm";
            }
        }

        #endregion

        #region Event Handlers

        private void ctlBlockServices_Load(object sender, System.EventArgs e) {
            loadComplete = true;
        }

        private void lstMceServices_Resize(object sender, System.EventArgs e) {
            try {
                // Example: a list 760 wide with colBlock at 80 gives colName 760 - 80 - 23 = 657.
                // Any exception from setting the width is swallowed.
                colName.Width = lstMceServices.Width - colBlock.Width - 23;
            } catch {}
        }

        /// <summary>
        /// Toggles only the rows currently shown, so services hidden by the name or blocked filter
        /// keep their state.
        /// </summary>
        private void lnkLeftReverse_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
            lstMceServices.BeginUpdate();
			
            // Toggles the services of the rows shown and then redraws once: a toggled Checked
            // would reach ItemCheck, which rebuilds a filtered list in the middle of the loop.
            for (int i = 0; i < lstMceServices.Items.Count; i++) {
                MceService service = (MceService) lstMceServices.Items[i].Tag;
                service.IsBlocked = !service.IsBlocked;
            }
			
            lstMceServices.EndUpdate();
            redrawLists();
        }

        private void lstMceServices_MouseEnter(object sender, System.EventArgs e) {
            lstMceServices.Focus();
        }

        private void txtFilterMce_TextChanged(object sender, System.EventArgs e) {
            redrawLists();
        }

        /// <summary>
        /// A click on a column cycles that column's order: NoSort or descending becomes ascending,
        /// and ascending becomes descending. The other column's order is left as it is. redrawLists
        /// then sets the filters, calls EndInit on the view and rebuilds the rows.
        /// </summary>
        private void lstMceServices_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e) {
            if (mceView == null) {
                return;
            }

            mceView.BeginInit();
            switch (e.Column) {
                case 0:
                {
                    if (mceView.NumberSortOrder == Services.SortOrder.NoSort || mceView.NumberSortOrder == Services.SortOrder.SortDescending) {
                        mceView.NumberSortOrder = Services.SortOrder.SortAscending;
                    } else if (mceView.NumberSortOrder == Services.SortOrder.SortAscending) {
                        mceView.NumberSortOrder = Services.SortOrder.SortDescending;
                    }
                    break;
                }
                case 1:
                {
                    if (mceView.DisplayNameSortOrder == Services.SortOrder.NoSort || mceView.DisplayNameSortOrder == Services.SortOrder.SortDescending) {
                        mceView.DisplayNameSortOrder = Services.SortOrder.SortAscending;
                    } else if (mceView.DisplayNameSortOrder == Services.SortOrder.SortAscending) {
                        mceView.DisplayNameSortOrder = Services.SortOrder.SortDescending;
                    }
                    break;
                }
            }
            redrawLists();
        }

        /// <summary>
        /// ItemCheck fires before the row's state changes, and e.NewValue holds the requested
        /// state, which is written straight to the service.
        /// </summary>
        private void lstMceServices_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e) {
            if (initPhase || !loadComplete) {
                return;
            }
            MceService service = (MceService) lstMceServices.Items[e.Index].Tag;

            service.IsBlocked = (e.NewValue == CheckState.Checked);
            // With a blocked filter active, the changed service may no longer match it, so the
            // rows are rebuilt. NewValue is then inverted before the ListView applies it to the
            // row now at e.Index.
            if (!optShowAll.Checked) {
                redrawLists();
                if (e.NewValue == CheckState.Unchecked) {
                    e.NewValue = CheckState.Checked;
                } else {
                    e.NewValue = CheckState.Unchecked;
                }

            } else {
                // With all rows shown, the row stays and only its icon is switched.
                lstMceServices.Items[e.Index].ImageIndex = service.IsBlocked ? 2 : 6;
            }

            saveEnabled(hasChanged());
        }

        private void FilterOptions_CheckedChanged(object sender, System.EventArgs e) {
            redrawLists();
        }

        private void lnkSave_Click(object sender, System.EventArgs e) {
            saveChanges();
        }

        /// <summary>
        /// Unlike the reverse link, this covers every service in mceList, including those hidden by
        /// the filters. Any sender other than lnkDeselectAll blocks.
        /// </summary>
        private void changeSelection_Click(object sender, System.EventArgs e) {
            if (mceList == null) {
                return;
            }
            bool block = (sender != lnkDeselectAll);
            for (int i = 0; i < mceList.Count; i++) {
                mceList[i].IsBlocked = block;
            }

            redrawLists();
            saveEnabled(hasChanged());
        }

        #endregion
        #region Private methods
        private void refreshLists() {
            refreshLists(true);
        }

        /// <summary>
        /// Replaces mceList and mceView with a fresh load, which discards unsaved edits; Refresh
        /// and Deactivate call ensureSaved before that can happen. The wait form is hidden in the
        /// inner finally before any error message is shown. On failure the rows are cleared.
        /// </summary>
        private void refreshLists(bool withWait) {
            try {
                try {
                    if (withWait) {
                        ctlWaitForm.ShowWait(this);
                    }

                    _notRestoreListIndex = true;

                    mceList = AppRun.ServiceManager.GetNativeServices();
                    mceView = new GenericServiceView(mceList);
                    redrawLists();
                } finally {
                    if (withWait) {
                        ctlWaitForm.HideWait(this);
                    }
                }
            } catch (Exception ex) {
                lstMceServices.Items.Clear();
                AppRun.ShowErrorMessage("Die Applikation konnte auf MCE nicht zugreifen.", ex);
            }
        }
        
        /// <summary>
        /// Rebuilds all rows from mceView with the current filter text and radio choice, then tries
        /// to keep the previous scroll position and updates the save buttons. With no view loaded,
        /// it only clears the list.
        /// </summary>
        private void redrawLists() {
            if (mceView == null) {
                lstMceServices.Items.Clear();
                return;
            }
            try {
                initPhase = true;
                // topIndex and countPerPage are read before Items.Clear, because the clear loses
                // the scroll position they are used to restore.
                int topIndex = (int) AppRun.SendMessage(new HandleRef(lstMceServices, lstMceServices.Handle), 0x1027, 0, 0);
                int countPerPage = (int) AppRun.SendMessage(new HandleRef(lstMceServices, lstMceServices.Handle), 0x1028, 0, 0);
                mceView.BeginInit();
                mceView.DisplayNameFilter = txtFilterMce.Text;
                if (optShowAll.Checked) {
                    mceView.BlockedFilter = BlockFilter.ShowAll;
                } else if (optBlockedOnly.Checked) {
                    mceView.BlockedFilter = BlockFilter.ShowBlockedOnly;
                } else if (optUnBlockedOnly.Checked) {
                    mceView.BlockedFilter = BlockFilter.ShowUnBlockedOnly;
                }
                // Filter and sort changes set since BeginInit are applied here, before the view is
                // enumerated.
                mceView.EndInit();
                lstMceServices.BeginUpdate();
                lstMceServices.Items.Clear();

                int i = 0;
                while (i < mceView.Count) {
                    GenericService service = mceView[i];
                    int imageIdx = service.IsBlocked ? 2 : 6;
					
                    // The number goes in the first column, and the icon slot is 2 for blocked and
                    // 6 for unblocked.
                    ListViewItem item = lstMceServices.Items.Add(service.Number.ToString(), imageIdx);
                    item.Checked = service.IsBlocked;
                    item.SubItems.Add(service.DisplayName);
                    item.Tag = service;
                    i++;
                }
                // The position is restored only when rows exist, the redraw is not a fresh load
                // and the old top row still exists. Example: topIndex 40, countPerPage 20 and 50
                // rows clamp the last row to 49. Scrolling to row 49 first and then to row 40
                // leaves row 40 near the top.
                if (lstMceServices.Items.Count > 0 && (_notRestoreListIndex == false) && topIndex > -1 && topIndex < lstMceServices.Items.Count) {
                    int lastVisibleIndex = topIndex + countPerPage;
                    if (lastVisibleIndex > lstMceServices.Items.Count - 1) {
                        lastVisibleIndex = lstMceServices.Items.Count - 1;
                    }
                    try {
                        lstMceServices.BeginUpdate();
                        // Now scroll to new item index
                        lstMceServices.EnsureVisible(lastVisibleIndex);
                        lstMceServices.EnsureVisible(topIndex);
                    } finally {
                        lstMceServices.EndUpdate();
                    }
                }
            } finally {
                // Runs even if the rebuild throws, so initPhase never stays true and the ItemCheck
                // handler is re-armed.
                _notRestoreListIndex = false;
                lstMceServices.EndUpdate();
                initPhase = false;
                saveEnabled(hasChanged());
            }
        }

        /// <summary>
        /// Collects every MceService whose BlockedChanged is set, splits them by their new state
        /// and sends two ChangeServiceState calls (true for blocked) before Save. It then drops and
        /// reloads the lists. Any exception shows an error and returns false with the edits still
        /// in memory.
        /// </summary>
        private bool saveChanges() {
            try {
                ctlWaitForm.ShowWait(this);

                ArrayList blockedServices = new ArrayList();
                ArrayList unblockedServices = new ArrayList();

                for (int i = 0; i < mceList.Count; i++) {
                    MceService service = mceList[i] as MceService;
                    if (service != null && service.BlockedChanged) {
                        if (service.IsBlocked) {
                            blockedServices.Add(service);
                        } else {
                            unblockedServices.Add(service);
                        }
                    }
                }

                AppRun.ServiceManager.ChangeServiceState(true, (MceService[]) blockedServices.ToArray(typeof (MceService)));
                AppRun.ServiceManager.ChangeServiceState(false, (MceService[]) unblockedServices.ToArray(typeof (MceService)));
                AppRun.ServiceManager.Save();

                resetState();
                refreshLists();
                return true;
            } catch (Exception e) {
                AppRun.ShowErrorMessage("Speichern ist fehlgeschlagen.", e);
                return false;
            } finally {
                ctlWaitForm.HideWait(this);
            }
        }

        /// <summary>
        /// True once any loaded MceService reports BlockedChanged; false when nothing is loaded.
        /// Items that are not MceService are never counted.
        /// </summary>
        private bool hasChanged() {
            if (mceList == null) {
                return false;
            }
            for (int i = 0; i < mceList.Count; i++) {
                MceService service = mceList[i] as MceService;
                if (service != null && service.BlockedChanged) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Resets all internal variables
        /// </summary>
        private void resetState() {
            // Dropping both references makes hasChanged return false and redrawLists show an empty
            // list until the next load.
            mceList = null;
            mceView = null;

            saveEnabled(false);
        }

        /// <summary>
        /// Checks if data was changed not saved. If it's true asks to save.
        /// </summary>
        /// <returns>
        /// False, if OP was canceled.
        /// </returns>
        private bool ensureSaved() {
            // Without pending changes it returns true without showing the dialog.
            bool result = true;
            if (hasChanged()) {
                // Yes saves and goes on once the save went through; saveChanges reports its own
                // errors. Cancel, closing the dialog or a failed save returns false.
                DialogResult dlgRes = MessageBox.Show("Die Liste wurde geändert. Möchten Sie die Änderungen speichern?",
                    Tag.ToString(),
                    MessageBoxButtons.YesNoCancel,
                    MessageBoxIcon.Question);
                switch (dlgRes) {
                    case DialogResult.Yes:
                        result = saveChanges();
                        break;
                    case DialogResult.No:
                        break;
                    default:
                        result = false;
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Changes enabled state of command bar save button and local link on the control.
        /// </summary>
        /// <param name="enabled">New enabled value</param>
        private void saveEnabled(bool enabled) {
            // The link and the command-bar button are kept in the same state, so either one can
            // trigger lnkSave_Click.
            lnkSave.Enabled = enabled;
            if (_saveButton != null) {
                _saveButton.IsEnabled = enabled;
            }
        }
        #endregion
    }
}
