/*
 * A WinForms control that shows a product's geometry on two tabs: a static wireframe picture and a
 * solid 3D view. While no 3D model is ready, a placeholder picture box covers the solid tab, and
 * temporary3DImageVisible switches between it and the 3D view. It also tells the host through
 * ShowGeomControlsDelegate whether the geometry controls should show. Images are scaled copies
 * owned by the picture boxes, and tab switches are raised as viewModeChanged.
 */
using System;
using BrowserControlLib.Properties;
using System.Windows.Forms;
using System.Drawing;
using BrowserControlLib.Utils;

namespace BrowserControlLib
{
    public partial class CGeometryControl : UserControl
    {
        //---- PUBLIC VARIABLES/OBJECTS ----
        public event EventHandler viewModeChanged;

        /// <summary>
        /// Receives true when the 3D view becomes visible and false when the placeholder takes
        /// over; it is skipped while unset.
        /// </summary>
        public CProductView.DShowGeomControls ShowGeomControlsDelegate { get; set; }

        #region DIM_SOLID_PROPERTY

        private bool m_showDimensions;

        public event EventHandler solidDimStateChanged;

        public bool dimValuesForSolid
        {
            get { return m_showDimensions; }
            set
            {
                // The event fires on every assignment, even when the value does not change.
                m_showDimensions = value;
                if (solidDimStateChanged != null)
                    solidDimStateChanged(this, new EventArgs());
            }
        }

        #endregion DIM_SOLID_PROPERTY

        public bool solidGeomSelected
        {
            // These checks match the Tag strings set in the designer, so a page with any other Tag
            // reads false for both.
            get { return (m_tabGeom.SelectedTab.Tag as string) == "SolidGeometry"; }
        }

        public bool wireFrameSelected
        {
            get { return (m_tabGeom.SelectedTab.Tag as string) == "Wireframe"; }
        }

        #region TEMPORARY_3D_PICTURE_OF_PRODUCT

        //creating a separate picture object to be displayed when the gmodel is still loading
        private PictureBox m_tempPic;

        public Image temporary3DImage
        {
            // The returned image belongs to the picture box and is disposed by the next
            // assignment, so callers should not keep it.
            get { return m_tempPic.Image; }
            set { showResized(m_tempPic, value); }
        }

        /// <summary>
        /// The incoming image is copied into a new bitmap and then scaled to fit 600x600 with its
        /// aspect ratio kept. For example, a 1200x800 picture becomes 600x400. The copy and the
        /// picture shown before are disposed once replaced.
        /// </summary>
        private static void showResized(PictureBox pic, Image value)
        {
            Image tempImage = new Bitmap(value);
            Image shown = pic.Image;
            pic.Image = ImageUtils.CreateResizedBitmap(tempImage, 600, 600, Color.Transparent);
            tempImage.Dispose();
            if (shown != null) shown.Dispose();
        }

        public Image wireFrameImage
        {
            get { return m_staticWirePic.Image; }
            set
            {
                showResized(m_staticWirePic, value);
                // The "not available" label is hidden for any image, the stock placeholder
                // included, so reset shows it again afterwards.
                dimImgNotAvailable.Visible = false;
            }
        }

        public bool temporary3DImageVisible
        {
            get
            {
                return m_tempPic.Visible;
            }

            set
            {
                // The placeholder and its label always switch together, and the 3D view takes the
                // opposite state.
                m_tempPic.Visible = value;
                no3dModelAvailLbl.Visible = value;
                m_gmModelView.Visible = !value;

                if (ShowGeomControlsDelegate != null) ShowGeomControlsDelegate(!value);
            }
        }

        #endregion TEMPORARY_3D_PICTURE_OF_PRODUCT

        #region PRIVATE_OBJECTS

        #region COLORS

        /// <summary>
        /// A fixed sky-blue background, with red 50, green 180 and blue 230.
        /// </summary>
        public static Color gmBackgroundColor() { return Color.FromArgb(50, 180, 230); }

        #endregion COLORS

        #endregion PRIVATE_OBJECTS

        #region PUBLIC_OBJECTS

        public UserControl view3DControl
        {
            get { return m_gmModelView; }
        }


        #endregion PUBLIC_OBJECTS

        #region PUBLIC_METHODS
        public CGeometryControl()
        {
            InitializeComponent();

            m_tempPic = new PictureBox();
            m_tempPic.SizeMode = PictureBoxSizeMode.Zoom;
            // The designer selects index 1, the solid geometry page, so the placeholder fills that
            // page on top of the 3D view.
            m_tempPic.Parent = m_tabGeom.SelectedTab;            
            
            m_tempPic.Dock = DockStyle.Fill;
            // The placeholder must be created before these setters run, because they write to it.
            temporary3DImage = images.no_preview_available;
            temporary3DImageVisible = true;
            wireFrameImage = images.no_dimensions_img_available;

            // Fires on both user and code tab switches, and onTabChanged passes each one on as
            // viewModeChanged.
            m_tabGeom.Selected += this.onTabChanged;

        }

        public void reset()
        {
            m_tempPic.Visible = true;
            no3dModelAvailLbl.Visible = true;
            m_gmModelView.Visible = false;

            temporary3DImage = images.no_preview_available;
            wireFrameImage = images.no_dimensions_img_available;
            // This must come after the wireFrameImage assignment, whose setter hides the label.
            dimImgNotAvailable.Visible = true;
            temporary3DImageVisible = true;

            // Passes false, so the host hides its geometry controls while the placeholder is
            // showing.
            if (ShowGeomControlsDelegate != null) ShowGeomControlsDelegate(false);

        }
        #endregion PUBLIC_METHODS
         
        #region EVENTS

        private void onTabChanged(object sender, TabControlEventArgs e)
        {
            if (viewModeChanged != null) viewModeChanged(this, new EventArgs());
        }

        #endregion EVENTS
    }
}
