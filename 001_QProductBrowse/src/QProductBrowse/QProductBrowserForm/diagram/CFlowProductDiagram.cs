/*
 * Shows flow-product diagrams with one tab page per process the calculator offers, and moves the
 * single info field to the page of the current process. display reads the calculator from the
 * item, builds or reuses pages in init, re-applies any stored operating point and redraws. Clicks
 * store a flow value per process in m_operPoints, so returning to a process restores it, with
 * pressure passed as 0.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using QProductBrowse.Common;
using QProductBrowse.Interfaces;
using QProductBrowse.Properties;
using MagiQpdSrv;

namespace QProductBrowse.QProductBrowserForm.diagram
{
  internal class CFlowProductDiagram
      : CDiagramPicControl
  {
    private CFlowProductCalculator m_fpc;
    private processId m_prId;
    private Dictionary<processId, float> m_operPoints;

    public CFlowProductDiagram(TabControl tab)
      : base(tab)
    {
      m_prId = default(processId);
      m_operPoints = new Dictionary<processId, float>();
    }

    public override void display(IProductItem pi)
    {
      m_fpc = pi.processInfo.flowProduct;
      if (!pi.productItem.mayHasDiagram())
      {
        reset();
        return;
      }
      // m_prId is kept across display and reset calls, so it is replaced by the calculator's
      // default only while it still holds the default value.
      if (m_prId == default(processId))
        m_prId = m_fpc.getDefaultProcessId();

      init(pi);

      if (m_operPoints.ContainsKey(m_prId))
        m_fpc.setOperationPoint(m_prId, m_operPoints[m_prId], 0f);

      updateDiagram();
    }

    public override bool supportsItem(IProductItem pi)
    { return CProductItemUtils.isFlowProductItem(pi.productItem); }

    public override void reset()
    {
      base.reset();
      m_fpc = null;
    }

    protected override void updateDiagram()
    {
      m_infoField.reset();
      // The sound graph is shown only when the current process has sound data. Each drawing goes
      // into a fresh memory stream, and a picture is set only when its drawing succeeds.
      m_infoField.soundGraphVisible = m_fpc.hasSoundData(m_prId);
      m_dgr = new CDiagram();
      Size diagPicSz = m_infoField.diagramSize;
      System.IO.MemoryStream ms = new System.IO.MemoryStream();
      if (m_fpc.drawTechDiagramPng(ref m_dgr, ref ms, m_prId, (short)diagPicSz.Width, (short)diagPicSz.Height))
      {
        m_infoField.diagramPicture = Image.FromStream(ms);
      }

      ms = new System.IO.MemoryStream();
      diagPicSz = m_infoField.soundGraphSize;
      if (m_fpc.drawSoundSpectrumPng(ref ms, m_prId, 255, 0, 0, (short)diagPicSz.Width, (short)diagPicSz.Height))
      {
        m_infoField.soundGraphPicture = Image.FromStream(ms);
      }
    }

    protected override void onTabSelected(object sender, TabControlEventArgs e)
    {
      if (e.Action == TabControlAction.Selected && e.TabPageIndex >= 0)
      {
        if (isDiagramTab(e.TabPage))
        {
          m_diagramTabSelected = true;
          // Switches process through prId, whose setter does nothing while init is arranging
          // pages.
          prId = (processId)e.TabPage.Tag;
        }
        else if (!m_selfChange)
          m_diagramTabSelected = false;
      }
    }

    /// <summary>
    /// Converts the click into flow q and pressure dp, and clamps dp into the limits the calculator
    /// reports for that flow: with limits 50 to 200, a click at 250 becomes 200. It then remembers
    /// q for this process and redraws.
    /// </summary>
    protected override void processDiagramClick(int x, int y)
    {
      if (m_dgr.isPixelInsideDiagram(x, y))
      {
        float q = m_dgr.xPixelToReal(x);
        float dp = m_dgr.yPixelToReal(y);
        float minDp = 0f;
        float maxDp = 0f;
        m_fpc.getDpTotLimits(m_prId, q, ref minDp, ref maxDp);
        if (dp < minDp) dp = minDp;
        else if (dp > maxDp) dp = maxDp;


        m_operPoints[m_prId] = q;
        m_fpc.setOperationPoint(m_prId, q, dp);
        updateDiagram();
      }
    }

    private processId prId
    {
      get { return m_prId; }
      set
      {
        if (m_selfChange)
          return;
        m_prId = value;
        if (m_operPoints.ContainsKey(m_prId))
          m_fpc.setOperationPoint(m_prId, m_operPoints[m_prId], 0f);
        changeToProcess(m_prId);
        updateDiagram();
      }
    }

    /// <summary>
    /// Adding the info field to the matching page takes it out of its previous page, because a
    /// WinForms control has a single parent.
    /// </summary>
    private void changeToProcess(processId prId)
    {
      m_prId = prId;
      foreach (TabPage tp in m_tab.Controls)
      {
        if (!(tp.Tag is processId))
          continue;
        if ((processId)tp.Tag == prId)
        {
          tp.Controls.Add(m_infoField);
          break;
        }
      }
    }

    private void init(IProductItem pi)
    {
      m_selfChange = true;
      m_tab.SuspendLayout();
      processId[] processIds = new processId[0];
      m_fpc.getProcessIdsForDiagram(ref processIds);

      if (processIds.Length == 0)
      {
        m_tab.ResumeLayout();
        m_selfChange = false;
        return;
      }

      // If the diagram page count already equals the process count, existing pages from the first
      // diagram page onward are reused; otherwise all diagram pages are removed and new ones are
      // appended.
      bool reset = diagramTabCount() != processIds.Length;
      int beg_idx = clearTabs(reset);
      int tabIdx = beg_idx;
      bool selPrFound = false;
      int tabToSel = 0;
      processId tabProcToSel = default(processId);
      foreach (processId process in processIds)
      {
        TabPage tp;
        if (reset || tabIdx >= m_tab.Controls.Count)
        {
          tp = new TabPage();
          m_tab.Controls.Add(tp);
          tp.BackColor = Color.Transparent;
          tp.Location = new Point(4, 25);
          tp.Padding = new Padding(3);
          tp.Size = m_tab.ClientSize;
        }
        else
          tp = m_tab.Controls[tabIdx] as TabPage;
        tp.Name = TAB_NAME_PREFIX + tabIdx;
        tp.TabIndex = tabIdx;
        tp.Tag = process;
        // Only tee branch pipes label pages with process names; all other products use the generic
        // label.
        if (pi.productItem.pcId() == partClassId.PC_BRANCH_PIPE_TEE || pi.productItem.pcId() == partClassId.PC_BRANCH_PIPE_TEE_BODY)
            tp.Text = CCommonUtils.localizedProcessName(process);
        else
            tp.Text = Resources.Process_General;
        // The current process wins the selection. Until it is found, the only process or the
        // calculator's default takes the place. If nothing matches, page index 0 and
        // default(processId) remain.
        if (m_prId == process)
        {
          tabToSel = tabIdx;
          tabProcToSel = process;
          selPrFound = true;
        }
        else if (processIds.Length == 1 || (!selPrFound && m_fpc.getDefaultProcessId() == process))
        {
          tabToSel = tabIdx;
          tabProcToSel = process;
        }
        ++tabIdx;
      }
      changeToProcess(tabProcToSel);
      // The page changes only if the user last had a diagram page open, so a non-diagram page
      // stays in front.
      if (m_diagramTabSelected)
        m_tab.SelectedIndex = tabToSel;

      m_tab.Visible = true;
      m_tab.ResumeLayout();
      m_selfChange = false;
    }
  }
}
