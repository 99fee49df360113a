// Stand-in for the 3D renderer (qdll_shape_3d_wrapper_fw40): it holds no geometry and draws nothing, so
// callers take their 'no geometry' paths. CQmdControl hosts no 3D view.
using System;
using System.IO;
using System.Windows.Forms;

namespace qdll_shape_3d_wrapper_fw40
{
    public enum viewMode { vmFront, vmIsometric, vmRear }

    public class C3dGeometry : IDisposable
    {
        public void Dispose() { }
        public void setRenderBkgColor(byte r, byte g, byte b) { }
        public void setViewMode(viewMode mode) { }
        public bool drawPng(ref MemoryStream png, short w, short h) { return false; }
    }

    public class CQmdControl
    {
        public CQmdControl(Control host) { }
        public void viewModel(C3dGeometry geom, bool resetView) { }
        public void zoom(float factor) { }
        public virtual void reset() { }
    }
}
