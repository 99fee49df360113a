using System.Windows.Forms;
using BrowserControlLib.Properties;

namespace BrowserControlLib
{
    /// <summary>
    /// The geometry control above, the property and diagram tabs below. The maximize button is
    /// one of the geometry controls: it is shown while the 3D model view is shown.
    /// </summary>
    public partial class CProductView : UserControl
    {
        //---- PUBLIC DELEGATES ----
        public delegate void DShowGeomControls(bool show);
        public delegate void DMaximizeRequest(bool visible);

        //---- PUBLIC VARIABLES/OBJECTS ----
        public DMaximizeRequest maximizeDelegate { get; set; }

        public PropertyGrid propertyGrid { get { return m_propertyGrid; } }
        public TabControl tabControl { get { return m_tabControl; } }
        public SplitContainer mainSplit { get { return m_mainSplit; } }
        public CGeometryControl geometryControl { get { return m_geometryControl; } }

        private bool m_maximized = false;

        public CProductView()
        {
            InitializeComponent();
            m_geometryControl.ShowGeomControlsDelegate = showGeomControls;
        }

        //**************************************************************************
        private void showGeomControls(bool show)
        {
            // A maximized view keeps its button, so it can always be restored.
            m_btnMaximize.Visible = show || m_maximized;
        }

        //**************************************************************************
        private void m_btnMaximize_Click(object sender, System.EventArgs e)
        {
            m_maximized = !m_maximized;
            m_btnMaximize.Image = m_maximized ? images.Minimize : images.Maximize;
            if (maximizeDelegate != null) maximizeDelegate(m_maximized);
        }
    }
}
