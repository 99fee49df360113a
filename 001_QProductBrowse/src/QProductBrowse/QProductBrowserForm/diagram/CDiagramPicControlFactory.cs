using System.Windows.Forms;
using QProductBrowse.Common;
using QProductBrowse.Interfaces;

namespace QProductBrowse.QProductBrowserForm.diagram
{
  /// <summary>
  /// Picks the diagram control by product kind. Flow products come first, as in
  /// CProductItemUtils.defaultProcessIdOf, and any other item gets the flow diagram as well.
  /// </summary>
  internal static class CDiagramPicControlFactory
  {
    public static CDiagramPicControl createDiagramPicControl(TabControl tab, IProductItem pi)
    {
      if (!CProductItemUtils.isFlowProductItem(pi.productItem))
      {
        if (CProductItemUtils.isRadiatorProductItem(pi.productItem))
          return new CRadiatorProductDiagram(tab);
        if (CProductItemUtils.isPumpProductItem(pi.productItem))
          return new CPumpProductDiagram(tab);
      }
      return new CFlowProductDiagram(tab);
    }
  }
}
