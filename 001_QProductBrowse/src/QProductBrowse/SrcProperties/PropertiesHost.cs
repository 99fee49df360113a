/*
 * Windows Forms window that shows a WPF UserControl inside an ElementHost docked to fill the
 * client area, which is 527 by 556 at design size.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace QProductBrowse.SrcProperties
{
    public class PropertiesHost : System.Windows.Forms.Form
    {
        /// <summary>
        /// Chains to the parameterless constructor first, so InitializeComponent has created the
        /// ElementHost before the control becomes its child.
        /// </summary>
        public PropertiesHost(System.Windows.Controls.UserControl uc) : this()
        {
            this.m_propertiesHost.Child = uc;
        }
        public PropertiesHost()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_propertiesHost = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // m_propertiesHost
            // 
            this.m_propertiesHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_propertiesHost.Location = new System.Drawing.Point(0, 0);
            this.m_propertiesHost.Name = "m_propertiesHost";
            this.m_propertiesHost.Size = new System.Drawing.Size(527, 556);
            this.m_propertiesHost.TabIndex = 0;
            this.m_propertiesHost.Text = "Product Properties";
            this.m_propertiesHost.Child = null;
            // 
            // PropertiesHost
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(527, 556);
            this.Controls.Add(this.m_propertiesHost);
            this.Name = "PropertiesHost";
            this.Text = "PropertiesHost";
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Created in InitializeComponent with no child; only the UserControl constructor fills it.
        /// </summary>
        private System.Windows.Forms.Integration.ElementHost m_propertiesHost;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
    }
}
