/*
 * Holds a diagram picture above a sound-graph picture in a horizontal split, letting a host set,
 * read and clear both images and show or hide the lower pane. Mouse clicks on the diagram go out
 * through diagramClicked only while diagramClickable is true.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BrowserControlLib
{
    /// <summary>
    /// The technical diagram above and the sound graph below it. Clicks on the diagram are passed
    /// on in picture pixels while diagramClickable is set.
    /// </summary>
    public partial class CDiagramInfoField : UserControl
    {
        //---- PUBLIC VARIABLES/OBJECTS ----
        public event diagramPictureClickedDelegate diagramClicked;

        /// <summary>
        /// Clicks pass on by default.
        /// </summary>
        private bool m_diagramClickable = true;

        public bool diagramClickable
        {
            get { return m_diagramClickable; }
            set { m_diagramClickable = value; }
        }

        public bool soundGraphVisible
        {
            // Backed by the split's second pane, which the designer starts collapsed, so the sound
            // graph stays hidden until this is set true.
            get { return !m_splitInfo.Panel2Collapsed; }
            set { m_splitInfo.Panel2Collapsed = !value; }
        }

        /// <summary>
        /// Client sizes, for rendering images that fit each picture box.
        /// </summary>
        public Size diagramSize { get { return m_picDiagram.ClientSize; } }
        public Size soundGraphSize { get { return m_picSoundGraph.ClientSize; } }

        public Image diagramPicture
        {
            get { return m_picDiagram.Image; }
            set { m_picDiagram.Image = value; }
        }

        public Image soundGraphPicture
        {
            get { return m_picSoundGraph.Image; }
            set { m_picSoundGraph.Image = value; }
        }

        public CDiagramInfoField()
        {
            InitializeComponent();
        }

        public void reset()
        {
            m_picDiagram.Image = null;
            m_picSoundGraph.Image = null;
        }

        //**************************************************************************
        private void m_picDiagram_MouseClick(object sender, MouseEventArgs e)
        {
            // Forwards the PictureBox as sender, so click coordinates are relative to the diagram
            // picture; with no handler attached the click is dropped.
            if (m_diagramClickable && diagramClicked != null) diagramClicked(sender, e);
        }
    }
}
