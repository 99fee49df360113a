/*
 * Runs a modal product browser dialog and connects its form to background fetches. showDialog
 * applies the UI culture from the settings, subscribes to the thread manager's message and
 * exception events, and shows the form. When the form is first shown, startUpInit fills the
 * language, part-class and market-area controls while m_selfChange is set, then selects the data
 * source, which leads to the tree being loaded. Worker callbacks (addToTree, addToProductList)
 * push their results onto the form thread in small batches. The handle* methods react to user
 * actions, and the static fields carry the language, source and last selections over to the next
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Forms;
using System.Threading;

using System.Reflection;

using MagiQpdSrv;
using QProductBrowse.QProductBrowserForm.QProductBrowseThreading;
using QProductBrowse.Interfaces;
using QProductBrowse.Common;
using QProductBrowse.Properties;

namespace QProductBrowse.QProductBrowserForm
{
  class CFormDirector : IBrowserDialog
  {
    #region members
    /// <summary>
    /// The form's controls; every UI update goes through it, and its mainForm tells whether a call
    /// must be marshalled with Invoke.
    /// </summary>
    IBrowserForm              m_frmBrowser;

    QProductBrowseThreading.CThreadManager m_threadManager;
    /// <summary>
    /// The list item being acted on; cleared by searches and list reloads, so handleAccept does
    /// nothing until the user picks again.
    /// </summary>
    IProductItem              m_currentItem;
    /// <summary>
    /// Holds the latest pick even after m_currentItem is cleared, so the form-thread part of
    /// handleProductSelected can still read it.
    /// </summary>
    IProductItem              m_currentItemSafe;
    CBrowseSettings           m_settings;
    BrowseState               m_browseState;
    /// <summary>
    /// True while this code changes controls itself, so the change handlers and initTree return
    /// early instead of reloading on those events.
    /// </summary>
    bool                      m_selfChange = false;
    /// <summary>
    /// Static, so only the first dialog in the process takes the data source from the settings;
    /// later ones reuse m_lastCloudState.
    /// </summary>
    static bool               m_firstRun = true;
    static bool               m_lastCloudState = false;
    /// <summary>
    /// Item to reselect once the tree and list are loaded; set at startup from m_lastSelection or
    /// on a language change from the list selection.
    /// </summary>
    CProductSearchItem        m_initialSelItem;
    /// <summary>
    /// -1 means no language has been picked in any dialog yet, so startUpInit falls back to
    /// settings.languageId.
    /// </summary>
    static int                m_lastLng = -1;
    Dictionary<int, String>   m_lngs;
    List<IProductListItem>    m_listItems;
    FolderBrowserDialog       m_openfolder = new FolderBrowserDialog();

    /// <summary>
    /// Static map from part class to that class's last accepted list item; startUpInit looks it up
    /// for preselection.
    /// </summary>
    static Dictionary<partClassId, CProductSearchItem> m_lastSelection;

    /// <summary>
    /// Set only by handleAccept; showDialog returns true only when it holds a non-empty id.
    /// </summary>
    string selectedProductId { get; set; }
    bool familySelected { get; set; }
    #endregion

    #region IBrowserEvents' interface implementation
    public CFormDirector()
    {
      m_initialSelItem = null;
    }

    public CBrowseSettings settings
    {
      get
      {
        return m_settings;
      }
    }

    public bool showDialog(CBrowseSettings settings)
    {
      m_settings = settings;
      m_browseState = BrowseState.Normal;
      // Must exist before the form is shown, because startUpInit looks up the initial selection in
      // it; kept from the previous dialog so its selection is preselected.
      if (m_lastSelection == null)
        m_lastSelection = new Dictionary<partClassId, CProductSearchItem>();

      // The caller's UI culture is restored in the finally block; cultureInfo reads m_settings, so
      // settings must be assigned first.
      CultureInfo ci = Thread.CurrentThread.CurrentUICulture;
      Thread.CurrentThread.CurrentUICulture = cultureInfo;

      System.Windows.Forms.Application.ThreadException += new ThreadExceptionEventHandler(onThreadException);

      m_threadManager = CThreadManager.instance;
      m_threadManager.cultureInfo = cultureInfo;
      m_threadManager.errorMessage += new stringHandler(showError);
      m_threadManager.noticeMessage += new stringHandler(showError);
      m_threadManager.statusMessage += new stringHandler(showStatus);
      m_threadManager.unhandledException += new threadExceptionHandler(receiveOtherThreadException);

      frmMain frm = new frmMain(this);
      m_frmBrowser = frm;
      frm.Shown += onFormShown;
      m_selfChange = false;

      try
      {
        // ShowDialog blocks until the form closes; initialisation runs from the Shown event
        // through onFormShown.
        if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK &&
            !String.IsNullOrEmpty(selectedProductId))
          return true;
      }
      catch (Exception ex)
      {
        // Any exception escaping the dialog disposes the thread manager as handleClosing does,
        // then logs it, shows a message and reports no selection.
        CThreadManager.instance.Dispose();
        CCommonUtils.logException(ex);
        System.Windows.MessageBox.Show(Resources.Msg_UnexpectedError, Resources.DlgTopicMC, MessageBoxButton.OK, MessageBoxImage.Error);
        return false;
      }
      finally
      {
        System.Windows.Forms.Application.ThreadException -= new ThreadExceptionEventHandler(onThreadException);
        Thread.CurrentThread.CurrentUICulture = ci;
        frm.Dispose();
      }

      return false;
    }

    public event System.Windows.Forms.MethodInvoker settingsUpdated;

    public void handleAccept()
    {
      if (m_currentItem == null)
        return;

      // OK is chosen -- save the buffer
      bool rv = false;
      CProductSearchItem selItem = null;
      bool getFam = false;

      // Only a family can be saved when sizes are not allowed, or when both are allowed and the
      // size checkbox is unchecked.
      if (!m_settings.sizeSelectionAllowed)
        getFam = true;
      else if (m_settings.familySelectionAllowed && m_settings.sizeSelectionAllowed && !m_frmBrowser.sizeSelectionControl.Checked)
        getFam = true;

      // A size that must be saved as a family is replaced by its family node; if none is built,
      // nothing is saved and selItem stays null.
      if (m_currentItem.productItem.isProductSize() && getFam)
      {
        CProductSearchItem tmp = m_currentItem.productItem;
        CProductSearchManager.instance.productSearcher.buildFamilyNodeOf(ref tmp, ref selItem);
        if (selItem != null)
        {
          // save family, no sizes
          rv = CProductSearchManager.instance.productSearcher.saveFamilyToSelectionBuffer(ref selItem);
        }
      }
      else
      {
        // save family too
        selItem = m_currentItem.productItem;
        // Families and subfamilies go to the buffer as a family first; the size save below runs
        // for every item on this branch.
        if (selItem != null && (m_currentItem.productItem.isProductFamily() || m_currentItem.productItem.isProductSubFamily()))
          rv = CProductSearchManager.instance.productSearcher.saveFamilyToSelectionBuffer(ref selItem);

        if (m_settings.databaseFile != "")
        {
          // Writes the product data to the configured file; saveFamilyToDatabase clears the path
          // if the buffer save fails.
          saveFamilyToDatabase(selItem);
        }

        // for s/a product save in into selection buffer as well
        rv = CProductSearchManager.instance.productSearcher.saveSizeToSelectionBuffer(ref selItem);
      }

      if (selItem != null)
      {
        selectedProductId = selItem.id;
        if (!rv)
        {
          string msg = "";
          CProductSearchManager.instance.productSearcher.getLastError(ref msg);
        }
      }

      if (selItem != null)
        m_lastSelection[selItem.pcId()] = m_frmBrowser.productListControl.selectedItem.productItem;
      CProductSearchManager.instance.selectedProduct = selItem;
    }

    public void handleClosing()
    {
      CThreadManager.instance.Dispose();
    }

    public void handleBrowseSelected(IProductBrowseItem pi)
    {
      // Only leaf nodes list products; nodes with children return without touching the panes.
      if (pi.subNodeCount() > 0)
        return;

      m_frmBrowser.productInfoControl.reset();
      m_frmBrowser.gmModelControl.reset();
      m_frmBrowser.setStatusText(Resources.Status_Fetching_Products);
      m_frmBrowser.productListControl.initializeList();
      m_frmBrowser.setProductControlsVisibility(true);

      // Runs the fetch on a worker thread; results arrive in addToProductList.
      m_threadManager.fetchListItems(pi.productItem, addToProductList);
    }

    public void handleBrowseStateChange(BrowseState state)
    {
      m_browseState = state;
    }

    public void handleGeomTypeChange()
    {
      if (m_currentItem != null)
        m_frmBrowser.gmModelControl.display(m_currentItem);
    }

    public void handleLocalFolderBrowse()
    {
      m_openfolder.Description = Resources.DlgTopic_Browse_LocalDB;
      m_openfolder.ShowNewFolderButton = false;

      if (m_openfolder.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        m_settings.localFolder = m_openfolder.SelectedPath;
      else
        throw new OperationCanceledException();
    }
    public void handleProductSearch(CProductSearchFilter psf)
    {
      m_frmBrowser.productListControl.reset();
      m_frmBrowser.productInfoControl.reset();
      m_frmBrowser.gmModelControl.reset();
      m_currentItem = null;
      m_frmBrowser.setProductControlsVisibility(true);
      m_frmBrowser.setStatusText(Resources.Status_Searching);
      m_threadManager.fetchSearchResults(psf, addToProductList);
    }

    public void handleProductSelected(IProductItem pi)
    {
      CProductSearchItem psi = pi.productItem;
      if (psi == null)
        return;

      // avoid infinite loop
      if (m_currentItem != null && m_currentItem.productItem.id == psi.id) return;

      m_currentItemSafe = m_currentItem = pi;

      // The UI work reads m_currentItemSafe, so it sees the item stored above whichever thread
      // called.
      if (m_frmBrowser.mainForm.InvokeRequired)
        m_frmBrowser.mainForm.Invoke(new System.Windows.Forms.MethodInvoker(() => handleProductSelected()));
      else
        handleProductSelected();
    }

    public void handlePartClassChange(List<Int32> partClasses)
    {
      if (m_selfChange)
        return;

      // Replaces the whole part-class list; initTree then searches with the first entry.
      m_settings.partClassIds.Clear();
      m_settings.partClassIds.AddRange(partClasses);
      settingsUpdated.Invoke();

      initTree();
    }


    public void handleMarketAreaChange()
    {
      if (m_selfChange)
        return;

      // The combo box shows names; the settings store the matching code.
      m_settings.marketArea = m_settings.marketAreaCodeByName(m_frmBrowser.MarketAreaControl.SelectedItem as String);
      settingsUpdated.Invoke();
      initTree();
    }

    public void handleLanguageChange(string selectedLng)
    {
      // The combo box supplies a display name, so the id is found by scanning m_lngs; an unknown
      // name changes nothing.
      foreach (KeyValuePair<int, string> kvp in m_lngs)
      {
        if (kvp.Value == selectedLng)
        {
          m_lastLng = m_settings.languageId = (short)kvp.Key;
          settingsUpdated.Invoke();
          if (m_frmBrowser.productListControl.selectedItem != null)
            m_initialSelItem = m_frmBrowser.productListControl.selectedItem.productItem;
          initTree();
          return;
        }
      }
    }


    public void handleSourceChange(bool useCloud)
    {
      if (m_selfChange)
        return;

      bool savedSelfChange = m_selfChange;

      try
      {
        // Choosing local with a missing folder opens the folder picker; cancelling it throws
        // OperationCanceledException, which switches back to cloud.
        if (!useCloud && !Directory.Exists(m_settings.localFolder))
          handleLocalFolderBrowse();
      }
      catch (OperationCanceledException)
      {
        useCloud = true;
      }

      // setDataSourceSettings changes controls that would call back into this handler; the flag
      // makes those calls return early.
      m_selfChange = true;
      m_frmBrowser.setDataSourceSettings(useCloud ? m_settings.webFolder : m_settings.localFolder, useCloud);
      m_selfChange = savedSelfChange;

      m_lastCloudState = useCloud;
      m_settings.cloudMode = useCloud ? CloudMode.Cloud : CloudMode.Local;
      settingsUpdated.Invoke();

      if (!useCloud)
      {
        // In local mode the tabs and market area stay disabled until the content index update
        // finishes and contentUpdateEnd turns them back on and loads the tree.
        m_frmBrowser.setTabControlState(false);
        m_frmBrowser.MarketAreaControl.Enabled = false;
        CThreadManager.instance.contentIndexUpdate(contentUpdateEnd);
      }
      else
        initTree();
    }
    #endregion

    #region private helpers
    protected CultureInfo cultureInfo
    {
      get
      {
        // A new CultureInfo is built on each read from the language code of settings.languageId.
        string lang = CCommonUtils.getLanguageCode(m_settings.languageId);
        return new CultureInfo(lang);
      }
    }

    protected void handleProductSelected()
    {
      CProductSearchItem psi = m_currentItemSafe.productItem;
      m_frmBrowser.productSelectionControl.Enabled = false;
      m_frmBrowser.sizeSelectionControl.Visible = false;

      // Controls were disabled above, so an item that is not a family, subfamily or size leaves
      // them off and shows nothing.
      if (!psi.isProductFamily() && !psi.isProductSubFamily() && !psi.isProductSize())
        return;

      showProduct(m_currentItemSafe);
      if (psi.isProductFamily() || psi.isProductSubFamily())
      {
        m_frmBrowser.productSelectionControl.Enabled = m_settings.familySelectionAllowed;
      }
      else if (psi.isProductSize())
      {
        m_frmBrowser.productSelectionControl.Enabled = true;
        // Sizes can always be accepted; the checkbox for choosing size or family appears only when
        // both are allowed.
        m_frmBrowser.sizeSelectionControl.Visible = m_settings.familySelectionAllowed && m_settings.sizeSelectionAllowed;
      }
    }

    protected void onThreadException(object sender, ThreadExceptionEventArgs e)
    {
      // Wraps the form-thread exception and throws it again instead of letting Windows Forms show
      // its default error dialog.
      throw new Exception("Default unhandled exception handling override", e.Exception);
    }

    protected void initTree()
    {
      if (m_selfChange)
        return;

      if (m_settings.partClassIds.Count > 0)
      {
        // The searcher works with one part class at a time: the first in the settings list.
        CProductSearchManager.instance.PartClassId = Convert.ToString(m_settings.partClassIds[0]);
      }

      m_threadManager.fetchTreeItemsWithOneClass(addToTree);
    }

    protected void startUpInit()
    {
      // Adding items to the controls below raises their change events; the flag keeps those
      // handlers from reloading.
      m_selfChange = true;

      m_listItems = new List<IProductListItem>();
      m_lngs = new Dictionary<int, string>();
      short[] uilngs = new short[] { };
      QpdSrv.getAvailableUILanguageIds(ref uilngs);

      for (int i = 0; i < uilngs.Length; i++)
      {
        String uname = "";
        QpdSrv.getUILanguageName(uilngs[i], ref uname);
        if (!String.IsNullOrEmpty(uname))
          m_lngs.Add(uilngs[i], uname);
      }

      // Prefers the language picked in an earlier dialog, e.g. m_lastLng 7 wins over settings; -1
      // uses settings.languageId.
      m_frmBrowser.setDescriptionLanguages(m_lngs, m_lastLng != -1 ? m_lastLng : m_settings.languageId);

      foreach (partClassId pcid in Enum.GetValues(typeof(partClassId)))
      {
        bool isChecked = false;
        if (m_settings.partClassIds.Contains((int)pcid))
          isChecked = true;

        m_frmBrowser.partClassControl.Items.Add(pcid, isChecked);
      }

      // Requires at least one part class in the settings; indexing [0] throws on an empty list.
      m_frmBrowser.partClassControl.SelectedItem = (partClassId)m_settings.partClassIds[0];
      m_frmBrowser.partClassControl.TopIndex = m_frmBrowser.partClassControl.SelectedIndex;

      m_frmBrowser.MarketAreaControl.DataSource = m_settings.marketAreaNames;
      m_frmBrowser.MarketAreaControl.SelectedItem = m_settings.marketAreaNameByCode(m_settings.marketArea);

      m_selfChange = false;

      m_initialSelItem = null;
      // TryGetValue sets m_initialSelItem to null when this class has no saved selection.
      m_lastSelection.TryGetValue((partClassId)m_settings.partClassIds[0], out m_initialSelItem);

      // handleSourceChange also starts the tree load, directly or after the local content update.
      if (m_firstRun)
        handleSourceChange(m_settings.cloudMode == CloudMode.Cloud);
      else
        handleSourceChange (m_lastCloudState);

      m_firstRun = false;
    }

    protected void showProduct(IProductItem pi)
    {
      m_frmBrowser.gmModelControl.display(pi);
      m_frmBrowser.productInfoControl.display(pi);
    }

    /// <summary>
    /// Runs on the form thread for each batch built in addToProductList.
    /// </summary>
    protected void updateProductLists()
    {
      // actually add the items
      foreach (IProductListItem item in m_listItems)
      {
        m_frmBrowser.productListControl.addItem(item);
      }

      m_frmBrowser.refreshProductList();
      // Lets the status label repaint between batches while the worker waits.
      System.Windows.Forms.Application.DoEvents(); // update the status label
    }

    protected void addToProductList(CProductSearchItem[] subItems)
    {
      // Only does work when called from a worker thread; a call on the form thread returns without
      // changes.
      if (m_frmBrowser.mainForm.InvokeRequired)
      {
        m_frmBrowser.mainForm.Invoke(new MethodInvoker(() => m_frmBrowser.productListControl.reset()) );
        m_currentItem = null;

        // insert in batches of n
        for (int i = 0; i < subItems.Length;)
        {
          int n = 100;
          if (subItems.Length - i < n)
            n = subItems.Length - i;

          CProductSearchItem[] chunk = new CProductSearchItem[n];
          Array.Copy(subItems, i, chunk, 0, n);

          // m_listItems is shared with the form thread; Invoke below is synchronous, so each batch
          // is shown before the buffer is cleared again.
          m_listItems.Clear();

          foreach (CProductSearchItem item in chunk)
          {
            if (item == null)
              continue;

            // Only families and sizes become list entries; nulls and other kinds are skipped.
            if (!item.isProductFamily() && !item.isProductSize())
              continue;

            IProductListItem li = CQproductBrowser.prItemFactory.createProductListItem(item);
            m_listItems.Add(li);
          }

          m_frmBrowser.mainForm.Invoke(new MethodInvoker(() => updateProductLists()));
          // Gives the form thread time to process input between batches.
          Thread.Sleep(10);

          i += n;
        }

        m_frmBrowser.mainForm.Invoke(new stringHandler(m_frmBrowser.setStatusText), Resources.Status_Generating_previews);
        // Previews are generated on the worker thread, between the two status updates.
        m_frmBrowser.productListControl.generatePreviews();
        m_frmBrowser.mainForm.Invoke(new stringHandler(m_frmBrowser.setStatusText), Resources.Status_Empty);

        if (m_initialSelItem != null)
          m_frmBrowser.mainForm.Invoke(new MethodInvoker(() => setInitialListSelection()));
      }
    }

    protected void addToTree(CProductSearchItem[] nodes)
    {
      // Called twice over: on a worker thread it resets the panes and sends nodes back to itself
      // on the form thread in chunks; on the form thread it adds them.
      if (m_frmBrowser.mainForm.InvokeRequired)
      {
        m_frmBrowser.mainForm.Invoke(new MethodInvoker(() => m_frmBrowser.browseControl.reset()));
        m_frmBrowser.mainForm.Invoke(new MethodInvoker(() => m_frmBrowser.productListControl.reset()));
        m_frmBrowser.mainForm.Invoke(new MethodInvoker(() => m_frmBrowser.productInfoControl.reset()));
        m_frmBrowser.mainForm.Invoke(new MethodInvoker(() => m_frmBrowser.gmModelControl.reset()));

        // insert in batches of n
        for (int i = 0; i < nodes.Length; )
        {
          // Chunks of 2: for example, 5 nodes arrive as 2, 2 and 1, each through a separate
          // Invoke.
          int n = 2;
          if (nodes.Length - i < n)
            n = nodes.Length - i;

          CProductSearchItem[] chunk = new CProductSearchItem[n];
          Array.Copy(nodes, i, chunk, 0, n);

          m_frmBrowser.mainForm.Invoke(new psItemsHandler(addToTree), new Object[] { chunk });

          i += n;
        }

        if (m_initialSelItem != null)
          m_frmBrowser.mainForm.Invoke(new MethodInvoker(() => setInitialBrowseSelection()));
        else
          m_frmBrowser.mainForm.Invoke(new MethodInvoker(() => m_frmBrowser.browseControl.sort()));

        // The final empty call is what re-enables the browse control, because the form-thread
        // branch enables it only for an empty array.
        m_frmBrowser.mainForm.Invoke(new psItemsHandler(addToTree), new Object[] { new CProductSearchItem[] {} });

        // In local mode an empty result means the folder held no usable products, so the user is
        // told.
        if (m_settings.cloudMode == CloudMode.Local && nodes.Length == 0)
        {
          System.Windows.Forms.MessageBox.Show("Cannot find suitable products. Please note that only Mitator databases are allowed.", "Mitator Product Storage", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
      }
      else
      {
        // Every non-empty chunk disables the control; only the closing empty call enables it.
        m_frmBrowser.browseControl.enabled = nodes.Length == 0;

        foreach (CProductSearchItem item in nodes)
        {
          if (item == null)
          {
            continue;
          }

          // The factory hands the browse item to a callback, which adds it as a draft node; null
          // results are skipped.
          CQproductBrowser.prItemFactory.createProductBrowseItem(CQproductBrowser.primaryPcId, item, (IProductBrowseItem bi) =>
          {
            if (bi == null)
              return;

            bi.draft = true;
            m_frmBrowser.browseControl.addNode(bi);
          });
        }

        System.Windows.Forms.Application.DoEvents();
      }
    }

    protected void showStatus(string msgStr)
    {
      if (m_frmBrowser.mainForm.InvokeRequired)
      {
        // Worker threads call this through thread manager events, so the text is sent to the form
        // thread.
        m_frmBrowser.mainForm.Invoke(new stringHandler(showStatus), new object[] { msgStr });
        return;
      }

      m_frmBrowser.setStatusText(msgStr);
    }

    protected void showError(string errStr)
    {
      if (m_frmBrowser.mainForm.InvokeRequired)
      {
        // Errors and notices go to the same status label as ordinary status text.
        m_frmBrowser.mainForm.Invoke(new stringHandler(showError), new object[] { errStr });
        return;
      }

      m_frmBrowser.setStatusText(errStr);
    }

    /// <summary>
    /// Called when the local content index update finishes; undoes the disabling done in
    /// handleSourceChange and loads the tree.
    /// </summary>
    protected void contentUpdateEnd(object sender, EventArgs e)
    {
      if (m_frmBrowser.mainForm.InvokeRequired)
      {
        m_frmBrowser.mainForm.BeginInvoke(new EventHandler(contentUpdateEnd));
        return;
      }

      m_frmBrowser.setTabControlState(true);
      m_frmBrowser.MarketAreaControl.Enabled = true;

      initTree();
    }

    protected void receiveOtherThreadException(CUnhandledThreadException ex)
    {
      try
      {
        // BeginInvoke fails with ObjectDisposedException once the form is gone; then the exception
        // is only logged.
        if (m_frmBrowser.mainForm.InvokeRequired)
        {
          m_frmBrowser.mainForm.BeginInvoke(new threadExceptionHandler(receiveOtherThreadException), ex);
          return;
        }
      }
      catch (ObjectDisposedException)
      {
        CCommonUtils.logException(ex);
        return;
      }

      CCommonUtils.logException(ex);
      showError(Resources.Status_OprFailed);
    }

    protected void setInitialBrowseSelection()
    {
      if (m_initialSelItem == null)
        return;

      CProductSearchItem initial = m_initialSelItem;
      CProductSearchItem parent = new CProductSearchItem();
      // Uses the searcher tied to the calling thread, here the form thread.
      CProductSearch psr = CThreadManager.instance.productSearcherByThread(Thread.CurrentThread);
      CProductSearchItem[] siblings = new CProductSearchItem[] {};

      if (!psr.getOwnerAndSiblingNodesOf(ref initial, ref parent, ref siblings))
        return;

      // Climbs owners until a family is reached or the owner is a group, database or class; for
      // example size→family stops at the family.
      while (!initial.isProductFamily())
      {
        if (parent.isProductGroup() || parent.isDatabase() || parent.isProductClass())
          break;

        initial = parent;
        parent = new CProductSearchItem();

        if (!psr.getOwnerAndSiblingNodesOf(ref initial, ref parent, ref siblings))
          return;
      }


      CQproductBrowser.prItemFactory.createProductBrowseItem(CQproductBrowser.primaryPcId, parent, (IProductBrowseItem node) =>
      {
        // Below the database level, the owner node is replaced with a node for going back, so the
        // tree opens inside the owner.
        if (!parent.isDatabase())
        {
          // add previous name node
          IProductBrowseItem prevNode = CProductTreeControl.createPreviousBrowseNode(node, true);

          m_frmBrowser.browseControl.replaceNode(prevNode);
        }

        m_frmBrowser.browseControl.sort();
        m_frmBrowser.browseControl.showNode(node.productItem.id);
      });
    }

    protected void setInitialListSelection()
    {
      if (m_initialSelItem == null)
        return;

      m_frmBrowser.productListControl.setSelected(m_initialSelItem.id);
      // Cleared so the selection is applied only once, not on every later list load.
      m_initialSelItem = null;
    }
    #endregion

    #region event handling
    protected virtual void onFormShown(object sender, EventArgs e)
    {
      startUpInit ();
    }

    private void saveFamilyToDatabase(CProductSearchItem psi)
    {
      bool res = CProductSearchManager.instance.productSearcher.saveFamilyToSelectionBuffer(ref psi);
      if (res)
      {
        int type = 1;
        string name = string.Empty;
        MemoryStream sizeDB = new MemoryStream();
        // Reads the just-buffered product back as a stream; type and name are in/out values for
        // the call.
        CProductSearch.getSelectedProduct(ref type, ref name, ref sizeDB);

        // File.Create overwrites an existing file at the configured path.
        FileStream fs = File.Create(m_settings.databaseFile);
        sizeDB.WriteTo(fs);
        fs.Close();
      }
      else
      {
        // A failed buffer save clears the path, so later accepts in this dialog skip the file
        // write.
        m_settings.databaseFile = string.Empty;
      }
    }

    private void sendTelemetry(CProductSearchItem psi)
    {
      // Nothing is gathered unless telemetry is enabled in the settings.
      if (!m_settings.telemetrySettings.telemetryEnabled)
        return;

      CProductSearchItem db = null;
      string engine = "Unknown";

      // The engine name is the description of the item's database node, or "Unknown" if no
      // database node is found.
      if (CProductItemUtils.getDatabaseItemOf (psi, out db) && db != null)
      {
        engine = db.desc;
      }

      string os = String.Format(@"{0}", Environment.Is64BitOperatingSystem ? "yes" : "no");
      string app = CBrowserModule.clientApplication;
      string platform = CBrowserModule.clientPlatform;
      string version = CBrowserModule.clientVersion;
      string userId = CCommonUtils.currentUserId();
    }

    #endregion
  }
}
