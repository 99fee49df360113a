/*
 * Tests for the WinForms browser controls, each hosting the control in a shown form or calling its
 * protected handlers through reflection. Two helpers find a named child control and dock a control
 * into a visible form. The tests check how the geometry control switches between the 3D view and
 * its placeholder labels, how a wire-frame image is scaled down, and how the product view's
 * maximize button follows the 3D view. The other two tests check that diagram clicks are raised
 * only when clickable and that the tree view's indent is fixed by the first sized node it draws.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using BrowserControlLib;
using Xunit;

namespace Tests.BrowserControls
{
    public class ControlsTests
    {
        static T find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        static Form show(Control c)
        {
            Form f = new Form();
            c.Dock = DockStyle.Fill;
            f.Controls.Add(c);
            // The form is shown because a child's Visible getter reads false while any parent is
            // hidden, so the asserts on Visible only mean something inside a displayed form.
            f.Show();
            return f;
        }

        [Fact]
        public void GeometryControl_SwitchesBetween3DViewAndPlaceholder()
        {
            CGeometryControl geom = new CGeometryControl();
            using (Form f = show(geom))
            {
                // Starts as null so that Assert.True(shown) fails if the delegate is never called,
                // not only when it is called with false.
                bool? shown = null;
                geom.ShowGeomControlsDelegate = s => shown = s;
                Label noModel = find<Label>(geom, "no3dModelAvailLbl");

                geom.temporary3DImageVisible = false;
                Assert.True(geom.view3DControl.Visible);
                Assert.False(noModel.Visible);
                Assert.True(shown);

                // reset must undo the previous step: the 3D view is hidden, the placeholder label
                // shown, temporary3DImageVisible goes back to true and the delegate is called with
                // false.
                geom.reset();
                Assert.False(geom.view3DControl.Visible);
                Assert.True(noModel.Visible);
                Assert.True(geom.temporary3DImageVisible);
                Assert.False(shown);
            }
        }

        [Fact]
        public void GeometryControl_WireFrameImageHidesLabelAndFitsInto600()
        {
            CGeometryControl geom = new CGeometryControl();
            using (Form f = show(geom))
            {
                // Tab 0 is selected so that the page holding the label is on screen; otherwise the
                // label would read as hidden whatever the control does.
                find<TabControl>(geom, "m_tabGeom").SelectedIndex = 0;
                Label notAvail = find<Label>(geom, "dimImgNotAvailable");
                geom.reset();
                Assert.True(notAvail.Visible);

                geom.wireFrameImage = new Bitmap(1200, 800);
                Assert.False(notAvail.Visible);
                // The 1200x800 image is scaled to fit 600 px with its aspect kept: the factor is
                // 600/1200 = 0.5, which gives 600x400.
                Assert.Equal(new Size(600, 400), geom.wireFrameImage.Size);
            }
        }

        [Fact]
        public void ProductView_MaximizeButtonFollows3DViewAndTogglesMaximize()
        {
            CProductView view = new CProductView();
            using (Form f = show(view))
            {
                Button btn = find<Button>(view, "m_btnMaximize");
                var calls = new System.Collections.Generic.List<bool>();
                view.maximizeDelegate = v => calls.Add(v);
                Assert.False(btn.Visible);

                view.geometryControl.temporary3DImageVisible = false;
                Assert.True(btn.Visible);
                // The first click maximizes, recorded as true; the reset that follows leaves the
                // button visible because the view is still maximized.
                btn.PerformClick();
                // A maximized view keeps its button when the 3D model goes away.
                view.geometryControl.reset();
                Assert.True(btn.Visible);
                btn.PerformClick();
                // After the second click has restored the view, which is recorded as false, a
                // reset hides the button; calls then holds exactly true followed by false.
                view.geometryControl.reset();
                Assert.False(btn.Visible);
                Assert.Equal(new[] { true, false }, calls);
            }
        }

        [Theory]
        [InlineData(true, 1)]
        [InlineData(false, 0)]
        public void DiagramInfoField_ClickRaisesDiagramClickedOnlyWhenClickable(bool clickable, int expected)
        {
            CDiagramInfoField info = new CDiagramInfoField();
            info.diagramClickable = clickable;
            int raised = 0;
            // The handler counts only events at (5, 7), so the test also checks that the picture
            // box's click coordinates reach diagramClicked unchanged.
            info.diagramClicked += (s, e) => { if (e.X == 5 && e.Y == 7) raised++; };
            PictureBox pic = find<PictureBox>(info, "m_picDiagram");
            // OnMouseClick is protected on Control, so it is called through reflection; the
            // arguments are left button, one click, x 5, y 7 and wheel delta 0.
            typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(pic, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 7, 0) });
            Assert.Equal(expected, raised);
        }

        [Fact]
        public void CustomTreeview_FirstDrawnNodeFixesIndent()
        {
            CustomTreeview tree = new CustomTreeview();
            TreeNode node = tree.Nodes.Add("a");
            MethodInfo onDraw = typeof(TreeView).GetMethod("OnDrawNode", BindingFlags.NonPublic | BindingFlags.Instance);
            using (Graphics g = Graphics.FromImage(new Bitmap(100, 100)))
            {
                var empty = new DrawTreeNodeEventArgs(g, node, Rectangle.Empty, TreeNodeStates.Default);
                // The first call uses empty bounds; the default drawing is requested and no indent
                // is fixed yet.
                onDraw.Invoke(tree, new object[] { empty });
                Assert.True(empty.DrawDefault);

                // 80% of a 10 px row is 8, below the 12 px image: indent 8 + 4.
                onDraw.Invoke(tree, new object[] { new DrawTreeNodeEventArgs(g, node, new Rectangle(0, 0, 100, 10), TreeNodeStates.Default) });
                // A taller 40 px row follows, and the indent still stays at 12, which shows that
                // only the first draw with real bounds sets it.
                onDraw.Invoke(tree, new object[] { new DrawTreeNodeEventArgs(g, node, new Rectangle(0, 0, 100, 40), TreeNodeStates.Default) });
                Assert.Equal(12, tree.Indent);
            }
        }
    }
}
