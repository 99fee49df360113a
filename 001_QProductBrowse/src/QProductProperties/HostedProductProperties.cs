/*
 * Presents product properties in an embeddable WPF user control rather than a modal form. The
 * constructor creates the control, wraps its 3D geometry control and sets a view model as its data
 * context. setProperties then configures the shared searcher, creates the item, keeps it as
 * currentProduct and hands it to the view model and the geometry view. showProperties runs the
 * same steps and shows the control in a PropertiesHost dialog.
 */
using BrowserControlLib.WPF;
using System;
using System.Drawing;
using System.Windows.Forms;

using QProductBrowse;
using MagiQpdSrv;
using QProductBrowse.Common;
using QProductBrowse.Interfaces;
using QProductBrowse.SrcProperties;
using QProductBrowse.SrcProperties.ViewModels;
// Using declaration and namespaces ------------------------------------------

namespace QProductProperties
{
  public class HostedProductProperties
  {
    public System.Windows.Controls.UserControl propertyControl { get; private set; }
    public IProductItem currentProduct { get; private set; }

    public void refreshProperties()
    {
      // currentProduct is set only by the public setProperties, so this call must come after it.
      CProductPropertiesItem ppi = (CProductPropertiesItem)currentProduct;
      m_propertiesVM.init(ppi, false);
    }

    public void resetProperties()
    {
      // Clears the view model and the geometry view but keeps currentProduct, so a later
      // refreshProperties reloads the last item.
      m_propertiesVM.init();
      m_geometryViewCtrl.reset();
    }

    public bool setProperties(ProductPropertiesConf conf, string familyId, string sizeId, CConnectionSize conSize, Image staticImage = null)
    {
      if (string.IsNullOrEmpty(familyId) && string.IsNullOrEmpty(sizeId))
        throw new ArgumentException("Family or size ID must be given");
      // The shared product searcher must be configured before the item is created from it; a user
      // database that cannot be loaded gives false.
      if (!initPs(conf))
        return false;
      // No process info is passed here, unlike the modal entry points.
      CProductPropertiesItem ppi = CProductPropertiesItemFactory.createItem(conf.pcId, familyId, sizeId, conSize, null);
      currentProduct = ppi;
      return setProperties(ppi, staticImage);
    }

    public static void showProperties(ProductPropertiesConf conf, string familyId, string sizeId, CConnectionSize conSize)
    {
      HostedProductProperties hpp = new HostedProductProperties();
      hpp.setProperties(conf, familyId, sizeId, conSize);
      PropertiesHost ph = new PropertiesHost(hpp.propertyControl);
      ph.ShowDialog();
    }

    private bool setProperties(CProductPropertiesItem ppi, Image staticImage)
    {
      m_propertiesVM.init(ppi, true);
      m_geometryViewCtrl.display(ppi, staticImage);
      return true;
    }

    private static bool initPs(ProductPropertiesConf conf)
    {
      CProductSearch ps = CProductSearchManager.instance.productSearcher;
      // The conf is applied before the description language is set, and its result is returned
      // after that step.
      bool loaded = conf.applyTo(ps);
      ps.setDescriptionLng((int)QpdSrv.defaultUILanguage());
      return loaded;
    }

    static HostedProductProperties()
    {
    }

    public HostedProductProperties()
    {
      m_uc = new ProductPropertiesUC();
      propertyControl = m_uc;

      m_geometryViewCtrl = new CGeometryViewControl(m_uc.Product3DGeometry.GeometryControl);
      m_propertiesVM = new ProductPropertiesVM();
      m_uc.DataContext = m_propertiesVM;
    }

    ProductPropertiesUC m_uc;
    ProductPropertiesVM m_propertiesVM;
    private CGeometryViewControl m_geometryViewCtrl;
  }
}
