/*
 * View model for one process of a product in the properties view. It builds the editable data rows
 * for that process, reads and sets the operating point through IProcessProduct, and renders the
 * technical diagram and sound spectrum images. The constructors run as a chain, then
 * initProductData creates ProductData with unit labels chosen by process kind, and setIsClickable
 * decides whether the diagram accepts clicks. Diagram clicks, size changes and typed flow values
 * all end in refreshDiagrams, which moves the operating point, writes formatted values back into
 * ProductData and replaces the images. The m_selfChange flag stops the refresh methods from
 * reacting while this class writes ProductData itself.
 */
using System;

using BrowserControlLib.WPF.Converters;
using BrowserControlLib.WPF.ViewModels;

using MagiQpdSrv;

using QProductBrowse.Common;
using QProductBrowse.Interfaces;

using CUnits = QProductBrowse.Common.CUnits;

namespace QProductBrowse.SrcProperties.ViewModels
{
    /// <summary>
    /// Owns the diagram and sound images it gets from IProcessProduct and releases them in Dispose,
    /// so an instance that is being replaced needs Dispose to free them.
    /// </summary>
    public class ProductProcessVM : BrowserControlLib.WPF.ViewModels.CBaseViewModel, IDisposable
    {
        /// <summary>
        /// Copy of CUnits.current made at construction; all conversion and formatting in this class
        /// uses this copy rather than the global units.
        /// </summary>
        private CUnits processUnits;
        #region CTor, DTor
        /// <summary>
        /// Diagrams start as clickable; the public constructor later overrides this through
        /// setIsClickable.
        /// </summary>
        private ProductProcessVM()
        {
            processUnits = (CUnits)CUnits.current.Clone();
            m_diagramClickable = true;
        }
        /// <summary>
        /// A click point of 0,0 means no click is pending. Both images default to 256 by 256, so
        /// refreshDiagrams renders them until a view sets other sizes.
        /// </summary>
        protected ProductProcessVM(IProcessProduct processProduct)
            : this()
        {
            m_clickX = m_clickY = 0;
            m_processProduct = processProduct;
            m_diagramSz = new System.Drawing.Size(256, 256);
            m_soundSz = new System.Drawing.Size(256, 256);
        }
        /// <summary>
        /// The order matters. m_processId and m_partClass must be set before initProductData, which
        /// picks units and editable rows from them, and setIsClickable runs last so that it decides
        /// DiagramClickable. Air terminals and diffusers get a localized process name as Title;
        /// every other part class gets the generic process title.
        /// </summary>
        public ProductProcessVM(partClassId pcid, processId processId, IProcessProduct processProduct) : this(processProduct)
        {
            m_partClass = pcid;
            m_processId = processId;
            if (pcid == partClassId.pcAirTerminal || pcid == partClassId.pcDiffuser)
                Title = CCommonUtils.localizedProcessName(processId); //If we want to have a more descriptive name like: "Cooling" etc., not just the raw and bad naming from the DB.
            else
                Title = Properties.Resources.Process_General;
            initProductData();
            setIsClickable();
        }
        #endregion

        #region Public Members
        public string Title
        {
            get
            {
                return m_title;
            }
            set
            {
                m_title = value;
                OnPropertyChanged("Title");
            }
        }
        public System.Drawing.Image DiagramImage
        {
            get
            {
                return m_diagramImg;
            }
        }
        /// <summary>
        /// Setting a new size re-renders at once through refreshDiagrams(false); an empty size
        /// stops the diagram image from being fetched.
        /// </summary>
        public System.Drawing.Size DiagramImageSize
        {
            get { return m_diagramSz; }
            set
            {
                m_diagramSz = value;
                refreshDiagrams(false);
            }
        }

        public System.Drawing.Image SoundSpectrumImage
        {
            get
            {
                return m_soundImg;
            }
        }
        /// <summary>
        /// Works like DiagramImageSize, but for the sound spectrum image.
        /// </summary>
        public System.Drawing.Size SoundSpectrumImageSize
        {
            get { return m_soundSz; }
            set
            {
                m_soundSz = value;
                refreshDiagrams(false);
            }
        }

        /// <summary>
        /// A click is applied only when both coordinates are positive. Setting X while Y is still 0
        /// makes refreshDiagrams return without doing anything; the Y setter then completes the
        /// pair. Example: X=120 and then Y=80 sets the operation point at (120,80) for the current
        /// diagram size and resets both to 0.
        /// </summary>
        public int DiagramClickPointX
        {
            get { return m_clickX; }
            set
            {
                m_clickX = value;
                refreshDiagrams(false);
            }
        }

        public int DiagramClickPointY
        {
            get { return m_clickY; }
            set
            {
                m_clickY = value;
                OnPropertyChanged("DiagramClickPointY");
                refreshDiagrams(false);
            }
        }

        public bool SoundSpectrumVisible
        {
            get { return m_soundSpectrumVisible; }
            set { m_soundSpectrumVisible = value; OnPropertyChanged("SoundSpectrumVisible"); }
        }
        public bool DiagramClickable
        {
            get { return m_diagramClickable; }
            set { m_diagramClickable = value; OnPropertyChanged("DiagramClickable"); }
        }
        public CDiagram Diagram
        {
            get { return m_diagram; }
            private set
            {
                m_diagram = value;
            }
        }
        public ProductDataInputVM ProductData
        {
            get { return m_prData; }
            set { m_prData = value; OnPropertyChanged("ProductData"); }
        }
        public processId ProcessId
        {
            get { return m_processId; }
        }

        #endregion
        #region Public Interface
        /// <summary>
        /// This function re-evaluates diagrams depending on the size of them. Also, the user could change operation 
        /// point (by clicking on the diagram) and the diagrams need to be re-calculated due to that.
        /// </summary>
        public void refreshDiagrams(bool internalChange)
        {
            // Returns at once while this class is writing ProductData itself, so value changes
            // raised by that write do not start a second refresh.
            if (m_selfChange != 0)
                return;
            // When both coordinates are positive, the pending click becomes a new operating point.
            // If the adjustment is locked and its value can be read, that value is passed so the
            // new point keeps it; otherwise null is passed. When only one coordinate is set, the
            // click is incomplete and the whole refresh is skipped.
            if (m_clickX > 0 && m_clickY > 0)
            {
                float? adj = null;
                if (ProductData.isAdjustmentLocked((int)m_processId))
                {
                    float adjust; 
                    if (ProductData.getAdjustment((int)m_processId, out adjust))
                        adj = adjust;
                }
                m_processProduct.setOperationPoint(m_processId, m_clickX, m_clickY, m_diagramSz, adj);
                // Clearing the point stops the same click from being applied again on the next
                // refresh.
                m_clickX = m_clickY = 0;
            }
            else if (m_clickX > 0 || m_clickY > 0)
                return;
            //Lets update the product data -parameters:
            COperationPoint opPt;
            // If no operating point is available, ProductData is left unchanged and only the
            // images are refreshed.
            if (m_processProduct.getOperationPoint(m_processId, out opPt))
            {
                m_selfChange = 1;
                float q, p, s;
                // The three values come out in the presentation units of processUnits and are
                // formatted with this process's qv, dp and ve formatters. The adjustment is
                // written with one decimal and total sound with none; for example, 12.34 gives
                // "12.3" and 41.6 gives "42".
                opPt.getPresentationValues(out q,out p,out s, processUnits);
                string flow = processUnits.qvToString(m_processId, q);
                // internalChange is true only when the call comes from
                // ProductProcessVM_InputValueChanged in this class.
                if(internalChange)
                {
                    if (ProductData.flows.ContainsKey((int)m_processId)) // If view-user is altering the data in the value box manually, keep the string as-is.
                    {
                        flow = ProductData.flows[(int)m_processId].DataValue;
                    }
                }
                ProductData.setData((int)m_processId, flow,
                    processUnits.dpToString(m_processId, p),
                    processUnits.veToString(m_processId, s),
                    opPt.adjustment.ToString("F1"),
                    opPt.totalSound.ToString("F0"));
                m_selfChange = 0;
            }
            //Lets update the diagram-images:
            if (!m_diagramSz.IsEmpty)
            {
                // Both CDiagram and the image are replaced with the server's output. Change
                // notification is raised for the image only; the replaced image is then disposed.
                System.Drawing.Image oldImg = m_diagramImg;
                m_processProduct.getTechDiagram(m_processId, out m_diagram, out m_diagramImg, m_diagramSz);
                OnPropertyChanged("DiagramImage");
                if (oldImg != null) oldImg.Dispose();
            }
            if (!m_soundSz.IsEmpty)
            {
                System.Drawing.Image oldImg = m_soundImg;
                m_processProduct.getSoundGraph(m_processId, out m_soundImg, m_soundSz);
                OnPropertyChanged("SoundSpectrumImage");
                if (oldImg != null) oldImg.Dispose();
            }
        }
        /// <summary>
        /// Called by ProductPropertiesVM after a new model is loaded. A pending click is handled by
        /// the normal refresh. Otherwise the current flow qv_ls is applied again through
        /// setAdjustedOperationPoint, with the locked adjustment if there is one, so the point is
        /// recalculated for the new model before the images are redrawn.
        /// </summary>
        public void refreshDiagramsAdjusted()
        {
            if (m_selfChange != 0)
                return;
            if (m_clickX > 0 || m_clickY > 0)
            {
                refreshDiagrams(false);
            }
            else
            {
                COperationPoint opPt;
                if (m_processProduct.getOperationPoint(m_processId, out opPt))
                {
                    float? adj = null;
                    if (ProductData.isAdjustmentLocked((int)m_processId))
                    {
                        float adjust;
                        if (ProductData.getAdjustment((int)m_processId, out adjust))
                            adj = adjust;
                    }
                    m_processProduct.setAdjustedOperationPoint(m_processId, opPt.qv_ls, adj);
                    refreshDiagrams(false);
                }
            }
        }
        public override string ToString()
        {
            return Title;
        }
        /// <summary>
        /// Two view models are equal when their ProcessId matches, whatever their product or title;
        /// other objects are compared by the base class. GetHashCode uses the same field, so the
        /// two stay consistent.
        /// </summary>
        public override bool Equals(object obj)
        {
            ProductProcessVM pr = obj as ProductProcessVM;
            if (pr == null)
                return base.Equals(obj);
            else
            {
                return pr.ProcessId == ProcessId;
            }
        }
        public override int GetHashCode()
        {
            return m_processId.GetHashCode();
        }
        #endregion
        #region IDisposable interface
        public virtual void Dispose()
        {
            if (m_diagramImg != null) m_diagramImg.Dispose();
            if (m_soundImg != null) m_soundImg.Dispose();
        }
        #endregion
        #region Private Members
        private processId m_processId;
        private string m_title;
        private bool m_soundSpectrumVisible;
        private bool m_diagramClickable;
        private int m_clickX;
        private int m_clickY;
        private CDiagram m_diagram;
        private System.Drawing.Image m_diagramImg;
        private System.Drawing.Size m_diagramSz;
        private System.Drawing.Image m_soundImg;
        private System.Drawing.Size m_soundSz;
        private ProductDataInputVM m_prData;
        private IProcessProduct m_processProduct;
        private partClassId m_partClass;
        /// <summary>
        /// Re-entry guard: set to 1 while initProductData or refreshDiagrams writes ProductData,
        /// and to 0 otherwise. Both refresh methods return at once while it is non-zero.
        /// </summary>
        short m_selfChange = 0;
        #endregion
        #region Private Functions
        /// <summary>
        /// Initializes the contents of the product data VM from the member data of this class.
        /// </summary>
        private void initProductData()
        {
            // The try/finally clears m_selfChange even if building the data rows throws.
            try
            {
                m_selfChange = 1;
                ProductDataInputVM prData = new ProductDataInputVM();
                string flowUnit = string.Empty;
                string specificPowerUnit = string.Empty;
                string deltaPUnit = string.Empty;
                string noiseUnit = string.Empty;
                switch (m_processId) //Set product parameter names and units: Each process can have different units.
                {
                    // Air processes take the flow, pressure and noise labels from the air units of
                    // processUnits and the specific power label from a fixed unit. Flow is
                    // editable only for the terminal, valve and diffuser part classes listed
                    // below.
                    case processId.prSupplyAirFlow:
                    case processId.prExtractAirFlow:
                    case processId.prExhaustAirFlow:
                    case processId.prOutdoorAirFlow:
                    case processId.prSupplyAirFlowPressurized:
                    case processId.prDampedOutdoorAirFlow:
                    case processId.prSmokeAirFlow:
                        MagiQpdSrv.CUnits.getUnitLabel(processUnits.airQvUnitId, ref flowUnit);
                        MagiQpdSrv.CUnits.getUnitLabel(unitId.uniSpecificPower, ref specificPowerUnit);
                        MagiQpdSrv.CUnits.getUnitLabel(processUnits.airDpUnitId, ref deltaPUnit);
                        MagiQpdSrv.CUnits.getUnitLabel(processUnits.airVeUnitId, ref noiseUnit);
                        processUnits.airQvUnitId = CUnits.current.airQvUnitId;
                        bool canEditFlow = m_partClass == partClassId.pcAirTerminal || //Editable flow value only for airterminals or valves
                            m_partClass == partClassId.pcAirValve ||
                            m_partClass == partClassId.pcDiffuser ||
                            m_partClass == partClassId.pcCeilingDiffuser ||
                            m_partClass == partClassId.pcJetDiffuser ||
                            m_partClass == partClassId.pcLinearDiffuser;
                        prData.TemplateName = "AirTerminal";
                        // Each branch subscribes the same handler, so typed values in any
                        // supported process feed back into the operating point. A process outside
                        // the three groups gets an empty ProductDataInputVM with no process
                        // initialized and no handler.
                        prData.InputValueChanged += new EventHandler(ProductProcessVM_InputValueChanged);
                        BrowserControlLib.WPF.ViewModels.ProductDataInputValueVM flow =
                            new BrowserControlLib.WPF.ViewModels.ProductDataInputValueVM()
                            {
                                UnitLabel = flowUnit, IsEditable = canEditFlow
                            };
                        BrowserControlLib.WPF.ViewModels.ProductDataInputValueVM sound =
                            new BrowserControlLib.WPF.ViewModels.ProductDataInputValueVM()
                            {
                                UnitLabel = noiseUnit
                            };
                        BrowserControlLib.WPF.ViewModels.ProductDataInputValueVM pressure =
                            new BrowserControlLib.WPF.ViewModels.ProductDataInputValueVM()
                            {
                                UnitLabel = deltaPUnit
                            };
                        BrowserControlLib.WPF.ViewModels.ProductDataInputValueVM lp10A =
                            new BrowserControlLib.WPF.ViewModels.ProductDataInputValueVM()
                            {
                                UnitLabel = "Lp10A"
                            };
                        prData.initProcess((int)m_processId, flow, specificPowerUnit, pressure, sound, lp10A);
                        break;
                    // Collector and pipe processes use the water flow and pressure units and a
                    // generic noise unit. Their list of part classes with editable flow differs
                    // from the air list.
                    case processId.prCollIntLo:
                    case processId.prCollIntUp:
                    case processId.prCollLengthA:
                    case processId.prCollLengthB:
                    case processId.prCollLengthC:
                        MagiQpdSrv.CUnits.getUnitLabel(processUnits.waterQvUnitId, ref flowUnit);
                        MagiQpdSrv.CUnits.getUnitLabel(processUnits.waterDpUnitId, ref deltaPUnit);
                        MagiQpdSrv.CUnits.getUnitLabel(unitId.uniSpecificPower, ref specificPowerUnit);
                        MagiQpdSrv.CUnits.getUnitLabel(unitId.uniGenericNoise, ref noiseUnit);
                        processUnits.waterQvUnitId = CUnits.current.waterQvUnitId;
                        BrowserControlLib.WPF.ViewModels.ProductDataInputValueVM waterVol = new BrowserControlLib.WPF.ViewModels.ProductDataInputValueVM()
                        {
                            UnitLabel = flowUnit,
                            IsEditable = m_partClass == partClassId.pcPipePort ||
                                            m_partClass == partClassId.pcDryCooler ||
                                            m_partClass == partClassId.pcRadiator ||
                                            m_partClass == partClassId.pcValveRegulator ||
                                            m_partClass == partClassId.pcDXCoolingCoil ||
                                            m_partClass == partClassId.pcCollector
                        };
                        BrowserControlLib.WPF.ViewModels.ProductDataInputValueVM waterPV = new BrowserControlLib.WPF.ViewModels.ProductDataInputValueVM()
                        {
                            UnitLabel = deltaPUnit
                        };
                        BrowserControlLib.WPF.ViewModels.ProductDataInputValueVM w10A = new BrowserControlLib.WPF.ViewModels.ProductDataInputValueVM()
                        {
                            UnitLabel = "Lp10A"
                        };
                        prData.TemplateName = "PipeComponent";
                        prData.InputValueChanged += new EventHandler(ProductProcessVM_InputValueChanged);
                        prData.initProcess((int)m_processId, waterVol, specificPowerUnit, waterPV, new BrowserControlLib.WPF.ViewModels.ProductDataInputValueVM { UnitLabel = noiseUnit }, w10A);
                        break;
                    // Steam flow uses the steam units. Its editable-flow list includes air
                    // handling units, which the water list does not.
                    case processId.prSteamFlow:
                        MagiQpdSrv.CUnits.getUnitLabel(processUnits.steamQvUnitId, ref flowUnit);
                        MagiQpdSrv.CUnits.getUnitLabel(processUnits.steamDpUnitId, ref deltaPUnit);
                        MagiQpdSrv.CUnits.getUnitLabel(unitId.uniSpecificPower, ref specificPowerUnit);
                        MagiQpdSrv.CUnits.getUnitLabel(unitId.uniGenericNoise, ref noiseUnit);
                        processUnits.steamQvUnitId = CUnits.current.steamQvUnitId;
                        BrowserControlLib.WPF.ViewModels.ProductDataInputValueVM stVol = new BrowserControlLib.WPF.ViewModels.ProductDataInputValueVM()
                        {
                            UnitLabel = flowUnit,
                            IsEditable = m_partClass == partClassId.pcPipePort ||
                                            m_partClass == partClassId.pcRadiator ||
                                            m_partClass == partClassId.pcValveRegulator ||
                                            m_partClass == partClassId.pcAirHandlingUnit
                        };
                        BrowserControlLib.WPF.ViewModels.ProductDataInputValueVM stPV = new BrowserControlLib.WPF.ViewModels.ProductDataInputValueVM()
                        {
                            UnitLabel = deltaPUnit
                        };
                        BrowserControlLib.WPF.ViewModels.ProductDataInputValueVM sT10A = new BrowserControlLib.WPF.ViewModels.ProductDataInputValueVM()
                        {
                            UnitLabel = "Lp10A"
                        };
                        prData.TemplateName = "PipeComponent";
                        prData.InputValueChanged += new EventHandler(ProductProcessVM_InputValueChanged);
                        prData.initProcess((int)m_processId, stVol, specificPowerUnit, stPV, new BrowserControlLib.WPF.ViewModels.ProductDataInputValueVM { UnitLabel = noiseUnit }, sT10A);
                        break;
                }
                // Assigning through the property raises change notification, so the view binds to
                // the finished rows.
                ProductData = prData;
            }
            finally
            {
                m_selfChange = 0;
            }
        }
        /// <summary>
        /// Only the three air-flow processes checked here accept diagram clicks; this overrides the
        /// true value set in the private constructor.
        /// </summary>
        private void setIsClickable()
        {
            if (m_processId == processId.prAirFlow || m_processId == processId.prSupplyAirFlow || m_processId == processId.prExtractAirFlow)
                m_diagramClickable = true;
            else
            {
                m_diagramClickable = false;
            }
        }
        #endregion
        #region Event Handlers
        /// <summary>
        /// Runs when a value in ProductData changes. The flow is read as typed and converted in
        /// place by convertQvUnits for this process; if both steps succeed, the operating point is
        /// set at that flow and keeps a locked adjustment. refreshDiagrams(true) then updates the
        /// other rows and the images but leaves the typed flow text as it is. A value that cannot
        /// be read or converted is ignored.
        /// </summary>
        void ProductProcessVM_InputValueChanged(object sender, EventArgs e)
        {
            float value;
            if (ProductData.getFlow((int)m_processId, out value))
            {
                double flow = value;
                if (processUnits.convertQvUnits(m_processId, true, ref flow))
                {
                    float? adjLock = null;
                    if (ProductData.isAdjustmentLocked((int)m_processId))
                    {
                        float lockVal;
                        if (ProductData.getAdjustment((int)m_processId, out lockVal))
                            adjLock = lockVal;
                    }
                    m_processProduct.setAdjustedOperationPoint(m_processId, (float)flow, adjLock);
                    refreshDiagrams(true);
                }
            }
        }
        #endregion
    }
}
