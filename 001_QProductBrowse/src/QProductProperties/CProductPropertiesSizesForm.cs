/*
 * Extends the product form with a size list below the product tabs, so a family's sizes can be
 * browsed and, when allowed and more than one exists, confirmed with the select button. init runs
 * the base setup, whose initControls builds the list layout. It then fills the list, preselects
 * the size matching the item and binds the grid to that size. Selection changes refresh geometry,
 * diagram and grid, and selectedSize gives the choice back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using QProductBrowse.Common;
using QProductBrowse.Interfaces;
using QProductBrowse.Properties;
using QProductBrowse.SrcProperties;
using QProductBrowse.QProductBrowserForm.diagram;
// Using declaratrions --------------------------------------------------------

namespace QProductProperties
{
  internal class CProductPropertiesSizesForm : CProductForm
  {
    // Methods ------------------------------------------------------------------
    public override bool showDiagram
    {
      get
      {
        if (!base.showDiagram)
          return false;
        return isDiagramNeeded();
      }
    }

    //--------------------------------------------------------------------------
    public bool init(IProductPropertiesItem ppiSize, bool allowSizeSelect)
    {
      if (!init(ppiSize))
        return false;
      // The base init set m_initOk; clearing it means any early return below leaves the form
      // unshowable through ShowDialog().
      m_initOk = false;
      m_sizeList = new CSizeList(m_lstSizes);
      m_selectedIndex = 0;
      // List order matches ppiSize.sizes, which the grid binding below indexes by m_selectedIndex.
      // The last size whose id equals the item's id is preselected: ids A, B, C with item B give
      // index 1, and no match keeps 0.
      foreach (IProductListItem size in ppiSize.sizes)
      {
        m_sizeList.addItem(size);
        if (size.productItem.id == ppiSize.productItem.id)
          m_selectedIndex = m_sizeList.itemCount - 1;
      }
      // Select and Cancel appear only when choosing is allowed and there is a real choice, meaning
      // at least two sizes.
      if (allowSizeSelect && m_sizeList.itemCount > 1)
      {
        m_btnClose.DialogResult = DialogResult.Cancel;
        m_btnClose.Text = Resources.BtnTxt_Cancel;
        m_btnSelect.Visible = true;
      }
      if (m_sizeList.itemCount == 0)
        return false;

      m_sizeList.selectAt(m_selectedIndex);
      // Subscribing after the initial selection keeps setup out of the handler, which uses
      // m_geometryViewCtrl, created only when the form is shown.
      m_lstSizes.SelectedIndexChanged += new EventHandler(m_lstSizes_SelectedIndexChanged);
      if (showDiagram)
      {// Need another DiagramCtrl since it has a flag set for data from IProductPropertiesItem
        m_diagramCtrl = CDiagramPicControlFactory.createDiagramPicControl(m_productView.tabControl, ppiSize);
        m_diagramCtrl.infoField.diagramClickable = false;
      }
      m_productView.propertyGrid.SelectedObject = ppiSize.sizes[m_selectedIndex];
      Size formSize = Size;
      // Grows the form by a fifth to make room for the list, e.g. from 500 to 600 pixels, and
      // makes that the minimum size.
      formSize.Height = (int)(Size.Height * 1.2);
      Size = formSize;
      MinimumSize = formSize;
      m_initOk = true;
      return true;
    }

    //--------------------------------------------------------------------------
    public IProductListItem selectedSize 
    {
      get
      {
        // The caller reads this after the dialog returns OK and before Dispose.
        return m_sizeList.selectedItem;
      }
    }

    //--------------------------------------------------------------------------
    protected override void initControls()
    {// Base contains all in the Sizes. Now building the Families adding it to the
     // Base's panel2 is the left side
      m_splitSide = new System.Windows.Forms.SplitContainer();
      m_lstSizes = new ListBox();
      m_splitSide.Panel1.SuspendLayout();
      m_splitSide.Panel2.SuspendLayout();
      m_splitSide.SuspendLayout();
      // 
      // m_splitSide
      // 
      m_splitSide.Dock = System.Windows.Forms.DockStyle.Fill;
      m_splitSide.Location = new System.Drawing.Point(0, 0);
      m_splitSide.Name = "m_splitSide";
      m_splitSide.Orientation = System.Windows.Forms.Orientation.Horizontal;
      // 
      // panel1
      // 
      m_splitSide.Panel1.Controls.Add(m_productView.tabControl);
      // 
      // panel2
      // 
      m_splitSide.Panel2.Controls.Add(m_lstSizes);
      // The side split fills the product view's second panel, and the tabs get 70 percent of its
      // height, e.g. 280 of 400 pixels.
      m_splitSide.Size = new Size(m_productView.mainSplit.Panel2.Width, m_productView.mainSplit.Panel2.Height);
      m_splitSide.SplitterDistance = (int)(m_productView.mainSplit.Panel2.Height * 0.7); 
      m_splitSide.TabIndex = 0;
      m_splitSide.Panel2.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
      //      
      // Insert the list within the panel2
      //
      m_productView.mainSplit.Panel2.Controls.Clear();
      // Clearing first leaves the side split, holding the tab control and the size list, as the
      // only content of that panel.
      m_productView.mainSplit.Panel2.Controls.Add(m_splitSide);

      // 
      // m_lstSizes
      // 
      m_lstSizes.Dock = System.Windows.Forms.DockStyle.Fill;
      m_lstSizes.FormattingEnabled = true;
      m_lstSizes.Location = new System.Drawing.Point(0, 0);
      m_lstSizes.Name = "m_lstSizes";
      m_lstSizes.TabIndex = 0;

      m_splitSide.Panel1.ResumeLayout(false);
      m_splitSide.Panel2.ResumeLayout(false);
      m_splitSide.ResumeLayout(false);
    }

    protected override void onFormShown(object sender, EventArgs e)
    {
      base.onFormShown(sender, e);
      if (m_diagramCtrl != null)
      {
        if (m_sizeList.itemCount > 0 && m_sizeList.selectedItem != null)
          m_diagramCtrl.display(m_sizeList.selectedItem);
        else
          m_diagramCtrl.display(m_productItem);
      }
    }

    //--------------------------------------------------------------------------
    private bool isDiagramNeeded()
    {
      bool diagramAvailable = false;
      // For a family with sizes, the first size decides whether a diagram can exist.
      if (m_productItem.productItem.isProductFamily() && m_productItem.sizes.Count > 0)
        diagramAvailable = m_productItem.sizes[0].productItem.mayHasDiagram();
      else
        diagramAvailable = m_productItem.productItem.mayHasDiagram();
      return diagramAvailable;
    }

    //--------------------------------------------------------------------------
    private void m_lstSizes_SelectedIndexChanged(object sender, EventArgs e)
    {
      ListBox lst = sender as ListBox;
      // Re-selecting the current entry does nothing; otherwise geometry, diagram and grid all
      // switch to the newly selected size.
      if (lst.SelectedIndex == m_selectedIndex)
        return;
      m_selectedIndex = lst.SelectedIndex;
      IProductListItem sizeItem = lst.SelectedItem as IProductListItem;
      m_geometryViewCtrl.display(sizeItem);
      if (m_diagramCtrl != null)
      {// Use a diagram control that uses properties data ( from ppiSize )
        m_diagramCtrl.display(sizeItem);
      }
      // Instead of updating the selected object in the grid - clone and update
      m_productView.propertyGrid.SelectedObject = new CPropertySizeListItem(sizeItem);
    }
    // Data --------------------------------
    private System.Windows.Forms.SplitContainer m_splitSide;
    private ListBox m_lstSizes;
    private int m_selectedIndex = 0; // Selected size is at index 0 
    private CSizeList m_sizeList;
    private CDiagramPicControl m_diagramCtrl;
  }
}
