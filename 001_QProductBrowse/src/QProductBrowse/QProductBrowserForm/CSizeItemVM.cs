/*
 * Presents a product's sizes as a tree of view models over CSizeItem models. Flat size codes are
 * split at the first separator into named groups: codes without it become leaves, a group with one
 * value collapses into a single "key<sep>value" item, and a group with several values is parsed
 * again to form children. A view model built over a model that still has a product with sub-nodes
 * and no children fetches those sub-nodes through the thread's searcher and replaces the product
 * with the resulting subtree. Selecting a node that still holds a product calls the product-change
 * delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using QProductBrowse.Interfaces;

using BrowserControlLib.WPF.ViewModels;
using MagiQpdSrv;
using QProductBrowse.QProductBrowserForm.QProductBrowseThreading;

namespace QProductBrowse.QProductBrowserForm
{
    internal class CSizeItemVM : CBaseViewModel
    {
        private CSizeItem m_Model;
        private DHandleProductChange m_ProductChangeDelegate;

        public CSizeItemVM(CSizeItem pModel)
        {
            m_Model = pModel;
            // Children replace the product only when at least one was built; otherwise the node
            // stays a selectable product leaf.
            if (m_Model.Product != null && m_Model.Items.Count == 0 && m_Model.Product.hasSubNodes())
            {
                m_Model.Items = GetSubItems();
                if (m_Model.Items.Count > 0) m_Model.Product = null;
            }
            PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(CSizeItemVM_PropertyChanged);
        }

        public DHandleProductChange ProductChangeDelegate
        {
            get { return m_ProductChangeDelegate; }
            set { m_ProductChangeDelegate = value; }
        }
        public DRefreshNeeded RefreshTreeDelegate { get; set; }

        public string Name
        {
            get { return m_Model.Name; }
            set { m_Model.Name = value; OnPropertyChanged("Name"); }
        }
        public bool SizeItemIsSelected
        {
            get { return m_Model.IsSelected; }
            set { if (m_Model.IsSelected != value) { m_Model.IsSelected = value; OnPropertyChanged("SizeItemIsSelected"); } }
        }
        public bool IsExpanded
        {
            get { return m_Model.IsExpanded; }
            set { if (m_Model.IsExpanded != value) { m_Model.IsExpanded = value; OnPropertyChanged("IsExpanded"); } }
        }
        
        /// <summary>
        /// Builds fresh view models on every read, so each access queries the search again for
        /// nodes that still hold a product. Nodes with fewer than 30 children are expanded; larger ones
        /// keep their state.
        /// </summary>
        public List<CSizeItemVM> Items
        {
            get
            {
                List<CSizeItemVM> res = new List<CSizeItemVM>();
                foreach (CSizeItem item in m_Model.Items)
                {
                    // Building the child may query sub-nodes itself, and reading vm.Items on the
                    // next line builds the grandchildren as well.
                    CSizeItemVM vm = new CSizeItemVM(item);
                    if (vm.Items.Count < 30) vm.IsExpanded = true;
                    // Delegates are passed down so that a selection anywhere in the subtree
                    // reaches the same handlers.
                    if (ProductChangeDelegate != null) vm.ProductChangeDelegate = ProductChangeDelegate;
                    if (RefreshTreeDelegate != null) vm.RefreshTreeDelegate = RefreshTreeDelegate;
                    res.Add(vm);
                }
                return res;
            }
        }

        /// <summary>
        /// Wraps the parsed codes in a "ROOT" model, calls Minimize on each top-level item, then
        /// hands the raw items and the owner to SetRootItems.
        /// </summary>
        public static CSizeItem GetSizeTree(CProductSearchItem[] pSubItems, IProductItem pOwner)
        {
            CSizeItem res = new CSizeItem("ROOT");
            res.Items = ParseToList(pSubItems);

            // minimize items hierarchy
            foreach (CSizeItem item in res.Items) item.Minimize();

            res.SetRootItems(pSubItems.ToList(), pOwner);
            return res;
        }

        /// <summary>
        /// Items with a null or empty code are left out before parsing.
        /// </summary>
        public static List<CSizeItem> ParseToList(CProductSearchItem[] pSubItems)
        {
            List<string> uiItemsList = new List<string>();
            foreach (CProductSearchItem psi in pSubItems)
            {
                string item = psi.code;

                if (!string.IsNullOrEmpty(item)) uiItemsList.Add(item);
            }

            return ParseToList(uiItemsList);
        }

        /// <summary>
        /// Example with codes A, B&lt;sep&gt;1, B&lt;sep&gt;2 and C&lt;sep&gt;9: A becomes a leaf,
        /// C&lt;sep&gt;9 stays one item, and B gets children 1 and 2. Text after the first
        /// separator may hold further separators, which the recursion splits again.
        /// </summary>
        private static List<CSizeItem> ParseToList(List<string> pSubItems)
        {
            Dictionary<string, List<string>> valuesByKey = new Dictionary<string, List<string>>();
            HashSet<string> leafCodes = new HashSet<string>();

            foreach (string item in pSubItems)
            {
                if (item.Contains(CSizeItem.SEPARATOR))
                {
                    int posIndex = item.IndexOf(CSizeItem.SEPARATOR);
                    string key = item.Substring(0, posIndex);
                    string value = item.Substring(posIndex + 1);

                    List<string> values;
                    if (valuesByKey.TryGetValue(key, out values)) values.Add(value);
                    else valuesByKey.Add(key, new List<string> { value });
                }
                else
                {
                    // Repeated leaf codes are kept once, while repeated values inside a group are
                    // all kept.
                    if (!leafCodes.Contains(item)) leafCodes.Add(item);
                }
            }

            List<CSizeItem> res = new List<CSizeItem>();

            //items with separator with more than one value must have children
            var list = from item in leafCodes select new CSizeItem(item);
            res.AddRange(list.ToList());

            var groupEnumerator = valuesByKey.GetEnumerator();
            while (groupEnumerator.MoveNext())
            {
                CSizeItem item = new CSizeItem(groupEnumerator.Current.Key);
                // Several values become children through recursion; exactly one value is joined
                // back onto the key, so it shows as one node.
                if (groupEnumerator.Current.Value.Count > 1) item.Items.AddRange(ParseToList(groupEnumerator.Current.Value));
                else if (groupEnumerator.Current.Value.Count == 1) item.Name = string.Format("{0}{1}{2}", item.Name, CSizeItem.SEPARATOR, groupEnumerator.Current.Value[0]);

                res.Add(item);
            }

            res.threadAbortSafeSort();
            return res;
        }

        /// <summary>
        /// Acts only when a node becomes selected, not when it is deselected, and only for nodes
        /// that still hold a product.
        /// </summary>
        private void CSizeItemVM_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SizeItemIsSelected" && SizeItemIsSelected)
            {
                if (m_Model.Product != null)
                {
                    if (ProductChangeDelegate != null) ProductChangeDelegate(m_Model);
                }
            }
        }

        /// <summary>
        /// Fills psis by reference from the searcher; when the size tree has one top item with
        /// children, that level is skipped and its children are returned, so a lone wrapping group
        /// is not shown.
        /// </summary>
        private List<CSizeItem> GetSubItems()
        {
            CProductSearchItem pini = m_Model.Product;
            CProductSearchItem[] psis = new CProductSearchItem[0];
            CProductSearch ps = CThreadManager.instance.productSearcherByThread(Thread.CurrentThread);
            ps.getSubNodesOf(ref pini, ref psis);
            
            CSizeItem res = GetSizeTree(psis, m_Model);
            if (res.Items.Count == 1 && res.Items[0].Items.Count > 0) return res.Items[0].Items;
            else return res.Items;
        }

        /// <summary>
        /// Goes down through the first child at each level, expanding each, and selects the leaf it
        /// reaches; that selection raises the product-change delegate.
        /// </summary>
        public void SelectFirst()
        {            
            if (Items.Count > 0)
            {
                IsExpanded = true;
                Items[0].ProductChangeDelegate = m_ProductChangeDelegate;
                Items[0].SelectFirst();
            }
            else
            {
                SizeItemIsSelected = true;
            }
        }
        /// <summary>
        /// Recurses to the leaves and clears only those that are selected, so unselected leaves
        /// raise no change event.
        /// </summary>
        public void DeselectAll()
        {
            List<CSizeItemVM> items = Items;
            if (items.Count > 0)
                foreach (CSizeItemVM item in items) item.DeselectAll();
            else
                if (SizeItemIsSelected) SizeItemIsSelected = false;
        }
    }
}
