/*
 * View models for a WPF product browser, covering size input, search parameters, the product list
 * and preview images. CSearchParamsVM lets the user add parameter controls from a combo box,
 * remove them along with their dependants, and on search builds a CProductSearchFilter for
 * CFormDirector.handleProductSearch. CPicProductListVM receives products through addItem and wraps
 * each in a CListItemVM. Selecting an item either reports the product to the form director or
 * fetches its size tree through CThreadManager. generatePreviews sends the items to the
 * CImageManager singleton. It sets cached image paths at once and hands the remaining items to
 * CThreadManager's preview loader, so its dictionary is read and written under a lock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using BrowserControlLib;
using BrowserControlLib.Utils;
using BrowserControlLib.WPF.ViewModels;
using MagiQpdSrv;
using qdll_shape_3d_wrapper_fw40;
using QProductBrowse.Common;
using QProductBrowse.Interfaces;
using QProductBrowse.Properties;
using QProductBrowse.QProductBrowserForm.QProductBrowseThreading;
using SharedMethods;

namespace QProductBrowse.QProductBrowserForm
{
	#region SizeParams
	/// <summary>
	/// Combo index 1 means width-and-height; every other index means diameter. For example, index 1
	/// makes Width visible, captions the second field "Height" and sets the model to eWidthHeight,
	/// while index 0 hides Width, captions it "Diameter" and sets eDiameter.
	/// </summary>
	class CSizeParamVM : CBaseViewModel
	{
		#region fields

		private CSizeProperty m_Model;
		private int m_SelectedIndex = 0;
		private bool m_ShowDiameter = true;

		#endregion

		#region properties
		public bool ComboBoxVisible { get { return m_Model.ConnectionShapes.Count > 0; } }

		public CSizeDimension Width { get; set; }

		public CSizeDimension HeightOrDiameter { get; set; }

		public List<string> ConnectionShapes { get { return m_Model.ConnectionShapes; } }

		public int SelectedIndex
		{
			get { return m_SelectedIndex; }
			// Width.Visible must be set before ShowDiameter, which is derived from it.
			// Width.Refresh re-raises Value so its validation reruns: a hidden width of 0 stops
			// being an error, and a newly shown one is checked.
			set
			{
				m_SelectedIndex = value;
				Width.Visible = m_SelectedIndex == 1;
				ShowDiameter = !Width.Visible;
				m_Model.SelectedShape = ShowDiameter ? ConnectionShape.eDiameter : ConnectionShape.eWidthHeight;
				OnPropertyChanged("SelectedIndex");
				Width.Refresh();
			}
		}

		public bool ShowDiameter
		{
			get { return m_ShowDiameter; }
			set
			{
				m_ShowDiameter = value;
				if (m_ShowDiameter)
					HeightOrDiameter.Caption = Resources.Dimensions_Diameter;
				else
					HeightOrDiameter.Caption = Resources.Dimensions_Height;
				OnPropertyChanged("ShowDiameter");
			}
		}
		#endregion

		/// <summary>
		/// Both fields start in millimetres and write back through UpdateModel. ShowDiameter starts
		/// true only when shapes exist, and SelectedIndex = 0 then forces diameter mode. With no
		/// shapes, the caption stays Height, Width stays visible and SelectedIndex keeps its
		/// default with no side effects.
		/// </summary>
		public CSizeParamVM(CSizeProperty pModel)
		{
			m_Model = pModel;
			Width = new CSizeDimension(Resources.Dimensions_Width, Units.Units_Millimeter_Short, UpdateModel);
			HeightOrDiameter = new CSizeDimension(Resources.Dimensions_Height, Units.Units_Millimeter_Short, UpdateModel);
			ShowDiameter = pModel.ConnectionShapes.Count > 0;
			if (pModel.ConnectionShapes.Count > 0)
				SelectedIndex = 0;
		}

		#region functions

		/// <summary>
		/// Both values are copied on every change to either field. In diameter mode the diameter
		/// still lands in the model's Height.
		/// </summary>
		public void UpdateModel()
		{
			m_Model.Width = Width.Value;
			m_Model.Height = HeightOrDiameter.Value;
		}

		/// <summary>
		/// Either field is checked against the model as a whole, and only the message is used; the
		/// boolean result is ignored.
		/// </summary>
		protected override string OnValidate(string propertyName)
		{
			if (propertyName.Equals("Width") || propertyName.Equals("HeightOrDiameter"))
			{
				string errMsg;
				m_Model.ValidateValues(out errMsg);
				return errMsg;
			}

			return base.OnValidate(propertyName);
		}

		#endregion
	}

	/// <summary>
	/// One integer input with caption and unit. Each Value assignment calls UpdateModelDelegate
	/// before notifying, so the delegate must be set or the setter throws a NullReferenceException.
	/// </summary>
	class CSizeDimension : CBaseViewModel
	{
		#region fields

		private int m_Value = 0;
		private bool m_Visible = true;
		private string m_Caption = "";

		#endregion

		#region properties

		public DUpdateModel UpdateModelDelegate { get; set; }

		public int Value
		{
			get { return m_Value; }
			set
			{
				m_Value = value;
				UpdateModelDelegate();
				OnPropertyChanged("Value");
			}
		}

		public string Unit { get; set; }

		public bool Visible
		{
			get { return m_Visible; }
			set
			{
				m_Visible = value;
				OnPropertyChanged("Visible");
			}
		}

		public string Caption
		{
			get { return m_Caption; }
			set
			{
				m_Caption = value;
				OnPropertyChanged("Caption");
			} 
		}

		#endregion

		public CSizeDimension(string pCaption, string pUnit, DUpdateModel pUpdateModelDelegate)
		{
			Caption = pCaption;
			Unit = pUnit;
			UpdateModelDelegate = pUpdateModelDelegate;
		}

		/// <summary>
		/// Raises Value without changing it, so bindings re-read it and validation reruns.
		/// </summary>
		public void Refresh()
		{
			OnPropertyChanged("Value");
		}

		/// <summary>
		/// A value is rejected only while visible and not positive. For example, Visible false with
		/// Value 0 yields an empty message.
		/// </summary>
		protected override string OnValidate(string propertyName)
		{
			if (propertyName.Equals("Value"))
			{
				string errMsg = String.Empty;
				if (Visible && !(Value > 0))
					errMsg = Resources.Search_Invalid_Value;

				return errMsg;
			}

			return base.OnValidate(propertyName);
		}
	}
	#endregion

	/// <summary>
	/// Singleton that maps product ids to PNG paths in a temp folder. m_notLoadedImages is replaced
	/// on each LoadProductImages call and later read by LoadImagesInThread.
	/// </summary>
	internal sealed class CImageManager
	{
		#region fields

		private string m_ImgFolder;
		private string m_imgDownloadAddress;
		private Dictionary<string, string> m_ImgCache; 

		private List<CListItemVM> m_notLoadedImages;

		#endregion

		public string ImgFolder
		{
			get { return m_ImgFolder; }
			set { m_ImgFolder = value; }
		}
		
		public Dictionary<string, string> ImgCache
		{
			get { return m_ImgCache; }
			set { m_ImgCache = value; }
		}

		#region singleton

		/// <summary>
		/// Created once on first use of the type; the private constructor prepares the folder and
		/// the download address.
		/// </summary>
		static readonly CImageManager instance = new CImageManager();

		public static CImageManager Instance
		{
			get { return instance; }
		}

		#endregion

		#region functions

		/// <summary>
		/// Files that no longer exist are not cached. Add throws on a duplicate key, and the catch
		/// then replaces the entry, so the latest path wins: for key "A" already present, the old
		/// entry is removed and the new path is stored.
		/// </summary>
		public void AddImageToCache(string pKey, string pPath)
		{
			if (!File.Exists(pPath))
				return;

			// The worker adds while the UI thread reads in SetFromCache.
			lock (m_ImgCache)
			{
				try
				{
					m_ImgCache.Add(pKey, pPath);
				}
				catch (Exception)
				{
					if (m_ImgCache.ContainsKey(pKey))
						m_ImgCache.Remove(pKey);
					m_ImgCache.Add(pKey, pPath);
				}
			}
		}

		/// <summary>
		/// Items with a usable cache entry get their image immediately; the rest go into a fresh
		/// list that the loader walks. A second call replaces that list.
		/// </summary>
		public void LoadProductImages(List<CListItemVM> pItems)
		{
			m_notLoadedImages = new List<CListItemVM>();
			foreach (CListItemVM item in pItems)
			{
				if (!SetFromCache(item))
				{
					m_notLoadedImages.Add(item);
				}
			}
			CThreadManager.instance.loadListPreviewImages(LoadImagesInThread); 
		}

		/// <summary>
		/// Only the files are deleted; dictionary entries remain, but SetFromCache's File.Exists
		/// check makes them miss and reload.
		/// </summary>
		public void Close()
		{
			Instance.ClearCache();
		}

		/// <summary>
		/// Failures to delete single files, such as files in use, are ignored. The folder itself is
		/// kept.
		/// </summary>
		public void ClearCache()
		{
			if (Directory.Exists(m_ImgFolder))
			{
				DirectoryInfo folder = new DirectoryInfo(m_ImgFolder);
				foreach (FileInfo file in folder.GetFiles())
				{
					try
					{
						file.Delete();
					}
					catch (Exception) { }
				}
			}
		}

		private CImageManager()
		{
			// If getDownloadAddress fails, the address is empty and preview URLs become "/"
			// followed by the preview file name.
			m_ImgFolder = Path.GetTempPath() + "TmpImages";

			if (!Directory.Exists(m_ImgFolder))
				Directory.CreateDirectory(m_ImgFolder);

			if (!QpdSrv.getDownloadAddress("mrvPreviews", ref m_imgDownloadAddress))
				m_imgDownloadAddress = string.Empty;

			m_ImgCache = new Dictionary<string, string>();
		}

		
		/// <summary>
		/// Renders a 100x100 PNG from the product geometry on the control's background colour, or
		/// downloads the preview file when no geometry is returned. An AccessViolationException
		/// from either path leaves bOk false, and then the bundled no-preview image is resized to
		/// 100x100 on a transparent background.
		/// </summary>
		private static System.Drawing.Image GetImageFromServer(CProductSearchItem pPsi)
		{
			MemoryStream memStream = new MemoryStream();
			C3dGeometry geometry = new C3dGeometry();

			Size imgSize = new Size(100, 100);
			
			// Looks up the searcher registered for the calling thread, so this runs on a thread
			// the thread manager knows.
			CProductSearch ps = CThreadManager.instance.productSearcherByThread(Thread.CurrentThread);

			bool bOk = false;
			try
			{
			if (ps.getProductGeometry(ref pPsi, ref geometry))
			{
				Color gmBackgroundColor = CGeometryControl.gmBackgroundColor();
				geometry.setRenderBkgColor(gmBackgroundColor.R, gmBackgroundColor.G, gmBackgroundColor.B);
				bOk = geometry.drawPng(ref memStream,(short)imgSize.Width,(short)imgSize.Height);
			}
			else
			{
				string previewUrl = Instance.m_imgDownloadAddress + "/" + CProductItemUtils.previewFileName(pPsi);
				bOk = QpdSrv.downloadFile(previewUrl, ref memStream);
			}
			}
			catch (AccessViolationException) { }

			System.Drawing.Image img = null;

			if (bOk)
				img = System.Drawing.Image.FromStream(memStream);
			else
			{
				img = images.no_preview_available;
				img = ImageUtils.CreateResizedBitmap(img, imgSize.Width, imgSize.Height, Color.Transparent);
			}

			return img;
		}

		/// <summary>
		/// Saves under a random .png name in ImgFolder, releases the image, caches the path by
		/// product id and sets the item's ProductImage, which notifies the bound view.
		/// </summary>
		private static void LoadFromServer(CListItemVM pItem)
		{
			string imgPath = "";
			System.Drawing.Image img = GetImageFromServer(pItem.Model.productItem);
			imgPath = Instance.ImgFolder + "\\" + Path.GetRandomFileName() + ".png";
			img.Save(imgPath);
			img.Dispose();
			Instance.AddImageToCache(pItem.Model.productItem.id, imgPath);
			pItem.ProductImage = imgPath;
		}

		/// <summary>
		/// The lock covers only the lookup. A hit whose file has since been deleted, for example by
		/// ClearCache, counts as a miss.
		/// </summary>
		private bool SetFromCache(CListItemVM pItem)
		{
			string imgPath = "";
			bool cached;
			lock (m_ImgCache)
				cached = m_ImgCache.TryGetValue(pItem.Model.productItem.id, out imgPath);
			if (!cached || !File.Exists(imgPath))
			{
				return false;
			}
			else
			{
				pItem.ProductImage = imgPath;
				return true;
			}
		}

		/// <summary>
		/// Items are processed one after another; each is fetched, saved and cached before the
		/// next.
		/// </summary>
		private void LoadImagesInThread()
		{
			foreach (CListItemVM item in m_notLoadedImages)
				LoadFromServer(item);
		}

		#endregion
	}

	/// <summary>
	/// ICommand over two delegates. A null predicate means the command is always executable.
	/// CanExecuteChanged is forwarded to CommandManager.RequerySuggested, so WPF re-queries
	/// CanExecute on its own triggers.
	/// </summary>
	public class RelayCommand : ICommand
	{
		#region Fields

		readonly Action<object> _execute;
		readonly Predicate<object> _canExecute;

		#endregion

		#region Constructors

		public RelayCommand(Action<object> execute)
			: this(execute, null)
		{
		}

		public RelayCommand(Action<object> execute, Predicate<object> canExecute)
		{
			if (execute == null)
				throw new ArgumentNullException("execute");

			_execute = execute;
			_canExecute = canExecute;
		}
		#endregion

		#region ICommand Members

		[DebuggerStepThrough]
		public bool CanExecute(object parameters)
		{
			return _canExecute == null ? true : _canExecute(parameters);
		}

		public event EventHandler CanExecuteChanged
		{
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		public void Execute(object parameters)
		{
			_execute(parameters);
		}

		#endregion
	}

	/// <summary>
	/// Binds two text values and a comparison combo to a CBoundarySearchProperty. The second value
	/// is shown only when the last comparison item is selected.
	/// </summary>
	public class CSearchParamCommonVM : CBaseViewModel
	{
		#region fields
		private CBoundarySearchProperty m_Model;
		private bool m_ComparisonItemsVisible = false;
		private List<string> m_ComparisonItems = new List<string>();

		#endregion

		#region properties
		public ISearchPropertyModel Model { get { return m_Model; } }

		/// <summary>
		/// Neither value setter raises its own name; each re-raises the other so OnValidate reruns
		/// the model-wide check on both fields.
		/// </summary>
		public string Value1
		{
			get { return m_Model.Value1; }
			set
			{
				m_Model.Value1 = value;
				if(Value2Visible) OnPropertyChanged("Value2"); // Trigger validation for Value2 after Value1 changes.
			}
		}

		public string Value2
		{
			get { return m_Model.Value2; }
			set
			{
				m_Model.Value2 = value;
				OnPropertyChanged("Value1"); // Trigger validation for Value1 after Value2 changes.
			}
		}

		public string Unit { get { return m_Model.SearchProp.DisplayUnit; } }

		public bool UnitVisible { get { return m_Model.SearchProp.DisplayUnit.Length > 0; } }

		/// <summary>
		/// True when the selection is the last index; for example, with 4 items that is index 3.
		/// </summary>
		public bool Value2Visible
		{
			get
			{
				return this.SelectedComboIndex == this.ComparisonItems.Count - 1;
			}
		}

		public bool ComparisonItemsVisible
		{
			get
			{
				return m_ComparisonItemsVisible;
			}
		}

		public List<string> ComparisonItems { get { return m_ComparisonItems; } }

		public int SelectedComboIndex
		{
			get
			{
				return m_Model.SelectedIndex;
			}
			set
			{
				m_Model.SelectedIndex = value;
				OnPropertyChanged("SelectedComboIndex");
				OnPropertyChanged("Value2Visible");
				OnPropertyChanged("Value1ColumnSpan");
			}
		}

		/// <summary>
		/// Value1 spans 3 columns to fill the row when Value2 is hidden, and 1 when both are shown.
		/// </summary>
		public int Value1ColumnSpan
		{
			get { return Value2Visible ? 1 : 3; }
		}
		#endregion

		/// <summary>
		/// Only a CBoundarySearchProperty gets comparison items, each formatted so any {0}
		/// placeholder becomes empty. AirDpRange and LiquidDpRange hide the combo and preselect
		/// index 3. Other models are wrapped in a new CBoundarySearchProperty, leaving the list
		/// empty and the index unset.
		/// </summary>
		public CSearchParamCommonVM(ISearchPropertyModel pModel)
		{
			if (pModel is CBoundarySearchProperty)
			{
				m_Model = pModel as CBoundarySearchProperty;
				foreach (string item in m_Model.ComparisonItems)
					m_ComparisonItems.Add(string.Format(item, ""));
				if (pModel.SearchProp.PropertyType != ePropertyTypes.AirDpRange && pModel.SearchProp.PropertyType != ePropertyTypes.LiquidDpRange)
				{
					m_ComparisonItemsVisible = true;
					SelectedComboIndex = 0;
				}
				else
				{
					m_ComparisonItemsVisible = false;
					SelectedComboIndex = 3;
				}
			}
			else if (pModel is CSimpleSearchProperty)
				m_Model = new CBoundarySearchProperty(pModel as CSimpleSearchProperty);
			else
				m_Model = new CBoundarySearchProperty(pModel.SearchProp);
		}

		protected override string OnValidate(string propertyName)
		{
			if (propertyName.Equals("Value1") || propertyName.Equals("Value2"))
			{
				string errMsg;
				m_Model.ValidateValues(out errMsg);
				return errMsg;
			}
			return base.OnValidate(propertyName);
		}
	}
	
	/// <summary>
	/// Header for one search parameter. DeleteCmd is always enabled and hands the model to the
	/// delete delegate.
	/// </summary>
	class CSearchParamContainerVM : CBaseViewModel
	{
		#region fields

		private ISearchPropertyModel m_Model;
		private RelayCommand m_DeleteCmd;
		private DDeleteParam m_DeleteParamDelegate;

		#endregion

		#region properties

		public ISearchPropertyModel Model
		{
			get { return m_Model; }
			set { m_Model = value; }
		}

		public string Name { get { return m_Model.SearchProp.DisplayName; } }

		public string SubName { get { return m_Model.SearchProp.DisplaySubName; } }

		public ICommand DeleteCmd
		{
			get { return m_DeleteCmd; }
		}

		#endregion

		public CSearchParamContainerVM(ISearchPropertyModel pModel, DDeleteParam pDeleteDelegate)
		{
			m_Model = pModel;
			m_DeleteParamDelegate = pDeleteDelegate;
			m_DeleteCmd = new RelayCommand(param => this.DeleteCommandExecute(), param => this.AlwaysCanExecute());
		}

		private void DeleteCommandExecute()
		{
			m_DeleteParamDelegate(Model);
		}

		private bool AlwaysCanExecute()
		{
			return true;
		}
	}
	
	/// <summary>
	/// One product row. ProductImage starts as a pack URI to the embedded generatingPreview.png
	/// until CImageManager supplies a file path.
	/// </summary>
	class CListItemVM : CBaseViewModel
	{
		#region fields

		private string m_ProductImage;
		private CProductListItem m_Model;
		private CSizeItemVM m_SizeTree;

		internal DHandleProductChange ProductChangeDelegate { get; set; }

		private bool m_SizeTreeVisible = false;
		private bool m_IsSelected = false;
		private string m_Code = "";
		private string m_Description = "";
		#endregion

		public CListItemVM(CProductListItem pProductListItem)
		{
			m_Model = pProductListItem;

			string assemblyName = Assembly.GetExecutingAssembly().ManifestModule.Name;
			// Takes the module name up to the first dot; a name without a dot makes IndexOf return
			// -1, and Substring throws.
			string coreAssemblyName = assemblyName.Substring(0, assemblyName.IndexOf('.'));
			m_ProductImage = string.Format("/{0};component/Resources/generatingPreview.png", coreAssemblyName);

			// With an empty description, the code is shown in the description slot and Code stays
			// blank.
			if (pProductListItem.productItem.desc.Length > 0)
			{
				m_Code = pProductListItem.productItem.code;
				m_Description = pProductListItem.productItem.desc;
			}
			else
			{
				m_Code = "";
				m_Description = pProductListItem.productItem.code;
			}
			PropertyChanged += CListItemVM_PropertyChanged; 
		}

		/// <summary>
		/// On selection, a product that is a size or has no sub-nodes is reported through
		/// ProductChangeDelegate. Otherwise the size tree is shown and filled. Deselection only
		/// hides the tree.
		/// </summary>
		private void CListItemVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "ListItemIsSelected")
				if (m_IsSelected)
				{
					if (m_Model.productItem.isProductSize() || !(m_Model.productItem.hasSubNodes()))
						ProductChangeDelegate(new CProductItem(m_Model.productItem));
					else
					{
						SizeTreeVisible = true;
						fetchSubItems();
					}
				}
				else
					SizeTreeVisible = false;
		}

		#region properties

		public string Code
		{
			get { return m_Code; }
		}

		public string Description
		{
			get { return m_Description; }
		}

		public string Id
		{
			get { return m_Model.productItem.id; }
			set
			{
				if (m_Model.productItem.id == value)
					return;
				m_Model.productItem.id = value;
				OnPropertyChanged("Id");
			}
		}

		public bool ListItemIsSelected
		{
			get
			{
				return m_IsSelected;
			}
			set
			{
				m_IsSelected = value;
				OnPropertyChanged("ListItemIsSelected");
			}
		}
		
		public CProductListItem Model
		{
			get { return m_Model; }
		}

		public string ProductImage
		{
			get { return m_ProductImage; }
			set
			{
				m_ProductImage = value;
				OnPropertyChanged("ProductImage");
			}
		}

		/// <summary>
		/// Raises SizeTreeItems rather than SizeTree, because the view binds to the item list,
		/// which is empty while the tree is null.
		/// </summary>
		public CSizeItemVM SizeTree
		{
			get { return m_SizeTree; }
			set
			{
				m_SizeTree = value;
				OnPropertyChanged("SizeTreeItems");
			}
		}

		public List<CSizeItemVM> SizeTreeItems
		{
			get 
			{
				if (null == m_SizeTree)
					return new List<CSizeItemVM>();
				else
					return m_SizeTree.Items;
			}
		}

		public bool SizeTreeVisible
		{
			get
			{
				return m_SizeTreeVisible;
			}
			set 
			{
				m_SizeTreeVisible = value;
				OnPropertyChanged("SizeTreeVisible");
			}
		}
		#endregion

		#region functions

		/// <summary>
		/// The first call asks the thread manager for sub-items with setSubItems as callback. Later
		/// calls reuse the tree, reset selection to its first entry and rebind.
		/// </summary>
		public void fetchSubItems()
		{
			if (null == m_SizeTree)
				CThreadManager.instance.fetchListSubItems(m_Model.productItem, new psItemsHandler(setSubItems));
			else
			{
				SizeTree.DeselectAll();
				SizeTree.SelectFirst();
				RefreshSizesTree(SizeTree);
			}
		}

		/// <summary>
		/// The new tree is wired and its first entry selected before it is assigned, so the view
		/// receives it already selected.
		/// </summary>
		private void setSubItems(CProductSearchItem[] psItems)
		{
			OnPropertyChanged("SizeTreeVisible");
			SizeTree = null; // Hide the tree.
			CSizeItemVM newTree = new CSizeItemVM(CSizeItemVM.GetSizeTree(psItems, m_Model));
			newTree.RefreshTreeDelegate = RefreshSizesTree;
			newTree.ProductChangeDelegate = ProductChangeDelegate;
			newTree.SelectFirst();
			SizeTree = newTree;
		}

		/// <summary>
		/// Assigning null and then the same tree raises SizeTreeItems twice, forcing the view to
		/// rebind even though the reference is unchanged. reset and RefreshParamList use the same
		/// idiom.
		/// </summary>
		public void RefreshSizesTree(CSizeItemVM pSender)
		{
			CSizeItemVM oldTreeRef = SizeTree;
			SizeTree = null;
			SizeTree = oldTreeRef;
		}
		
		#endregion
	}

	/// <summary>
	/// List model the form director drives through IProductListControl.
	/// </summary>
	class CPicProductListVM : CBaseViewModel, IProductListControl
	{
		#region fields
		private CListItemVM m_SelectedItem;
		private CFormDirector m_FormDirector;

		private List<CListItemVM> m_Items = new List<CListItemVM>();

		private int m_SelectedIndex = 0;

		#endregion

		internal CPicProductListVM(CFormDirector pFormDirector)
		{
			m_FormDirector = pFormDirector;
		}

		#region binding properties
		public int SelectedIndex
		{
			get
			{
				return m_SelectedIndex;
			}
			set
			{
				m_SelectedIndex = value;
				OnPropertyChanged("SelectedIndex");
			}
		}

		public List<CListItemVM> Items
		{
			get
			{
				return m_Items;
			}
			set
			{
				m_Items = value;
				OnPropertyChanged("Items");
			}
		}

		/// <summary>
		/// Assigning the current item again returns without notifying. A value that is not a
		/// CListItemVM becomes null.
		/// </summary>
		public object SelectedListItem
		{
			get
			{
				return m_SelectedItem;
			}
			set
			{
				if (null == m_SelectedItem || m_SelectedItem != value)
					m_SelectedItem = (value as CListItemVM);
				else
					return;
				OnPropertyChanged("SelectedListItem");
			}
		}
		#endregion

		#region IProductListControl interface definition
		public IProductListItem selectedItem
		{
			get 
			{
				if (null != m_SelectedItem)
					return m_SelectedItem.Model;
				else
					return null;
			}
			set 
			{
				setSelected(value);
			}
		}

		public int itemCount
		{
			get
			{
				return m_Items.Count;
			}
		}

		/// <summary>
		/// The delegate is set before the first item is auto-selected, because selection
		/// immediately reports the product or opens its size tree.
		/// </summary>
		public void addItem(IProductListItem pi)
		{
			CListItemVM item = new CListItemVM(pi as CProductListItem);
			item.ProductChangeDelegate = ProductChanged;
			m_Items.Add(item);
			if (Items.Count == 1)
			{
				item.ListItemIsSelected = true;
			}

			OnPropertyChanged("Items");
		}

		public void generatePreviews()
		{
			CImageManager.Instance.LoadProductImages(m_Items);
		}

		public void ProductChanged(IProductItem pProductItem)
		{
			m_FormDirector.handleProductSelected(pProductItem);
		}

		public void initializeList()
		{
			Items = new List<CListItemVM>();
		}

		/// <summary>
		/// Clears in place, then null-and-restore forces the view to rebind the same list.
		/// </summary>
		public void reset()
		{
			m_Items.Clear();
			List<CListItemVM> oldRef = m_Items;
			Items = null;
			Items = oldRef;
		}

		/// <summary>
		/// Indexes at or beyond Count are ignored; a negative index passes the check and throws on
		/// access.
		/// </summary>
		public void selectAt(int index)
		{
			if (Items.Count > index)
			{
				SelectedListItem = Items[index];
				Items[index].ListItemIsSelected = true;
			}
		}

		/// <summary>
		/// Selects the first item whose id matches; with no match nothing changes.
		/// </summary>
		public void setSelected(string prId)
		{
			foreach (CListItemVM item in Items)
			{
				if (item.Model.productItem.id == prId)
				{
					SelectedListItem = item;
					item.ListItemIsSelected = true;
					break;
				}
			}
		}

		private void setSelected(IProductListItem pPlItem)
		{
			setSelected(pPlItem.productItem.id);
		}

		#endregion
	}
	
	/// <summary>
	/// Combo index 0 is a None placeholder. Picking another index adds a parameter control, and the
	/// resulting SearchParams change resets the combo to 0 and rebuilds it, excluding types already
	/// added or fixed by the predefined filter.
	/// </summary>
	class CSearchParamsVM : CBaseViewModel
	{
		#region fields

		private RelayCommand m_SearchCmd;
		private CFormDirector m_FormDirector;
		private List<CSearchProperty> m_ComboBoxItems = new List<CSearchProperty>();
		private List<ePropertyTypes> m_IgnoreComboItems = new List<ePropertyTypes>();
		private int m_SelectedComboIndex = 0;
		private List<SearchParamContainerUC> m_SearchParams = new List<SearchParamContainerUC>();
		private string m_QuickSearchTxt = Resources.QuickSearchDefaultText;

		#endregion

		#region properties

		public string QuickSearchTxt
		{
			get
			{
				return m_QuickSearchTxt;
			}
			set
			{
				m_QuickSearchTxt = value;
				OnPropertyChanged("QuickSearchTxt");
			}
		}

		public List<CSearchProperty> AvailableSearchProperties
		{
			get { return m_ComboBoxItems; }
			set { m_ComboBoxItems = value; }
		}

		public List<SearchParamContainerUC> SearchParams
		{
			get { return m_SearchParams; }
			set
			{
				m_SearchParams = value;
				OnPropertyChanged("SearchParams");
			}
		}

		public ICommand SearchCmd
		{
			get { return m_SearchCmd; }
		}

		public int SelectedComboIndex
		{
			get
			{
				return m_SelectedComboIndex;
			}
			// For example, picking index 2 runs AddSearchParam, whose refresh resets
			// m_SelectedComboIndex to 0 before this setter notifies, so the view shows the
			// placeholder again. Index 0 or an out-of-range index is only stored.
			set
			{
				m_SelectedComboIndex = value;
				if (m_SelectedComboIndex > 0 && m_ComboBoxItems.Count > m_SelectedComboIndex)
					AddSearchParam(m_ComboBoxItems.ElementAt(m_SelectedComboIndex));
				OnPropertyChanged("SelectedComboIndex");
			}
		} 
		#endregion

		public CSearchParamsVM(CFormDirector pFormDirector)
		{
			m_FormDirector = pFormDirector;
			m_SearchCmd = new RelayCommand(param => this.SearchCommandExecute(), param => this.CanSearchCommandExecute());
			UpdateComboItems();
			PropertyChanged += CSearchParamsVM_PropertyChanged;
		}

		/// <summary>
		/// Property types already set by the filter are hidden from the combo.
		/// </summary>
		public void setPredefinedSearchParams(CProductSearchFilter filter)
		{
			m_IgnoreComboItems = CSearchProperties.SearchPropertyTypesByFilter(filter);
			UpdateComboItems();
		}

		protected void CSearchParamsVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if(e.PropertyName == "SearchParams")
			{
				if(null != SearchParams)
					UpdateComboItems();
				SelectedComboIndex = 0;
			}
		}

		#region private functions

		/// <summary>
		/// Rebuilds the list with None at index 0, then offers properties for the current part
		/// classes minus added and predefined types. Every control's Tag must be a CSearchProperty.
		/// </summary>
		private void UpdateComboItems()
		{
			m_ComboBoxItems = new List<CSearchProperty>();
			m_ComboBoxItems.Add(new CSearchProperty(ePropertyTypes.None));
			List<ePropertyTypes> ignorePropTypes = 
				m_SearchParams
					.Select(searchParamControl => (searchParamControl.Tag as CSearchProperty).PropertyType)
					.ToList();

			ignorePropTypes.AddRange(m_IgnoreComboItems);
			m_ComboBoxItems.AddRange(CSearchProperties.AvailableSearchProperties(m_FormDirector.settings.partClassIds, ignorePropTypes));
			OnPropertyChanged("AvailableSearchProperties");
		}

		/// <summary>
		/// The Tag carries the CSearchProperty used by UpdateComboItems for exclusion and by
		/// DeleteParam for lookup.
		/// </summary>
		private void AddSearchParam(CSearchProperty pSearchProperty)
		{
			ISearchPropertyModel model = CSearchProperties.GetModelForProperty(pSearchProperty.PropertyType);
			Control view = CSearchPropertyControlFactory.GetControlForProperty(pSearchProperty.PropertyType, model);
			CSearchParamContainerVM vm = new CSearchParamContainerVM(model, DeleteParam);
			SearchParamContainerUC paramCont = new SearchParamContainerUC(view);
			paramCont.Tag = pSearchProperty;
			paramCont.DataContext = vm;
			m_SearchParams.Add(paramCont);
			RefreshParamList();
		}

		private void RefreshParamList()
		{
			List<SearchParamContainerUC> oldRef = SearchParams;
			SearchParams = null;
			SearchParams = oldRef;
		}

		/// <summary>
		/// Controls whose dependencies list the deleted type are removed with it. The deleted types
		/// then reappear in the combo when the SearchParams change rebuilds it.
		/// </summary>
		private void DeleteParam(ISearchPropertyModel pModel)
		{
			m_SearchParams.Remove(GetControlByPropertyType(pModel.SearchProp.PropertyType));
			List<SearchParamContainerUC> dependencyDependants = new List<SearchParamContainerUC>();
			foreach (SearchParamContainerUC control in m_SearchParams)
			{
				CSearchProperty sp = control.Tag as CSearchProperty;
				if (CSearchProperties.GetDependencies(sp.PropertyType).Contains(pModel.SearchProp.PropertyType))
					dependencyDependants.Add(control);
			}
			dependencyDependants.ForEach(control => m_SearchParams.Remove(control));
			RefreshParamList();

			OnPropertyChanged("SearchParams");
		}

		/// <summary>
		/// When no control matches, a new empty container is returned, so the caller's Remove finds
		/// nothing and does nothing.
		/// </summary>
		private SearchParamContainerUC GetControlByPropertyType(ePropertyTypes pPropType)
		{
			foreach (SearchParamContainerUC control in m_SearchParams)
			{
				if ((control.Tag as CSearchProperty).PropertyType == pPropType)
					return control;
			}
			return new SearchParamContainerUC(null);
		}
		#endregion

		#region executes

		/// <summary>
		/// Quick text is used only when non-empty and not the default prompt. A FormatException
		/// resets that parameter's model; any other exception skips the parameter. The filter is
		/// sent either way.
		/// </summary>
		private void SearchCommandExecute()
		{
			CProductSearchFilter filter = new CProductSearchFilter();

			// Quicksearch
			if (m_QuickSearchTxt.Length > 0 && m_QuickSearchTxt != Resources.QuickSearchDefaultText)
				filter.quickText = m_QuickSearchTxt;

			// Advanced search
			foreach (SearchParamContainerUC container in m_SearchParams)
			{
				if (container.DataContext is CSearchParamContainerVM)
				{
					ISearchPropertyModel model = (container.DataContext as CSearchParamContainerVM).Model;
					try
					{
						CSearchProperties.ExtractValues(model, ref filter);
					}
					catch (Exception ex)
					{
						if (ex is FormatException)
							model.Reset();
					}
				}
			}
			m_FormDirector.handleProductSearch(filter);
		}

		/// <summary>
		/// Returns false at the first parameter whose model fails validation; with no parameters
		/// the search is allowed.
		/// </summary>
		private bool CanSearchCommandExecute()
		{
			foreach (SearchParamContainerUC control in m_SearchParams)
			{
				CSearchParamContainerVM vm = control.DataContext as CSearchParamContainerVM;
				if (null != vm)
				{
					ISearchPropertyModel propModel = vm.Model;
					string errMsg;
					if (!propModel.ValidateValues(out errMsg)) return false;
				}
			}
			return true;
		}
		#endregion
	}
}
