using System.Windows.Forms;
using QProductBrowse.Interfaces;

namespace QProductProperties
{
  /// <summary>
  /// The size list of the properties form: a ListBox holding the size items themselves.
  /// </summary>
  internal class CSizeList
  {
    private ListBox m_lst;

    public CSizeList(ListBox lst)
    {
      m_lst = lst;
    }

    public int itemCount { get { return m_lst.Items.Count; } }

    public IProductListItem selectedItem { get { return m_lst.SelectedItem as IProductListItem; } }

    public void addItem(IProductListItem pi)
    {
      m_lst.Items.Add(pi);
    }

    public void selectAt(int index)
    {
      m_lst.SelectedIndex = index;
    }
  }
}
