/*
 * Offers static entry points that show a product's properties as modal dialogs and report success
 * as a bool. Each one configures the shared product searcher from the conf and returns false if
 * that fails, then builds a properties item through the factory. It shows the matching form with
 * the thread's UI culture switched to the default UI language and restored afterwards. Exceptions
 * raised while showing are logged, reported in a message box and returned as false, and family
 * dialogs with sizes write the confirmed size back through ref sizeId and conSize.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

using MagiQpdSrv;
using BrowserControlLib;
using QProductBrowse.Common;
using QProductBrowse.Interfaces;
using QProductBrowse.Properties;
using QProductBrowse.SrcProperties;
// Using declarations ---------------------------------------------------------

namespace QProductProperties
{
  public class CProductProperties
  {
    /// <summary>
    /// This field is shared by every call, so setLng and resetLng pairs must not overlap; a second
    /// setLng before resetLng would overwrite the saved culture.
    /// </summary>
    static private System.Globalization.CultureInfo m_oldCulture;
    // Methods ------------------------------------------------------------------
    public static bool familyProperties(IWin32Window owner, ProductPropertiesConf conf, string familyId, ref string sizeId,
      ref CConnectionSize conSize, CProcessInfo prInfo, bool allowSizeChange, bool hideDiagram = false)
    {
      // familyId is required; sizeId may be empty, and on confirm it is replaced by the size the
      // user chose.
      if (string.IsNullOrEmpty(familyId))
        throw new ArgumentException("Family ID must be given", familyId);
      if (!initPs(conf))
        return false;
      // Searcher setup and item creation sit outside the try, so their exceptions reach the caller
      // instead of the message box.
      CProductPropertiesItem ppi = CProductPropertiesItemFactory.createItem(conf.pcId, familyId, sizeId, conSize, prInfo);
      try
      {
        setLng();
        return showFamily(owner, conf.pcId, ppi, ref sizeId, ref conSize, allowSizeChange, hideDiagram);
      }
      catch (Exception e)
      { 
        CCommonUtils.logException(e);
        System.Windows.MessageBox.Show(Resources.Msg_UnexpectedError, Resources.DlgTopicMC, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
        return false;
      }
      finally { resetLng(); }
    }

    /// <summary>
    /// Shows one size with no process data; unlike the family views, this returns true after the
    /// dialog closes, whatever button closed it.
    /// </summary>
    public static bool sizeProperties(IWin32Window owner, ProductPropertiesConf conf, string familyId, string sizeId, 
      CConnectionSize conSize, bool hideDiagram = false)
    {
      if (string.IsNullOrEmpty(sizeId))
        throw new ArgumentException("Size ID must be given", sizeId);
      if (!initPs(conf))
        return false;
      CProductPropertiesItem ppi = CProductPropertiesItemFactory.createItem(conf.pcId, familyId, sizeId, conSize, CProcessInfo.empty);
      return showSizeProperties(owner, ppi, conf.pcId, sizeId, hideDiagram);
    }

    public static bool sizeProperties(IWin32Window owner, ProductPropertiesConf conf, string familyId, string sizeId,
      CConnectionSize conSize, CProcessInfo prInfo, bool hideDiagram = false)
    {
      if (string.IsNullOrEmpty(sizeId))
        throw new ArgumentException("Size ID must be given", sizeId);
      if (!initPs(conf))
        return false;
      CProductPropertiesItem ppi = CProductPropertiesItemFactory.createItem(conf.pcId, familyId, sizeId, conSize, prInfo);
      return showSizeProperties(owner, ppi, conf.pcId, sizeId, hideDiagram);
    }

    public static bool ahuProperties(IWin32Window owner, ProductPropertiesConf conf, string familyId, ref string sizeId, 
      ref CConnectionSize conSize, CProcessInfo prInfo, bool allowSizeChange, bool hideDiagram = false)
    {
      if (string.IsNullOrEmpty(familyId) && string.IsNullOrEmpty(sizeId))
        throw new ArgumentException("Family or Size ID must be given");
      if (!initPs(conf))
        return false;
      CProductPropertiesItem ppi = CProductPropertiesItemFactory.createItem(conf.pcId, familyId, sizeId, conSize, prInfo);
      try
      {
        setLng();
        // With a family ID the family view wins, even if a size ID is also given, and here size
        // change is always allowed.
        if (!string.IsNullOrEmpty(familyId))
          return showFamily(owner, conf.pcId, ppi, ref sizeId, ref conSize, true, hideDiagram);
        else
          return showSize(owner, conf.pcId, ppi, sizeId, hideDiagram);
      }
      catch (Exception e)
      { 
        CCommonUtils.logException(e);
        System.Windows.MessageBox.Show(Resources.Msg_UnexpectedError, Resources.DlgTopicMC, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
        return false;
      }
      finally { resetLng(); }
    }

    //--------------------------------------------------------------------------
    private static bool showSizeProperties(IWin32Window owner, CProductPropertiesItem ppi, partClassId pcId, string sizeId, 
      bool hideDiagram)
    {
      try
      {
        setLng();
        return showSize(owner, pcId, ppi, sizeId, hideDiagram);
      }
      catch (Exception e)
      { 
        CCommonUtils.logException(e);
        System.Windows.MessageBox.Show(Resources.Msg_UnexpectedError, Resources.DlgTopicMC, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
        return false;
      }
      finally { resetLng(); }
    }

    //--------------------------------------------------------------------------
    private static bool showFamily(IWin32Window owner, partClassId pcId, CProductPropertiesItem ppi, ref string sizeId, 
      ref CConnectionSize conSize, bool allowSizeChange, bool hideDiagram)
    {
      CProductForm f;
      // A family with sizes gets the selectable size list; otherwise the plain properties form is
      // shown.
      if (ppi.sizes.Count > 0)
      {// Contains sizes
        f = new CProductPropertiesSizesForm();
        // showDiagram must be switched off before init, because both forms read it while building
        // their diagram tab.
        if (hideDiagram)
          f.showDiagram = false;
        CProductPropertiesSizesForm sizeF = f as CProductPropertiesSizesForm;
        // Short-circuit: the dialog is not shown when init fails, e.g. when the size list ends up
        // empty.
        if (sizeF.init(ppi, allowSizeChange) && sizeF.ShowDialog(owner) == DialogResult.OK)
        {
          // The selection is read before Dispose, since it lives in the form's size list.
          CProductSearchItem psi = sizeF.selectedSize.productItem;
          sizeF.Dispose();
          sizeId = psi.productId();
          // A missing conSize is created so the searcher has an object to fill through the ref
          // parameter.
          if (conSize == null)
            conSize = new CConnectionSize();
          CProductSearchManager.instance.productSearcher.getConnectionSizeOf(ref psi, ref conSize);
          return true;
        }
        else
        {
          sizeF.Dispose();
          return false;
        }
      }
      else
      {// No sizes and no selection to make
        // No selection is possible here, so sizeId and conSize come back unchanged, and a shown
        // form gives true even on cancel.
        f = new CProductPropertiesForm();
        if (hideDiagram)
          f.showDiagram = false;
        if (f.init(ppi))
          f.ShowDialog(owner);
        else
          return false;
        f.Dispose();
        return true;
      }
    }

    //--------------------------------------------------------------------------
    private static bool showSize(IWin32Window owner, partClassId pcId, CProductPropertiesItem ppi, string sizeId, 
      bool hideDiagram)
    {// Family & size ID given - assume no sizes & no selection to make - just show
      CProductPropertiesForm f = new CProductPropertiesForm();
      if (hideDiagram)
        f.showDiagram = false;
      if (f.init(ppi))
        f.ShowDialog(owner);
      else
        return false;
      f.Dispose();
      return true;
    }

    //--------------------------------------------------------------------------
    private static bool initPs(ProductPropertiesConf conf)
    {
      CProductSearch ps = CProductSearchManager.instance.productSearcher;
      // The description language follows the application's default UI language and is set before
      // the conf is applied.
      ps.setDescriptionLng((int)QpdSrv.defaultUILanguage());
      return conf.applyTo(ps);
    }
    //--------------------------------------------------------------------------
    private static void setLng()
    {
      string lngCode = CCommonUtils.getLanguageCode(QpdSrv.defaultUILanguage());
      // The current UI culture is saved so resetLng, run from each caller's finally block, can
      // restore it.
      m_oldCulture = Thread.CurrentThread.CurrentUICulture;
      Thread.CurrentThread.CurrentUICulture = new CultureInfo(lngCode);
    }

    private static void resetLng()
    {
      Thread.CurrentThread.CurrentUICulture = m_oldCulture;
    }
  }
}
