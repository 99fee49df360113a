/*
 * Static entry point that runs the product browser dialog. show stores the settings, clears the
 * search manager's active filter, sets its common filter from the settings, initializes the
 * content server, registers the shared product searcher and opens a dialog from
 * CBrowserDialogFactory. While the dialog is open, its settingsUpdated event calls
 * onSettingsChange, which updates the content folder and primaryPcId and pushes the settings into
 * every registered searcher. When the dialog closes, the searcher is unregistered and the dialog
 * result is returned. m_settings and the searcher list are static state shared by all of these
 * steps.
 */
using System.Collections.Generic;
using System.Linq;
using QProductBrowse.Interfaces;
using QProductBrowse.QProductBrowserForm;
using MagiQpdSrv;
using System.Windows.Forms;
using QProductBrowse.Common;

namespace QProductBrowse
{
    public static class CQproductBrowser
    {
        /// <summary>
        /// primaryPcId starts as pcInvalid and gets a real value only when the dialog reports a
        /// settings change.
        /// </summary>
        static CQproductBrowser()
        {
            primaryPcId = partClassId.pcInvalid;
        }
        #region Public Interface
        public static bool show(CBrowseSettings settings)
        {
            m_settings = settings;
            CProductSearchManager.instance.activeFilter = null;
            CProductSearchManager.instance.commonFilter = m_settings.contentFilter;

            initSrv();

            // Registering also pushes data source, part classes, market area and language into the
            // searcher, so m_settings must be assigned and initSrv done before this call.
            registerProductSearcher(CProductSearchManager.instance.productSearcher);

            IBrowserDialog browser = CBrowserDialogFactory.createBrowserDialog();
            browser.settingsUpdated += new MethodInvoker(onSettingsChange);
            bool browseResult = browser.showDialog(settings);

            unRegisterProductSearcher(CProductSearchManager.instance.productSearcher);
            return browseResult;
        }

        /// <summary>
        /// Delegates to show(settings); the chosen product is read afterwards through
        /// GetSelectedProduct.
        /// </summary>
        public static bool show(CBrowseSettings settings, out string product, out bool familySelected)
        {
            product = "";
            familySelected = false;
            return show(settings);
        }

        public static CProductSearchItem GetSelectedProduct()
        {
            return CProductSearchManager.instance.selectedProduct;
        }

        public static void setVentilationPresentationUnits(unitId qvUnit, unitId dpUnit, unitId veUnit)
        {
            CProcessPresentation.setVentilationPresentationUnits(qvUnit, dpUnit, veUnit);
        }

        public static void setPipingPresentationUnits(unitId qvUnit, unitId dpUnit, unitId veUnit)
        {
            CProcessPresentation.setPipingPresentationUnits(qvUnit, dpUnit, veUnit);
        }

        public static void setRadiatorPresentationUnits(unitId massUnit, unitId powerUnit, unitId tempUnit, unitId volUnit)
        {
            CProcessPresentation.setRadiatorPresentationUnits(massUnit, powerUnit, tempUnit, volUnit);
        }
        #endregion Public Interface
        #region Public Properties
        internal static IProductItemFactory prItemFactory { get { return m_prItemFactory; } }
        /// <summary>
        /// Adds ps to the list that is updated on every settings change and applies the current
        /// m_settings to it immediately, so m_settings must already be set.
        /// </summary>
        internal static void registerProductSearcher(CProductSearch ps)
        {
            m_psList.Add(ps);
            updatePs(ps);
        }
        /// <summary>
        /// After removal, later settings changes no longer reach ps.
        /// </summary>
        internal static void unRegisterProductSearcher(CProductSearch ps)
        {
            m_psList.Remove(ps);
        }

        internal static partClassId primaryPcId { get; set; }
        #endregion
        #region Private
        /// <summary>
        /// An empty content folder from the server is taken to mean the server has not been
        /// initialized yet. In that case, a missing local folder falls back to the application
        /// startup folder and forces cloud mode, and the server is initialized with the assembly
        /// path and folders. Otherwise the local folder and the web address are each read from the
        /// server into the settings when empty, or written to the server when given.
        /// </summary>
        private static void initSrv()
        {
            string initLocalFolder = string.Empty; //To resolve whether cloud mode is used.
            QpdSrv.getContentFolder(ref initLocalFolder);
            if (string.IsNullOrEmpty(initLocalFolder))//No previous init, home use cloud by default.
            {
                if ( string.IsNullOrEmpty(m_settings.localFolder))
                {
                    m_settings.localFolder = Application.StartupPath;
                    m_settings.cloudMode = CloudMode.Cloud;
                }
                QpdSrv.init(m_settings.assemblyPath, m_settings.localFolder, m_settings.webFolder);
            }
            else
            {
                if (string.IsNullOrEmpty(m_settings.localFolder))
                {
                    string initFolder = "";
                    QpdSrv.getContentFolder(ref initFolder);
                    m_settings.localFolder = initFolder;
                }
                else
                    QpdSrv.setContentFolder(m_settings.localFolder);

                if (string.IsNullOrEmpty(m_settings.webFolder))
                {
                    string initWebFolder = "";
                    QpdSrv.getWebAddress(ref initWebFolder);
                    m_settings.webFolder = initWebFolder;
                }
                else
                    QpdSrv.setWebAddress(m_settings.webFolder);
            }
        }

        /// <summary>
        /// Cloud mode selects the cloud data source and any other mode selects the local one. Part
        /// class ids are cast one by one to partClassId, keeping the order of the settings list.
        /// </summary>
        private static void updatePs(CProductSearch ps)
        {
            if (m_settings.cloudMode == CloudMode.Cloud)
                ps.setDataSource(dataSourceIds.wspCloud);
            else
                ps.setDataSource(dataSourceIds.wspLocal);
            List<partClassId> pcs = new List<partClassId>();
            foreach (int pcId in m_settings.partClassIds)
                pcs.Add((partClassId)pcId);
            ps.setPcs(pcs.ToArray());
            ps.setMarketArea(m_settings.marketArea);
            ps.setDescriptionLng(m_settings.languageId);
            ps.setApplicationSymbol(CBrowserModule.applicationSymbol);
            ps.setQmodelMaxVersionId(m_settings.qmdMaxVersionId);
        }

        /// <summary>
        /// The local folder is sent to the server only when it differs from the last value sent
        /// from here; m_localFolder starts null. primaryPcId is taken from the first part class,
        /// which relies on the list being non-empty, as the public CBrowseSettings constructor
        /// requires.
        /// </summary>
        private static void onSettingsChange()
        {
            if(m_localFolder != m_settings.localFolder)
            {
                QpdSrv.setContentFolder(m_settings.localFolder);
                m_localFolder = m_settings.localFolder;
            }
            primaryPcId = (partClassId)m_settings.partClassIds[0];
            foreach (CProductSearch ps in m_psList)
                updatePs(ps);
        }

        private static CConcreteProductItemFactory m_prItemFactory = new CConcreteProductItemFactory();
        private static CBrowseSettings m_settings;
        private static List<CProductSearch> m_psList = new List<CProductSearch>();
        private static string m_localFolder;
        #endregion
    }
}
