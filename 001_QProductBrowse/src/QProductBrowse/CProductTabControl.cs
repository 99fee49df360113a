/*
 * Fills a product view with a property grid and a diagram tab for one product item. display loads
 * the item's properties through the product searcher bound to the calling thread. It then reuses
 * the current diagram control when that control supports the item, or disposes it and builds a new
 * one through the factory.
 */
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using BrowserControlLib;
using MagiQpdSrv;
using QProductBrowse.Interfaces;
using QProductBrowse.QProductBrowserForm.QProductBrowseThreading;
using QProductBrowse.QProductBrowserForm.diagram;
using QProductProperties;

namespace QProductBrowse
{
    internal class CProductTabControl : IPresentationControl
    {
        CProductView m_prView;
        CDiagramPicControl m_diagrCtrl;

        public CProductTabControl(CProductView pv)
        {
            m_prView = pv;
            m_diagrCtrl = null;
        }

        public void display(IProductItem pi)
        {
            CPropertyProduct props = new CPropertyProduct();

            var psi = pi.productItem;
            var pis = new CPropertyItem[0];
            var psearch = CThreadManager.instance.productSearcherByThread(Thread.CurrentThread);
            if (psearch != null && psearch.getProductPropertiesInfo(ref psi, ref pis)) // The searcher is taken from the thread manager because this runs in the context of a thread specific user control.
            {
                List<CPropertyItem> lprops = new List<CPropertyItem>(pis);
                props.addProperties(lprops);
            }

            // If no searcher is registered for this thread or the lookup fails, the grid still
            // gets an empty property product.
            m_prView.propertyGrid.SelectedObject = props;

            // A diagram control is rebuilt only when none exists or the current one cannot show
            // this item.
            if (m_diagrCtrl == null || !m_diagrCtrl.supportsItem(pi))
            {
                if (m_diagrCtrl != null) m_diagrCtrl.Dispose();
                m_diagrCtrl = CDiagramPicControlFactory.createDiagramPicControl(m_prView.tabControl, pi);
            }
            m_diagrCtrl.display(pi);

            m_prView.Visible = true;
        }

        /// <summary>
        /// Clears what is shown but keeps the diagram control, so a later display can reuse it.
        /// </summary>
        public void reset()
        {
            if (m_diagrCtrl != null) m_diagrCtrl.reset();
            m_prView.propertyGrid.SelectedObject = null;
        }
    }
}
