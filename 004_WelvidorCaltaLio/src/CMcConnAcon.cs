/*
 * Brings a DXF drawing into a Revit project as a new family. `initialize` sets the template folder
 * beside the assembly and creates temporary files. The drawing then comes either from disk through
 * `openLocalFile`, or from the web through `promptForUrl` followed by `downloadFile`.
 * `createAndInstallFamily` imports it into a new family document and places it. The last file path
 * and URL are kept under a current-user registry key to prefill the next prompt. `Dispose` runs
 * `uninitialize`, which deletes temporary files and flushes the statistics queue.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using Autodesk.Revit.UI;
using Welvidor;
using Welvidor.RevitCommonUtils;
using Autodesk.Revit.DB;

namespace Welvidor.CaltaLio
{
    public class CMcConnAcon : IDisposable
    {
        /// <summary>
        /// Holds the values DXF_FileName and DXF_FileURL, which are read to prefill the dialogs and
        /// written only after a file is chosen or a download succeeds.
        /// </summary>
        private const string        REGISTRY_KEY_COMMON = "HKEY_CURRENT_USER\\Software\\CaltaLio\\CaltaLio Revit plugin\\General\\Settings";

        private string              m_templatePath;
        /// <summary>
        /// Starts as a temporary file and is then replaced by the chosen file or by a temp-folder
        /// path named after the URL; the family name is derived from it.
        /// </summary>
        private string              m_DxfFilePath;
        private string              m_xmlFilePath;
        private string              m_url;
        /// <summary>
        /// Read only by `uninitialize`, to decide whether the drawing file is deleted.
        /// </summary>
        private string              m_command;
        private CPluginStats        m_pluginStats;

        public CMcConnAcon()
        {
            m_templatePath = null;
            m_DxfFilePath = null;
            m_xmlFilePath = null;
            m_url = null;
            m_command = null;

            // Statistics
            m_pluginStats = new CPluginStats();
        }

        /// <summary>
        /// Does nothing when `disposing` is false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                uninitialize();
            }
        }

        /// <summary>
        /// Must run before the other methods, since every path stays null until then; it never
        /// returns false.
        /// </summary>
        public bool initialize(string command)
        {
            string strPath = null;

            m_command = command;

            // Get path to dll
            strPath = System.IO.Path.GetDirectoryName(GetType().Assembly.Location);

            // Set path to family templates
            m_templatePath = strPath + "\\FamilyTemplates";

            // Create temporary file
            m_DxfFilePath = StaticUtils.getTempFileName();
            // Both paths start as temporary files; openLocalFile or promptForUrl later replace the
            // drawing path and delete its temporary file.
            m_xmlFilePath = StaticUtils.getTempFileName();

            // Initialize statistics
            m_pluginStats.initializeStatsDB();

            return(true);
        }

        public void uninitialize()
        {
            if (File.Exists(m_xmlFilePath))
            {
                StaticUtils.deleteDiskFile(m_xmlFilePath);
            }

            // When the command equals this string, the drawing file is left on disk.
            if (m_command != "QUAVEVEL_ACON_FILE")
            {
                if (File.Exists(m_DxfFilePath))
                {
                    StaticUtils.deleteDiskFile(m_DxfFilePath);
                }
            }

            // Close statistics
            m_pluginStats.closeStatsDB();
        }
        /// <summary>
        /// Shows a message and returns false for family documents and for elevation or section
        /// views; any other view type passes.
        /// </summary>
        public bool checkValidView(Autodesk.Revit.UI.UIDocument uiDoc)
        {
            if (uiDoc.Document.IsFamilyDocument == true)
            {
                MessageBox.Show("Command not allowed in family document", "CaltaLio Revit Plugin", MessageBoxButtons.OK);
                return(false);
            }

            // Check view
            if ((uiDoc.ActiveView.ViewType == Autodesk.Revit.DB.ViewType.Elevation) || (uiDoc.ActiveView.ViewType == Autodesk.Revit.DB.ViewType.Section))
            {
                MessageBox.Show("This type of component cannot be placed in elevation or section view", "CaltaLio Revit Plugin", MessageBoxButtons.OK);
                return(false);
            }

            return(true);
        }

        public bool openLocalFile()
        {
            OpenFileDialog dlgOpenFile = null;
            string strInitialDir = null;

            // initially use C:\ as start directory
            strInitialDir = @"c:\";

            // get last user setting from registry
            if ((StaticUtils.readStringFromRegistry(REGISTRY_KEY_COMMON, "DXF_FileName", ref strInitialDir) == true) && (strInitialDir != ""))
            {
                // strip path
                strInitialDir = Path.GetDirectoryName(strInitialDir);
            }

            // prompt for file name
            dlgOpenFile = new OpenFileDialog();
            dlgOpenFile.InitialDirectory = strInitialDir;
            dlgOpenFile.Filter = "dxf files (*.dxf)|*.dxf";
            // Restores the process's current directory after the dialog closes.
            dlgOpenFile.RestoreDirectory = true;
            if (dlgOpenFile.ShowDialog() == DialogResult.OK)
            {
                // Runs only on OK, so the temporary file from `initialize` is removed before the
                // path is replaced; on cancel the path is kept and false is returned.
                StaticUtils.deleteDiskFile(m_DxfFilePath);
                m_DxfFilePath = dlgOpenFile.FileName;
                StaticUtils.writeStringToRegistry(REGISTRY_KEY_COMMON, "DXF_FileName", m_DxfFilePath);
            }
            else
            {
                return(false);
            }
            return(true);
        }
        public bool promptForUrl()
        {
            CAconOpenUrlDlg dlg = null;
            string strUrl = null;

            // Initialize with initial value "http://"
            strUrl = "http://";

            // get last URL
            if (StaticUtils.readStringFromRegistry(REGISTRY_KEY_COMMON, "DXF_FileURL", ref strUrl) == true)
            {
                if (strUrl == "")
                {
                    strUrl = "http://";
                }
            }
            dlg = new CAconOpenUrlDlg(strUrl);
            // prompt for URL
            dlg.ShowDialog();
            // Only Cancel aborts; any other result takes the entered URL.
            if (dlg.DialogResult == DialogResult.Cancel)
            {
                return(false);
            }
            else
            {
                m_url = dlg.getUrl();

                // get file name from URL
                try
                {
                    StaticUtils.deleteDiskFile(m_DxfFilePath);
                    m_DxfFilePath = StaticUtils.getTempPath() + "\\" + Path.GetFileName(m_url);
                }
                catch(Exception except)
                {
                    MessageBox.Show(except.Message, "CaltaLio Revit Plugin", MessageBoxButtons.OK);
                    return(false);
                }
            }

            return(true);
        }

        /// <summary>
        /// Relies on `promptForUrl` having set both the URL and the target path; any exception from
        /// the download becomes a generic message and false.
        /// </summary>
        public bool downloadFile()
        {
            System.Net.WebClient webClient = null;

            try
            {
                using (webClient = new System.Net.WebClient())
                    webClient.DownloadFile(m_url, m_DxfFilePath);
            }
            catch (Exception)
            {
                MessageBox.Show("File download failed. Please check that the URL is valid.", "CaltaLio Revit Plugin", MessageBoxButtons.OK);
                return(false);
            }

            // Save URL in registry
            StaticUtils.writeStringToRegistry(REGISTRY_KEY_COMMON, "DXF_FileURL", m_url);

            return(true);
        }

        // Imports the DXF into a new family, places it in the document and records statistics.
        public bool createAndInstallFamily(Autodesk.Revit.UI.UIDocument uiDoc, Autodesk.Revit.ApplicationServices.Application app)
        {
            ElementId importId = null;
            // "pump.dxf" gives the family name "pump", which is also sent as the statistics
            // product code.
            string familyName = Path.GetFileNameWithoutExtension(m_DxfFilePath);
            // Uses the Generic Model template from the folder set in `initialize`.
            Document familyDoc = app.NewFamilyDocument(m_templatePath + "\\Generic Model.rft");

            using (Transaction transaction = new Transaction(familyDoc, "Import DXF"))
            {
                transaction.Start();
                if (!familyDoc.Import(m_DxfFilePath, new DWGImportOptions(), null, out importId))
                    return(false);
                transaction.Commit();
            }
            if (!CMcConn.installFamily(uiDoc, familyDoc, familyName))
                return(false);
            // Statistics are recorded only after the family has been installed, with an empty
            // variant code.
            m_pluginStats.addInsertStats(uiDoc, familyName, "");
            return(true);
        }

        public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

    }
}
