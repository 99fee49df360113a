/*
 * Base for presenters that need at most one diagram page. init(n) creates or reuses that page,
 * puts the info field on it and picks the selected tab. The selection handler only records whether
 * a diagram page is active.
 */
using System.Windows.Forms;
using QProductBrowse.Interfaces;
using System.Drawing;

namespace QProductBrowse.QProductBrowserForm.diagram
{
  internal abstract class CSingleProcessProductDiagram
    : CDiagramPicControl
  {
    protected CSingleProcessProductDiagram(TabControl tab)
      : base(tab)
    { }

    protected void init(int requiredDiagTabs)
    {
      m_selfChange = true;
      m_tab.SuspendLayout();
      // Pages are rebuilt only when the diagram page count differs from the request. A request of
      // 0 with existing pages just removes them and leaves visibility unchanged.
      bool reset = diagramTabCount() != requiredDiagTabs;
      int beg_idx = clearTabs(reset);
      if (requiredDiagTabs > 0)
      {
        TabPage tp;
        if (reset || beg_idx >= m_tab.Controls.Count)
        {
          tp = new TabPage();
          m_tab.Controls.Add(tp);
          tp.BackColor = Color.Transparent;
          tp.Location = new Point(4, 25);
          tp.Padding = new Padding(3);
          tp.Size = m_tab.ClientSize;
        }
        else
          tp = m_tab.Controls[beg_idx] as TabPage;
        tp.Name = TAB_NAME_PREFIX + 0;
        tp.TabIndex = beg_idx;
        tp.Text = tabProcessHeader;
        tp.Controls.Add(m_infoField);

        // Selects index 1 when a diagram page was last active and index 0 otherwise, regardless of
        // where the page was placed.
        if (m_diagramTabSelected)
          m_tab.SelectedIndex = 1;
        else
          m_tab.SelectedIndex = 0;

        m_tab.Visible = true;
      }
      m_tab.ResumeLayout();
      m_selfChange = false;
    }

    protected override void onTabSelected(object sender, TabControlEventArgs e)
    {
      if (e.Action == TabControlAction.Selected && e.TabPageIndex >= 0)
        if (isDiagramTab(e.TabPage))
          m_diagramTabSelected = true;
        else if (!m_selfChange)
          m_diagramTabSelected = false;
    }


    protected abstract string tabProcessHeader { get; }
  }
}
