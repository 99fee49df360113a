/*
 * Runs one kind of product search work on a background thread with a searcher owned by this
 * object. A startOperation overload aborts and joins any earlier thread, stores the callback for
 * that kind and starts a new named background thread on one of two executeOperation entries, which
 * dispatch on operation to a private worker method. Those methods apply the search manager's
 * filters, query the searcher and hand results to the stored callback or raise message events, all
 * on the worker thread. Exceptions other than an abort are reported through unhandledException.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using QProductBrowse.Common;
using MagiQpdSrv;

namespace QProductBrowse.QProductBrowserForm.QProductBrowseThreading
{
    internal class CThreadOperation : IDisposable
    {
        public ThreadedOperation operation { get; set; }
        public Thread thread { get { return m_thread; } }
        public CProductSearch productSearcher { get { return m_ps; } }
        public event stringHandler statusMessage;
        public event stringHandler errorMessage;
        public event stringHandler noticeMessage;
        public event threadExceptionHandler unhandledException;

        /// <summary>
        /// Set to each new thread at start and kept after it ends, so thread still returns the last
        /// thread used.
        /// </summary>
        private Thread m_thread;
        /// <summary>
        /// Each callback field is filled by a different startOperation overload and is never
        /// cleared: fetch methods use m_fetchCallback, the content index update uses m_callback,
        /// preview loading uses m_methodInvoker.
        /// </summary>
        private psItemsHandler m_fetchCallback;
        private EventHandler m_callback;
        private MethodInvoker m_methodInvoker;
        private CProductSearch m_ps;

        /// <summary>
        /// The searcher created here stays registered with CQproductBrowser for the life of this
        /// object and is only unregistered and disposed in Dispose.
        /// </summary>
        public CThreadOperation(ThreadedOperation opr)
        {
            operation = opr;

            // Create product searcher for this thread
            m_ps = CProductSearchManager.createProductSearch();
            CQproductBrowser.registerProductSearcher(m_ps);
        }

        /// <summary>
        /// Abort raises ThreadAbortException in the running thread and Join blocks the caller until
        /// it has ended, so on return no earlier run can still raise events or call a callback.
        /// </summary>
        public void checkThreadRunning()
        {
            if (m_thread != null && m_thread.IsAlive)
            {
                m_thread.Abort();
                m_thread.Join();
            }
        }

        /// <summary>
        /// Background threads do not keep the process alive; the name carries the operation kind,
        /// which handleException quotes, and the UI culture is taken from the manager when one is
        /// set.
        /// </summary>
        public void startOperation()
        {
            checkThreadRunning();
            m_thread = new Thread(new ThreadStart(executeOperation));
            m_thread.IsBackground = true;
            m_thread.Name = "CThreadOperation: " + operation.ToString();
            if (CThreadManager.instance.cultureInfo != null)
                m_thread.CurrentUICulture = CThreadManager.instance.cultureInfo;
            m_thread.Start();
        }

        /// <summary>
        /// Same as the parameterless start, but obj is passed to the parameterized
        /// executeOperation, which handles the content index update and the tree and list fetches.
        /// </summary>
        public void startOperation(Object obj)
        {
            checkThreadRunning();
            m_thread = new Thread(new ParameterizedThreadStart(executeOperation));
            m_thread.IsBackground = true;
            m_thread.Name = "CThreadOperation: " + operation.ToString();
            if (CThreadManager.instance.cultureInfo != null)
                m_thread.CurrentUICulture = CThreadManager.instance.cultureInfo;
            m_thread.Start(obj);
        }

        public void startOperation(MethodInvoker deleg)
        {
            // The previous run is stopped first, so it cannot call the new delegate.
            checkThreadRunning();
            m_methodInvoker = deleg;
            startOperation();
        }

        public void startOperation(psItemsHandler deleg)
        {
            // Stopping before storing deleg keeps an earlier run from calling the new callback;
            // the start called next then finds no live thread.
            checkThreadRunning();
            m_fetchCallback = deleg;
            startOperation();
        }

        public void startOperation(Object obj, psItemsHandler deleg)
        {
            checkThreadRunning();
            m_fetchCallback = deleg;
            startOperation(obj);
        }

        public void startOperation(Object obj, EventHandler deleg)
        {
            checkThreadRunning();
            m_callback = deleg;
            startOperation(obj);
        }

        public void Dispose()
        {
            // The thread is stopped before the searcher is unregistered and disposed, so no run is
            // still using it; afterwards productSearcher returns null.
            checkThreadRunning();

            CQproductBrowser.unRegisterProductSearcher(m_ps);
            m_ps.Dispose();
            m_ps = null;
        }

        // Execute operations which require a ParameterizedThreadStart
        protected void executeOperation(Object obj)
        {
            try
            {
                // obj is cast with as, so anything other than a CProductSearchItem reaches
                // fetchSubnodes as null; an operation kind not listed here does nothing.
                switch (operation)
                {
                    case ThreadedOperation.ContentIndexUpdate:
                        contentIndexUpdate();
                        break;

                    case ThreadedOperation.FetchListItems:
                        fetchSubnodes(obj as CProductSearchItem);
                        break;

                    case ThreadedOperation.FetchListSubItems:
                        fetchSubnodes(obj as CProductSearchItem);
                        break;

                    case ThreadedOperation.FetchTreeItems:
                        fetchManufacturers();
                        break;

                    case ThreadedOperation.FetchTreeWithOneClass:
                        fetchOneClass();
                        break;
                }
            }
            catch(ThreadAbortException)
            { }
            catch(Exception e)
            {
                // An abort is not reported, since it comes from checkThreadRunning stopping this
                // run; any other exception goes to handleException.
                handleException(e);
            }
        }

        // Execute operations which require a ThreadStart
        protected void executeOperation()
        {
            try
            {
                switch (operation)
                {
                    case ThreadedOperation.LoadListPreviewImages:
                        loadListPreviewImages();
                        break;

                    case ThreadedOperation.FetchSearchResults:
                        fetchSearchResults();
                        break;
                }
            }
            catch (ThreadAbortException)
            { }
            catch (Exception e)
            {
                handleException(e);
            }
        }

        protected void handleException(Exception ex)
        {
            // The message quotes the thread name, which includes the operation kind.
            unhandledException(new CUnhandledThreadException("Unhandled exception while operation \"" + m_thread.Name + "\"", ex));
            // This runs on the worker, where m_thread is the current thread, so the abort ends
            // this thread here.
            checkThreadRunning();
        }

        /// <summary>
        /// When the index was already checked only the callback runs; otherwise deletions are
        /// applied before downloads while the status line shows a spinner, and the callback is
        /// called after either outcome, including a failed check.
        /// </summary>
        private void contentIndexUpdate()
        {
            // Check if contentindex was updated
            if (QpdSrv.isContentIndexUpdateChecked())
            {
                m_callback(this, new EventArgs());
            }
            else
            {
                String statusPrefix = Properties.Resources.Status_IndexUpdate + " ";
                String[] downloadPaths = new String[1];
                String[] deletePaths = new String[1];
                String[] loadingAnim = new String[] { "/", "--", "\\", "|" };

                if (QpdSrv.checkContentIndexUpdate(ref downloadPaths, ref deletePaths))
                {
                    if (downloadPaths.Length > 0 || deletePaths.Length > 0)
                        statusMessage(statusPrefix + "|");

                    // counter runs across both loops, so the spinner advances on every fifth path
                    // in total: with 3 deletions and 4 downloads, counter goes 0 to 6 and the
                    // spinner shows / at the first deletion and -- at the third download.
                    int counter = 0;
                    int currentChar = 0;
                    for (int i = 0; i < deletePaths.Length; ++i, ++counter)
                    {
                        QpdSrv.deleteContentIndexOf(deletePaths[i]);

                        // Slow down to avoid flickering
                        if (counter % 5 == 0)
                        {
                            statusMessage(statusPrefix + loadingAnim[currentChar]);
                            if (currentChar == loadingAnim.Length - 1)
                                currentChar = 0;
                            else
                                ++currentChar;
                        }
                    }
                    for (int i = 0; i < downloadPaths.Length; ++i, ++counter)
                    {
                        QpdSrv.updateContentIndexOf(downloadPaths[i]);

                        // Slow down to avoid flickering
                        if (counter % 5 == 0)
                        {
                            statusMessage(statusPrefix + loadingAnim[currentChar]);
                            if (currentChar == loadingAnim.Length - 1)
                                currentChar = 0;
                            else
                                ++currentChar;
                        }
                    }
                    statusMessage(Properties.Resources.Status_Empty);
                }
                else
                    errorMessage(Properties.Resources.Status_IndexingFailed);

                m_callback(this, new EventArgs());
            }
        }

        /// <summary>
        /// Used for both list and sub-list fetches; the result is sorted with CProductItemUtils and
        /// passed to the callback on this worker thread, so the callback has to marshal any control
        /// access to the UI thread.
        /// </summary>
        private void fetchSubnodes(CProductSearchItem psi)
        {
            CProductSearchManager.instance.applyFiltersTo(m_ps);
            CProductSearchItem[] productSearchItems = new CProductSearchItem[0];
            m_ps.getSubNodesOf(ref psi, ref productSearchItems);
            CProductItemUtils comparer = new CProductItemUtils();
            Array.Sort(productSearchItems, comparer);

            m_fetchCallback(productSearchItems);
        }

        private void fetchSearchResults()
        {
            CProductSearchManager.instance.applyFiltersTo(m_ps);
            CProductSearchItem[] productSearchItems = new CProductSearchItem[0];
            int numResults = 0;
            // numResults is 0 on success; the code treats -1 as an error and any other value as
            // more results than maxResultsDb.
            m_ps.getFamiliesInCriterias(ref productSearchItems, CProductSearchFilter.maxResultsDb, ref numResults);

            if (numResults != 0)
            {
                String errString = "";
                int errorCode = m_ps.getLastError(ref errString);
                if (numResults == -1)
                    errorMessage(Properties.Resources.Search_Error + " " + errorCode);
                else
                {
                    String errMsg = Properties.Resources.Search_Too_Many_Results;
                    errMsg += " (>"+CProductSearchFilter.maxResultsDb.ToString()+")";
                    errorMessage(errMsg);
                }
            }
            else
            {
                CProductItemUtils comparer = new CProductItemUtils();
                Array.Sort(productSearchItems, comparer);

                // With no items a notice is raised, up to maxResultsUI items go to the callback,
                // and a larger count gives an error such as (120/100) for 120 items against a
                // limit of 100.
                if (productSearchItems.Length != 0 && productSearchItems.Length <= CProductSearchFilter.maxResultsUI)
                    m_fetchCallback(productSearchItems);
                else if (productSearchItems.Length == 0)
                    noticeMessage(Properties.Resources.Search_No_Products_Found);
                else
                {
                    String errMsg = Properties.Resources.Search_Too_Many_Results;
                    errMsg += " (" + productSearchItems.Length.ToString() + "/" + CProductSearchFilter.maxResultsUI.ToString() + ")";
                    errorMessage(errMsg);
                }
            }
        }

        /// <summary>
        /// The callback runs between setting the reading status and resetting it, so the status
        /// stays up while the callback works.
        /// </summary>
        private void fetchManufacturers()
        {
            CProductSearchManager.instance.applyFiltersTo(m_ps);

            statusMessage(Properties.Resources.Status_Reading_Database);

            CProductSearchItem[] productSearchItems = new CProductSearchItem[0];
            m_ps.getManufacturerNodes(ref productSearchItems);

            m_fetchCallback(productSearchItems);

            statusMessage(Properties.Resources.Status_Empty);
        }


        private void fetchOneClass()
        {
            CProductSearchManager.instance.applyFiltersTo(m_ps);

            statusMessage(Properties.Resources.Status_Reading_Database);

            CProductSearchItem[] productSearchItems = new CProductSearchItem[0];
            // Get invariable part of second hierarchical node level (discipline)
            CProductSearch cps = CThreadManager.instance.productSearcherByThread(Thread.CurrentThread);
            cps.getDisciplineNodes(ref productSearchItems);

            // Get families of that discipline
            CProductSearchItem variablePsi = new CProductSearchItem();
            CProductSearchItem[] productSearchSubItems;
            // break leaves only the inner loop, so when several disciplines have a child whose id
            // contains PartClassId, the match from the last one wins; with no match variablePsi
            // stays the newly constructed item.
            foreach (var psi in productSearchItems)
            {
                CProductSearchItem temp = psi;
                productSearchSubItems = new CProductSearchItem[0];
                cps.getSubNodesOf(ref temp, ref productSearchSubItems);
                foreach (var psitem in productSearchSubItems)
                {
                    if (psitem.id.Contains(CProductSearchManager.instance.PartClassId))
                    {
                        variablePsi = psitem;
                        break;
                    }
                }
            }

            // Get manufacturers
            productSearchSubItems = new CProductSearchItem[0];
            m_ps.getManufacturerNodes(ref productSearchSubItems);
            CProductSearchItem[] productSearchItemsOut = new CProductSearchItem[productSearchSubItems.Length];
            int index = 0;
            // Change description from company name to manufacturer
            foreach (var item in productSearchSubItems)
            {
                // Items are changed in place, so each manufacturer item returned by the searcher
                // now carries the class description instead of its own.
                item.desc = variablePsi.desc;
                productSearchItemsOut[index] = item;
                ++index;
            }

            m_fetchCallback(productSearchItemsOut);


            statusMessage(Properties.Resources.Status_Empty);
        }

        private void loadListPreviewImages()
        {
            // Runs the invoker on this worker thread; its exceptions go through handleException
            // like any other run.
            m_methodInvoker();
        }
    }
}
