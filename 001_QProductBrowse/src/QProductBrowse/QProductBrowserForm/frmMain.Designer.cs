namespace QProductBrowse.QProductBrowserForm
{
    partial class frmMain
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.splitMain = new System.Windows.Forms.SplitContainer();
            this.m_tabMain = new System.Windows.Forms.TabControl();
            this.m_tabPageAll = new System.Windows.Forms.TabPage();
            this.m_treeProducts = new BrowserControlLib.CustomTreeview(this.components);
            this.m_tabPageSearch = new System.Windows.Forms.TabPage();
            this.SearchHost = new System.Windows.Forms.Integration.ElementHost();
            this.searchUC = new BrowserControlLib.SearchParamsUC();
            this.m_tabPageSource = new System.Windows.Forms.TabPage();
            this.m_grpSettingsOther = new System.Windows.Forms.GroupBox();
            this.m_lstLng = new System.Windows.Forms.ListBox();
            this.m_lblDesLng = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_lstMAreaFilter = new System.Windows.Forms.ListBox();
            this.m_chkLstPcFilter = new System.Windows.Forms.CheckedListBox();
            this.m_lblMAreaFilter = new System.Windows.Forms.Label();
            this.m_lblPcFilter = new System.Windows.Forms.Label();
            this.m_grpDataSource = new System.Windows.Forms.GroupBox();
            this.m_btnBrowse = new System.Windows.Forms.Button();
            this.m_txtSourcePath = new System.Windows.Forms.TextBox();
            this.m_radioCloud = new System.Windows.Forms.RadioButton();
            this.m_radioLocal = new System.Windows.Forms.RadioButton();
            this.tabMainImages = new System.Windows.Forms.ImageList(this.components);
            this.splitProductVert = new System.Windows.Forms.SplitContainer();
            this.productListHost = new System.Windows.Forms.Integration.ElementHost();
            this.picProductListUC = new BrowserControlLib.ProductsListUC();
            this.m_chkSizeOnly = new System.Windows.Forms.CheckBox();
            this.m_btnSelect = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_productView = new BrowserControlLib.CProductView();
            this.tabProductsImages = new System.Windows.Forms.ImageList(this.components);
            this.m_statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.m_statusStrip = new System.Windows.Forms.StatusStrip();
            ((System.ComponentModel.ISupportInitialize)(this.splitMain)).BeginInit();
            this.splitMain.Panel1.SuspendLayout();
            this.splitMain.Panel2.SuspendLayout();
            this.splitMain.SuspendLayout();
            this.m_tabMain.SuspendLayout();
            this.m_tabPageAll.SuspendLayout();
            this.m_tabPageSearch.SuspendLayout();
            this.m_tabPageSource.SuspendLayout();
            this.m_grpSettingsOther.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.m_grpDataSource.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitProductVert)).BeginInit();
            this.splitProductVert.Panel1.SuspendLayout();
            this.splitProductVert.Panel2.SuspendLayout();
            this.splitProductVert.SuspendLayout();
            this.m_statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitMain
            // 
            resources.ApplyResources(this.splitMain, "splitMain");
            this.splitMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitMain.Name = "splitMain";
            // 
            // splitMain.Panel1
            // 
            this.splitMain.Panel1.Controls.Add(this.m_tabMain);
            // 
            // splitMain.Panel2
            // 
            this.splitMain.Panel2.Controls.Add(this.splitProductVert);
            // 
            // m_tabMain
            // 
            this.m_tabMain.Controls.Add(this.m_tabPageAll);
            this.m_tabMain.Controls.Add(this.m_tabPageSearch);
            this.m_tabMain.Controls.Add(this.m_tabPageSource);
            resources.ApplyResources(this.m_tabMain, "m_tabMain");
            this.m_tabMain.ImageList = this.tabMainImages;
            this.m_tabMain.Multiline = true;
            this.m_tabMain.Name = "m_tabMain";
            this.m_tabMain.SelectedIndex = 0;
            this.m_tabMain.SizeMode = System.Windows.Forms.TabSizeMode.FillToRight;
            // 
            // m_tabPageAll
            // 
            this.m_tabPageAll.Controls.Add(this.m_treeProducts);
            resources.ApplyResources(this.m_tabPageAll, "m_tabPageAll");
            this.m_tabPageAll.Name = "m_tabPageAll";
            this.m_tabPageAll.UseVisualStyleBackColor = true;
            // 
            // m_treeProducts
            // 
            resources.ApplyResources(this.m_treeProducts, "m_treeProducts");
            this.m_treeProducts.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawAll;
            this.m_treeProducts.HideSelection = false;
            this.m_treeProducts.Name = "m_treeProducts";
            // 
            // m_tabPageSearch
            // 
            this.m_tabPageSearch.Controls.Add(this.SearchHost);
            resources.ApplyResources(this.m_tabPageSearch, "m_tabPageSearch");
            this.m_tabPageSearch.Name = "m_tabPageSearch";
            this.m_tabPageSearch.UseVisualStyleBackColor = true;
            // 
            // SearchHost
            // 
            this.SearchHost.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.SearchHost, "SearchHost");
            this.SearchHost.Name = "SearchHost";
            this.SearchHost.Child = this.searchUC;
            // 
            // m_tabPageSource
            // 
            this.m_tabPageSource.Controls.Add(this.m_grpSettingsOther);
            this.m_tabPageSource.Controls.Add(this.groupBox1);
            this.m_tabPageSource.Controls.Add(this.m_grpDataSource);
            resources.ApplyResources(this.m_tabPageSource, "m_tabPageSource");
            this.m_tabPageSource.Name = "m_tabPageSource";
            this.m_tabPageSource.UseVisualStyleBackColor = true;
            // 
            // m_grpSettingsOther
            // 
            this.m_grpSettingsOther.Controls.Add(this.m_lstLng);
            this.m_grpSettingsOther.Controls.Add(this.m_lblDesLng);
            resources.ApplyResources(this.m_grpSettingsOther, "m_grpSettingsOther");
            this.m_grpSettingsOther.Name = "m_grpSettingsOther";
            this.m_grpSettingsOther.TabStop = false;
            // 
            // m_lstLng
            // 
            this.m_lstLng.FormattingEnabled = true;
            resources.ApplyResources(this.m_lstLng, "m_lstLng");
            this.m_lstLng.Name = "m_lstLng";
            this.m_lstLng.SelectedIndexChanged += new System.EventHandler(this.m_lstLng_SelectedIndexChanged);
            // 
            // m_lblDesLng
            // 
            resources.ApplyResources(this.m_lblDesLng, "m_lblDesLng");
            this.m_lblDesLng.Name = "m_lblDesLng";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_lstMAreaFilter);
            this.groupBox1.Controls.Add(this.m_chkLstPcFilter);
            this.groupBox1.Controls.Add(this.m_lblMAreaFilter);
            this.groupBox1.Controls.Add(this.m_lblPcFilter);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_lstMAreaFilter
            // 
            this.m_lstMAreaFilter.FormattingEnabled = true;
            resources.ApplyResources(this.m_lstMAreaFilter, "m_lstMAreaFilter");
            this.m_lstMAreaFilter.Name = "m_lstMAreaFilter";
            this.m_lstMAreaFilter.SelectedIndexChanged += new System.EventHandler(this.m_lstMAreaFilter_SelectedIndexChanged);
            // 
            // m_chkLstPcFilter
            // 
            resources.ApplyResources(this.m_chkLstPcFilter, "m_chkLstPcFilter");
            this.m_chkLstPcFilter.CheckOnClick = true;
            this.m_chkLstPcFilter.FormattingEnabled = true;
            this.m_chkLstPcFilter.Name = "m_chkLstPcFilter";
            this.m_chkLstPcFilter.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.m_chkLstPcFilter_ItemCheck);
            // 
            // m_lblMAreaFilter
            // 
            resources.ApplyResources(this.m_lblMAreaFilter, "m_lblMAreaFilter");
            this.m_lblMAreaFilter.Name = "m_lblMAreaFilter";
            // 
            // m_lblPcFilter
            // 
            resources.ApplyResources(this.m_lblPcFilter, "m_lblPcFilter");
            this.m_lblPcFilter.Name = "m_lblPcFilter";
            // 
            // m_grpDataSource
            // 
            this.m_grpDataSource.Controls.Add(this.m_btnBrowse);
            this.m_grpDataSource.Controls.Add(this.m_txtSourcePath);
            this.m_grpDataSource.Controls.Add(this.m_radioCloud);
            this.m_grpDataSource.Controls.Add(this.m_radioLocal);
            resources.ApplyResources(this.m_grpDataSource, "m_grpDataSource");
            this.m_grpDataSource.Name = "m_grpDataSource";
            this.m_grpDataSource.TabStop = false;
            // 
            // m_btnBrowse
            // 
            resources.ApplyResources(this.m_btnBrowse, "m_btnBrowse");
            this.m_btnBrowse.Name = "m_btnBrowse";
            this.m_btnBrowse.UseVisualStyleBackColor = true;
            this.m_btnBrowse.Click += new System.EventHandler(this.m_btnBrowse_Click);
            // 
            // m_txtSourcePath
            // 
            resources.ApplyResources(this.m_txtSourcePath, "m_txtSourcePath");
            this.m_txtSourcePath.Name = "m_txtSourcePath";
            this.m_txtSourcePath.ReadOnly = true;
            // 
            // m_radioCloud
            // 
            resources.ApplyResources(this.m_radioCloud, "m_radioCloud");
            this.m_radioCloud.Checked = true;
            this.m_radioCloud.Name = "m_radioCloud";
            this.m_radioCloud.TabStop = true;
            this.m_radioCloud.UseVisualStyleBackColor = true;
            this.m_radioCloud.CheckedChanged += new System.EventHandler(this.m_radioCloud_CheckedChanged);
            // 
            // m_radioLocal
            // 
            resources.ApplyResources(this.m_radioLocal, "m_radioLocal");
            this.m_radioLocal.Name = "m_radioLocal";
            this.m_radioLocal.UseVisualStyleBackColor = true;
            // 
            // tabMainImages
            // 
            this.tabMainImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("tabMainImages.ImageStream")));
            this.tabMainImages.TransparentColor = System.Drawing.Color.Transparent;
            this.tabMainImages.Images.SetKeyName(0, "Tree.png");
            this.tabMainImages.Images.SetKeyName(1, "SearchMagnifier-16.png");
            this.tabMainImages.Images.SetKeyName(2, "Settings.png");
            // 
            // splitProductVert
            // 
            resources.ApplyResources(this.splitProductVert, "splitProductVert");
            this.splitProductVert.BackColor = System.Drawing.Color.Transparent;
            this.splitProductVert.Name = "splitProductVert";
            // 
            // splitProductVert.Panel1
            // 
            this.splitProductVert.Panel1.BackColor = System.Drawing.Color.Transparent;
            this.splitProductVert.Panel1.Controls.Add(this.productListHost);
            this.splitProductVert.Panel1.Controls.Add(this.m_chkSizeOnly);
            // 
            // splitProductVert.Panel2
            // 
            this.splitProductVert.Panel2.BackColor = System.Drawing.Color.Transparent;
            this.splitProductVert.Panel2.Controls.Add(this.m_btnSelect);
            this.splitProductVert.Panel2.Controls.Add(this.m_btnCancel);
            this.splitProductVert.Panel2.Controls.Add(this.m_productView);
            // 
            // productListHost
            // 
            resources.ApplyResources(this.productListHost, "productListHost");
            this.productListHost.Name = "productListHost";
            this.productListHost.Child = this.picProductListUC;
            // 
            // m_chkSizeOnly
            // 
            resources.ApplyResources(this.m_chkSizeOnly, "m_chkSizeOnly");
            this.m_chkSizeOnly.Name = "m_chkSizeOnly";
            this.m_chkSizeOnly.UseVisualStyleBackColor = true;
            // 
            // m_btnSelect
            // 
            resources.ApplyResources(this.m_btnSelect, "m_btnSelect");
            this.m_btnSelect.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_btnSelect.Name = "m_btnSelect";
            this.m_btnSelect.UseVisualStyleBackColor = true;
            this.m_btnSelect.Click += new System.EventHandler(this.m_btnSelect_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // m_productView
            // 
            resources.ApplyResources(this.m_productView, "m_productView");
            this.m_productView.maximizeDelegate = null;
            this.m_productView.Name = "m_productView";
            // 
            // tabProductsImages
            // 
            this.tabProductsImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("tabProductsImages.ImageStream")));
            this.tabProductsImages.TransparentColor = System.Drawing.Color.Transparent;
            this.tabProductsImages.Images.SetKeyName(0, "list.png");
            this.tabProductsImages.Images.SetKeyName(1, "Previews.png");
            // 
            // m_statusLabel
            // 
            this.m_statusLabel.Name = "m_statusLabel";
            resources.ApplyResources(this.m_statusLabel, "m_statusLabel");
            // 
            // m_statusStrip
            // 
            this.m_statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_statusLabel});
            resources.ApplyResources(this.m_statusStrip, "m_statusStrip");
            this.m_statusStrip.Name = "m_statusStrip";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_btnCancel;
            this.Controls.Add(this.m_statusStrip);
            this.Controls.Add(this.splitMain);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmMain";
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmMain_FormClosed);
            this.splitMain.Panel1.ResumeLayout(false);
            this.splitMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitMain)).EndInit();
            this.splitMain.ResumeLayout(false);
            this.m_tabMain.ResumeLayout(false);
            this.m_tabPageAll.ResumeLayout(false);
            this.m_tabPageSearch.ResumeLayout(false);
            this.m_tabPageSource.ResumeLayout(false);
            this.m_grpSettingsOther.ResumeLayout(false);
            this.m_grpSettingsOther.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.m_grpDataSource.ResumeLayout(false);
            this.m_grpDataSource.PerformLayout();
            this.splitProductVert.Panel1.ResumeLayout(false);
            this.splitProductVert.Panel1.PerformLayout();
            this.splitProductVert.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitProductVert)).EndInit();
            this.splitProductVert.ResumeLayout(false);
            this.m_statusStrip.ResumeLayout(false);
            this.m_statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitMain;
        private System.Windows.Forms.TabControl m_tabMain;
        private System.Windows.Forms.TabPage m_tabPageAll;
        private BrowserControlLib.CustomTreeview m_treeProducts;
        private System.Windows.Forms.TabPage m_tabPageSearch;
        private System.Windows.Forms.Button m_btnSelect;
        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.Button m_btnBrowse;
        private System.Windows.Forms.TextBox m_txtSourcePath;
        private System.Windows.Forms.RadioButton m_radioLocal;
        private System.Windows.Forms.RadioButton m_radioCloud;
        private System.Windows.Forms.TabPage m_tabPageSource;
        private System.Windows.Forms.Label m_lblPcFilter;
        private System.Windows.Forms.GroupBox m_grpDataSource;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckedListBox m_chkLstPcFilter;
        private System.Windows.Forms.Label m_lblMAreaFilter;
        private System.Windows.Forms.ListBox m_lstMAreaFilter;
        private System.Windows.Forms.ImageList tabProductsImages;
        private System.Windows.Forms.ImageList tabMainImages;
        private System.Windows.Forms.ToolStripStatusLabel m_statusLabel;
        private System.Windows.Forms.StatusStrip m_statusStrip;
        private System.Windows.Forms.Integration.ElementHost productListHost;
        private BrowserControlLib.ProductsListUC picProductListUC;
        private System.Windows.Forms.Integration.ElementHost SearchHost;
        private BrowserControlLib.SearchParamsUC searchUC;
        private BrowserControlLib.CProductView m_productView;
        private System.Windows.Forms.SplitContainer splitProductVert;
        private System.Windows.Forms.CheckBox m_chkSizeOnly;
        private System.Windows.Forms.GroupBox m_grpSettingsOther;
        private System.Windows.Forms.ListBox m_lstLng;
        private System.Windows.Forms.Label m_lblDesLng;

    }
}
