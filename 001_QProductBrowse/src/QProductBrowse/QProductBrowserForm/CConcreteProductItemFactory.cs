/*
 * Turns product search items into tree and list items for the browser. For a categorizable part
 * class, a database item whose file marks it as generic or standard is not pushed itself. Instead
 * its sub-nodes are fetched through the searcher bound to the calling thread, and each one is
 * pushed as a database-root node of its own. Any other item is pushed as one tree node, and each
 * list item wraps exactly one search item.
 */
using System;
using System.Threading;
using QProductBrowse.Common;
using QProductBrowse.Interfaces;
using QProductBrowse.QProductBrowserForm.QProductBrowseThreading;
using MagiQpdSrv;

namespace QProductBrowse.QProductBrowserForm
{
    internal class CConcreteProductItemFactory : IProductItemFactory
    {
        public void createProductBrowseItem(partClassId pcId, CProductSearchItem psi, Action<IProductBrowseItem> pushAction)
        {
            if (psi == null) throw new ArgumentNullException("psi");
            if (pushAction == null) throw new ArgumentNullException("pushAction");

            CProductTreeNode ptn = new CProductTreeNode(psi, psi.isDatabase());

            //preprocess manufacturer->standard
            if (CProductItemUtils.isCategorizablePartClass(pcId) && psi.isDatabase()
                    && (ptn.category == NodeCategory.Generic || ptn.category == NodeCategory.Standard))
            {
                // Starts empty and is filled by reference in getSubNodesOf; if it stays empty,
                // nothing at all is pushed for this item.
                CProductSearchItem[] subnodes = new CProductSearchItem[] { };
                CProductSearchItem tmpIni = ptn.productItem;
                CProductSearch ps = CThreadManager.instance.productSearcherByThread(Thread.CurrentThread);
                ps.getSubNodesOf(ref tmpIni, ref subnodes);


                foreach (CProductSearchItem psiCat in subnodes)
                {
                    CProductTreeNode categoryNode = new CProductTreeNode(psiCat, true);
                    pushAction(categoryNode);
                }
            }
            else pushAction(ptn);
        }

        public IProductListItem createProductListItem(CProductSearchItem psi)
        {
            return new CProductListItem(psi);
        }
    }
}
