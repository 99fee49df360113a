/*
 * Shows a radiator's heating-power diagram on a single page headed with the heating-power text,
 * requesting that page whenever the item may have a diagram.
 */
using System.Windows.Forms;
using MagiQpdSrv;
using QProductBrowse.Common;
using QProductBrowse.Interfaces;
using QProductBrowse.Properties;
using System.Drawing;

namespace QProductBrowse.QProductBrowserForm.diagram
{
    internal class CRadiatorProductDiagram : CSingleProcessProductDiagram
  {
    private CRadiatorCalculator m_rpc;

    public CRadiatorProductDiagram(TabControl tab)
      : base(tab)
    { }

    public override void display(IProductItem pi)
    {
      m_rpc = pi.processInfo.radiatorProduct;
      if (!pi.productItem.mayHasDiagram())
      {
        reset();
        return;
      }

      init(1);
      updateDiagram();
    }

    public override bool supportsItem(IProductItem pi)
    { return CProductItemUtils.isRadiatorProductItem(pi.productItem); }

    protected override string tabProcessHeader
    {
      get { return Resources.TabTopic_HeatingPower; }
    }

    protected override void updateDiagram()
    {
      m_infoField.reset();
      m_dgr = new CDiagram();
      Size diagPicSz = m_infoField.diagramSize;
      System.IO.MemoryStream ms = new System.IO.MemoryStream();
      // Draws with the fixed arguments 30 and 50 at the info field's diagram size, and keeps the
      // picture only when drawing succeeds.
      if (m_rpc.drawPowerDiagramPng(ref m_dgr, ref ms, 30f, 50f, (short)diagPicSz.Width, (short)diagPicSz.Height))
      {
        m_infoField.diagramPicture = Image.FromStream(ms);
      }
    }
  }
}
