/*
 * Binds a product item to its process information and hands out the matching calculator with the
 * operation points applied. On every read, each calculator property fetches the item's calculator
 * through CProductItemUtils into a cached field and then pushes the current points into it in
 * model units, so later changes to processInfo reach the calculator on the next read. The
 * connection size is looked up once in the constructor. processIds picks the processes the item
 * supports by item kind, and the one-argument constructor seeds a zero operation point for each.
 */
namespace QProductBrowse.Common
{
    #region Using directives

    using System.Collections.Generic;
    using System.IO;
    using MagiQpdSrv;
    using QProductBrowse.Interfaces;

    #endregion

    public class CProductProcessInfo
    {
        private IProductItem m_prItem;
        private CProcessInfo m_processInfo;

        private CFlowProductCalculator m_fpc;
        private CRadiatorCalculator    m_rpc;
        private CAHUCalculator         m_apc;
        private CPumpCalculator        m_ppc;
        private CConnectionSize        m_conSize;

        /// <summary>
        /// When the searcher cannot give a size, m_conSize becomes null, and flowProduct then
        /// passes velocity or flow without a size.
        /// </summary>
        public CProductProcessInfo(IProductItem pi, CProcessInfo prInfo)
        {
            m_prItem = pi;
            m_processInfo = prInfo;
            var psi = m_prItem.productItem;
            m_conSize = new CConnectionSize();
            if (!CProductSearchManager.instance.productSearcher.getConnectionSizeOf(ref psi, ref m_conSize)) m_conSize = null;
        }

        /// <summary>
        /// processIds runs while processInfo is still empty, so flowProduct returns before applying
        /// any point. Each seeded point has zero flow, pressure drop and adjustment and no
        /// connection size, so its velocity also stays 0.
        /// </summary>
        public CProductProcessInfo(IProductItem pi) :
            this(pi, CProcessInfo.empty)
        {
            foreach (processId pr in processIds)
            {
                this.m_processInfo.addOperationPoint(pr, 0, 0, 0, null);
            }
        }

        public CConnectionSize connectionSize
        { get { return m_conSize; } }

        public CProcessInfo processInfo
        { get { return m_processInfo; } }

        /// <summary>
        /// Only supply and exhaust air points are passed on, each mapped to the matching system
        /// type; points for other processes are ignored.
        /// </summary>
        public CAHUCalculator ahuProduct
        {
            get
            {
                CProductItemUtils.getAhuProductOf(m_prItem.productItem, ref m_apc);
                if (m_processInfo.hasOperationPoint(processId.airSupply))
                {
                    var op = m_processInfo[processId.airSupply];
                    m_apc.setOperationPointInModelUnits(systemTypeId.airSupply, op.qv_ls, op.dpTot_pa);
                }
                if (m_processInfo.hasOperationPoint(processId.airExhaust))
                {
                    var op = m_processInfo[processId.airExhaust];
                    m_apc.setOperationPointInModelUnits(systemTypeId.airExhaust, op.qv_ls, op.dpTot_pa);
                }
                return m_apc;
            }
        }

        public CFlowProductCalculator flowProduct
        {
            get
            {
                CProductItemUtils.getFlowProductOf(m_prItem.productItem, ref  m_fpc);
                if (m_processInfo.isEmpty) return m_fpc;
				// With a connection size the calculator gets flow plus the size. Without one it
				// gets velocity for processes it models by velocity and flow for the rest.
				// Recommended adjustment and pressure drop ranges are passed only when the point's
				// limits mark them as set.
				for (int i = 0; i < m_processInfo.operationPointCount; i++)
				{
					COperationPoint op = m_processInfo.operationPointAt(i);
                    if (m_conSize != null)
                    { 
                        m_fpc.setOperationPointInModelUnitsCs(op.processId, op.qv_ls, op.dpTot_pa, m_conSize);
                    }
                    else
					{
                        float value = op.qv_ls;
                        if (m_fpc.isVelocityBasedModelled(op.processId))
                            value = op.v_ms;

                        m_fpc.setOperationPointInModelUnits(op.processId, value, op.dpTot_pa);
					}
                    if (op.limits != null)
                    {
                        if (op.limits.isThrottlingSet)
                            m_fpc.setRecommendedAdjustmentRange(op.limits.openLimit, op.limits.closeLimit);
                        if (op.limits.isDpRangeSet)
                            m_fpc.setRecommendedDpRange_pa(op.limits.dpMin_pa, op.limits.dpMax_pa);
                    }
                }
                return m_fpc;
            }
        }

        public CPumpCalculator pumpProduct
        {
            get
            {
                // Only the first operation point is used, whatever its process; with no points,
                // none is applied here.
                CProductItemUtils.getPumpProductOf(m_prItem.productItem, ref m_ppc);
                if (!m_processInfo.isEmpty)
                {
                    var op = m_processInfo.operationPointAt(0);
                    m_ppc.setOperationPointInModelUnits(op.qv_ls, op.dpTot_pa);
                }
                return m_ppc;
            }
        }

        public CRadiatorCalculator radiatorProduct
        {
            get
            {
                // No operation point is applied to the radiator calculator.
                CProductItemUtils.getRadiatorProductOf(m_prItem.productItem, ref m_rpc);
                return m_rpc;
            }
        }

        /// <summary>
        /// Flow products report the processes of their diagram. Radiators and pumps report general
        /// heating only when the item may have a diagram and a trial 50 x 50 diagram draws
        /// successfully; that image is then discarded. AHUs report supply and exhaust air according
        /// to what the unit has, and any other item gives an empty list.
        /// </summary>
        public List<processId> processIds
        {
            get
            {
                var ids = new List<processId>();

                if (CProductItemUtils.isFlowProductItem(m_prItem.productItem))
                {
                    var proIds = new processId[0];
                    flowProduct.getProcessIdsForDiagram(ref proIds);
                    foreach (var pid in proIds)
                        ids.Add(pid);
                }
                else if (CProductItemUtils.isRadiatorProductItem(m_prItem.productItem) || CProductItemUtils.isPumpProductItem(m_prItem.productItem))
                {
                    // Special case. Radiators and pumps have only one process but the process context menu is shared with others.
                    var isRp = CProductItemUtils.isRadiatorProductItem(m_prItem.productItem);
                    if (m_prItem.productItem.mayHasDiagram())
                    {
                        var dgr = new CDiagram();
                        MemoryStream imdata = new MemoryStream();

                        if ((isRp && radiatorProduct.drawPowerDiagramPng(ref dgr, ref imdata, 30f, 50f, 50, 50)) ||
                            !isRp && pumpProduct.drawTechDiagramPng(ref dgr, ref imdata, 50, 50))
                        {
                            imdata.Close();
                            ids.Add(processId.generalHeating);
                        }
                    }
                }
                else if (CProductItemUtils.isAHUProductItem(m_prItem.productItem))
                {
                    // Each ahuProduct read fetches the calculator again and reapplies the
                    // operation points.
                    if (ahuProduct.hasSupplyAir())
                        ids.Add(processId.airSupply);
                    if (ahuProduct.hasExtractAir())
                        ids.Add(processId.airExhaust);
                }
                return ids;
            }
        }

        /// <summary>
        /// Merges copies of the other item's points into this one, replacing points of the same
        /// process; the connection size and cached calculators are unchanged.
        /// </summary>
        public void copyProcessFrom(CProductProcessInfo other)
        {
            m_processInfo.copyFrom(other.m_processInfo);
        }
    }
}
