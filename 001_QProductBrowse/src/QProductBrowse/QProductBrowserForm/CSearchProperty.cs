using System.Collections.Generic;
using QProductBrowse.Common;
using QProductBrowse.Properties;
using SharedMethods;

namespace QProductBrowse.QProductBrowserForm
{
	/// <summary>
	/// One search criterion type and its captions. None is the placeholder entry of the combo.
	/// </summary>
	public class CSearchProperty
	{
		public CSearchProperty(ePropertyTypes pPropertyType)
		{
			PropertyType = pPropertyType;
		}

		public ePropertyTypes PropertyType { get; private set; }

		public string DisplayName
		{
			get
			{
				if (PropertyType == ePropertyTypes.None)
					return Resources.AddNewSearchCriteria;
				return Resources.ResourceManager.GetString("PropertyName_" + PropertyType, Resources.Culture);
			}
		}

		public string DisplaySubName
		{
			get { return PropertyType == ePropertyTypes.AdjustableDp ? Resources.PropertyCaption_DpCanBeAdjusted : ""; }
		}

		/// <summary>
		/// The units of CUnits.current, in which CProductSearchFilter sends the values.
		/// </summary>
		public string DisplayUnit
		{
			get
			{
				MagiQpdSrv.unitId unit;
				switch (PropertyType)
				{
					case ePropertyTypes.AirFlow:			unit = CUnits.current.airQvUnitId; break;
					case ePropertyTypes.LiquidFlow:			unit = CUnits.current.liqQvUnitId; break;
					case ePropertyTypes.AirDpRange:			unit = CUnits.current.airDpUnitId; break;
					case ePropertyTypes.LiquidDpRange:		unit = CUnits.current.liqDpUnitId; break;
					case ePropertyTypes.AirMaxSoundLevel:	return Units.Units_LpA_Short;
					default:								return "";
				}
				string label = "";
				MagiQpdSrv.CUnits.getUnitLabel(unit, ref label);
				return label;
			}
		}
	}

	/// <summary>
	/// A criterion with one typed value.
	/// </summary>
	internal class CSimpleSearchProperty : ISearchPropertyModel
	{
		public CSimpleSearchProperty(CSearchProperty pSearchProp)
		{
			SearchProp = pSearchProp;
			Reset();
		}

		public CSearchProperty SearchProp { get; set; }

		public string Value1 { get; set; }

		/// <summary>
		/// Numeric criteria need a number; the others take any value.
		/// </summary>
		public bool ValidateValues(out string error)
		{
			error = string.Empty;
			if (!CSearchProperties.IsNumeric(SearchProp.PropertyType) || CSearchProperties.IsNumber(Value1))
				return true;
			error = string.Format(Resources.Search_Invalid_Value, SearchProp.DisplayName, Value1);
			return false;
		}

		public void Reset()
		{
			Value1 = "";
		}
	}

	/// <summary>
	/// A numeric criterion compared with one value, or with a range when the last comparison item
	/// is selected. Built on a simple property, Value1 is that property's value.
	/// </summary>
	internal class CBoundarySearchProperty : ISearchPropertyModel
	{
		private CSimpleSearchProperty m_Value1Model;

		public CBoundarySearchProperty(CSearchProperty pSearchProp) : this(new CSimpleSearchProperty(pSearchProp))
		{
		}

		public CBoundarySearchProperty(CSimpleSearchProperty pValue1Model)
		{
			m_Value1Model = pValue1Model;
			Value2 = "";
		}

		public CSearchProperty SearchProp
		{
			get { return m_Value1Model.SearchProp; }
			set { m_Value1Model.SearchProp = value; }
		}

		public string Value1
		{
			get { return m_Value1Model.Value1; }
			set { m_Value1Model.Value1 = value; }
		}

		public string Value2 { get; set; }

		/// <summary>
		/// Index into ComparisonItems: exactly, bigger, smaller, between.
		/// </summary>
		public int SelectedIndex { get; set; }

		public IEnumerable<string> ComparisonItems
		{
			get
			{
				return new string[] { Resources.BoundarySearchProperty_IsExactly, Resources.BoundarySearchProperty_IsBigger,
					Resources.BoundarySearchProperty_IsSmaller, Resources.BoundarySearchProperty_IsBetween };
			}
		}

		/// <summary>
		/// A range needs two numbers, the first below the second.
		/// </summary>
		public bool ValidateValues(out string error)
		{
			if (!m_Value1Model.ValidateValues(out error))
				return false;
			if (SelectedIndex != 3)
				return true;
			if (!CSearchProperties.IsNumber(Value2))
				error = string.Format(Resources.Search_Invalid_Value, SearchProp.DisplayName, Value2);
			else if (double.Parse(Value1) >= double.Parse(Value2))
				error = Resources.Search_Incorrect_Value_Pair;
			return error.Length == 0;
		}

		public void Reset()
		{
			m_Value1Model.Reset();
			Value2 = "";
		}
	}

	/// <summary>
	/// A size in millimetres: width and height, or a diameter (kept in Height) when the round
	/// connection shape is selected.
	/// </summary>
	internal class CSizeProperty : ISearchPropertyModel
	{
		public CSizeProperty(CSearchProperty pSearchProp, List<string> pConnectionShapes)
		{
			SearchProp = pSearchProp;
			ConnectionShapes = pConnectionShapes;
			SelectedShape = ConnectionShape.eWidthHeight;
		}

		public CSearchProperty SearchProp { get; set; }

		public List<string> ConnectionShapes { get; private set; }

		public ConnectionShape SelectedShape { get; set; }

		public int Width { get; set; }

		public int Height { get; set; }

		public bool ValidateValues(out string error)
		{
			error = string.Empty;
			if (Height > 0 && (Width > 0 || SelectedShape == ConnectionShape.eDiameter))
				return true;
			error = string.Format(Resources.Search_Invalid_Value, SearchProp.DisplayName, Width + " x " + Height);
			return false;
		}

		public void Reset()
		{
			Width = 0;
			Height = 0;
		}
	}
}
