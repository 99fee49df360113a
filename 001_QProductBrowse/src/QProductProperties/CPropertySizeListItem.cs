/*
 * Builds a property-panel row for one product size on top of an existing IProductListItem. The
 * images, search item, process info, copyFrom and ToString members pass straight through to the
 * wrapped row. The property list is filled once from the product searcher during construction.
 * Diagram, sound and operation-point calls go to a nested CProductPropertiesItem that is created
 * on first use and reads its process info from this row. The web-link and design-software flags
 * ask the searcher again on every read.
 */
using System.Collections.Generic;
using QProductBrowse.Interfaces;
using QProductBrowse.Common;
using MagiQpdSrv;
using System.Drawing;

namespace QProductProperties
{
    /// <summary>
    /// Wraps a size list item and adds its read-only properties; it has no sizes of its own.
    /// </summary>
    class CPropertySizeListItem: CPropertyProduct
        , IProductListItem, IProductPropertiesItem
    {
        /// <summary>
        /// The wrapped row that every forwarding member reads; nothing checks it for null.
        /// </summary>
        private IProductListItem m_sListItem;
        /// <summary>
        /// Null until processProduct first runs; after that, the same helper serves every process
        /// call.
        /// </summary>
        private CProductPropertiesItem m_processProduct;

        public CPropertySizeListItem(IProductListItem sli)
        {
            // This must be assigned before fetchProperties runs, because fetchProperties reads
            // productItem through this field.
            m_sListItem = sli;
            // Properties are loaded once, when the row is created.
            fetchProperties();
        }

        public Image
        productImage
        {
            get
            {
                return m_sListItem.productImage;
            }
        }

        public Image
        previewImage
        {
            get
            {
                return m_sListItem.previewImage;
            }
            set
            {
                m_sListItem.previewImage = value;
            }
        }

        public CProductSearchItem
        productItem
        {
            get
            {
                return m_sListItem.productItem;
            }
        }

        public QProductBrowse.Common.CProductProcessInfo
        processInfo
        {
            get
            {
                return m_sListItem.processInfo;
            }
        }

        public void
        copyFrom(IProductItem pi)
        {
            m_sListItem.copyFrom(pi);
        }

        public override string ToString()
        {
            return m_sListItem.ToString();
        }

        public bool
        hasProperties
        {
            get
            {
                // True when the inherited property list holds any entries. Only fetchProperties
                // adds to it here, so the value stays false if the searcher call fails.
                return m_props.Count > 0;
            }
        }

        public bool
        hasWebLink
        {
            get
            {
                // A local copy of the reference is passed by ref, so the searcher cannot replace
                // the item that the wrapped row holds.
                CProductSearchItem psItem = productItem;
                bool bDummy = false;
                bool bHasWebLink = false;
                // The searcher fills two flags: the web-link flag comes first, and the
                // design-software flag is ignored. If the call returns false, the result is false
                // whatever the flags hold.
                if (QProductBrowse.Common.CProductSearchManager.instance.productSearcher.checkAdditionalToolAvailable(ref psItem, ref bHasWebLink, ref bDummy))
                    return bHasWebLink;
                return false;
            }
        }

        public bool
        hasDesignSoftware
        {
            get
            {
                CProductSearchItem psItem = productItem;
                bool bDummy = false;
                bool bHasDSoftware = false;
                // This is the same call as in hasWebLink, but only the second flag, for design
                // software, is kept.
                if (QProductBrowse.Common.CProductSearchManager.instance.productSearcher.checkAdditionalToolAvailable(ref psItem, ref bDummy, ref bHasDSoftware))
                    return bHasDSoftware;
                return false;
            }
        }

        public List<CPropertySizeListItem>
        sizes
        {
            get
            {
                // Size rows have no nested sizes; a new empty list is returned on each call.
                return new List<CPropertySizeListItem>();
            }
        }

        public bool
        hasSoundData(processId process)
        {
            return processProduct.hasSoundData(process);
        }

        public bool
        getTechDiagram(processId process, out CDiagram diagram, out Image diagramPng, Size diagramSize)
        {
            return processProduct.getTechDiagram(process, out diagram, out diagramPng, diagramSize);
        }

        public bool
        getSoundGraph(processId process, out Image soundPng, Size soundSize)
        {
            return processProduct.getSoundGraph(process, out soundPng, soundSize);
        }

        public void
        setOperationPoint(processId process, int x, int y, Size diagramSize, float? adjustment)
        {
            processProduct.setOperationPoint(process, x, y, diagramSize, adjustment);
        }

        public void
        setAdjustedOperationPoint(processId process, float qv_ls, float? adjustment)
        {
            processProduct.setAdjustedOperationPoint(process, qv_ls, adjustment);
        }

        public bool
        getOperationPoint(processId process, out COperationPoint op)
        {
            return processProduct.getOperationPoint(process, out op);
        }

        /// <summary>
        /// The process members work as for a family item, on this size and its own operation points.
        /// </summary>
        private CProductPropertiesItem
        processProduct
        {
            get
            {
                // The helper is built lazily. Its base constructor reads productItem from this
                // row, which needs m_sListItem to be set.
                if (m_processProduct == null)
                    m_processProduct = new CSizeProcessProduct(this);
                return m_processProduct;
            }
        }

        /// <summary>
        /// Overrides processInfo so the inherited process logic works with this size's process
        /// info, which it reaches through m_size.
        /// </summary>
        private class CSizeProcessProduct : CProductPropertiesItem
        {
            private CPropertySizeListItem m_size;

            public CSizeProcessProduct(CPropertySizeListItem size) : base(size.productItem)
            {
                m_size = size;
            }

            public override QProductBrowse.Common.CProductProcessInfo
            processInfo
            {
                get
                {
                    return m_size.processInfo;
                }
            }
        }

        private void
        fetchProperties()
        {
            CProductSearchItem psItem = productItem;
            // An empty array goes in by ref for the searcher to replace. The properties are added
            // only when the call returns true.
            CPropertyItem[] props = new CPropertyItem[0];
            if( QProductBrowse.Common.CProductSearchManager.instance.productSearcher.getProductPropertiesInfo(ref psItem, ref props) )
            {
                // The array is wrapped in a list because addProperties takes a List of
                // CPropertyItem.
                List<CPropertyItem> prList = new List<CPropertyItem>(props);
                addProperties(prList);
            }
        }
    }
}
