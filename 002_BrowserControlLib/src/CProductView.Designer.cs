namespace BrowserControlLib
{
    partial class CProductView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_mainSplit = new System.Windows.Forms.SplitContainer();
            this.m_btnMaximize = new System.Windows.Forms.Button();
            this.m_geometryControl = new BrowserControlLib.CGeometryControl();
            this.m_tabControl = new System.Windows.Forms.TabControl();
            this.m_tabPageProperties = new System.Windows.Forms.TabPage();
            this.m_propertyGrid = new System.Windows.Forms.PropertyGrid();
            ((System.ComponentModel.ISupportInitialize)(this.m_mainSplit)).BeginInit();
            this.m_mainSplit.Panel1.SuspendLayout();
            this.m_mainSplit.Panel2.SuspendLayout();
            this.m_mainSplit.SuspendLayout();
            this.m_tabControl.SuspendLayout();
            this.m_tabPageProperties.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_mainSplit
            // 
            this.m_mainSplit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_mainSplit.Location = new System.Drawing.Point(0, 0);
            this.m_mainSplit.Name = "m_mainSplit";
            this.m_mainSplit.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // m_mainSplit.Panel1
            // 
            this.m_mainSplit.Panel1.Controls.Add(this.m_btnMaximize);
            this.m_mainSplit.Panel1.Controls.Add(this.m_geometryControl);
            // 
            // m_mainSplit.Panel2
            // 
            this.m_mainSplit.Panel2.Controls.Add(this.m_tabControl);
            this.m_mainSplit.Size = new System.Drawing.Size(400, 600);
            this.m_mainSplit.SplitterDistance = 300;
            this.m_mainSplit.TabIndex = 0;
            // 
            // m_btnMaximize
            // 
            this.m_btnMaximize.FlatAppearance.BorderSize = 0;
            this.m_btnMaximize.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_btnMaximize.Image = global::BrowserControlLib.Properties.images.Maximize;
            this.m_btnMaximize.Location = new System.Drawing.Point(3, 3);
            this.m_btnMaximize.Name = "m_btnMaximize";
            this.m_btnMaximize.Size = new System.Drawing.Size(20, 20);
            this.m_btnMaximize.TabIndex = 1;
            this.m_btnMaximize.UseVisualStyleBackColor = true;
            this.m_btnMaximize.Visible = false;
            this.m_btnMaximize.Click += new System.EventHandler(this.m_btnMaximize_Click);
            // 
            // m_geometryControl
            // 
            this.m_geometryControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_geometryControl.Location = new System.Drawing.Point(0, 0);
            this.m_geometryControl.Name = "m_geometryControl";
            this.m_geometryControl.Size = new System.Drawing.Size(400, 300);
            this.m_geometryControl.TabIndex = 0;
            // 
            // m_tabControl
            // 
            this.m_tabControl.Controls.Add(this.m_tabPageProperties);
            this.m_tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_tabControl.Location = new System.Drawing.Point(0, 0);
            this.m_tabControl.Name = "m_tabControl";
            this.m_tabControl.SelectedIndex = 0;
            this.m_tabControl.Size = new System.Drawing.Size(400, 296);
            this.m_tabControl.TabIndex = 0;
            // 
            // m_tabPageProperties
            // 
            this.m_tabPageProperties.Controls.Add(this.m_propertyGrid);
            this.m_tabPageProperties.Location = new System.Drawing.Point(4, 22);
            this.m_tabPageProperties.Name = "m_tabPageProperties";
            this.m_tabPageProperties.Size = new System.Drawing.Size(392, 270);
            this.m_tabPageProperties.TabIndex = 0;
            this.m_tabPageProperties.Text = "Properties";
            this.m_tabPageProperties.UseVisualStyleBackColor = true;
            // 
            // m_propertyGrid
            // 
            this.m_propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_propertyGrid.HelpVisible = false;
            this.m_propertyGrid.Location = new System.Drawing.Point(0, 0);
            this.m_propertyGrid.Name = "m_propertyGrid";
            this.m_propertyGrid.Size = new System.Drawing.Size(392, 270);
            this.m_propertyGrid.TabIndex = 0;
            this.m_propertyGrid.ToolbarVisible = false;
            // 
            // CProductView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_mainSplit);
            this.Name = "CProductView";
            this.Size = new System.Drawing.Size(400, 600);
            this.m_mainSplit.Panel1.ResumeLayout(false);
            this.m_mainSplit.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_mainSplit)).EndInit();
            this.m_mainSplit.ResumeLayout(false);
            this.m_tabControl.ResumeLayout(false);
            this.m_tabPageProperties.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer m_mainSplit;
        private System.Windows.Forms.Button m_btnMaximize;
        private BrowserControlLib.CGeometryControl m_geometryControl;
        private System.Windows.Forms.TabControl m_tabControl;
        private System.Windows.Forms.TabPage m_tabPageProperties;
        private System.Windows.Forms.PropertyGrid m_propertyGrid;
    }
}
