/*
 * Base for diagram presenters that place one CDiagramInfoField into pages of a TabControl passed
 * in from outside, recognising their own pages by the name prefix. Subclasses build the pages and
 * draw in updateDiagram. The base redraws when the field is resized while a diagram page is
 * showing, and forwards clicks to processDiagramClick. m_selfChange marks tab changes made by the
 * code itself, so selection handlers can tell them from user choices.
 */
using System;
using System.Collections.Generic;
using BrowserControlLib;
using System.Drawing;
using System.Windows.Forms;
using QProductBrowse.Interfaces;
using QProductBrowse.Properties;
using MagiQpdSrv;

namespace QProductBrowse.QProductBrowserForm.diagram
{
  internal abstract class CDiagramPicControl
      : IPresentationControl, IDisposable
  {
    protected bool m_selfChange = false;
    protected CDiagram m_dgr;
    protected CDiagramInfoField m_infoField;
    protected TabControl m_tab;
    protected bool m_diagramTabSelected;
    protected const string TAB_NAME_PREFIX = "m_tabPageDiagram";

    public CDiagramPicControl(TabControl tab)
    {
      m_tab = tab;
      m_infoField = new CDiagramInfoField();
      m_infoField.SuspendLayout();
      m_infoField.Dock = DockStyle.Fill;
      m_infoField.Location = new Point(6, 6);
      m_infoField.Name = "m_diagnfoField";
      m_infoField.TabIndex = 0;
      m_infoField.ResumeLayout();
      m_infoField.diagramClicked += onInfoFieldDiagClick;
      m_infoField.SizeChanged += onInfoFieldSizeChange;
      m_tab.Selected += onTabSelected;
      m_diagramTabSelected = true;
    }

    #region IDisposable Members
    /// <summary>
    /// Only the tab-selection handler is detached; the handlers on the info field created in the
    /// constructor stay attached.
    /// </summary>
    public void Dispose()
    {
      m_tab.Selected -= onTabSelected;
    }
    #endregion

    public CDiagramInfoField infoField { get { return m_infoField; } }

    public abstract void display(IProductItem pi);
    public abstract bool supportsItem(IProductItem pi);

    public virtual void reset()
    {
      m_selfChange = true;
      clearTabs(true);
      m_infoField.reset();
      m_selfChange = false;
      m_diagramTabSelected = true;
    }

    protected abstract void updateDiagram();

    protected virtual void onInfoFieldDiagClick(object sender, MouseEventArgs e)
    { processDiagramClick(e.X, e.Y); }
    protected virtual void onInfoFieldSizeChange(object sender, EventArgs e)
    {
      if (isDiagramTab(m_tab.SelectedTab))
        updateDiagram();
    }
    protected virtual void onTabSelected(object sender, TabControlEventArgs e) { }

    protected virtual void processDiagramClick(int x, int y) { }

    /// <summary>
    /// Detaches the contents of every diagram page, which releases the info field, and removes
    /// those pages when remove is true. Pages are gathered into a list first so the collection is
    /// not changed while it is being enumerated. Returns the page count left after removal,
    /// otherwise the index of the first diagram page: for pages General, dgr, dgr that is 1 either
    /// way.
    /// </summary>
    protected int clearTabs(bool remove)
    {
      if (m_tab == null)
        return -1;
      int firstDgrIdx = m_tab.Controls.Count;
      List<Control> forRemove = new List<Control>();
      foreach (Control c in m_tab.Controls)
        if (isDiagramTab(c as TabPage))
        {
          forRemove.Add(c);
          if (m_tab.Controls.IndexOf(c) < firstDgrIdx)
            firstDgrIdx = m_tab.Controls.IndexOf(c);
        }
      foreach (Control c in forRemove)
      {
        c.Controls.Clear();
        if (remove)
          m_tab.Controls.Remove(c);
      }
      if (remove)
        return m_tab.Controls.Count;
      return firstDgrIdx;
    }

    protected int diagramTabCount()
    {
      if (m_tab == null)
        return 0;
      int cnt = 0;
      foreach (Control c in m_tab.Controls)
        if (isDiagramTab(c as TabPage))
          ++cnt;
      return cnt;
    }

    protected bool isDiagramTab(TabPage tp)
    { return tp.Name.Contains(TAB_NAME_PREFIX); }
  }
}
