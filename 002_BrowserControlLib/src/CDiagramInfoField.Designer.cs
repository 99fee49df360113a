namespace BrowserControlLib
{
    partial class CDiagramInfoField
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
            this.m_splitInfo = new System.Windows.Forms.SplitContainer();
            this.m_picDiagram = new System.Windows.Forms.PictureBox();
            this.m_picSoundGraph = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_splitInfo)).BeginInit();
            this.m_splitInfo.Panel1.SuspendLayout();
            this.m_splitInfo.Panel2.SuspendLayout();
            this.m_splitInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_picDiagram)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_picSoundGraph)).BeginInit();
            this.SuspendLayout();
            // 
            // m_splitInfo
            // 
            this.m_splitInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_splitInfo.Location = new System.Drawing.Point(0, 0);
            this.m_splitInfo.Name = "m_splitInfo";
            this.m_splitInfo.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // m_splitInfo.Panel1
            // 
            this.m_splitInfo.Panel1.Controls.Add(this.m_picDiagram);
            // 
            // m_splitInfo.Panel2
            // 
            this.m_splitInfo.Panel2.Controls.Add(this.m_picSoundGraph);
            this.m_splitInfo.Panel2Collapsed = true;
            this.m_splitInfo.Size = new System.Drawing.Size(300, 400);
            this.m_splitInfo.SplitterDistance = 250;
            this.m_splitInfo.TabIndex = 0;
            // 
            // m_picDiagram
            // 
            this.m_picDiagram.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_picDiagram.Location = new System.Drawing.Point(0, 0);
            this.m_picDiagram.Name = "m_picDiagram";
            this.m_picDiagram.Size = new System.Drawing.Size(300, 400);
            this.m_picDiagram.TabIndex = 0;
            this.m_picDiagram.TabStop = false;
            this.m_picDiagram.MouseClick += new System.Windows.Forms.MouseEventHandler(this.m_picDiagram_MouseClick);
            // 
            // m_picSoundGraph
            // 
            this.m_picSoundGraph.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_picSoundGraph.Location = new System.Drawing.Point(0, 0);
            this.m_picSoundGraph.Name = "m_picSoundGraph";
            this.m_picSoundGraph.Size = new System.Drawing.Size(300, 146);
            this.m_picSoundGraph.TabIndex = 0;
            this.m_picSoundGraph.TabStop = false;
            // 
            // CDiagramInfoField
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_splitInfo);
            this.Name = "CDiagramInfoField";
            this.Size = new System.Drawing.Size(300, 400);
            this.m_splitInfo.Panel1.ResumeLayout(false);
            this.m_splitInfo.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_splitInfo)).EndInit();
            this.m_splitInfo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_picDiagram)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_picSoundGraph)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer m_splitInfo;
        private System.Windows.Forms.PictureBox m_picDiagram;
        private System.Windows.Forms.PictureBox m_picSoundGraph;
    }
}
