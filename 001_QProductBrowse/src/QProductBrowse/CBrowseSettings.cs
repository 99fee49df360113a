/*
 * Holds the options for one product-browse session: the part classes to offer, the content and web
 * folders, cloud mode, market area, language and model version limit, plus manufacturer and
 * per-attribute filters. The public constructor first chains to the protected one, which creates
 * the attribute filter map, loads the fixed market-area table and sets defaults, and then copies
 * in the part classes. contentFilter turns the manufacturer and attribute filters into a search
 * filter each time it is read. The market-area members translate between three-letter codes and
 * localized names using that one table.
 */
using System;
using System.Collections.Generic;
using MagiQpdSrv;
using QProductBrowse.Common;
using QProductBrowse.Properties;

namespace QProductBrowse
{
    public class CBrowseSettings
    {
        /// <summary>
        /// Throws ArgumentException for a null or empty list. The ids are copied into a new list,
        /// so later changes to the caller's list are not seen here.
        /// </summary>
        public CBrowseSettings(List<int> pcs, CloudMode cMode) : this()
        {
            if(pcs == null || pcs.Count == 0)
                throw new ArgumentException("At least one part class must be defined.","pcs");
            cloudMode = cMode;
            partClassIds = new List<int>();
            partClassIds.AddRange(pcs);
        }

        public bool familySelectionAllowed { get; set; }
        public bool sizeSelectionAllowed { get; set; }
        public CBrowserTelemetrySettings telemetrySettings { get; set; }

        public List<int> partClassIds { get; set; }
        public int processId { get; set; }
        public string localFolder { get; set; }
        public string manufacturerFilter { get; set; }
        public string marketArea { get; set; }
        public string magiCloudUrl { get; set; }
        public string webFolder { get; set; }
        public CloudMode cloudMode { get; set; }
        public string assemblyPath { get; set; }
        public string databaseFile { get; set; }
        public short languageId { get; set; }
        public short qmdMaxVersionId { get; set; }
        /// <summary>
        /// Builds a new filter on every read. Only a non-empty manufacturer and attribute entries
        /// with non-empty values are copied. If the filter then reports empty, null is returned
        /// instead of an empty filter; for example, no manufacturer and attribute 7 mapped to ""
        /// gives null.
        /// </summary>
        internal QProductBrowserForm.CProductSearchFilter contentFilter
        {
            get
            {
                QProductBrowserForm.CProductSearchFilter filter = new QProductBrowserForm.CProductSearchFilter();
                if (!string.IsNullOrEmpty(manufacturerFilter))
                {
                    filter.manufacturer = manufacturerFilter;
                }
                if (m_attributeFilters != null)
                {
                    foreach (KeyValuePair<int, string> kv in m_attributeFilters)
                    {
                        if (!string.IsNullOrEmpty(kv.Value))
                            filter.attributeFilter[kv.Key] = kv.Value;
                    }
                }
                if (filter.empty)
                    return null;
                return filter;
            }
        }

        /// <summary>
        /// Names come from the table in its enumeration order and include the all-areas row for the
        /// empty code, so there is one name per table row.
        /// </summary>
        public List<string> marketAreaNames
        {
            get
            {
                List<string> names = new List<string>();
                foreach (KeyValuePair<string, string> ma in m_marketAreas)
                    names.Add(ma.Value);
                return names;
            }
        }

        /// <summary>
        /// Uses the indexer, so a repeated attrId replaces the earlier value instead of throwing.
        /// Empty values are stored here but skipped by contentFilter.
        /// </summary>
        public void addAttributeFilter(int attrId, string attrValue)
        {
            m_attributeFilters[attrId] = attrValue;
        }

        public void clearAttributeFilters()
        {
            m_attributeFilters.Clear();
        }

        /// <summary>
        /// Null, empty and "*" all map to the empty code, which is the all-areas row. Any other
        /// code must match a key exactly, so "fin" does not match "FIN", and an unmatched code
        /// throws ArgumentException.
        /// </summary>
        public string marketAreaNameByCode(string maCode)
        {
            string code = maCode;
            if (string.IsNullOrEmpty(maCode) || maCode == "*")
                code = "";
            foreach(KeyValuePair<string,string> ma in m_marketAreas)
            {
                if(code == ma.Key)
                    return ma.Value;
            }
            throw new ArgumentException("Market area code \"" + maCode + "\" not supported", "maCode");
        }

        /// <summary>
        /// Reverse lookup by exact localized name; the first matching row wins, and an unknown or
        /// null name throws ArgumentException.
        /// </summary>
        public string marketAreaCodeByName(string maName)
        {
            foreach (KeyValuePair<string, string> ma in m_marketAreas)
            {
                if (maName == ma.Value)
                    return ma.Key;
            }
            throw new ArgumentException("Market area name \"" + maName + "\" not found", "maName");
        }
        #region Private Members
        /// <summary>
        /// Runs before the body of the public constructor, so the filter map and market-area table
        /// exist before any property is used. languageId and qmdMaxVersionId get default values
        /// here that callers can overwrite through the properties.
        /// </summary>
        protected CBrowseSettings()
        {
            m_attributeFilters = new Dictionary<int, string>();
            initMarketAreas();
            languageId = 1512;
            qmdMaxVersionId = 0;
            telemetrySettings = new CBrowserTelemetrySettings();
        }

        /// <summary>
        /// Builds a fresh table on each call. Dictionary.Add throws on a duplicate key, so each
        /// code may appear only once in this list.
        /// </summary>
        protected void initMarketAreas()
        {
            m_marketAreas = new Dictionary<string, string>();
            m_marketAreas.Add("", Resources.Settings_MarketArea_All);
            m_marketAreas.Add("FIN", Resources.Settings_MarketArea_Finland);
            m_marketAreas.Add("SWE", Resources.Settings_MarketArea_Sweden);
            m_marketAreas.Add("GBR", Resources.Settings_MarketArea_England);
            m_marketAreas.Add("DEU", Resources.Settings_MarketArea_Germany);
            m_marketAreas.Add("NOR", Resources.Settings_MarketArea_Norway);
            m_marketAreas.Add("FRA", Resources.Settings_MarketArea_France);
            m_marketAreas.Add("ESP", Resources.Settings_MarketArea_Spain);
            m_marketAreas.Add("ITA", Resources.Settings_MarketArea_Italy);
            m_marketAreas.Add("POL", Resources.Settings_MarketArea_Poland);
            m_marketAreas.Add("DNK", Resources.Settings_MarketArea_Denmark);
            m_marketAreas.Add("PRT", Resources.Settings_MarketArea_Portugal);
            m_marketAreas.Add("NLD", Resources.Settings_MarketArea_Netherlands);
            m_marketAreas.Add("BEL", Resources.Settings_MarketArea_Belgium);
            m_marketAreas.Add("ISL", Resources.Settings_MarketArea_Iceland);
            m_marketAreas.Add("EST", Resources.Settings_MarketArea_Estonia);
            m_marketAreas.Add("LTU", Resources.Settings_MarketArea_Lithuania);
            m_marketAreas.Add("LVA", Resources.Settings_MarketArea_Latvia);
            m_marketAreas.Add("RUS", Resources.Settings_MarketArea_Russia);
            m_marketAreas.Add("TUR", Resources.Settings_MarketArea_Turkey);
            m_marketAreas.Add("CHN", Resources.Settings_MarketArea_China);
        }
        #endregion
        #region Private Data
        private Dictionary<string, string> m_marketAreas;
        private Dictionary<int, string> m_attributeFilters;
        private string m_manuFilter;
        #endregion
    }
}
