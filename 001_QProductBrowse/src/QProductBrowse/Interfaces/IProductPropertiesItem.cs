namespace QProductBrowse.Interfaces {
    using System.Collections.Generic;

    using MagiQpdSrv;

    using QProductProperties;

    /// <summary>
    /// Defines methods of a product item with properties and process data
    /// </summary>
    internal interface IProductPropertiesItem : IProductItem, IProcessProduct {
        bool hasProperties { get; }
        bool hasDesignSoftware { get; }
        bool hasWebLink { get; }

        /// <summary>
        /// Sound data is checked per process, matching getSoundGraph in IProcessProduct.
        /// </summary>
        bool hasSoundData(processId process);
        List<CPropertySizeListItem> sizes { get; }
    }
}
