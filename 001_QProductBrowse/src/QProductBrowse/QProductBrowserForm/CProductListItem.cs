/*
 * Shows one search result as a list-view entry. Its text is the item code, or the description when
 * the code is empty, and its Name is the item id. The preview is rendered on demand: geometry
 * comes through the calling thread's searcher and is drawn as a 128×128 PNG, with a resized
 * placeholder when nothing is drawn. Equality and hashing go by item id only, so two entries for
 * the same id compare equal whatever their text or image.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using QProductBrowse.Common;
using System.Threading;
using QProductBrowse.QProductBrowserForm.QProductBrowseThreading;
using QProductBrowse.Properties;
using BrowserControlLib.Utils;

using Qdraw = qdll_shape_3d_wrapper_fw40;
using QProductBrowse.Interfaces;
using System.IO;
using MagiQpdSrv;

namespace QProductBrowse.QProductBrowserForm
{
	public class CProductListItem : ListViewItem, IProductListItem
	{
		private Image	m_pImage;
        private CProductSearchItem m_psItem;
        private CProductProcessInfo m_processInfo;

        public CProductListItem(CProductSearchItem psItem) : base(string.IsNullOrEmpty(psItem.code) ? psItem.desc : psItem.code)
        {
            this.Name = psItem.id;
            m_psItem = psItem;
            draft = false;
            m_processInfo = new CProductProcessInfo(this, CProcessInfo.empty);
		}

        public void copyFrom(IProductItem pi)
        {
            CProductListItem pli = pi as CProductListItem;
            m_pImage = pli.m_pImage;
            m_psItem = pli.m_psItem;
        }

        public Image productImage
        {
            get
            {
                // Each read fetches and renders again; the result is returned, not stored in
                // m_pImage.
                MemoryStream ms = new MemoryStream();
                Qdraw.C3dGeometry geometry = new Qdraw.C3dGeometry();
                Size imageSize = new Size(128, 128);
                CProductSearch ps = CThreadManager.instance.productSearcherByThread(Thread.CurrentThread);

                bool drawn = false;
                if (ps.getProductGeometry(ref m_psItem, ref geometry))
                {
                    geometry.setRenderBkgColor(140, 215, 240); // sky blue
                    drawn = geometry.drawPng(ref ms, (short)imageSize.Width, (short)imageSize.Height);                        
                }

                Image img = null;
                // The stream is not disposed here, because an Image created from a stream needs
                // that stream for as long as the image is used.
                if (drawn) img = Image.FromStream(ms);
				else 
				{
					img = images.no_preview_available;
					img = ImageUtils.CreateResizedBitmap(img, imageSize.Width, imageSize.Height, Color.Transparent); 
				}

                return img;
            }
        }

        public IProductItem owner { get; set; }
        public Image previewImage { get; set; }
        public CProductSearchItem productItem {  get { return m_psItem; } }
        public CProductProcessInfo processInfo {  get { return m_processInfo; } }
        public bool draft { get; set; }


        /// <summary>
        /// function called by the image download manager when it completes the downloading of the current product preview
        /// </summary>
        /// <param name="sender">The image download manager</param>
        /// <param name="e"></param>
        public void onPreviewUpdateRequest(object sender, EventArgs e)
        {
            ListView lv = sender as ListView;
            // The sender must be the owning ListView; an entry whose image slot is not yet in the
            // large image list keeps its current image.
            if (lv.LargeImageList.Images.Count > this.ImageIndex)
                lv.LargeImageList.Images[this.ImageIndex] = this.previewImage;
        }

        /// <summary>
        /// Matches on item id alone; an argument that is not a list item falls back to the base
        /// comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is CProductListItem)
            {
                CProductListItem item = obj as CProductListItem;
                return item.productItem.id == m_psItem.id;
            }
            else
                return base.Equals(obj);
        }
        /// <summary>
        /// Hashes the same id that Equals compares, so equal entries land in the same hash bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return m_psItem.id.GetHashCode();
        }
    }
}
