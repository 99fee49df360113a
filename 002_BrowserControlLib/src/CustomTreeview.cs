using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System .ComponentModel;
using System.Drawing;
using BrowserControlLib.Properties;

namespace BrowserControlLib
{
    /// <summary>
    /// A TreeView that draws every node itself with its own expand and collapse images, and turns
    /// on native double buffering once its handle exists.
    /// </summary>
    public class CustomTreeview : TreeView
    {
        #region CONSTANTS

        /// <summary>
        /// No Idea what this number is, but THIS message extends a treeview
        /// two ways in which the treeview can be extended
        /// * Needed to apply longer indents, so that some distance exists between
        /// top level text and the left boundary
        /// * Relief from flickering client area as text renders each time the mouse hovers over
        /// unselected node and also the expand/collapse buttons are rendered
        /// </summary>
        const int TVM_SETEXTENDEDSTYLE = 0x112C; //Sets the extended styles that a tree-view control uses.

        /// <summary>
        /// Again, No Idea what this number is, but THIS message will get the extended parameters that
        /// had been extended by TVM_SETEXTENDEDSTYLE
        /// Double buffering, as it is more commonly known, is the process whereby you draw onto
        /// an invisible canvas and then, when all drawing operations are complete, you "dump"
        /// or "slam" the entire, perfected rendering onto an actual visible canvas
        /// This also resulted in a flicker free control suitable for standard purpose of creating
        /// multi-level lists and trees
        /// </summary>
        const int TVM_GETEXTENDEDSTYLE = 0x112D; //Gets the extended styles that are in use for the tree-view control

        /*
         * these two consants, TVM_SETEXTENDEDSTYLE and TVM_GETEXTENDEDSTYLE work in roughly the following way.
         * You set one or more extended style flags and those are returned when you later query the treeview
         * As is pretty common in the win32 world, you can perform bit-wise OR operations on these flags to enable multiple 
         * flags.
         * Example: tvStyle = ExtendedStyles.TVS_EX_DOUBLEBUFFER  | ExtendedStyles.TVS_EX_AUTOHSCROLL;
         * Then these two are passed to setExtendedTreeProperty api as tvStyle, 0
         * Later when you query the control twice bit patterns TVS_EX_DOUBLEBUFFER and TVS_EX_AUTOHSCROLL will be on
         * 
         * For this cause, the the TVM_SETEXTENDEDSTYLE set with TVS_EX_DOUBLEBUFFER
         */
        const int TVS_EX_DOUBLEBUFFER = 0x0004; //The tree-view control supports double buffering.

        #endregion CONSTANTS

        #region UNMANAGED_METHODS

        /// <summary>
        /// Windows API that lets us tweak treeviews
        /// forcing the treeview to Double Buffer
        /// http://www.codeproject.com/KB/miscctrl/NoFlickerTreeViewDotNet2.aspx
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="msg"></param>
        /// <param name="wp"></param>
        /// <param name="lp"></param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);

        #endregion UNMANAGED_METHODS

        /// <summary>
        /// Null until the first non-empty node is drawn. After that it stays fixed, so later
        /// changes to the row height do not change the indent.
        /// </summary>
        private Nullable<float> m_nodeIndent = null;

        private IContainer components = null;
        
        #region CONSTRUCTORS

        public CustomTreeview() { InitializeComponent(); applyOwnerDraw(); }

        /// <summary>
        /// Adding the control to the container makes it disposed together with that container.
        /// </summary>
        public CustomTreeview(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
            applyOwnerDraw();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }

        /// <summary>
        /// Add Double Buffering and Flicker Free Duties
        /// based on http://www.codeproject.com/KB/miscctrl/NoFlickerTreeViewDotNet2.aspx
        /// </summary>
        /// <param name="e"></param>
        protected override void OnHandleCreated(EventArgs e)
        {
            // Reads the current extended styles and ORs in double buffering, so styles that are
            // already set are kept. This runs whenever a handle is created, including a recreated
            // one.
            int tvStyle = (int)SendMessage(Handle, TVM_GETEXTENDEDSTYLE, IntPtr.Zero, IntPtr.Zero);
            tvStyle |= TVS_EX_DOUBLEBUFFER;

            SendMessage(Handle, TVM_SETEXTENDEDSTYLE, (IntPtr)TVS_EX_DOUBLEBUFFER, (IntPtr)tvStyle);
            // The style is applied before the base handler raises HandleCreated.
            base.OnHandleCreated(e);
        }

        private void applyOwnerDraw()
        {
            // With OwnerDrawAll, drawNode paints lines, buttons and text. Nothing is drawn by the
            // system unless DrawDefault is set.
            this.DrawMode = TreeViewDrawMode.OwnerDrawAll;
            this.DrawNode += this.drawNode;
        }

        private void drawNode(Object sender, DrawTreeNodeEventArgs eArgs)
        {
            Graphics g = eArgs.Graphics; //gets the graphics object to draw with
            TreeNode node = eArgs.Node;
            Rectangle bounds = eArgs.Bounds;
            PointF location;

            // Empty bounds fall back to default drawing.
            if (bounds.IsEmpty)
            {
                eArgs.DrawDefault = true;
                return;
            }

            // The button is 80% of the row height, capped at the TreeItemOpened height. For
            // example, a 20 px row gives 16, or 12 if the image is 12 px tall.
            float imageSize = bounds.Height * 0.8F;
            // Two matters:
            // 1. the plus/minus sign in information mode (the mode when the user has
            // not selected a tree item) may be appared wired. This is caused by the
            // taller shape of the image provided by Windows (not our plus minus sign)
            if (imageSize > images.TreeItemOpened.Height) //select default width/height when images are bigger
            {
                //let iSize follow the image's actual size;
                imageSize = images.TreeItemOpened.Height;
            }

            location = new PointF(bounds.X, bounds.Y); //the default location of the node

            if (m_nodeIndent.HasValue == false)
            {
                // The indent is the button plus a 4 px gap, for example 16 + 4 = 20.
                m_nodeIndent = imageSize + 4;
                this.Indent = (Int32)m_nodeIndent.Value;
            }

            // m_nodeIndent is already set here, so the ?? fallback never applies. For example,
            // level 2 with an indent of 20 shifts the node 40 px.
            location.X += m_nodeIndent * node.Level ?? default(float);

            // 2. Draw the node image
            if (node.Nodes.Count > 0) //if the node has children, draw the plus/minus buttons
            {
                Bitmap img;
                if (node.IsExpanded)
                {   //use the minus sign
                    img = images.TreeItemOpened;
                }
                else
                {
                    img = images.TreeItemClosed;
                }
                RectangleF rc = new RectangleF(location.X, location.Y, imageSize, imageSize);
                g.DrawImage(img, rc);
            }
            //Last draw the text of the node
            Font fnt = node.NodeFont; if (fnt == null) fnt = this.Font;
            location.X += imageSize + 4; //slight space between image and text of the node
            SizeF size = g.MeasureString(node.Text, fnt);

            // Only the measured text area is filled, not the whole row.
            RectangleF rf = new RectangleF(location, size);
            // A selected node gets the highlight fill with highlight text.
            Brush textBrush = new SolidBrush(node.IsSelected ? SystemColors.HighlightText : SystemColors.WindowText);
            Brush fillBrush = new SolidBrush(node.IsSelected ? SystemColors.Highlight : SystemColors.Window);

            g.FillRectangle(fillBrush, rf);
            eArgs.Graphics.DrawString(node.Text, fnt, textBrush, rf);
            textBrush.Dispose();
            fillBrush.Dispose();
        }
        #endregion CONSTRUCTORS
    }
}
