/*
 * Provides the base modal dialog for one product, with the product view in the first panel and the
 * links and buttons in the second. init must run before ShowDialog: it stores the item, calls the
 * overridable initControls and then init hooks, and subscribes the Shown handler that builds the
 * geometry view. Link labels appear only when the item offers them, and a click passes the item to
 * the shared product searcher.
 */
using System;
using System.Windows.Forms;

using QProductBrowse;
using QProductBrowse.Common;
using QProductBrowse.Interfaces;
using QProductBrowse.Properties;
// Using declarations ---------------------------------------------------------

namespace QProductProperties
{
  internal class CProductForm : Form
  {
    // Constructor --------------------------------------------------------------
    protected CProductForm()
    {
      m_initOk = false;
      m_showDiagram = true;
      InitializeComponent();
      // Lays the product view's inner split side by side and places its splitter 30 pixels short
      // of the outer first panel's height, e.g. a 400-pixel panel gives 370.
      m_productView.mainSplit.Orientation = Orientation.Vertical;
      m_productView.mainSplit.SplitterDistance = m_splitMain.Panel1.Height - 30;
    }

    // Methods ------------------------------------------------------------------
    new public DialogResult ShowDialog()
    {
      // The check runs only through this parameterless method, which hides Form.ShowDialog rather
      // than overriding it; ShowDialog(owner) reaches Form directly.
      if (!m_initOk)
        throw new InvalidOperationException("Initialization not done");
      return base.ShowDialog();
    }

    // --------------------------------------------------------------------------
    public bool init(IProductPropertiesItem ppiSize)
    {
      // The item is stored first because both hooks read m_productItem; initControls runs before
      // init so controls built there exist when init fills them.
      m_productItem = ppiSize;
      initControls();
      init();
      // The geometry view is built only on Shown, so m_geometryViewCtrl stays null until the form
      // first appears.
      Shown += new EventHandler(onFormShown);
      m_initOk = true;
      return true;
    }

    // --------------------------------------------------------------------------
    protected virtual void onFormShown(object sender, EventArgs e)
    {
      m_geometryViewCtrl = new CGeometryViewControl(m_productView.geometryControl);
      m_geometryViewCtrl.display(m_productItem);
    }

    // --------------------------------------------------------------------------
    protected virtual void onWebLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // A property cannot be passed by ref, so the item goes through a local; anything the
      // searcher writes back through ref stays in that local.
      var psi =  m_productItem.productItem;
      CProductSearchManager.instance.productSearcher.startWebBrowser(ref psi);
    }

    //--------------------------------------------------------------------------
    protected virtual void onDesignToolLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      var psi = m_productItem.productItem;
      CProductSearchManager.instance.productSearcher.startDesignSoftware(ref psi);
    }

    // --------------------------------------------------------------------------
    protected void hideRightPane()
    {
      // Shrinks the form to end at the middle of the splitter before collapsing the second panel,
      // e.g. distance 500 and splitter width 4 give width 502; the height is kept.
      Size = new System.Drawing.Size(m_splitMain.SplitterDistance + m_splitMain.SplitterWidth / 2, Size.Height);
      m_splitMain.Panel2Collapsed = true;
    }
    // --------------------------------------------------------------------------
    protected virtual void init()
    {// Checking "WebLink" & "Design Tool" to add to the location
      if (m_productItem.hasWebLink)
      {
        m_linkLayout.Controls.Add(m_lblManuLink);
        m_lblManuLink.Visible = true;
      }
      if (m_productItem.hasDesignSoftware)
      {
        m_linkLayout.Controls.Add(m_lblManuTool);
        m_lblManuTool.Visible = true;
      }
    }
    //--------------------------------------------------------------------------
    protected virtual void initControls()
    {// Nothing more to do 
      hideRightPane();
    }
    //--------------------------------------------------------------------------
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CProductForm));
      this.m_splitMain = new System.Windows.Forms.SplitContainer();
      this.m_lblManuLink = new System.Windows.Forms.LinkLabel();
      this.m_lblManuTool = new System.Windows.Forms.LinkLabel();
      this.m_productView = new BrowserControlLib.CProductView();
      this.m_linkLayout = new System.Windows.Forms.FlowLayoutPanel();
      this.m_btnSelect = new System.Windows.Forms.Button();
      this.m_btnClose = new System.Windows.Forms.Button();
      ((System.ComponentModel.ISupportInitialize)(this.m_splitMain)).BeginInit();
      this.m_splitMain.Panel1.SuspendLayout();
      this.m_splitMain.Panel2.SuspendLayout();
      this.m_splitMain.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_splitMain
      // 
      resources.ApplyResources(this.m_splitMain, "m_splitMain");
      this.m_splitMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
      this.m_splitMain.Name = "m_splitMain";
      // 
      // m_splitMain.Panel1
      // 
      this.m_splitMain.Panel1.Controls.Add(this.m_lblManuLink);
      this.m_splitMain.Panel1.Controls.Add(this.m_lblManuTool);
      this.m_splitMain.Panel1.Controls.Add(this.m_productView);
      // 
      // m_splitMain.Panel2
      // 
      this.m_splitMain.Panel2.Controls.Add(this.m_linkLayout);
      this.m_splitMain.Panel2.Controls.Add(this.m_btnSelect);
      this.m_splitMain.Panel2.Controls.Add(this.m_btnClose);
      // 
      // m_lblManuLink
      // 
      resources.ApplyResources(this.m_lblManuLink, "m_lblManuLink");
      this.m_lblManuLink.Name = "m_lblManuLink";
      this.m_lblManuLink.TabStop = true;
      this.m_lblManuLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.onWebLinkClicked);
      // 
      // m_lblManuTool
      // 
      resources.ApplyResources(this.m_lblManuTool, "m_lblManuTool");
      this.m_lblManuTool.Name = "m_lblManuTool";
      this.m_lblManuTool.TabStop = true;
      this.m_lblManuTool.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.onDesignToolLinkClicked);
      // 
      // m_productView
      // 
      resources.ApplyResources(this.m_productView, "m_productView");
      this.m_productView.maximizeDelegate = null;
      this.m_productView.Name = "m_productView";
      // 
      // m_linkLayout
      // 
      resources.ApplyResources(this.m_linkLayout, "m_linkLayout");
      this.m_linkLayout.Name = "m_linkLayout";
      // 
      // m_btnSelect
      // 
      resources.ApplyResources(this.m_btnSelect, "m_btnSelect");
      this.m_btnSelect.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.m_btnSelect.Name = "m_btnSelect";
      this.m_btnSelect.UseVisualStyleBackColor = true;
      // 
      // m_btnClose
      // 
      resources.ApplyResources(this.m_btnClose, "m_btnClose");
      this.m_btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.m_btnClose.Name = "m_btnClose";
      this.m_btnClose.UseVisualStyleBackColor = true;
      // 
      // CProductForm
      // 
      this.AcceptButton = this.m_btnSelect;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.m_btnClose;
      this.Controls.Add(this.m_splitMain);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "CProductForm";
      this.ShowInTaskbar = false;
      this.m_splitMain.Panel1.ResumeLayout(false);
      this.m_splitMain.Panel1.PerformLayout();
      this.m_splitMain.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.m_splitMain)).EndInit();
      this.m_splitMain.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion

    private System.ComponentModel.IContainer components = null;
    protected SplitContainer m_splitMain;
    private LinkLabel m_lblManuLink;
    private LinkLabel m_lblManuTool;
    protected Button m_btnClose;
    protected Button m_btnSelect;
    private FlowLayoutPanel m_linkLayout;
    protected BrowserControlLib.CProductView m_productView;

    /// <summary>
    /// Subclasses override only the getter, so setting this still writes m_showDiagram here; the
    /// constructor makes it true by default.
    /// </summary>
    public virtual bool showDiagram
    {
      get { return m_showDiagram; }
      set { m_showDiagram = value; }
    }

    //---------- Data ----------------------------------------------------------
    protected CGeometryViewControl m_geometryViewCtrl;
    protected bool m_initOk;
    protected IProductPropertiesItem m_productItem;
    private bool m_showDiagram;
  }
}
