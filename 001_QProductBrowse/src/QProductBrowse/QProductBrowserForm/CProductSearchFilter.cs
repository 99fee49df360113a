/*
 * Collects the user's product search criteria and turns them into filters on a product search.
 * Each criterion is a plain property. The string indexer encodes one criterion as the
 * pipe-separated text the search takes, prefixed with a unit id from the units read at reset, and
 * gives no text when the criterion is unset. applyTo goes through the criteria in a fixed order
 * and adds a filter for each one with text, and quick text replaces code and description when it
 * is present. Attribute filters live in a separate id-to-text map, and each becomes its own
 * attributes filter.
 */
using System;
using System.Collections.Generic;
using MagiQpdSrv;
using System.Drawing;
using QProductBrowse.Common;
using CUnits = QProductBrowse.Common.CUnits;

namespace QProductBrowse.QProductBrowserForm
{
    /// <summary>
    /// Maps attribute ids to filter text; reading an id that was never set gives an empty string,
    /// and setting an id overwrites its earlier text.
    /// </summary>
    internal class CAttributeFilter
    {
        private Dictionary<int, string> m_attributeFilters;

        public CAttributeFilter()
        {
            m_attributeFilters = new Dictionary<int, string>();
        }

        /// <summary>
        /// Counts entries, so an id set to an empty string makes the filter non-empty even though
        /// addCriteria skips that id.
        /// </summary>
        public bool empty { get { return m_attributeFilters.Count == 0; } }
        public string this[int id]
        {
            get
            {
                return m_attributeFilters.ContainsKey(id) ? m_attributeFilters[id] : string.Empty;
            }
            set
            {
                m_attributeFilters[id] = value;
            }
        }
        /// <summary>
        /// Returns a new list of the keys, so the map can change while a caller walks this list.
        /// </summary>
        public List<int> attributeIds { get { return new List<int>(m_attributeFilters.Keys); } }


        public void reset() { m_attributeFilters.Clear(); }
    }
    
    /// <summary>
	/// Defines a product search filter
	/// </summary>
	internal class CProductSearchFilter
	{
		/// <summary>
		/// Assigned from CUnits.current in reset; every unit id in the encoded criteria is read
		/// from it.
		/// </summary>
		private CUnits m_units;
        public CProductSearchFilter()
		{
            // Must exist before reset runs, because reset clears it.
            attributeFilter = new CAttributeFilter();
			reset();
		}

        public CProductSearchFilter(string quickTxt) : this()
        {
            quickText = quickTxt;
        }
        public CProductSearchFilter(string pcode, string dsc) : this()
        {
            code = pcode;
            description = dsc;
        }

        public double airLpA { get; set; }
        public CAttributeFilter attributeFilter { get; private set; }
        public string code { get; set; }
        public Size connectionSize { get; set; }
        public string description { get; set; }
        public double dpMaxAir { get; set; }
        public double dpMaxLiq { get; set; }
        public double dpMinAir { get; set; }
        public double dpMinLiq { get; set; }
        public double flowAir { get; set; }
        public double flowLiq { get; set; }
        public double ipNumber { get; set; }
        public double ipCmpMode { get; set; }
        public double height { get; set; }
        public InstallationTypes installation { get; set; }
        public bool isAdjustable { get; set; }
        public double length { get; set; }
        public string manufacturer { get; set; }
        public string quickText { get; set; }

        /// <summary>
        /// True only when every criterion is at its reset value; ipCmpMode is not checked since it
        /// only qualifies ipNumber, and negative length or height count as unset, as in their
        /// encoders.
        /// </summary>
        public bool empty
        {
            get
            {
                return string.IsNullOrEmpty(code) &&
                    string.IsNullOrEmpty(description) &&
                    string.IsNullOrEmpty(quickText) &&
                    string.IsNullOrEmpty(manufacturer) &&
                    flowAir == 0 &&
                    flowLiq == 0 &&
                    ipNumber == 0 &&
                    dpMinAir == 0 &&
                    dpMaxAir == 0 &&
                    dpMinLiq == 0 &&
                    dpMaxLiq == 0 &&
                    airLpA == 0 &&
                    installation == InstallationTypes.None &&
                    
                    (!isAdjustable) &&
                    connectionSize.IsEmpty && length <= 0 && height <= 0 && attributeFilter.empty
                    ;
            }
        }

        public static int maxResultsDb { get { return 5000; } }
        public static int maxResultsUI { get { return 300; } }

        /// <summary>
        /// Any criterion without a case here returns an empty string, which addCriteria treats as
        /// unset.
        /// </summary>
        public string this[searchCriteriaId criteria]
        {
            get
            {
                switch (criteria)
                {
                    // custom criteria
                    case searchCriteriaId.scManufacturer:		return this.manufacturer;

                    // standard codes & desc
                    case searchCriteriaId.scCode:				return this.code;
                    case searchCriteriaId.scDescription:		return this.description;
                    case searchCriteriaId.scQuickText:			return this.quickText;

                    // pressures
                    case searchCriteriaId.scAirFlow:			return flowCriteriaAsString(true);
                    case searchCriteriaId.scAirPressureDrop:	return dpCriteriaAsString(true);
                    case searchCriteriaId.scLiqFlow:			return flowCriteriaAsString(false);
                    case searchCriteriaId.scLiqPressureDrop:	return dpCriteriaAsString(false);
                    case searchCriteriaId.scAirEmission:		return airLpACriteriaAsString();
                    case searchCriteriaId.scInstallationType:	return installationCriteriaAsString();
                    case searchCriteriaId.scIsAdjustable:		return isAdjustableCriteriaAsString();
                    case searchCriteriaId.scConnectionSize:		return connectionSizeCriteriaAsString();
                    case searchCriteriaId.scProductLength:		return lengthCriteriaAsString();
                    case searchCriteriaId.scProductHeight:		return heightCriteriaAsString();
                    case searchCriteriaId.scIpMagnitude:        return ipCriteriaAsString();

                    default:
                        break;
                }
                return "";
            }
        }

        /// <summary>
        /// Filters are added in this order on every call, and nothing is cleared first, so the
        /// caller supplies a search without earlier filters if duplicates matter.
        /// </summary>
        public void applyTo(CProductSearch ps)
        {
            if (ps == null) throw new ArgumentNullException("ps");

            // standard codes & desc
            addCriteria(ps, searchCriteriaId.scManufacturer);
            // Quick text takes precedence: code and description are added only when no quick-text
            // filter was added.
            if (!addCriteria(ps, searchCriteriaId.scQuickText))
            {
                addCriteria(ps, searchCriteriaId.scCode);
                addCriteria(ps, searchCriteriaId.scDescription);
            }

            //attribute criteria
            addCriteria(ps, attributeFilter);

            // specials
            addCriteria(ps, searchCriteriaId.scInstallationType);
            addCriteria(ps, searchCriteriaId.scIpMagnitude);
            addCriteria(ps, searchCriteriaId.scConnectionSize);
            addCriteria(ps, searchCriteriaId.scProductLength);
            addCriteria(ps, searchCriteriaId.scProductWidth);
            addCriteria(ps, searchCriteriaId.scProductHeight);
            addCriteria(ps, searchCriteriaId.scIsAdjustable);

            // pressures
            addCriteria(ps, searchCriteriaId.scAirFlow);
            addCriteria(ps, searchCriteriaId.scLiqFlow);
            addCriteria(ps, searchCriteriaId.scAirPressureDrop);
            addCriteria(ps, searchCriteriaId.scLiqPressureDrop);
            addCriteria(ps, searchCriteriaId.scAirEmission);
            addCriteria(ps, searchCriteriaId.scIpType);						
        }

        /// <summary>
        /// Returns whether a filter was added; a null or empty encoding adds nothing.
        /// </summary>
        private bool addCriteria(CProductSearch ps, searchCriteriaId criteriaId)
        {
            string value = this[criteriaId];
            if (!string.IsNullOrEmpty(value))
            {
                ps.addFilter(criteriaId, value);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds one scAttributes filter per attribute with non-empty text, encoded as "id|text",
        /// e.g. id 12 with text "red" gives "12|red"; returns true when at least one was added.
        /// </summary>
        private bool addCriteria(CProductSearch ps, CAttributeFilter attrFilter)
        {
            if (ps == null) throw new ArgumentNullException("ps");
            if (attributeFilter == null) throw new ArgumentNullException("attrFilter");

            int cnt = 0;
            foreach (int id in attrFilter.attributeIds)
            {
                string value = id + "|" + attrFilter[id];
                if (string.IsNullOrEmpty(attrFilter[id])) continue;
                ps.addFilter(searchCriteriaId.scAttributes, value);
                ++cnt;
            }

            return cnt > 0;
        }
		/// <summary>
		/// Called from the constructor; also re-reads CUnits.current, so later encodings use the
		/// units current at that moment.
		/// </summary>
		private void reset()
		{
			code = "";
			description = "";
			quickText = "";
            manufacturer = "";
			flowAir = 0.0;
			flowLiq = 0.0;
            ipNumber = 0.0;
            ipCmpMode = 0.0;
            dpMinAir = 0.0;
			dpMaxAir = 0.0;
			dpMinLiq = 0.0;
			dpMaxLiq = 0.0;
			airLpA = 0.0;
			installation = InstallationTypes.None;
			connectionSize = new Size(0, 0);
			isAdjustable = false;
			m_units = CUnits.current;
            attributeFilter.reset();
		}

		/// <summary>
		/// Encodes "unit|mode|1.0|a|b": a width above 0.5 (at least 1, as Size holds integers)
		/// gives mode 1 with width and height, e.g. Size(20, 40) gives "unit|1|1.0|20|40", while
		/// Size(0, 50) gives "unit|0|1.0|50|0".
		/// </summary>
		private string connectionSizeCriteriaAsString()
		{
			if (this.connectionSize.IsEmpty) return "";

			string val = ((uint)m_units.lengthUnitId).ToString("D");
			if (this.connectionSize.Width > 0.5)
				val += "|1|1.0|" + this.connectionSize.Width + "|" + this.connectionSize.Height;
			else val += "|0|1.0|" + this.connectionSize.Height + "|0";
			
			return val;
		}

        /// <summary>
        /// Non-positive height is unset; otherwise e.g. 2.5 gives "unit|0|1.0|2.5", with the number
        /// formatted in the current culture by string concatenation.
        /// </summary>
        private string heightCriteriaAsString()
		{
            if (height <= 0) return "";

            string unit = ((uint)m_units.lengthUnitId).ToString("D");
            string val = unit + "|0|1.0|" + height;

			return val;
		}

        /// <summary>
        /// Same layout as height, with the length unit id and length, e.g. 1200 gives
        /// "unit|0|1.0|1200".
        /// </summary>
        private string lengthCriteriaAsString()
		{
			if (this.length <= 0) return "";
			
			string unit = ((uint)m_units.lengthUnitId).ToString("D");
			string val = unit + "|0|1.0|" + this.length;
			
			return val;
		}

        /// <summary>
        /// Air and liquid use separate unit ids and values, and zero in the chosen one means unset,
        /// e.g. air flow 120 gives "airUnit|120".
        /// </summary>
        private string flowCriteriaAsString(bool isAir)
		{
            if (this.flowAir == 0 && isAir) return "";
			
			if (this.flowLiq == 0 && !isAir) return "";

            return isAir ? ((uint)m_units.airQvUnitId).ToString("D") + "|" + flowAir : ((uint)m_units.liqQvUnitId).ToString("D") + "|" + flowLiq;
		}

        /// <summary>
        /// The comparison mode is a double and goes first, e.g. mode 1 and IP 54 give "1|54";
        /// ipNumber zero means unset.
        /// </summary>
        private string ipCriteriaAsString()
        {
            if (ipNumber == 0) return "";

            string val = ipCmpMode.ToString() + "|" + ipNumber;

            return val;
        }

        /// <summary>
        /// Unset only when both min and max are zero; otherwise both are sent, e.g. min 0 and max
        /// 50 give "unit|0|50".
        /// </summary>
        private string dpCriteriaAsString(bool isAir)
		{
			if (this.dpMinAir == 0 && this.dpMaxAir == 0 && isAir) return "";
			
			if (this.dpMinLiq == 0 && this.dpMaxLiq == 0 && !isAir) return "";

            return isAir ? ((uint)m_units.airDpUnitId).ToString("D") + "|" + dpMinAir + "|" + dpMaxAir : ((uint)m_units.liqDpUnitId).ToString("D") + "|" + dpMinLiq + "|" + dpMaxLiq;
		}

		/// <summary>
		/// Zero emission is unset; otherwise the text is "unit|value" with the sound-level unit id.
		/// </summary>
		private string airLpACriteriaAsString()
		{
			if (this.airLpA == 0.0) return "";
			
			string units = ((uint)m_units.lpUnitId).ToString("D");
			string val = units + "|" + this.airLpA;
			
			return val;
		}

		/// <summary>
		/// Maps the installation type to a one-letter code; Any, None and any other value give no
		/// filter.
		/// </summary>
		private string installationCriteriaAsString()
		{
			switch (this.installation)
			{
				case InstallationTypes.Any	    : return "";
				case InstallationTypes.Ceiling  : return "C";
				case InstallationTypes.Floor    : return "F";
				case InstallationTypes.Sill     : return "S";
                case InstallationTypes.Wall     : return "W";
                default: return "";
			}
		}

		/// <summary>
		/// Gives null, not an empty string, when not adjustable; addCriteria treats both as unset.
		/// </summary>
		private string isAdjustableCriteriaAsString()
		{
			return (this.isAdjustable ? "1" : null);
		}
	}
}
