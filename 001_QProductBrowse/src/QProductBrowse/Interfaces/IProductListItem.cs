namespace QProductBrowse.Interfaces {
    using System.Drawing;

    using MagiQpdSrv;

    using QProductBrowse.Common;

    /// <summary>
    /// This interface Adds a functionality (web images) for retrieveing the list of products.
    /// (Products list item is fetched from the server)
    /// </summary>
    public interface IProductListItem : IProductItem {
        Image productImage { get; }
        /// <summary>
        /// previewImage is settable, unlike productImage, so previews can be filled in later.
        /// </summary>
        Image previewImage { get; set; }
    }
}
