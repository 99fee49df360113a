/*
 * Contract for a search property that can be reset or validated, with any error given back as a
 * string.
 */
namespace QProductBrowse.QProductBrowserForm {
    public interface ISearchPropertyModel{
        CSearchProperty SearchProp { get; set; }

        bool ValidateValues(out string error);
        void Reset();
    }
}
