/*
 * Hosts the product browser dialog and forwards user actions on it to the CFormDirector passed in,
 * through its handle* methods. Through the IBrowserForm members the director reads the form's
 * controls and wrapper objects and sets status, source, language and visibility. The constructor
 * builds the designer controls, then wraps the product view, tree, picture list and search panel
 * in control and view-model objects, then hides the product area until the director shows it.
 * m_nonNumberEntered carries one keystroke's verdict from numberInput_KeyDown to
 * numberInput_KeyPress.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using QProductBrowse.Common;
using QProductBrowse.Interfaces;
using QProductBrowse.Properties;

namespace QProductBrowse.QProductBrowserForm
{
    internal partial class frmMain : Form, IBrowserForm
    {
        /// <summary>
        /// These wrappers stay null until initComponents runs in the constructor, so the
        /// IBrowserForm getters return null if read before that.
        /// </summary>
        protected CGeometryViewControl m_geometryViewCtrl = null;
        protected CProductTabControl m_diagramCtrl = null;
        protected CProductTreeControl m_treeControl = null;
        protected CPicProductListVM m_picProductListVM = null;
        protected CSearchParamsVM m_searchParamsVM = null;


        private CFormDirector m_formDirector;
        /// <summary>
        /// Written in numberInput_KeyDown, where key codes and modifiers are visible, and read in
        /// numberInput_KeyPress, which is the event that can suppress the character.
        /// </summary>
        bool m_nonNumberEntered = false;

        public frmMain(CFormDirector formDirector)
        {
            m_formDirector = formDirector;
            // InitializeComponent must run first, because initComponents wraps the controls it
            // creates, such as m_productView, picProductListUC, searchUC and the tab pages.
            InitializeComponent();
            initComponents();
            setProductControlsVisibility(false);
        }

        #region IBrowserForm Members

        public IPresentationControl gmModelControl
        {
            get { return m_geometryViewCtrl; }
        }

        public IPresentationControl productInfoControl
        {
            get { return m_diagramCtrl; }
        }

        public IBrowseControl browseControl
        {
            get { return m_treeControl; }
        }

        public IProductListControl productListControl
        {
            get { return m_picProductListVM; }
        }

        public CheckedListBox partClassControl
        {
            get { return m_chkLstPcFilter; }
        }

        public ListBox MarketAreaControl
        {
            get { return m_lstMAreaFilter; }
        }

        public Form mainForm
        {
            get { return this; }
        }

        public Control productSelectionControl
        {
            get { return m_btnSelect; }
        }

        public CheckBox sizeSelectionControl
        {
            get { return m_chkSizeOnly; }
        }

        /// <summary>
        /// With cloud the path argument is ignored and the box shows the online database text.
        /// Changing which radio is checked raises m_radioCloud_CheckedChanged, which calls back
        /// into the director's handleSourceChange.
        /// </summary>
        public void setDataSourceSettings(string path, bool useCloud)
        {
            if (useCloud)
            {
                m_txtSourcePath.Text = Resources.Txt_OnlineDb; 
                m_radioCloud.Checked = true;
            }
            else
            {
                m_txtSourcePath.Text = path;
                m_radioLocal.Checked = true;
            }
        }

        public void setStatusText(string status)
        {
            m_statusLabel.Text = status;
        }

        public void setTabControlState(bool enabled)
        {
            m_tabMain.Enabled = enabled;
        }

        /// <summary>
        /// Entries are appended to what the list already holds. Selecting the matching entry raises
        /// m_lstLng_SelectedIndexChanged, which forwards it to the director. Example: {1:"en",
        /// 2:"de"} with id 2 adds "en" and "de" and selects "de"; with no matching id nothing is
        /// selected.
        /// </summary>
        public void setDescriptionLanguages(Dictionary<int, string> lngs, int selectedLngId)
        {
            foreach (var item in lngs)
            {
                m_lstLng.Items.Add(item.Value);

                if (item.Key == selectedLngId)
                    m_lstLng.SelectedItem = item.Value;
            }
        }

        /// <summary>
        /// Assigning null and then the same collection back makes the Items setter run twice, so a
        /// view bound to it can reload although the reference has not changed; BeginInit/EndInit
        /// group the update on the list control.
        /// </summary>
        public void refreshProductList()
        {
            picProductListUC.BeginInit();
            var tmp = m_picProductListVM.Items;
            m_picProductListVM.Items = null;
            m_picProductListVM.Items = tmp;

            picProductListUC.EndInit();
        }

        public void setProductControlsVisibility(bool pVisible)
        {
            // While hidden, the right panel shows the logo as its background in place of the
            // product split.
            splitMain.Panel2.BackgroundImage = pVisible ? null : images.MagiLogo;
            splitProductVert.Visible = pVisible;
        }
        /// <summary>
        /// Passing true collapses Panel1, the list and size-only checkbox, so the product view gets
        /// the full width; this is the maximize delegate wired in initComponents. The zoom is reset
        /// after the layout change.
        /// </summary>
        public void SetProductListVisibility(bool pVisible)
        {
            splitProductVert.Panel1Collapsed = pVisible;
            m_geometryViewCtrl.resetZoom(false);
        }

        #endregion

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The director is notified before the base raises FormClosing, whichever way the form
            // is closed.
            m_formDirector.handleClosing();
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Wired to the tree control's itemSelected event in initComponents; nodes that are not
        /// IProductBrowseItem are ignored.
        /// </summary>
        private void m_treeProducts_AfterSelect(object sender, TreeViewEventArgs e)
        {
            IProductBrowseItem item = e.Node as IProductBrowseItem;

            if (item == null)
                return;

            m_formDirector.handleBrowseSelected(item);
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void m_btnSelect_Click(object sender, EventArgs e)
        {
            // handleAccept runs while the form is still open, before Close.
            m_formDirector.handleAccept();
            Close();
        }

        private void m_btnSearch_Click(object sender, EventArgs e)
        {
        }


        private void m_tabMain_Selected(object sender, TabControlEventArgs e)
        {
            // Only the first two tabs map to a browse state; selecting the settings tab at index 2
            // leaves the state as it was.
            if(e.TabPageIndex == 0)
            {
                m_formDirector.handleBrowseStateChange(BrowseState.Normal);
            }
            else if (e.TabPageIndex == 1)
            {
                m_formDirector.handleBrowseStateChange(BrowseState.Search);
            }
        }

        private void m_txtQSearch_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                m_btnSearch_Click(sender, e);
            }
        }

        private void onTextSearchEnter(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                m_btnSearch_Click(sender, e);
            }
        }

        private void numberInput_KeyDown(object sender, KeyEventArgs e)
        {
            // Determine whether the keystroke is a number from the top of the keyboard.
            m_nonNumberEntered = false;
            // Example: 'A' is in neither digit range and is not Backspace, so the flag is set;
            // NumPad3 clears it; Shift+5 passes the range test but the Shift check below sets the
            // flag.
            if (e.KeyCode < Keys.D0 || e.KeyCode > Keys.D9)
            {
                // Determine whether the keystroke is a number from the keypad.
                if (e.KeyCode < Keys.NumPad0 || e.KeyCode > Keys.NumPad9)
                {
                    // Determine whether the keystroke is a backspace.
                    if (e.KeyCode != Keys.Back)
                    {
                        // A non-numerical keystroke was pressed.
                        // Set the flag to true and evaluate in KeyPress event.
                        m_nonNumberEntered = true;
                    }
                }
            }
            // If shift key was pressed, it's not a number.
            if (Control.ModifierKeys == Keys.Shift)
            {
                m_nonNumberEntered = true;
            }
        }

        private void numberInput_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Check for the flag being set in the KeyDown event.
            if (m_nonNumberEntered )
            {
                // Stop the character from being entered into the control since it is non-numerical.
                e.Handled = true;
            }
        }

        /// <summary>
        /// ItemCheck fires before CheckedItems changes, so the new set is rebuilt: the currently
        /// checked items minus the one being unchecked, plus the one being checked. Example: items
        /// 10, 20, 30 with 10 checked; checking 30 sends [10, 30], unchecking 10 sends []. Items
        /// are unboxed as int.
        /// </summary>
        private void m_chkLstPcFilter_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            CheckedListBox lstBox = sender as CheckedListBox;
            List<int> updated = new List<int>();

            foreach (object item in lstBox.CheckedItems)
            {
                if (e.NewValue != CheckState.Checked)
                {
                    if (lstBox.Items[e.Index].Equals(item))
                    {
                        continue;
                    }
                }
                updated.Add((int)item);
            }
            if (e.NewValue == CheckState.Checked)
                updated.Add((int)lstBox.Items[e.Index]);

            m_formDirector.handlePartClassChange(updated);
        }

        private void m_lstMAreaFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_formDirector.handleMarketAreaChange();
        }

        private void m_radioCloud_CheckedChanged(object sender, EventArgs e)
        {
            // Selecting the local radio unchecks this one, so this handler covers both directions;
            // Browse is enabled only for a local source.
            bool useCloud = (sender as RadioButton).Checked;
            m_btnBrowse.Enabled = !useCloud;

            m_formDirector.handleSourceChange(useCloud);
        }

        private void m_btnBrowse_Click(object sender, EventArgs e)
        {
            // A cancelled folder choice comes back as OperationCanceledException and skips the
            // switch to the local source.
            try
            {
                m_formDirector.handleLocalFolderBrowse();
                m_formDirector.handleSourceChange(false);
            }
            catch (OperationCanceledException)
            {
                // pass
            }
        }

        private void frmMain_FormClosed(object sender, FormClosedEventArgs e)
        {

        }

        private void m_lstLng_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListBox srcLb = sender as ListBox;
            // Passes null when nothing is selected.
            m_formDirector.handleLanguageChange(srcLb.SelectedItem as string);
        }

        #region protected - helper
        protected IProductListControl activeProductList
        { get; set; }

        /// <summary>
        /// Returns the first TreeView directly inside the selected tab, or null if there is none.
        /// At initComponents time the selected tab is index 0, which holds m_treeProducts.
        /// </summary>
        protected TreeView activeProductTree()
        {
            foreach (var control in m_tabMain.SelectedTab.Controls)
            {
                if (control is TreeView)
                    return control as TreeView;
            }
            return null;
        }
        #endregion

        private void initComponents()
        {
            m_tabMain.Selected += new TabControlEventHandler(m_tabMain_Selected);

            m_geometryViewCtrl = new CGeometryViewControl( m_productView.geometryControl);
            m_diagramCtrl = new CProductTabControl(m_productView);

            // The tree control is built around the TreeView found on the selected tab, using the
            // director's settings.
            m_treeControl = CProductTreeControlFactory.createTreeControl(activeProductTree(), m_formDirector.settings);
            m_treeControl.itemSelected += new TreeViewEventHandler(m_treeProducts_AfterSelect);

            m_picProductListVM = new CPicProductListVM(m_formDirector);
            picProductListUC.DataContext = m_picProductListVM;

            // The search view-model is bound first and then seeded with the common filter from the
            // shared search manager.
            m_searchParamsVM = new CSearchParamsVM(m_formDirector);
            searchUC.DataContext = m_searchParamsVM;
            m_searchParamsVM.setPredefinedSearchParams(CProductSearchManager.instance.commonFilter);

            // The product view's maximize request collapses or restores the product list through
            // SetProductListVisibility.
            m_productView.maximizeDelegate = 
                new BrowserControlLib.CProductView.DMaximizeRequest(SetProductListVisibility);

            this.activeProductList = m_picProductListVM;
        }


    }
}
