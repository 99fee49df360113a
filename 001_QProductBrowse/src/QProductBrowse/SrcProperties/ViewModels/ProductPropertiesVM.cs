using BrowserControlLib.WPF.ViewModels;
using System.Windows.Controls;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Drawing.Imaging;

using MagiQpdSrv;
using QProductBrowse.Common;
using QProductBrowse.Interfaces;



namespace QProductBrowse.SrcProperties.ViewModels
{
    /// <summary>
    /// View model behind the product properties control: section visibility, the process list and
    /// the selected process.
    /// </summary>
    internal class ProductPropertiesVM : BrowserControlLib.WPF.ViewModels.CBaseViewModel
    {
        public ProductPropertiesVM()
        {
            // init() runs before m_firstRun becomes true, so the first model passed to init(model)
            // still gets the default process chosen.
            init();
            m_activeProcess = 0;
            m_firstRun = true;
        }
        #region Public Properties
        /// <summary>
        /// A processId stored as int. 0 means no process is active.
        /// </summary>
        public int ActiveProcess
        {
            get
            {
                return m_activeProcess;
            }
            set { m_activeProcess = value; }
        }
        /// <summary>
        /// Determines if the web-link section of the properties control is expanded or not.
        /// </summary>
        public bool WebLinkVisible
        {
            get { return m_webLinkVisible; }
            set { m_webLinkVisible = value; OnPropertyChanged("WebLinkVisible"); }
        }
        /// <summary>
        /// Determines if the design software-link section of the properties control is expanded or not.
        /// </summary>
        public bool DesignSoftwareVisible
        {
            get { return m_designSoftwareVisible; }
            set { m_designSoftwareVisible = value; OnPropertyChanged("DesignSoftwareVisible"); }
        }
        /// <summary>
        /// Determines if the properties tab of the properties control is visible or not.
        /// </summary>
        public bool PropertiesVisible
        {
            get { return m_propertiesVisible; }
            set { m_propertiesVisible = value; OnPropertyChanged("PropertiesVisible"); }
        }
        public List<ProductProcessVM> Processes
        {
            get { return m_processes; }
            private set { m_processes = value; OnPropertyChanged("Processes"); }
        }

        public object PropertyObject { get { return m_model; } }
        /// <summary>
        /// The active process in the properties control. This is primarily bound with a ComboBox in the WPF-XAML of the control
        /// </summary>
        public object SelectedProcess
        {
            get { return m_selectedProcess; }
            // Setting a ProductProcessVM also makes its process active and refreshes its diagrams.
            // Any other value clears ActiveProcess to 0.
            set
            {
                m_selectedProcess = value;
                OnPropertyChanged("SelectedProcess");
                ProductProcessVM selectedPr = m_selectedProcess as ProductProcessVM;
                if (selectedPr != null)
                {
                    ActiveProcess = (int)selectedPr.ProcessId;
                    selectedPr.refreshDiagrams(false);
                }
                else
                    ActiveProcess = 0;
            }
        }
        #endregion
        #region Public Interface
        /// <summary>
        /// Initializes the property-view data from an IProductPropertiesItem structure. Depending on the data that is available in the structure,
        /// all or only some parts of the properties control will be visible.
        /// </summary>
        /// <param name="model">IProductPropertiesItem reference. Must not be <i>null</i>.</param>
        /// <returns><i>true</i> if the initialization could be succesfully done; otherwise <i>false</i>.</returns>
        public bool init(IProductPropertiesItem model, bool preserveOp = true)
        {
            if (model == null)
                throw new ArgumentNullException("model");
            // With preserveOp and an earlier model, the earlier operating point is copied into the
            // new model before it replaces the old one.
            if (preserveOp && m_model != null)
            {
                model.processInfo.copyProcessFrom(m_model.processInfo);
            }
            m_model = model;
            OnPropertyChanged("PropertyObject");
            PropertiesVisible = m_model.hasProperties;
            // Only turns link sections on, never off. They are cleared only by init().
            initLinkVisibilities();
            initProcesses(m_model.processInfo.processIds);
            // After the first model, first-run default selection stops.
            m_firstRun = false;
            // Re-applies the operating point of the selected process to the newly loaded model,
            // keeping a locked adjustment.
            if (SelectedProcess != null)
            {
                (SelectedProcess as ProductProcessVM).refreshDiagramsAdjusted();
            }
            return true;
        }
        /// <summary>
        /// Initializes the data in the properties control. Sets all sections of the control as invisible.
        /// </summary>
        /// <returns><i>true</i> upon success; otherwise <i>false</i>.</returns>
        public bool init()
        {
            WebLinkVisible = false;
            DesignSoftwareVisible = false;
            PropertiesVisible = false;
            initProcesses(new List<processId>());
            return true;
        }
        #endregion
        #region Private Functions
        private void applyActiveProcess()
        {
            ProductProcessVM selectedPr = m_processes.Where(pr => (int)pr.ProcessId == m_activeProcess).FirstOrDefault();
            if (selectedPr != null)
            {
                SelectedProcess = selectedPr;
            }
            else
                SelectedProcess = null;
        }
        /// <summary>
        /// Picks the product's default process. On the second try, prCollIntLo and prCollIntUp are
        /// swapped, so a product offering only one of them still gets a default. Falls back to 0
        /// when nothing matches.
        /// </summary>
        private void initDefaultProcess()
        {
            if(m_model == null)
                return;
            if(m_model.productItem == null)
                return;
            processId defPr = CProductItemUtils.defaultProcessIdOf(m_model.productItem);
            ProductProcessVM processVm = null;
            int retry = 0;
            do
            {
                retry++;
                if ((retry == 2) && (defPr == processId.prCollIntLo || defPr == processId.prCollIntUp))
                    defPr = defPr == processId.prCollIntLo ? processId.prCollIntUp : processId.prCollIntLo;
                processVm = m_processes.Where(pr => pr.ProcessId == defPr).FirstOrDefault();
            } while (processVm == null && retry < 2);

            if (processVm != null)
            {
                ActiveProcess = (int)processVm.ProcessId;
            }
            else
                ActiveProcess = 0;
        }
        /// <summary>
        /// Rebuilds the process view models. The previously active process is restored if the new
        /// list still contains it. Otherwise, or on the first run, the default process is chosen.
        /// </summary>
        private void initProcesses(List<processId> processList)
        {
            List<ProductProcessVM> prVms = new List<ProductProcessVM>();
            // Ends up true only when the list is non-empty and lacks the previously active
            // process.
            bool isDefault = processList.Count > 0;
            m_previousProcess = m_activeProcess;
            foreach (processId id in processList)
            {
                if (m_activeProcess != 0 && (int)id == m_activeProcess)
                    isDefault = false;
                ProductProcessVM pr = new ProductProcessVM(m_model.productItem.pcId(), id, m_model);
                pr.SoundSpectrumVisible = m_model.hasSoundData(id);
                if (QProductBrowse.Common.CProductItemUtils.isFlowProductItem(m_model.productItem))
                {
                    pr.ProductData.hasAdjustments = m_model.processInfo.flowProduct.hasAdjustment(id);
                    pr.ProductData.hasSoundData = m_model.processInfo.flowProduct.hasSoundData(id);
                }
                else if(QProductBrowse.Common.CProductItemUtils.isAHUProductItem(m_model.productItem))
                {
                    // For AHU products the supply-air process uses supply sound data, and every
                    // other process uses extract-air data.
                    pr.ProductData.hasSoundData = (id == processId.prSupplyAirFlow) ?
                        m_model.processInfo.ahuProduct.hasSupplyAirSoundData() : m_model.processInfo.ahuProduct.hasExtractAirSoundData();
                }
                prVms.Add(pr);
            }
            // A pipe component with a single process shows the generic title.
            if (prVms.Count == 1 && QProductBrowse.Common.CProductItemUtils.isPipeComponentProductItem(m_model.productItem))
            {
                prVms[0].Title = Properties.Resources.Process_General;
            }
            // Old view models are disposed only after the first run, because Processes may still
            // be null before it.
            if (!m_firstRun && Processes != null)
            {
                foreach (ProductProcessVM pr in Processes)
                {
                    pr.Dispose();
                }
                Processes.Clear();
            }
            Processes = new List<ProductProcessVM>(prVms);
            // Example: if the previous process is missing from the new list, the default is
            // chosen. If it is present, it is restored and selected again.
            if (isDefault || m_firstRun)
                initDefaultProcess();
            else
                m_activeProcess = m_previousProcess;
            applyActiveProcess();
        }
        private void initLinkVisibilities()
        {
            if (m_model.hasWebLink)
            {
                WebLinkVisible = true;
            }
            if (m_model.hasDesignSoftware)
            {
                DesignSoftwareVisible = true;
            }
        }
        #endregion

        #region Private Members
        private int m_activeProcess;
        private bool m_webLinkVisible;
        private bool m_designSoftwareVisible;
        private bool m_propertiesVisible;
        private List<ProductProcessVM> m_processes;
        private IProductPropertiesItem m_model;
        private object m_selectedProcess;
        private bool m_firstRun;       
        #endregion
        private static int m_previousProcess = 0;
    }
}
