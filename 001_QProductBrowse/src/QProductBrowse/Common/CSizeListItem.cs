using MagiQpdSrv;
using QProductBrowse.QProductBrowserForm;

namespace QProductBrowse.Common
{
  /// <summary>
  /// A product list item shown in a ListBox, which displays the item's own text.
  /// </summary>
  public class CSizeListItem : CProductListItem
  {
    public CSizeListItem(CProductSearchItem psItem) : base(psItem)
    {
    }

    public override string ToString()
    {
      return Text;
    }
  }
}
