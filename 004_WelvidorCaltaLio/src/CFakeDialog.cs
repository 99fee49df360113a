using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Welvidor.CaltaLio
{
    /// <summary>
    /// Modal window shown while the external configurator runs. It closes when the process exits;
    /// Cancel ends the process and waits for it, so its ExitCode can be read after ShowDialog.
    /// </summary>
    public class CFakeDialog : Form
    {
        private Process             m_process;
        private Label               m_label;

        public CFakeDialog()
        {
            Button cancel = new Button();

            m_label = new Label();
            m_label.SetBounds(12, 12, 300, 40);
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.SetBounds(237, 58, 75, 23);
            cancel.Click += new EventHandler(cancelClicked);
            Controls.AddRange(new Control[] { m_label, cancel });
            CancelButton = cancel;
            ClientSize = new Size(324, 93);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            StartPosition = FormStartPosition.CenterScreen;
        }

        public void init(Process p, string configuratorName, string title)
        {
            m_process = p;
            Text = title;
            m_label.Text = configuratorName + " is running.\nThis window closes when it ends.";
        }

        // Exited comes from another thread; an exit before the handle exists is caught in OnShown.
        public void configuratorExited(object sender, EventArgs e)
        {
            if (IsHandleCreated)
                BeginInvoke(new MethodInvoker(delegate { DialogResult = DialogResult.OK; }));
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (m_process.HasExited)
                DialogResult = DialogResult.OK;
        }

        private void cancelClicked(object sender, EventArgs e)
        {
            m_process.Exited -= new EventHandler(configuratorExited);
            if (!m_process.HasExited)
            {
                m_process.Kill();
                m_process.WaitForExit();
            }
        }
    }
}
