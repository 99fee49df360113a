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
    class CPropertySizeListITem: CPropertyProduct
        , IProductListItem, IProductPropertiesItem
    {
        private IProductListItem m_sListItem;

        public CPropertySizeListITem(IProductListItem sli)
        {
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
        copyFrom(IProductItem ctrl)
        {
            m_sListItem.copyFrom(ctrl);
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
                return m_props.Count > 0;
            }
        }

        public bool
        hasWebLink
        {
            get
            {
                CProductSearchItem psItem = productItem;
                bool bDummy = false;
                bool bHasWebLink = false;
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
                if (QProductBrowse.Common.CProductSearchManager.instance.productSearcher.checkAdditionalToolAvailable(ref psItem, ref bDummy, ref bHasDSoftware))
                    return bHasDSoftware;
                return false;
            }
        }

        public List<CPropertySizeListITem>
        sizes
        {
            get
            {
                // Size rows have no nested sizes; a new empty list is returned on each call.
                return new List<CPropertySizeListITem>();
            }
        }

        private void
        fetchProperties()
        {
            CProductSearchItem tmp = productItem;
            CPropertyItem[] props = new CPropertyItem[0];
            if( QProductBrowse.Common.CProductSearchManager.instance.productSearcher.getProductPropertiesInfo(ref tmp, ref props) )
            {
                List<CPropertyItem> prList = new List<CPropertyItem>(props);
                addProperties(prList);
            }
        }
    }
}
