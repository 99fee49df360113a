/*
 * Runs the product browser for one product class and turns the chosen product into a family in the
 * project. AddProduct first sets the template folder, the DDQ path and a temp database file, then
 * shows the browser limited to the class id in local mode. It writes an XML description in the
 * same shape the clipboard command uses and passes it to CMcConn.installFamily. A successful
 * install is recorded in the statistics, which Dispose flushes.
 */
using Autodesk.Revit.UI;
using MagiQpdSrv;
using QProductBrowse;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Welvidor.Mitator
{
    public class CProductStorage : IDisposable
    {
        private string m_ddqFilePath;
        private string m_qpdFile;
        private string m_templateFolder;
        private CPluginStats m_pluginStats;

        //**********************
        public CProductStorage()
        {
            // Paths start empty; initialize fills them.
            m_ddqFilePath = string.Empty;
            m_qpdFile = string.Empty;
            m_pluginStats = new CPluginStats();
        }

        //*********************************
        private void initialize()
        {
            string assemblyFolder = Path.GetDirectoryName(this.GetType().Assembly.Location);

            m_templateFolder = assemblyFolder + "\\FamilyTemplates";
            m_ddqFilePath = assemblyFolder + "\\MagiQpd.ddq";
            // The browser writes the selected product's database here.
            m_qpdFile = StaticUtils.getTempFileName();
        }

        //*********************************
        public bool AddProduct(int classID, string productClass, UIDocument uiDoc, Autodesk.Revit.ApplicationServices.Application app)
        {
            // Runs on every AddProduct call, so all three paths are set anew each time.
            initialize();

            List<int> partClassIds = new List<int>();
            partClassIds.Add(classID);
            CBrowseSettings settings = new CBrowseSettings(partClassIds, CloudMode.Local);
            settings.assemblyPath = Path.GetDirectoryName(this.GetType().Assembly.Location);
            settings.localFolder = settings.assemblyPath;
            settings.sizeSelectionAllowed = true;
            settings.databaseFile = m_qpdFile;

            // false when the user cancels the browser
            if (!CQproductBrowser.show(settings))
                return false;

            // Read from the browser's static state after show has returned true.
            CProductSearchItem product = CQproductBrowser.GetSelectedProduct();

            XmlDocument familyXml = new XmlDocument();
            // setXmlValue starts from the document element, so the root must exist before the
            // first call.
            familyXml.AppendChild(familyXml.CreateElement("CreateFamily"));
            // The result is a CreateFamily root with QPDClass/Name, ProductID, QPD/Filename,
            // DDQ/Filename, TemplateFolder and Application/Name; installFamily reads only
            // TemplateFolder, QPDClass/Name and ProductID.
            CMcConn.setXmlValue(familyXml, "QPDClass/Name", productClass);
            CMcConn.setXmlValue(familyXml, "ProductID", product.productId());
            CMcConn.setXmlValue(familyXml, "QPD/Filename", m_qpdFile);
            CMcConn.setXmlValue(familyXml, "DDQ/Filename", m_ddqFilePath);
            CMcConn.setXmlValue(familyXml, "TemplateFolder", m_templateFolder);
            CMcConn.setXmlValue(familyXml, "Application/Name", "MitatorRevit");

            if (!CMcConn.installFamily(uiDoc, app, familyXml))
                return false;

            // The class name becomes the product code and the product id the variant code, the
            // same pairing the clipboard path records.
            m_pluginStats.addInsertStats(uiDoc, productClass, product.productId());
            return true;
        }

        //*********************************
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Flushes the statistics queue when the command's using block ends.
                m_pluginStats.closeStatsDB();
            }
        }

        //*************************
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
