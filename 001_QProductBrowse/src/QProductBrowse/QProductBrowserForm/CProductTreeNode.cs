/*
 * Builds the product browse tree from Windows Forms tree nodes that each wrap a search item. A
 * node's Name is the item id, and the second ';'-separated field of that id is kept as the
 * database file name, whose prefix sets the node's category. Sub-nodes are merged by Name: a leaf
 * whose name already exists is dropped, and a branch whose name exists has its children merged
 * into the existing node through addSubNode and combineNode in turn. Text-only nodes carry no
 * search item and serve as virtual or category headings, whose text depends on the primary part
 * class.
 */
using System;
using System.Windows.Forms;

using MagiQpdSrv;
using BrowserControlLib.Utils;
using QProductBrowse.Properties;
using QProductBrowse.Interfaces;
using QProductBrowse.Common;
using QProductBrowse.QProductBrowserForm;


using Qdraw = qdll_shape_3d_wrapper_fw40;

namespace QProductBrowse.QProductBrowserForm
{
	/// <summary>
	/// Defines a product browse tree node
	/// </summary>
	/// 
	internal class CProductTreeNode : TreeNode, IProductBrowseItem
	{
        private CProductSearchItem	m_psItem;
        private CProductProcessInfo m_processInfo;
        private string m_dbFileName;


        public CProductTreeNode(string txt)
            : base(txt)
        {
            m_processInfo = new CProductProcessInfo(this, CProcessInfo.empty);
            m_psItem = null;
            m_dbFileName = string.Empty;
            Name = string.Empty;
            isDbRoot = false;
        }

		/// <summary>
		/// An id with fewer than two ';' fields leaves the file name empty, which gives category
		/// Undef and no tooltip; e.g. "x;mc_generic_a" gives file "mc_generic_a" and category
		/// Generic.
		/// </summary>
		public CProductTreeNode(CProductSearchItem psItem, bool isDbRoot) : this(psItem.desc)
		{
            Name = psItem.id;
            m_psItem = psItem;
			draft = false;
            m_processInfo = new CProductProcessInfo(this, CProcessInfo.empty);
            this.isDbRoot = isDbRoot;

            string[] idFields = psItem.id.Split(';');
            if (idFields.Length < 2) return;
            m_dbFileName = idFields[1];
            if(isDbRoot) this.ToolTipText = m_dbFileName;
        }


        public CProductSearchItem productItem { get { return m_psItem; } }
        public CProductProcessInfo processInfo {  get { return m_processInfo; } }


		public bool draft { get; set; }
        public bool isVirtualNode { get { return m_psItem == null; } }
        public bool isDbRoot { get; private set; }
        
        /// <summary>
        /// Prefixes are matched ignoring case, and any other non-empty file name counts as a
        /// manufacturer.
        /// </summary>
        public NodeCategory category {
            get {
                if (string.IsNullOrEmpty(m_dbFileName)) return NodeCategory.Undef;

                if (m_dbFileName.StartsWith("mc_generic_", StringComparison.InvariantCultureIgnoreCase))
                    return NodeCategory.Generic;

                if (m_dbFileName.StartsWith("mc_standard_", StringComparison.InvariantCultureIgnoreCase))
                    return NodeCategory.Standard;                

                return NodeCategory.Manufacturer;
            }
        }

        /// <summary>
        /// Duplicates are found among direct children only, by Name; a branch merges into the first
        /// match, and a leaf with a matching name is not added.
        /// </summary>
        public void addSubNode(IProductBrowseItem subNode)
        {
            CProductTreeNode stn = subNode as CProductTreeNode;
            
            if (stn.Nodes.Count == 0)
            {
                // check duplicates
                bool found = false;
                foreach (TreeNode tn in Nodes)
                    if(tn.Name == stn.Name) found = true;

                if (!found) Nodes.Add(stn);
            }
            else
            {
                // check duplicates
                bool found = false;
                foreach (TreeNode tn in Nodes)
                    if (tn.Name == stn.Name)
                    {
                        CProductTreeNode ptn = tn as CProductTreeNode;
                        ptn.combineNode(stn);
                        found = true;
                        break;
                    }

                if (!found) Nodes.Add(stn);
            }
        }
		/// <summary>
		/// Feeds each child of node through addSubNode, so the merge recurses down every level
		/// where names match.
		/// </summary>
		public void combineNode(IProductBrowseItem node)
		{
            CProductTreeNode ptn = node as CProductTreeNode;
			foreach (TreeNode atn in ptn.Nodes)
			{
                CProductTreeNode stn = atn as CProductTreeNode;
                addSubNode(stn);
			}
		}
        /// <summary>
        /// Copies the item, draft flag and root flag, then rebuilds the children as new nodes
        /// copied recursively; an argument that is not a tree node is ignored.
        /// </summary>
        public void copyFrom(IProductItem pi)
        {
            CProductTreeNode stn = pi as CProductTreeNode;
            if (stn == null) return;
            m_psItem = stn.m_psItem;
            draft = stn.draft;
            isDbRoot = stn.isDbRoot;
            
            foreach(TreeNode tn in stn.Nodes)
            {
                CProductTreeNode newStn = new CProductTreeNode(tn.Text);
                newStn.copyFrom(tn as IProductBrowseItem);
                Nodes.Add(newStn);
            }
        }


		/// <summary>
		/// Depth-first search of all descendants by Name, testing each child before its own
		/// subtree; returns null when nothing matches.
		/// </summary>
		public CProductTreeNode find(string name)
		{
			foreach(TreeNode tn in Nodes)
			{
				CProductTreeNode childNode = tn as CProductTreeNode;
				if (tn.Name == name) return childNode;
				CProductTreeNode candidate = childNode.find(name);
				if (candidate != null) return candidate;
			}
			return null;
		}

		/// <summary>
		/// Throws for an index outside 0 to Nodes.Count - 1 instead of the collection's own
		/// exception.
		/// </summary>
		public void removeNodeAt(int index)
		{
			if ((index < 0) || index >= this.Nodes.Count)
				throw new ArgumentException("Index out of range");
			Nodes.RemoveAt(index);
		}
		public int subNodeCount()
		{
			return Nodes.Count;
		}
        /// <summary>
        /// The tooltip shows the database file name only while the node is a database root.
        /// </summary>
        public void setIsDbRoot(bool status)
        {
            isDbRoot = status;
            ToolTipText = status ? m_dbFileName : string.Empty;
        }
        /// <summary>
        /// Merges ptn's children into the first node in tnc with the same Name and reports whether
        /// one was found; ptn itself is never added.
        /// </summary>
        public static bool findAndCombineNode(TreeNodeCollection tnc, CProductTreeNode ptn)
		{
			if (tnc == null) return false;
			if (ptn == null) return false;
			foreach (TreeNode tn in tnc)
			{
				if (tn.Name == ptn.Name)
				{
					CProductTreeNode existingNode = tn as CProductTreeNode;
					existingNode.combineNode(ptn);
					return true;
				}
			}
			return false;
		}

        /// <summary>
        /// Category nodes have no search item, so isVirtualNode is true, and they carry their
        /// category in Tag.
        /// </summary>
        public static CProductTreeNode createCategoryNode(NodeCategory cat)
        {
            string text = categoryNodeText(cat);
            return new CProductTreeNode(text) { Tag = cat };
        }

        /// <summary>
        /// The series word follows the primary part class, tested as pipe, duct, cable tray and
        /// then conduit, and is empty otherwise, which leaves a trailing space; Undef throws.
        /// </summary>
        private static string categoryNodeText(NodeCategory cat)
        {
            string seriesTxt = string.Empty;
            if (CCommonUtils.isPipepartPartClass(CQproductBrowser.primaryPcId))
                seriesTxt = Resources.Txt_Pipe_Series;

            else if(CCommonUtils.isDuctpartPartClass(CQproductBrowser.primaryPcId))
                seriesTxt = Resources.Txt_Duct_Series;

            else if (CCommonUtils.isCableTraypartPartClass(CQproductBrowser.primaryPcId))
                seriesTxt = Resources.Txt_CT_Series;

            else if (CCommonUtils.isConduitpartPartClass(CQproductBrowser.primaryPcId))
                seriesTxt = Resources.Txt_conduit_Series;

            switch (cat)
            {
                case NodeCategory.Generic:
                    return string.Format("{0} {1}", Resources.Txt_Generic, seriesTxt);

                case NodeCategory.Standard:
                    return string.Format("{0} {1}", Resources.Txt_Standard, seriesTxt);

                case NodeCategory.Manufacturer:
                    return string.Format("{0} {1}", Resources.Txt_Manufacturer, seriesTxt);

                default:
                    throw new InvalidOperationException("Node category not supported");
            }
        }
	}
}
