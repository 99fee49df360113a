/*
 * Wraps one catalogue product, either a family or a single size, as a property-grid object and as
 * the source of its diagrams, sound graphs and operation points. Construction resolves the ids
 * through the shared product searcher and loads the product's property list. For a size it also
 * builds a family item as owner, and copies this item's process info into that owner. Diagrams
 * come from the flow, pump or radiator calculator in the process info. setOperationPoint turns a
 * diagram click into a stored point; setAdjustedOperationPoint refits an existing point to a new
 * flow.
 */
using System;
using System.Collections.Generic;
using System.IO;
using QProductBrowse.Interfaces;
using QProductBrowse.Common;
using MagiQpdSrv;
using System.Drawing;
using System.Windows.Forms;


namespace QProductProperties
{
    /// <summary>
    /// Properties shown in a grid come from CPropertyProduct; the sizes of a family are created
    /// lazily on first use.
    /// </summary>
    class CProductPropertiesItem: CPropertyProduct
        , IProductPropertiesItem
    {
        /// <summary>
        /// Null until first read for a family, and stays null for a size item unless copyFrom sets
        /// it.
        /// </summary>
        private List<CPropertySizeListItem> m_sizeItems;
        private QProductBrowse.Common.CProductProcessInfo m_prInfo;

        /// <summary>
        /// The process info is created before init so that, for a size, init can copy it into the
        /// family owner.
        /// </summary>
        public CProductPropertiesItem(partClassId pcId, string familyId, string sizeId, CConnectionSize conSize, QProductBrowse.Common.CProcessInfo prInfo)
        {
            m_prInfo = new QProductBrowse.Common.CProductProcessInfo(this, prInfo);
            init(pcId, familyId, sizeId, conSize);
        }


        /// <summary>
        /// Here init runs while m_prInfo is still null, so the family owner keeps the empty process
        /// info it was built with; this item's own process info is created afterwards.
        /// </summary>
        public
        CProductPropertiesItem(partClassId pcId, string familyId, string sizeId, CConnectionSize conSize)
        {
            init(pcId, familyId, sizeId, conSize);
            m_prInfo = new QProductBrowse.Common.CProductProcessInfo(this);
        }

        public CProductSearchItem
        productItem
        { get; set; }

        /// <summary>
        /// Set by init to the family item when this is a size; sizes casts it to
        /// CProductPropertiesItem, so an owner of any other type makes that cast throw.
        /// </summary>
        public IProductItem
        owner
        { get; set; }

        public virtual QProductBrowse.Common.CProductProcessInfo
        processInfo
        {
            get
            {
                return m_prInfo;
            }
        }

        public bool
        hasWebLink
        {
            get
            {
                // The searcher takes the item by ref, and a local copy keeps productItem itself
                // from being replaced; only the web-link flag is read, and a failed query counts
                // as no link.
                CProductSearchItem psItem = productItem;
                bool bDummy = false;
                bool bHasWebLink = false;
                if(QProductBrowse.Common.CProductSearchManager.instance.productSearcher.checkAdditionalToolAvailable(ref psItem, ref bHasWebLink, ref bDummy))
                    return bHasWebLink;
                return false;
            }
        }

        public bool
        hasDesignSoftware
        {
            get
            {
                // Same query as hasWebLink, reading the design-software flag instead.
                CProductSearchItem psItem = productItem;
                bool bDummy = false;
                bool bHasDSoftware = false;
                if(QProductBrowse.Common.CProductSearchManager.instance.productSearcher.checkAdditionalToolAvailable(ref psItem, ref bDummy, ref bHasDSoftware))
                    return bHasDSoftware;
                return false;
            }
        }

        public bool
        hasProperties
        {
            get
            {
                return m_props.Count > 0;
            }
        }

        public List<CPropertySizeListItem>
        sizes
        {
            get
            {
                List<CPropertySizeListItem> sizeList = null;
                // A size shows its family's sizes and a family shows its own; a size without an
                // owner gets an empty list, never null.
                if(owner != null)
                    sizeList = ((CProductPropertiesItem)owner).sizeItems;
                else
                if(productItem.isProductFamily())
                    sizeList = sizeItems;

                if(sizeList == null)
                    sizeList = new List<CPropertySizeListItem>();

                return sizeList;
            }
        }

        private List<CPropertySizeListItem>
        sizeItems
        {
            get
            {
                // Built on first access and then reused; productItem must already be set, since it
                // is read here.
                if(m_sizeItems == null && productItem.isProductFamily())
                    m_sizeItems = createSizeListItems(productItem);
                return
                    m_sizeItems;
            }
        }

        public void
        copyFrom(IProductItem pi)
        {
            productItem = pi.productItem;

            if(pi is CProductPropertiesItem)
            {
                CProductPropertiesItem ppi = pi as CProductPropertiesItem;
                // A fresh list, so adding to one item's list leaves the other's alone; it is
                // non-null even when empty, which stops sizeItems from building a list later.
                m_sizeItems = new List<CPropertySizeListItem>();
                // A size item has no size list of its own.
                if(ppi.sizeItems != null)
                    m_sizeItems.AddRange(ppi.sizeItems);
            }
        }

        public virtual bool
        hasSoundData(processId process)
        {
            // Flow products answer for any process; otherwise only AHU data counts, and only for
            // supply or extract air, so NONE or any other process gives false.
            if(CProductItemUtils.isFlowProductItem(productItem))
                return processInfo.flowProduct.hasSoundData(process);
            else
                if(processInfo.ahuProduct != null)
                    if( (process == processId.EXTRACT_AIR && processInfo.ahuProduct.hasExtractAirSoundData()) ||
                        (process == processId.SUPPLY_AIR && processInfo.ahuProduct.hasSupplyAirSoundData()))
                        return true;
            return false;
        }

        public virtual bool
        getTechDiagram(processId process, out CDiagram diagram, out Image diagramPng, Size diagramSize)
        {
            diagram = null;
            diagramPng = null;

            // diagram is always non-null on return, even when the result is false.
            diagram = new CDiagram();
            CFlowProductCalculator flowProd = processInfo.flowProduct;

            // Only flow products reject NONE; pumps and radiators draw one diagram whatever the
            // process.
            if(CProductItemUtils.isFlowProductItem(productItem))
            {   // see CFlowProduct::getTechDiagram(...)
                if(process == processId.NONE)
                    return
                        false;
                MemoryStream mStream = new MemoryStream();
                // The calculator fills the diagram's pixel mapping and writes PNG data into the
                // stream, which then becomes diagramPng.
                if(flowProd.drawTechDiagramPng(ref diagram, ref mStream, process, (short)diagramSize.Width, (short)diagramSize.Height))
                {
                    diagramPng = Image.FromStream(mStream);
                    return true;
                }
            }
            else if(CProductItemUtils.isPumpProductItem(productItem))
            {   // see CPumpProductDummy::getTechDiagram(...)
                CPumpCalculator pCalc = processInfo.pumpProduct;
                diagram = new CDiagram();
                MemoryStream mStream = new MemoryStream();
                if(pCalc.drawTechDiagramPng(ref diagram, ref mStream, (short)diagramSize.Width, (short)diagramSize.Height) )
                {
                    diagramPng = Image.FromStream(mStream);
                    return true;
                }
                    
            }
            else if(CProductItemUtils.isRadiatorProductItem(productItem))
            {   // see CRadiatorProduct::getTechDiagram
                CRadiatorCalculator rCalc = processInfo.radiatorProduct;
                diagram = new CDiagram();

                MemoryStream mStream = new MemoryStream();
                // The radiator draws its power diagram with two fixed arguments; a false result
                // leaves diagramPng null.
                if(rCalc.drawPowerDiagramPng(ref diagram, ref mStream, 30, 50, (short)diagramSize.Width, (short)diagramSize.Height))
                {
                    diagramPng = Image.FromStream(mStream);
                    return true;
                }
            }
            return false;
        }

        public virtual bool
        getSoundGraph(processId process, out Image soundPng, Size soundSize)
        {
            soundPng = null;
            // Only flow products have a sound graph here; every other kind, and NONE, gives false
            // with soundPng null.
            if(process == processId.NONE)
                return
                    false;

            if(CProductItemUtils.isFlowProductItem(productItem))
            {
                CFlowProductCalculator flowProd = processInfo.flowProduct;
                MemoryStream mStream = new MemoryStream();
                if(flowProd.drawSoundSpectrumPng(ref mStream, process, 0xff, 0, 0, (short)soundSize.Width, (short)soundSize.Height))
                {
                    soundPng = Image.FromStream(mStream);
                    return true;
                }
            }
            return false;
        }
        
        public virtual void
        setOperationPoint(processId process, int x, int y, Size diagramSize, float? adjustment = null)
        {
            CDiagram diag;
            Image diagImg;
            // The diagram is redrawn at the clicked size only to get its pixel-to-value mapping,
            // so the image is disposed at once.
            if(getTechDiagram(process, out diag, out diagImg, diagramSize))
            {
                diagImg.Dispose();
                if( !diag.isPixelInsideDiagram(x, y) )
                    return;
                // x gives the plotted flow or velocity and y the total pressure, both in
                // presentation units.
                float fltQ = diag.xPixelToReal(x);
                float fltP = diag.yPixelToReal(y);

                if(CProductItemUtils.isFlowProductItem(productItem))
                {
                    CFlowProductCalculator flowProd = processInfo.flowProduct;
                    if(flowProd != null)
                    {
                        float flDpTotMin = 0f;
                        float flDpTotMax = 0f;
                        // Clamping only happens when limits are found: with limits 50 to 300 and a
                        // click at 320, fltP becomes 300.
                        if(flowProd.getDpTotLimits(process, fltQ, ref flDpTotMin, ref flDpTotMax))
                        {
                            if(fltP < flDpTotMin) fltP = flDpTotMin;
                            if(fltP > flDpTotMax) fltP = flDpTotMax;
                        }

                        // Without a supplied adjustment the stored value is 0, unless the product
                        // has an adjustment and getAdjPos finds one.
                        float fltAdjPos = adjustment.HasValue ? adjustment.Value : 0f;
                        if( flowProd.hasAdjustment(process) )
                        {
                            // A supplied adjustment short-circuits getAdjPos and is kept as given.
                            // Either way the pressure is then moved onto the curve for that
                            // adjustment at the clicked flow, if the calculator can give it.
                            if( adjustment != null || flowProd.getAdjPos(process, fltQ, fltP, ref fltAdjPos, true) )
                            {
                                float fltNewP = 0f;
                                if(flowProd.getDpTotAtAdjPos(process, fltQ, fltAdjPos, ref fltNewP))
                                    fltP = fltNewP;
                            }
                        }
                        // Velocity-modelled products plot velocity on the x axis, so it is turned
                        // into flow using the connection size; sound is looked up by the plotted
                        // value, as the curves use it.
                        float fltX = fltQ;
                        if(flowProd.isVelocityBasedModelled(process))
                        {
                            fltQ = COperationPoint.velocityToFlow(fltQ, processInfo.connectionSize);
                        }

                        float fltTotSPL = 0f;
                        // Sound power is read as eight band values and reduced to one total by
                        // LpA; without sound data the total stays 0.
                        if(flowProd.hasSoundData(process))
                        {
                            float[] flLpAs = new float[8];
                            if(flowProd.getSoundPower(process, fltX, fltP, ref flLpAs))
                            {
                                fltTotSPL = flowProd.LpA(ref flLpAs);
                            }
                        }

                        // Conversion to storage units comes last because the limit, adjustment and
                        // sound lookups above work in presentation units.
                        fltQ = flowProd.qvFromPresentationUnit(process, fltQ);
                        fltP = flowProd.dpFromPresentationUnit(process, fltP);
                        processInfo.processInfo.addOperationPoint(process, fltQ, fltP, fltAdjPos, processInfo.connectionSize);
                        // The total sound is set on the point just stored, so this must follow
                        // addOperationPoint.
                        processInfo.processInfo.operationPointByProcess(process).totalSound = fltTotSPL;
                    }
                }
                else if(CProductItemUtils.isPumpProductItem(productItem))
                {
                    // Pump points need a strictly positive flow and pressure. The click is
                    // replaced by the point findCurvePointForNetwork returns, which is stored on
                    // the pump calculator, not in the process info.
                    if(fltQ > 0.0001f && fltP > 0.0001f)
                    {
                        CPumpCalculator pCalc = processInfo.pumpProduct;
                        float flQ = 0f;
                        float flDp = 0f;
                        if(pCalc != null && pCalc.findCurvePointForNetwork(fltQ, fltP, ref flQ, ref flDp))
                        {
                            flQ = pCalc.qvFromPresentationUnit(flQ);
                            flDp = pCalc.dpFromPresentationUnit(flDp);
                            pCalc.setOperationPoint(flQ, flDp);
                        }
                    }
                }
            }
        }

        public virtual void
        setAdjustedOperationPoint(processId process, float qv_ls, float? adjustment = null)
        {
            // Only a process that already has a point can be adjusted; otherwise nothing changes.
            COperationPoint op = null;
            if( !getOperationPoint(process, out op) )
                return;

            // setQv takes the connection size; for velocity-modelled products the calculator is
            // then queried with op.v_ms instead of the flow.
            op.setQv(qv_ls, processInfo.connectionSize);

            if(CProductItemUtils.isFlowProductItem(productItem))
            {
                CFlowProductCalculator flProd = processInfo.flowProduct;
                if(flProd != null)
                {
                    float flFlow = flProd.qvToPresentationUnit(op.processId, op.qv_ls);
                    if(flProd.isVelocityBasedModelled(op.processId))
                        flFlow = op.v_ms;

                    float flDpMin = 0;
                    float flDpMax = 0;
                    bool bDpLimitsFound = false;
                    // Pressure limits at this flow are converted to Pa; if none are found, the
                    // diagram's pressure range is used instead.
                    if(flProd.getDpDgrLimits(op.processId, flFlow, ref flDpMin, ref flDpMax))
                    {
                        flDpMin = flProd.dpFromPresentationUnit(op.processId, flDpMin);
                        flDpMax = flProd.dpFromPresentationUnit(op.processId, flDpMax);
                        bDpLimitsFound = true;
                    }
                    float flQMin = 0;
                    float flQMax = 0;
                    float flDpPerfMin = 0;
                    float flDpPerfMax = 0;
                    flProd.getDiagramRange(op.processId, ref flQMin, ref flQMax, ref flDpPerfMin, ref flDpPerfMax);
                    flQMin = flProd.qvFromPresentationUnit(op.processId, flQMin);
                    flQMax = flProd.qvFromPresentationUnit(op.processId, flQMax);
                    flDpPerfMin = flProd.dpFromPresentationUnit(op.processId, flDpPerfMin);
                    flDpPerfMax = flProd.dpFromPresentationUnit(op.processId, flDpPerfMax);
                    if(!bDpLimitsFound)
                    {
                        flDpMin = flDpPerfMin;
                        flDpMax = flDpPerfMax;
                    }
                    
                    // Inside the diagram's flow range the limits are narrowed to their overlap
                    // with the diagram's pressure range: limits 100 to 400 and a diagram range of
                    // 0 to 300 become 100 to 300.
                    bool bIsInFlowRange = op.isInFlowRange(flQMin, flQMax);
                    if(bIsInFlowRange)
                    {
                        if(flDpPerfMin > flDpMin) flDpMin = flDpPerfMin;
                        if(flDpPerfMax < flDpMax) flDpMax = flDpPerfMax;
                    }
                    // A pressure outside the limits is reset. Within the flow range it goes to the
                    // middle (100 to 300 gives 200); otherwise it goes to the lower limit.
                    if(!op.isInDpRange(flDpMin, flDpMax))
                    {
                        if(bIsInFlowRange)
                            op.dpTot_pa = flDpMin + (flDpMax - flDpMin) / 2;
                        else
                            op.dpTot_pa = flDpMin;
                    }
                    float flDpTot = flProd.dpToPresentationUnit(op.processId, op.dpTot_pa);
                    
                    // As in setOperationPoint, a supplied adjustment is used as is; when none is
                    // supplied and getAdjPos fails, the adjustment becomes 0 and the pressure is
                    // left unchanged.
                    if( flProd.hasAdjustment(op.processId) )
                    {
                        float flAdjPos = adjustment.HasValue ? adjustment.Value : 0f;
                        
                        if(adjustment != null || flProd.getAdjPos(op.processId, flFlow, flDpTot, ref flAdjPos, true))
                        {
                            if(flProd.getDpTotAtAdjPos(op.processId, flFlow, flAdjPos, ref flDpTot))
                                op.dpTot_pa = flProd.dpFromPresentationUnit(op.processId, flDpTot);
                            op.adjustment = flAdjPos;
                        }
                        else
                            op.adjustment = 0f;
                    }
                    // Sound is looked up with presentation-unit flow and pressure; when
                    // getSoundPower fails, the point keeps its previous total sound.
                    float[] fltSoundPowers = new float[8];
                    if(flProd.getSoundPower(op.processId, flFlow, flDpTot, ref fltSoundPowers))
                    { // CFlowProductDummy::getTotalSPL(...)
                        op.totalSound = flProd.LpA(ref fltSoundPowers);
                    }
                }
            }
            // The point is stored for every product kind, so non-flow products get only the new
            // flow.
            processInfo.processInfo.addOperationPoint(op);
        }

        public virtual bool
        getOperationPoint(processId process, out COperationPoint op)
        {
            op = null;
            if(processInfo.processInfo.hasOperationPoint(process))
            {
                op = processInfo.processInfo[process];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each size list item starts with a copy of the owner's process data, so its diagrams use
        /// the same operating context.
        /// </summary>
        public static CPropertySizeListItem
        createProductPropertiesListItem(IProductPropertiesItem owner, CProductSearchItem listPsi)
        {   
            QProductBrowse.Common.CSizeListItem sli = new QProductBrowse.Common.CSizeListItem(listPsi);
            CPropertySizeListItem listItem = new CPropertySizeListItem(sli);
            listItem.processInfo.copyProcessFrom(owner.processInfo);
            return listItem;
        }

        /// <summary>
        /// Builds the family owner for a size from an already resolved search item. It starts with
        /// empty process info, which init may overwrite by copying.
        /// </summary>
        protected
        CProductPropertiesItem(CProductSearchItem psiFamily)
        {
            m_prInfo = new QProductBrowse.Common.CProductProcessInfo(this, QProductBrowse.Common.CProcessInfo.empty);
            productItem = psiFamily;
            fetchProperties();
        }

        private void
        init(partClassId pcId, string familyId, string sizeId, CConnectionSize conSize)
        {
            // A null or empty size id means a family item; otherwise the size is resolved and its
            // family becomes the owner.
            if(string.IsNullOrEmpty(sizeId))
            {
                CProductSearchItem psi = createFamily(pcId, familyId);
                if(psi != null)
                {
                    productItem = psi;
                    fetchProperties();
                }
            }
            else
            {
                CProductSearchItem psi = createSize(pcId, sizeId, familyId, conSize);
                if(psi != null)
                {
                    productItem = psi;
                    fetchProperties();

                    psi = createFamily(productItem);
                    if(psi != null)
                    {
                        CProductPropertiesItem ppi = new CProductPropertiesItem(psi);
                        owner = ppi;
                        if(m_prInfo != null)
                            ppi.processInfo.copyProcessFrom(m_prInfo);
                    }
                }
            }

            // If the family id or the size cannot be resolved, productItem stays null and
            // construction fails here; a size whose family is not found is kept without an owner.
            if(this.productItem == null)
                throw new InvalidOperationException("Unable to get CProductSearchItem object");
        }

        private CProductSearchItem
        createSize(partClassId pcId, string sizeId, string familyId, CConnectionSize conSize)
        {
            CProductSearchItem psi = new CProductSearchItem();
            psi.initSizeItem(pcId, familyId, sizeId);
            // The searcher checks the size node with or without the connection size; null is
            // returned when it rejects the size.
            if( conSize == null ?
                QProductBrowse.Common.CProductSearchManager.instance.productSearcher.checkSizeNode(ref psi) :
                QProductBrowse.Common.CProductSearchManager.instance.productSearcher.checkSizeNode(ref psi, ref conSize) )
                return psi;

            return null;
        }

        private CProductSearchItem
        createFamily(CProductSearchItem psiSize)
        {
            CProductSearchItem psi = new CProductSearchItem();
            if( QProductBrowse.Common.CProductSearchManager.instance.productSearcher.getFamilyNodeOf(ref psiSize, ref psi) )
                return psi;
            return null;
        }

        private CProductSearchItem
        createFamily(partClassId pcId, string familyId)
        {
            CProductSearchItem psi = new CProductSearchItem();
            psi.initFamilyItem(pcId, familyId);
            if( QProductBrowse.Common.CProductSearchManager.instance.productSearcher.checkFamilyNode(ref psi) )
                return psi;

            return null;
        }

        private List<CPropertySizeListItem>
        createSizeListItems(CProductSearchItem psiFamily)
        {
            List<CPropertySizeListItem> listItems = new List<CPropertySizeListItem>();
            CProductSearchItem[] psa = new CProductSearchItem[ 0 ];
            // A failed query gives an empty list, not null.
            if( QProductBrowse.Common.CProductSearchManager.instance.productSearcher.getSizeNodesOf(ref psiFamily, ref psa) )
            {
                foreach(CProductSearchItem listPsi in psa)
                {
                    listItems.Add(createProductPropertiesListItem(this, listPsi));
                }
            }
            return listItems;
        }

        private void
        fetchProperties()
        {
            CProductSearchItem psItem = productItem;
            CPropertyItem[] props = new CPropertyItem[0];
            // Properties are appended, and only when the query succeeds; they must be loaded
            // before GetProperties first builds its cached descriptors.
            if( QProductBrowse.Common.CProductSearchManager.instance.productSearcher.getProductPropertiesInfo(ref psItem, ref props) )
            {
                List<CPropertyItem> prList = new List<CPropertyItem>(props);
                addProperties(prList);
            }
        }
    }
}
