/*
 * Holds one lazily created manager that owns five CThreadOperation workers, for general jobs, tree
 * browsing, the main list, its sub-list and searches, each with its own background thread and
 * product searcher. Each public start method picks a worker, sets its operation kind and starts it
 * with a callback. Several of them first abort and join other workers, and some clear or set the
 * search manager's active filter before the worker runs. Message and exception events are fanned
 * out to all workers, and productSearcherByThread maps a worker thread back to its searcher.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using MagiQpdSrv;
using QProductBrowse.Common;

namespace QProductBrowse.QProductBrowserForm.QProductBrowseThreading
{
    internal class CThreadManager : IDisposable
    {
        /// <summary>
        /// Adding or removing a handler applies it to all five workers; handlers are called on
        /// whichever worker thread raises the message.
        /// </summary>
        public event stringHandler statusMessage
        {
            add
            {
                m_generalOperation.statusMessage += value;
                m_browseOperation.statusMessage += value;
                m_listViewOperation.statusMessage += value;
                m_listViewSubOperation.statusMessage += value;
                m_searchOperation.statusMessage += value;
            }

            remove
            {
                m_generalOperation.statusMessage -= value;
                m_browseOperation.statusMessage -= value;
                m_listViewOperation.statusMessage -= value;
                m_listViewSubOperation.statusMessage -= value;
                m_searchOperation.statusMessage -= value;
            }
        }

        public event stringHandler errorMessage
        {
            add
            {
                m_generalOperation.errorMessage += value;
                m_browseOperation.errorMessage += value;
                m_listViewOperation.errorMessage += value;
                m_listViewSubOperation.errorMessage += value;
                m_searchOperation.errorMessage += value;
            }

            remove
            {
                m_generalOperation.errorMessage -= value;
                m_browseOperation.errorMessage -= value;
                m_listViewOperation.errorMessage -= value;
                m_listViewSubOperation.errorMessage -= value;
                m_searchOperation.errorMessage -= value;
            }
        }

        public event stringHandler noticeMessage
        {
            add
            {
                m_generalOperation.noticeMessage += value;
                m_browseOperation.noticeMessage += value;
                m_listViewOperation.noticeMessage += value;
                m_listViewSubOperation.noticeMessage += value;
                m_searchOperation.noticeMessage += value;
            }

            remove
            {
                m_generalOperation.noticeMessage -= value;
                m_browseOperation.noticeMessage -= value;
                m_listViewOperation.noticeMessage -= value;
                m_listViewSubOperation.noticeMessage -= value;
                m_searchOperation.noticeMessage -= value;
            }
        }

        public event threadExceptionHandler unhandledException
        {
            add
            {
                m_generalOperation.unhandledException += value;
                m_browseOperation.unhandledException += value;
                m_listViewOperation.unhandledException += value;
                m_listViewSubOperation.unhandledException += value;
                m_searchOperation.unhandledException += value;
            }
            remove
            {
                m_generalOperation.unhandledException -= value;
                m_browseOperation.unhandledException -= value;
                m_listViewOperation.unhandledException -= value;
                m_listViewSubOperation.unhandledException -= value;
                m_searchOperation.unhandledException -= value;
            }
        }

        /// <summary>
        /// Disposing each worker aborts and joins its thread and frees its searcher; clearing the
        /// static field makes the next instance access build a new manager with fresh workers.
        /// </summary>
        public void Dispose()
        {
            m_generalOperation.Dispose();
            m_browseOperation.Dispose();
            m_listViewOperation.Dispose();
            m_listViewSubOperation.Dispose();
            m_searchOperation.Dispose();
            m_instance = null;
        }

        /// <summary>
        /// Created on first access and kept until Dispose clears it.
        /// </summary>
        public static CThreadManager instance
        {
            get
            {
                if (m_instance == null)
                    m_instance = new CThreadManager();
                return m_instance;
            }
        }

        /// <summary>
        /// Goes through the (object, EventHandler) start, so it runs in the parameterized worker
        /// entry, which is the one that handles ContentIndexUpdate; deleg is called when the check
        /// ends, whether it succeeded or not.
        /// </summary>
        public void contentIndexUpdate(EventHandler deleg)
        {
            m_generalOperation.operation = ThreadedOperation.ContentIndexUpdate;
            m_generalOperation.startOperation(null, deleg);
        }

        /// <summary>
        /// Aborts and joins the list, sub-list and general workers before rebuilding the tree; the
        /// search worker is not stopped, and the browse worker's own earlier run is stopped inside
        /// startOperation.
        /// </summary>
        public void fetchTreeItems(psItemsHandler deleg)
        {
            // Stop all about lists
            m_listViewOperation.checkThreadRunning();
            m_listViewSubOperation.checkThreadRunning();
            m_generalOperation.checkThreadRunning();

            // Cleared before the worker starts, and so before its applyFiltersTo call.
            CProductSearchManager.instance.activeFilter = null;

            // operation must be set before startOperation, since the thread name and the worker's
            // dispatch switch both read it.
            m_browseOperation.operation = ThreadedOperation.FetchTreeItems;
            m_browseOperation.startOperation(null, deleg);
        }

        /// <summary>
        /// Same stops as fetchTreeItems, but the active filter is left as it is.
        /// </summary>
        public void fetchTreeItemsWithOneClass(psItemsHandler deleg)
        {
            // Stop all about lists
            m_listViewOperation.checkThreadRunning();
            m_listViewSubOperation.checkThreadRunning();
            m_generalOperation.checkThreadRunning();

            m_browseOperation.operation = ThreadedOperation.FetchTreeWithOneClass;
            m_browseOperation.startOperation(null, deleg);
        }

        /// <summary>
        /// A running sub-list or general job is aborted first; browse and search keep running, and
        /// the list worker's own earlier run is stopped inside startOperation.
        /// </summary>
        public void fetchListItems(CProductSearchItem psi, psItemsHandler deleg)
        {
            m_listViewSubOperation.checkThreadRunning();
            m_generalOperation.checkThreadRunning();

            CProductSearchManager.instance.activeFilter = null;

            m_listViewOperation.operation = ThreadedOperation.FetchListItems;
            m_listViewOperation.startOperation(psi, deleg);
        }

        public void fetchListSubItems(CProductSearchItem psi, psItemsHandler deleg)
        {
            m_listViewSubOperation.operation = ThreadedOperation.FetchListSubItems;
            m_listViewSubOperation.startOperation(psi, deleg);
        }

        /// <summary>
        /// Stops the list and sub-list workers but not browse or general, then stores psf as the
        /// active filter before the search worker calls applyFiltersTo.
        /// </summary>
        public void fetchSearchResults(CProductSearchFilter psf, psItemsHandler deleg)
        {
            m_listViewOperation.checkThreadRunning();
            m_listViewSubOperation.checkThreadRunning();

            CProductSearchManager.instance.activeFilter = psf;

            m_searchOperation.operation = ThreadedOperation.FetchSearchResults;
            // Uses the psItemsHandler overload with no argument, so the run goes through the
            // parameterless worker entry, which is where FetchSearchResults is handled.
            m_searchOperation.startOperation(deleg);
        }

        /// <summary>
        /// deleg itself is the work: the general worker only calls it on its background thread,
        /// after aborting any content index update still running there.
        /// </summary>
        public void loadListPreviewImages(MethodInvoker deleg)
        {
            m_generalOperation.operation = ThreadedOperation.LoadListPreviewImages;
            m_generalOperation.startOperation(deleg);
        }

        /// <summary>
        /// Compares thread with each worker's current thread in turn and returns that worker's
        /// searcher; any other thread gets the search manager's shared searcher. A worker keeps its
        /// last thread after it ends, so a finished worker thread still matches.
        /// </summary>
        public CProductSearch productSearcherByThread(Thread thread)
        {
            if (thread == null) throw new ArgumentNullException("thread");

            if (m_generalOperation.thread != null && m_generalOperation.thread.Equals(thread))
                return m_generalOperation.productSearcher;
            else if(m_browseOperation.thread != null && m_browseOperation.thread.Equals(thread))
                return m_browseOperation.productSearcher;
            else if (m_listViewOperation.thread != null && m_listViewOperation.thread.Equals(thread))
                return m_listViewOperation.productSearcher;
            else if(m_listViewSubOperation.thread != null && m_listViewSubOperation.thread.Equals(thread))
                return m_listViewSubOperation.productSearcher;
            else if(m_searchOperation.thread != null && m_searchOperation.thread.Equals(thread))
                return m_searchOperation.productSearcher;
            else
                return CProductSearchManager.instance.productSearcher;
        }

        /// <summary>
        /// When set, copied into CurrentUICulture of each worker thread as it starts; threads
        /// already running keep their culture.
        /// </summary>
        public System.Globalization.CultureInfo cultureInfo { get; set; }

        /// <summary>
        /// Each CThreadOperation constructor creates and registers a searcher, so building the
        /// manager creates five.
        /// </summary>
        private CThreadManager()
        {
            // Each thread has it's own instance of a CProductSearch and has it's own database connection
            m_generalOperation = new CThreadOperation(ThreadedOperation.None);
            m_browseOperation = new CThreadOperation(ThreadedOperation.None);
            m_listViewOperation = new CThreadOperation(ThreadedOperation.None);
            m_listViewSubOperation = new CThreadOperation(ThreadedOperation.None);
            m_searchOperation = new CThreadOperation(ThreadedOperation.None);
        }

        private static CThreadManager m_instance;
        private CThreadOperation m_generalOperation;
        private CThreadOperation m_browseOperation;
        private CThreadOperation m_listViewOperation;
        private CThreadOperation m_listViewSubOperation;
        private CThreadOperation m_searchOperation;
    }
}
