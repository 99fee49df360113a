/*
 * Shows a single product's properties in the shared product form. An optional diagram tab is
 * created in initControls when showDiagram holds and is filled once the form is shown, and init
 * binds the product view's property grid to the item. When the item is missing or has no
 * properties, the second pane with its links and buttons is collapsed instead.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using QProductBrowse.Common;
using QProductBrowse.Interfaces;
using QProductBrowse.SrcProperties;
using QProductBrowse.QProductBrowserForm.diagram;
// Using declarations ---------------------------------------------------------

namespace QProductProperties
{
  internal class CProductPropertiesForm : CProductForm
  {
    //---------- Methods -------------------------------------------------------

    //--------------------------------------------------------------------------
    public override bool showDiagram
    {
      // Gives false when the diagram is switched off, when no item is set yet, or when the item's
      // product reports no possible diagram.
      get
      {
        if (!base.showDiagram)
          return false;
        if (m_productItem != null)
          return m_productItem.productItem.mayHasDiagram();
        return false;
      }
    }

    //--------------------------------------------------------------------------
    protected override void init()
    {
      base.init();
      // Checking Properties and adding propertyGrid
      if (m_productItem == null || !m_productItem.hasProperties)
      {
        hideRightPane();
      }
      else
        m_productView.propertyGrid.SelectedObject = m_productItem;
    }

    public static PropertyGrid createPropertyGrid()
    {
      PropertyGrid pg = new PropertyGrid();
      pg.Dock = System.Windows.Forms.DockStyle.Fill;
      pg.HelpVisible = false;
      pg.Location = new System.Drawing.Point(0, 0);
      pg.Name = "m_propertyGrid";
      pg.Size = new System.Drawing.Size(235, 350);
      pg.TabIndex = 0;
      pg.ToolbarVisible = false;
      return pg;
    }
    //--------------------------------------------------------------------------
    protected override void initControls()
    {// m_productView is already inited with the main controls
      // Replaces the base hook without calling it, so the second pane is not collapsed here; init
      // collapses it only for items without properties.
      if (showDiagram)
      {
        m_diagrCtrl = CDiagramPicControlFactory.createDiagramPicControl(m_productView.tabControl, m_productItem);
        m_diagrCtrl.infoField.diagramClickable = false;
      }
    }

    //--------------------------------------------------------------------------
    protected override void onFormShown(object sender, EventArgs e)
    {
      base.onFormShown(sender, e);
      // Only this exact class shows the diagram here; a subclass returns once the geometry view is
      // built.
      if (this.GetType() != typeof(CProductPropertiesForm))
        return;
      if (m_diagrCtrl != null)
        m_diagrCtrl.display(m_productItem);
    }

    //---------- Data ----------------------------------------------------------
    private CDiagramPicControl m_diagrCtrl;
  }
}
