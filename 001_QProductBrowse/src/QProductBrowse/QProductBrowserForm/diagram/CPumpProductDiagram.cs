/*
 * Shows a pump's characteristic diagram on at most one tab page, created only when the calculator
 * has curve data, and lets a click choose an operating point on the curve.
 */
using System.Windows.Forms;
using MagiQpdSrv;
using QProductBrowse.Common;
using QProductBrowse.Interfaces;
using System.Drawing;

namespace QProductBrowse.QProductBrowserForm.diagram
{
  internal class CPumpProductDiagram
      : CSingleProcessProductDiagram
  {
    private CPumpCalculator m_ppc;

    public CPumpProductDiagram(TabControl tab)
      : base(tab)
    { }

    public override void display(IProductItem pi)
    {
      m_ppc = pi.processInfo.pumpProduct;
      if (!pi.productItem.mayHasDiagram())
      {
        reset();
        return;
      }

      // With no calculator or no curve data, init(0) removes any diagram pages left from a
      // previous product.
      int reqDiagTabs = 0;
      if (m_ppc != null && m_ppc.hasCurveData())
        reqDiagTabs = 1;
      init(reqDiagTabs);
      updateDiagram();
    }

    public override bool supportsItem(IProductItem pi)
    { return CProductItemUtils.isPumpProductItem(pi.productItem); }

    public override void reset()
    {
      base.reset();
      m_ppc = null;
    }

    protected override string tabProcessHeader
    { get { return QProductBrowse.Properties.Resources.Process_General; } }

    protected override void processDiagramClick(int x, int y)
    {
      if (m_dgr.isPixelInsideDiagram(x, y))
      {
        float q = m_dgr.xPixelToReal(x);
        float dp = m_dgr.yPixelToReal(y);
        // Clicks at or near zero flow or pressure are ignored. Otherwise the calculator looks for
        // the curve point matching the network through the clicked point, and the operating point
        // moves only if one is found; the diagram is redrawn either way.
        if (q > 0.0001f && dp > 0.0001f)
        {
          float curveQ = 0f;
          float curveDp = 0f;
          if (m_ppc.findCurvePointForNetwork(q, dp, ref curveQ, ref curveDp))
            m_ppc.setOperationPoint(curveQ, curveDp);
        }
        updateDiagram();
      }
    }

    protected override void updateDiagram()
    {
      m_infoField.reset();
      m_dgr = new CDiagram();
      Size diagPicSz = m_infoField.diagramSize;
      System.IO.MemoryStream ms = new System.IO.MemoryStream();
      if (m_ppc.drawTechDiagramPng(ref m_dgr, ref ms, (short)diagPicSz.Width, (short)diagPicSz.Height))
      {
        m_infoField.diagramPicture = Image.FromStream(ms);
      }
    }
  }
}
