/*
 * Shows a product's 3D geometry in the 3D view of a geometry control and keeps a rear wireframe
 * PNG snapshot on that control. display gets a new C3dGeometry from the product searcher and picks
 * the front view, or the isometric view when solid dimension values are on. When no geometry comes
 * back it shows an optional fallback image instead. The current geometry belongs to this class: it
 * is disposed before each new fetch and in reset, and resetZoom and the dimension toggle handler
 * do nothing without it.
 */
using System;
using System.Drawing;
using System.IO;
using BrowserControlLib;
using MagiQpdSrv;
using qdll_shape_3d_wrapper_fw40;
using QProductBrowse.Interfaces;
using QProductBrowse.Common;

namespace QProductBrowse
{
    internal class CGeometryViewControl : CQmdControl, IPresentationControl
    {
        CGeometryControl m_control;
        C3dGeometry m_pGeom;
        IProductItem m_currentItem;

        public CGeometryViewControl(CGeometryControl control) : base(control.view3DControl)
        {
            m_pGeom = null;
            m_control = control;
            m_control.solidDimStateChanged += new EventHandler(m_control_solidDimStateChanged);
        }

        public void display(IProductItem pi)
        {
            display(pi, null);
        }

        public void display(IProductItem pi, Image fallbackImage)
        {
            if (pi == null) throw new ArgumentNullException("pi");
            m_currentItem = pi;

            CProductSearchItem psi = m_currentItem.productItem;
            if (psi == null) throw new ArgumentNullException("psi");

            if (m_pGeom != null) m_pGeom.Dispose();
            m_pGeom = new C3dGeometry();

            if (CProductSearchManager.instance.productSearcher.getProductGeometry(ref psi, ref m_pGeom))
            {
                m_control.temporary3DImageVisible = false;
                viewMode vmode = viewMode.vmFront;
                if (m_control.dimValuesForSolid) vmode = viewMode.vmIsometric;
                m_pGeom.setViewMode(vmode);

                viewModel(m_pGeom, true);

                MemoryStream imdata = new MemoryStream();
                Size imSz = new Size(800, 800);
                // The wireframe snapshot is rendered from the rear at 800x800 after the
                // interactive view has been set, and the view mode is set back, so it does not change
                // the front or isometric view shown.
                m_pGeom.setViewMode(viewMode.vmRear);
                if (m_pGeom.drawPng(ref imdata, (short)imSz.Width, (short)imSz.Height)) m_control.wireFrameImage = Image.FromStream(imdata);
                m_pGeom.setViewMode(vmode);
            }
            else
            {
                // reset disposes the geometry just created and sets it to null, so resetZoom and
                // the dimension toggle do nothing until a later display succeeds, while
                // m_currentItem still refers to this item.
                reset();
                if (fallbackImage != null) m_control.temporary3DImage = fallbackImage;
            }
        }

        public void resetZoom(bool resetDir)
        {
            // With resetDir the model is passed to viewModel again with true, as in display;
            // otherwise only the zoom factor goes back to 1.
            if (m_currentItem == null || m_pGeom == null) return;
            if (resetDir) viewModel(m_pGeom, true);
            else zoom(1.0f);
        }

        public override void reset()
        {
            if (m_pGeom != null) m_pGeom.Dispose();
            m_pGeom = null;
            m_control.reset();
            base.reset();
        }

        /// <summary>
        /// For geometry already loaded, switches to isometric when dimension values are on and to
        /// front otherwise, then calls viewModel with false rather than the true used by display.
        /// </summary>
        void m_control_solidDimStateChanged(object sender, EventArgs e)
        {
            if (m_pGeom != null)
            {
                m_pGeom.setViewMode(m_control.dimValuesForSolid ? viewMode.vmIsometric : viewMode.vmFront);
                viewModel(m_pGeom, false);
            }
        }
    }
}
