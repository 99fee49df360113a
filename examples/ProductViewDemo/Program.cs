/*
 * Builds a window filled by a CProductView, shows its maximize callback in the window title,
 * points its property grid at its geometry control, and appends a Diagram tab that holds a
 * CDiagramInfoField. It then runs the message loop until the window closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BrowserControlLib;

namespace ProductViewDemo
{
    /// <summary>
    /// Shows a CProductView: the geometry control with its placeholder picture, the properties tab
    /// and a diagram tab. "--screenshot file.png" saves the window and closes it.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on its UI thread.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Form form = new Form { Text = "Product view demo", Size = new Size(500, 700) };
            CProductView view = new CProductView { Dock = DockStyle.Fill };
            view.maximizeDelegate = max => form.Text = max ? "Product view demo (maximized)" : "Product view demo";
            view.propertyGrid.SelectedObject = view.geometryControl;

            TabPage tp = new TabPage("Diagram") { Name = "m_tabPageDiagram0" };
            CDiagramInfoField info = new CDiagramInfoField { Dock = DockStyle.Fill, soundGraphVisible = true };
            tp.Controls.Add(info);
            view.tabControl.Controls.Add(tp);
            form.Controls.Add(view);

            // Any other argument list just shows the window.
            if (args.Length == 2 && args[0] == "--screenshot")
                form.Shown += (s, e) =>
                {
                    // The one-second delay after Shown gives the window time to paint before the
                    // capture, and this timer ticks on the UI thread.
                    Timer t = new Timer { Interval = 1000 };
                    t.Tick += (s2, e2) =>
                    {
                        // Stopping the timer first makes the capture run only once.
                        t.Stop();
                        Bitmap bmp = new Bitmap(form.Width, form.Height);
                        // Copies the screen pixels under the window's rectangle, so anything
                        // covering the window is captured too.
                        Graphics.FromImage(bmp).CopyFromScreen(form.Location, Point.Empty, form.Size);
                        bmp.Save(args[1]);
                        form.Close();
                    };
                    t.Start();
                };
            Application.Run(form);
        }
    }
}
