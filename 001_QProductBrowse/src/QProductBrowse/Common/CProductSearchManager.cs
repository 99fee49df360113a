/*
 * Keeps the process-wide product searcher, two search filters and the selected product behind a
 * lazily created singleton. Setting either filter re-runs applyFiltersTo on the shared searcher.
 * The productSearcher getter re-stamps the application symbol on every access. Dispose drops the
 * singleton, so the next instance access builds a new manager with a fresh searcher.
 */
using System;
using System.Windows.Forms;
using QProductBrowse.Properties;
using QProductBrowse.QProductBrowserForm;
using QProductBrowse.QProductBrowserForm.QProductBrowseThreading;
using MagiQpdSrv;

namespace QProductBrowse.Common
{
  internal class CProductSearchManager
      : IDisposable
  {
    protected static CProductSearchManager m_instance;
    private CProductSearch m_ps;
    private CProductSearchFilter m_activeFilter;
    private CProductSearchFilter m_commonFilter;
    public string PartClassId
    {
        get;set;
    }

    public CProductSearchFilter activeFilter
    {
        set
        {
            m_activeFilter = value;
            applyFiltersTo(m_ps);
        }
    }
    public  CProductSearchFilter commonFilter
    {
        get
        {
            return this.m_commonFilter;
        }
        set
        {
            this.m_commonFilter = value;
            applyFiltersTo(m_ps);
        }
    }

    public static CProductSearchManager instance
    {
      get
      {
        if(m_instance == null)
          m_instance = new CProductSearchManager();
        return m_instance;
      }
    }

    public CProductSearch productSearcher
    {
      get
      {
        if(m_ps != null)
          m_ps.setApplicationSymbol(CBrowserModule.applicationSymbol);
        return m_ps;
      }

      set
      {
        m_ps = value;
      }
    }

    public CProductSearchItem selectedProduct { get; set; }

    /// <summary>
    /// Clears the searcher's filters, then applies the active filter before the common one,
    /// skipping null or empty ones; because both are reapplied from scratch, setting one filter
    /// never loses the other.
    /// </summary>
    public void applyFiltersTo(CProductSearch ps)
    {
      ps.resetFilters();
      if(m_activeFilter != null && !m_activeFilter.empty)
        m_activeFilter.applyTo(ps);
      if (m_commonFilter != null && !m_commonFilter.empty)
          m_commonFilter.applyTo(ps);
    }

    #region IDisposable Members
    public void Dispose()
    {
      m_instance = null;
      m_ps.Dispose();
      m_ps = null;
    }
    #endregion

    /// <summary>
    /// Copies filters by round-tripping them through their text form; the return value reports
    /// whether the target accepted that text.
    /// </summary>
    public static bool copyPsFilter(CProductSearch psSource, CProductSearch psTarget)
    {
      string filters = "";
      psSource.getFiltersAsText(ref filters);

      psTarget.resetFilters();
      return psTarget.setFiltersFromText(filters);
    }

    public static CProductSearch createProductSearch()
    {
      CProductSearch ret = new CProductSearch();
      ret.setApplicationSymbol(CBrowserModule.applicationSymbol);
      return ret;
    }

    protected CProductSearchManager()
    {
      m_ps = new CProductSearch();
      selectedProduct = new CProductSearchItem();
    }
  }
}
