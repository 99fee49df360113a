namespace QProductBrowse.Interfaces {
    using MagiQpdSrv;

    using QProductBrowse.Common;

    /// <summary>
    /// A item (product) which can be used for quering products and showing their basic properties.
    /// This item is used as a common element for building browse tree and list view
    /// </summary>
    public interface IProductItem {
        CProductSearchItem productItem { get; }
        CProductProcessInfo processInfo { get; }

        /// <summary>
        /// Lets tree and list items take over each other's data, as both implement this.
        /// </summary>
        void copyFrom(IProductItem pi);
    }
}
