/*
 * Wraps a WinForms TreeView so product search results can be browsed as a lazily filled tree, with
 * a variant that groups root nodes under category nodes and a factory that picks between the two.
 * A node marked draft holds at most one loaded child, which is enough for the tree to draw an
 * expand glyph. Expanding or selecting a draft node calls createNextBrowseNode with draft false,
 * which loads its other children and one child of each of them. createPreviousBrowseNode walks
 * upward from a node through owner lookups until it reaches a database root. Each search goes
 * through the proxy that CThreadManager returns for the calling thread.
 */
using System;
using System.Collections.Generic;
using MagiQpdSrv;
using QProductBrowse.Common;
using QProductBrowse.Interfaces;
using QProductBrowse.QProductBrowserForm.QProductBrowseThreading;
using System.Linq;
using System.Windows.Forms;

namespace QProductBrowse.QProductBrowserForm
{
    class CProductTreeControl : IBrowseControl
    {
        /// <summary>
        /// Shared with the categorized subclass, which keeps category nodes as the roots of this
        /// same view.
        /// </summary>
        protected TreeView m_tv;

        public CProductTreeControl(TreeView tv)
        {
            m_tv = tv;
            m_tv.AfterExpand += new TreeViewEventHandler(m_tv_AfterExpand);
            m_tv.AfterSelect += new TreeViewEventHandler(m_tv_AfterSelect);
            m_tv.ShowNodeToolTips = true;
        }

        /// <summary>
        /// Raised by the AfterSelect handler, after a selected draft node has had its children
        /// loaded.
        /// </summary>
        public event TreeViewEventHandler itemSelected;

        public IProductBrowseItem selectedItem
        {
            // Null when nothing is selected or the selected node does not implement
            // IProductBrowseItem.
            get { return m_tv.SelectedNode as IProductBrowseItem; }
        }

        public bool enabled { get { return m_tv.Enabled; } set { m_tv.Enabled = value; } }

        public virtual void addNode(IProductBrowseItem bi)
        {
            CProductTreeNode ptn = bi as CProductTreeNode;
            // When findAndCombineNode returns false, the node is added as a new root, but only if
            // createNextBrowseNode found at least one sub-item for it.
            if (!CProductTreeNode.findAndCombineNode(m_tv.Nodes, ptn))
            {
                if (createNextBrowseNode(ptn, true))
                {
                    m_tv.Nodes.Add(ptn);
                    if (m_tv.Nodes.Count == 1)
                    {
                        // With level 0 only the new root is expanded, because its children are at
                        // level 1. Expanding raises AfterExpand, which loads the rest of the
                        // root's children.
                        ExpandUptoLevel(ptn, 0);
                    }
                }
            }
        }

        public virtual void copyFrom(IBrowseControl ctrl)
        {
            CProductTreeControl pct = ctrl as CProductTreeControl;
            if (pct == null) return;
            // Only the other tree's root nodes are copied here; each new node's own copyFrom
            // handles whatever it carries from its source.
            foreach (TreeNode tn in pct.m_tv.Nodes)
            {
                CProductTreeNode ptn = new CProductTreeNode(tn.Text);
                ptn.copyFrom(tn as IProductBrowseItem);
                m_tv.Nodes.Add(ptn);
            }
        }

        public CProductTreeNode find(string name)
        {
            // Each root's own Name is checked first, then that root's subtree is searched, so the
            // first match in root order wins.
            foreach (TreeNode tn in m_tv.Nodes)
            {
                CProductTreeNode ptn = tn as CProductTreeNode;
                if (tn.Name == name) return ptn;
                CProductTreeNode found = ptn.find(name);
                if (found != null) return found;
            }
            return null;
        }

        public virtual bool replaceNode(IProductBrowseItem bi)
        {
            CProductTreeNode ptn = bi as CProductTreeNode;
            if (ptn == null) return false;
            foreach (TreeNode tn in m_tv.Nodes)
            {
                // Only root nodes are compared, and the replacement is inserted at the old node's
                // index so the order of the roots stays the same.
                if (tn.Name == ptn.Name)
                {
                    int index = m_tv.Nodes.IndexOf(tn);
                    m_tv.Nodes.Remove(tn);
                    m_tv.Nodes.Insert(index, ptn);
                    return true;
                }
            }
            return false;
        }

        public virtual void reset()
        {
            m_tv.Nodes.Clear();
        }

        public virtual void sort()
        {
            m_tv.Sort();
        }

        public virtual void showNode(string name)
        {
            m_tv.CollapseAll();
            CProductTreeNode pb = find(name);
            if (pb != null)
            {
                pb.Expand();
                // Setting SelectedNode raises AfterSelect, which fills a draft node and fires
                // itemSelected.
                m_tv.SelectedNode = pb;  
            }
        }

        #region static methods

        /// <summary>
        /// With draft true, the method stops after adding the first sub-item that is neither a
        /// product family nor a product size, and returns true. With draft false, it adds every
        /// such sub-item and preloads one child of each.
        /// </summary>
        public static bool createNextBrowseNode(IProductBrowseItem baseNode, bool draft)
        {
            CProductSearchItem[] subItems = new CProductSearchItem[0];
            CProductSearchItem bnItem = baseNode.productItem;
            CProductSearch productSearchProxy = CThreadManager.instance.productSearcherByThread(System.Threading.Thread.CurrentThread);   
            productSearchProxy.getSubNodesOf(ref bnItem, ref subItems);
            for (int index = 0;index<subItems.Length;++index)
            {
                // If the node is still a draft holding only its one preloaded child, that child is
                // removed before the full list is added, so it is not listed twice.
                if (baseNode.draft && baseNode.subNodeCount() == 1 && index==0)
                    baseNode.removeNodeAt(0);

                if (!subItems[index].isProductFamily() && !subItems[index].isProductSize())
                {
                    CQproductBrowser.prItemFactory.createProductBrowseItem(CQproductBrowser.primaryPcId, subItems[index], subNode =>
                    {
                        subNode.draft = true;
                        baseNode.addSubNode(subNode);
                        //Create the node's subnode
                        if (!draft) createNextBrowseNode(subNode, true);
                    });
                    if (draft) return true;
                }
            }
            baseNode.draft = draft;
            // The result counts every sub-item returned, including the families and sizes that
            // were skipped. Example: one family item and nothing else gives true with no nodes
            // added.
            return subItems.Length > 0;
        }

        /// <summary>
        /// Climbs one owner level per call and recurses until an item reports isDbRoot. Returns
        /// null if the first owner lookup fails.
        /// </summary>
        public static IProductBrowseItem createPreviousBrowseNode(IProductBrowseItem siblingNode, bool includeSiblings)
        {
            CProductSearchItem item = siblingNode.productItem;
            CProductSearchItem parentNode = new CProductSearchItem();
            CProductSearchItem[] siblings = new CProductSearchItem[0];
            CProductSearch productSearchProxy = CThreadManager.instance.productSearcherByThread(System.Threading.Thread.CurrentThread);
            if (productSearchProxy.getOwnerAndSiblingNodesOf(ref item, ref parentNode, ref siblings))
            {
                IProductBrowseItem pbi = null;
                CQproductBrowser.prItemFactory.createProductBrowseItem(CQproductBrowser.primaryPcId, parentNode, parentBrowseItem =>
                {
                    //Check to see if this is a database root node;
                    if (parentBrowseItem.isDbRoot && !parentBrowseItem.productItem.isDatabase())
                    {
                        CProductTreeNode siblingNodeProduct = siblingNode as CProductTreeNode;
                        siblingNodeProduct.setIsDbRoot(true);
                        pbi = siblingNode;
                    }
                    else
                    {
                        pbi = parentBrowseItem;
                        if (includeSiblings)
                        {
                            parentBrowseItem.addSubNode(siblingNode);
                            foreach (CProductSearchItem siblingItem in siblings)
                            {
                                // The starting node was already attached above, so it is skipped
                                // by id to avoid adding it a second time.
                                if (siblingNode.productItem.id == siblingItem.id) continue;
                                CQproductBrowser.prItemFactory.createProductBrowseItem(CQproductBrowser.primaryPcId, siblingItem, siblingBrowseItem =>
                                {
                                    parentBrowseItem.addSubNode(siblingBrowseItem);
                                    siblingBrowseItem.draft = true;
                                    createNextBrowseNode(siblingBrowseItem, true);
                                });
                            }
                        }
                    }
                });

                // pbi is set only inside the factory callback. Every recursive call passes
                // includeSiblings true, so each level above is filled with its siblings.
                return pbi.isDbRoot ? pbi : createPreviousBrowseNode(pbi, true);
            }
            else return null;
        }        
        #endregion

        #region private methods
        /// <summary>
        /// Expands tn and every descendant whose Level is at most level. Example: called with level
        /// 0 on a root, it expands that root and then stops at its level-1 children.
        /// </summary>
        private void ExpandUptoLevel(TreeNode tn, int level)
        {
            if (level >= tn.Level)
            {
                tn.Expand();
                foreach (TreeNode tnc in tn.Nodes)
                {
                    ExpandUptoLevel(tnc, level);
                }
            }
        }
        #endregion

        #region event handler
        private void m_tv_AfterExpand(Object sender, TreeViewEventArgs e)
        {
            CProductTreeNode n = e.Node as CProductTreeNode;
            if (n == null) return;
            if (n.draft)
            {
                createNextBrowseNode(n, false);
                // Passing true to ResumeLayout asks the TreeView to carry out any pending layout
                // after the new child nodes have been added.
                m_tv.ResumeLayout(true);
            }
        }

        private void m_tv_AfterSelect(object sender, TreeViewEventArgs e)
        {
            CProductTreeNode n = e.Node as CProductTreeNode;
            // Children are loaded before listeners are told, so handlers of itemSelected see a
            // filled node.
            if(n != null && n.draft) createNextBrowseNode(n, false);
            if (itemSelected != null) itemSelected(this, e);
        }
        #endregion
    }

    class CCategorizedProductTreeControl : CProductTreeControl
    {
        public CCategorizedProductTreeControl(TreeView tv) : base(tv){}
        
        /// <summary>
        /// Here the roots are category nodes. Items with no category are dropped, and the others go
        /// under the category node that matches their category.
        /// </summary>
        public override void addNode(IProductBrowseItem bi)
        {
            CProductTreeNode ptn = bi as CProductTreeNode;
            if (ptn == null) return;

            if (ptn.category == NodeCategory.Undef) return;

            // FindCategoryNodeFor creates the matching category node if it does not exist yet, so
            // a non-Undef category always gets a parent.
            TreeNode categoryNode = FindCategoryNodeFor(ptn);
            if (categoryNode != null)
            {
                if (!(CProductTreeNode.findAndCombineNode(categoryNode.Nodes, ptn)))
                {
                    if (createNextBrowseNode(ptn, true))
                        categoryNode.Nodes.Add(ptn);
                }
            }
        }

        public override bool replaceNode(IProductBrowseItem bi)
        {
            // Only database-root items are replaced, and only within their own category node,
            // keeping their position there.
            if (!(bi.isDbRoot)) return false;
            CProductTreeNode ptn = bi as CProductTreeNode;
            if (ptn == null) return false;
            TreeNode categoryNode = FindCategoryNodeFor(ptn);
            if (categoryNode != null)
            {
                foreach (TreeNode tn in categoryNode.Nodes)
                {
                    if (tn.Name == ptn.Name)
                    {
                        int index = categoryNode.Nodes.IndexOf(tn);
                        if (index != -1)
                        {
                            categoryNode.Nodes.Remove(tn);
                            categoryNode.Nodes.Insert(index, ptn);
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        
        public override void sort()
        {
            // Root category nodes that ended up with no children are removed before sorting, so
            // empty categories are not shown.
            var nodesWithNoChildNodes = m_tv?.Nodes.Cast<TreeNode>().Where(node => node?.Nodes?.Count == 0).ToList();
            foreach (var node in nodesWithNoChildNodes)
            {
                m_tv.Nodes.Remove(node);
            }
            m_tv.Sort();
        }

        public override void reset()
        {
            base.reset();
        }

        private TreeNode FindCategoryNodeFor(CProductTreeNode ptn)
        {
            // Category nodes are matched by their Tag, which holds the NodeCategory value.
            IEnumerable<TreeNode> categNodes = m_tv.Nodes.Cast<TreeNode>().Where(node => node.Tag.Equals(ptn.category));
            if (categNodes == null || (categNodes.Any() == false && ptn.category != NodeCategory.Undef))
            {
                CProductTreeNode categNode = CProductTreeNode.createCategoryNode(ptn.category);
                m_tv.Nodes.Add(categNode);
                return categNode;
            }
            return categNodes.FirstOrDefault();
        }

        private void initCategoryNodes()
        {
            m_tv.Nodes.Add(CProductTreeNode.createCategoryNode(NodeCategory.Generic));
            m_tv.Nodes.Add(CProductTreeNode.createCategoryNode(NodeCategory.Manufacturer));
            m_tv.Nodes.Add(CProductTreeNode.createCategoryNode(NodeCategory.Standard));
        }
    }

    static class CProductTreeControlFactory
    {
        public static CProductTreeControl createTreeControl(TreeView tv, CBrowseSettings settings)
        {
            // Only the first part class id in the settings decides which control is built, so
            // partClassIds must have at least one entry.
            if (CProductItemUtils.isCategorizablePartClass((partClassId)settings.partClassIds[0]))
            {
                return new CCategorizedProductTreeControl(tv);
            }
            else
            {
                return new CProductTreeControl(tv);
            }
        }
    }
}
