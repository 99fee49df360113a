/*
 * Decides which search criteria the chosen part classes offer, builds a model for each criterion
 * and a WPF view over that model, and copies the entered values into a CProductSearchFilter. A
 * caller takes criteria from AvailableSearchProperties and a model from GetModelForProperty. It
 * hands that model to GetControlForProperty for its view, and after validation passes it to
 * ExtractValues. The model type built for each criterion decides which cast ExtractValues relies
 * on, so the switches in GetModelForProperty and ExtractValues must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using MagiQpdSrv;
using QProductBrowse.Properties;
using QProductBrowse.QProductBrowserForm;
using P = QProductBrowse.QProductBrowserForm.ePropertyTypes;

namespace SharedMethods
{
	/// <summary>
	/// Which search criteria the part classes offer, their models, and how their values go into a
	/// CProductSearchFilter.
	/// </summary>
	internal static class CSearchProperties
	{
		/// <summary>
		/// Criteria every selection offers, whatever its part classes.
		/// </summary>
		private static readonly P[] sm_CommonTypes = { P.Code, P.Description, P.Manufacturer, P.Dimensions };
		private static readonly P[] sm_AirTypes = { P.AirFlow, P.AirDpRange, P.AirMaxSoundLevel, P.AdjustableDp, P.ConnectionSize, P.InstallationPosition };
		private static readonly P[] sm_LiquidTypes = { P.LiquidFlow, P.LiquidDpRange, P.ConnectionSize };
		/// <summary>
		/// Criteria whose single value must parse as a number; CSimpleSearchProperty.ValidateValues
		/// consults this list through IsNumeric.
		/// </summary>
		private static readonly P[] sm_NumericTypes = { P.AirFlow, P.AirDpRange, P.AirMaxSoundLevel, P.LiquidFlow, P.LiquidDpRange, P.InstallationPosition, P.IpClass };
		private static readonly partClassId[] sm_AirClasses = { partClassId.pcAirTerminal, partClassId.pcAirValve, partClassId.pcDiffuser,
			partClassId.pcCeilingDiffuser, partClassId.pcJetDiffuser, partClassId.pcLinearDiffuser };
		private static readonly partClassId[] sm_LiquidClasses = { partClassId.pcPipePort, partClassId.pcDryCooler, partClassId.pcRadiator,
			partClassId.pcValveRegulator, partClassId.pcDXCoolingCoil, partClassId.pcCollector };

		public static bool IsNumeric(P pType)
		{
			return sm_NumericTypes.Contains(pType);
		}

		public static bool IsNumber(string pValue)
		{
			double d;
			// Parses with the current culture, as double.Parse in ExtractValues does, so a value
			// that validates here also parses there.
			return double.TryParse(pValue, out d);
		}

		/// <summary>
		/// The criteria a filter already sets; a null filter sets none.
		/// </summary>
		public static List<P> SearchPropertyTypesByFilter(CProductSearchFilter filter)
		{
			if (filter == null)
				return new List<P>();
			// A criterion counts as set only when its field is non-zero or non-empty, so a flow
			// entered as 0 is reported as unset; a pressure range counts as set when either bound
			// is non-zero.
			Dictionary<P, bool> isSet = new Dictionary<P, bool> {
				{ P.Code, !string.IsNullOrEmpty(filter.code) }, { P.Description, !string.IsNullOrEmpty(filter.description) },
				{ P.Manufacturer, !string.IsNullOrEmpty(filter.manufacturer) }, { P.AirFlow, filter.flowAir != 0 },
				{ P.AirDpRange, filter.dpMinAir != 0 || filter.dpMaxAir != 0 }, { P.AirMaxSoundLevel, filter.airLpA != 0 },
				{ P.LiquidFlow, filter.flowLiq != 0 }, { P.LiquidDpRange, filter.dpMinLiq != 0 || filter.dpMaxLiq != 0 },
				{ P.AdjustableDp, filter.isAdjustable }, { P.ConnectionSize, !filter.connectionSize.IsEmpty },
				{ P.Dimensions, filter.length > 0 || filter.height > 0 }, { P.InstallationPosition, filter.installation != InstallationTypes.None },
				{ P.IpClass, filter.ipNumber != 0 } };
			return isSet.Where(kv => kv.Value).Select(kv => kv.Key).ToList();
		}

		/// <summary>
		/// Air classes offer the air criteria, liquid classes the liquid ones and any other class the
		/// IP class. A criterion is left out while it is ignored or one of its dependencies is not.
		/// </summary>
		public static IEnumerable<CSearchProperty> AvailableSearchProperties(List<int> partClassIds, List<P> ignore)
		{
			// Starts from the common criteria and widens the set per class; a selection mixing an
			// air and a liquid class gets both sets, with ConnectionSize added once.
			HashSet<P> offered = new HashSet<P>(sm_CommonTypes);
			foreach (partClassId pc in partClassIds.Select(id => (partClassId)id))
			{
				if (sm_AirClasses.Contains(pc)) offered.UnionWith(sm_AirTypes);
				else if (sm_LiquidClasses.Contains(pc)) offered.UnionWith(sm_LiquidTypes);
				else offered.Add(P.IpClass);
			}
			// Walks the enum, so results come in declaration order. A dependent criterion passes
			// only when all its dependencies are in ignore, e.g. AirDpRange appears once AirFlow
			// is in ignore; types without dependencies pass because All is true on an empty
			// collection.
			return Enum.GetValues(typeof(P)).Cast<P>()
				.Where(t => offered.Contains(t) && !ignore.Contains(t) && GetDependencies(t).All(ignore.Contains))
				.Select(t => new CSearchProperty(t));
		}

		public static ISearchPropertyModel GetModelForProperty(P pType)
		{
			CSearchProperty sp = new CSearchProperty(pType);
			switch (pType)
			{
				case P.AirDpRange:
				case P.LiquidDpRange:
				// IpClass shares the boundary model so its comparison index can reach ipCmpMode in
				// ExtractValues.
				case P.IpClass:				return new CBoundarySearchProperty(sp);
				case P.ConnectionSize:		return new CSizeProperty(sp, new List<string> { Resources.ConnectionShape_Round, Resources.ConnectionShape_Rectangle });
				// Dimensions get an empty shape list.
				case P.Dimensions:			return new CSizeProperty(sp, new List<string>());
				// Starts as "True", the same string ExtractValues compares with bool.TrueString.
				case P.AdjustableDp:		return new CSimpleSearchProperty(sp) { Value1 = bool.TrueString };
				default:					return new CSimpleSearchProperty(sp);
			}
		}

		/// <summary>
		/// The criteria that must be present for pType to be searched: pressure drop, sound and
		/// adjustment are looked up at a flow.
		/// </summary>
		public static ICollection<P> GetDependencies(P pType)
		{
			switch (pType)
			{
				case P.AirDpRange:
				case P.AirMaxSoundLevel:
				case P.AdjustableDp:		return new P[] { P.AirFlow };
				case P.LiquidDpRange:		return new P[] { P.LiquidFlow };
				default:					return new P[0];
			}
		}

		/// <summary>
		/// Throws FormatException when a numeric value does not parse.
		/// </summary>
		public static void ExtractValues(ISearchPropertyModel pModel, ref CProductSearchFilter filter)
		{
			// Only the cast matching the model GetModelForProperty built for this type is used;
			// the others are null for it.
			CSimpleSearchProperty simple = pModel as CSimpleSearchProperty;
			CBoundarySearchProperty boundary = pModel as CBoundarySearchProperty;
			CSizeProperty size = pModel as CSizeProperty;
			switch (pModel.SearchProp.PropertyType)
			{
				case P.Code:					filter.code = simple.Value1; break;
				case P.Description:				filter.description = simple.Value1; break;
				case P.Manufacturer:			filter.manufacturer = simple.Value1; break;
				case P.AirFlow:					filter.flowAir = double.Parse(simple.Value1); break;
				case P.LiquidFlow:				filter.flowLiq = double.Parse(simple.Value1); break;
				case P.AirMaxSoundLevel:		filter.airLpA = double.Parse(simple.Value1); break;
				case P.AdjustableDp:			filter.isAdjustable = simple.Value1 == bool.TrueString; break;
				// The combo index is shifted by one: index 0, the first position, becomes
				// (InstallationTypes)1.
				case P.InstallationPosition:	filter.installation = (InstallationTypes)(int.Parse(simple.Value1) + 1); break;
				case P.AirDpRange:
					filter.dpMinAir = double.Parse(boundary.Value1);
					filter.dpMaxAir = double.Parse(boundary.Value2);
					break;
				case P.LiquidDpRange:
					filter.dpMinLiq = double.Parse(boundary.Value1);
					filter.dpMaxLiq = double.Parse(boundary.Value2);
					break;
				case P.IpClass:
					// The comparison index goes as it is, 0 for exactly up to 3 for between;
					// Value2 is not read for IpClass.
					filter.ipCmpMode = boundary.SelectedIndex;
					filter.ipNumber = double.Parse(boundary.Value1);
					break;
				case P.ConnectionSize:
					// A round shape sends width 0 and the diameter as height: diameter 125 gives
					// Size(0, 125).
					filter.connectionSize = new System.Drawing.Size(size.SelectedShape == ConnectionShape.eDiameter ? 0 : size.Width, size.Height);
					break;
				case P.Dimensions:
					// Dimensions ignore the shape and copy both numbers.
					filter.length = size.Width;
					filter.height = size.Height;
					break;
			}
		}
	}

	//*************************************************************************

	/// <summary>
	/// Builds the plainest WPF view for a search criterion, bound to a view model over its model.
	/// </summary>
	internal static class CSearchPropertyControlFactory
	{
		/// <summary>
		/// One shared converter: true shows the element, false collapses it.
		/// </summary>
		private static readonly IValueConverter sm_Visibility = new BooleanToVisibilityConverter();

		public static Control GetControlForProperty(P pType, ISearchPropertyModel pModel)
		{
			Control view;
			switch (pType)
			{
				case P.ConnectionSize:
				case P.Dimensions:
					StackPanel sizes = new StackPanel();
					// Three nested bind calls put three bindings on the same ComboBox, since bind
					// returns its argument.
					sizes.Children.Add(bind(bind(bind(new ComboBox(), ItemsControl.ItemsSourceProperty, "ConnectionShapes"),
						Selector.SelectedIndexProperty, "SelectedIndex"), UIElement.VisibilityProperty, "ComboBoxVisible", sm_Visibility));
					sizes.Children.Add(dimensionRow("Width"));
					sizes.Children.Add(dimensionRow("HeightOrDiameter"));
					// Size views return here with their own CSizeParamVM and skip the common view
					// model set at the end.
					return new ContentControl { Content = sizes, DataContext = new CSizeParamVM(pModel as CSizeProperty) };
				case P.Code:
				case P.Description:
				case P.Manufacturer:
					view = bind(new TextBox(), TextBox.TextProperty, "Value1");
					break;
				case P.AdjustableDp:
					view = bind(new CheckBox { Content = Resources.PropertyCheckBoxText_DpAdjustable }, ToggleButton.IsCheckedProperty, "Value1");
					break;
				case P.InstallationPosition:
					view = bind(new ComboBox { ItemsSource = new string[] { Resources.InstallationPositions_Ceiling, Resources.InstallationPositions_Floor,
						Resources.InstallationPositions_Sill, Resources.InstallationPositions_Wall } }, Selector.SelectedIndexProperty, "Value1");
					break;
				default:
					StackPanel values = new StackPanel { Orientation = Orientation.Horizontal };
					values.Children.Add(bind(new TextBox { MinWidth = 60 }, TextBox.TextProperty, "Value1"));
					// The dash, second value and unit show or hide through view-model flags, so
					// one layout serves single values, ranges and unitless numbers.
					values.Children.Add(bind(new TextBlock { Text = " - " }, UIElement.VisibilityProperty, "Value2Visible", sm_Visibility));
					values.Children.Add(bind(bind(new TextBox { MinWidth = 60 }, TextBox.TextProperty, "Value2"), UIElement.VisibilityProperty, "Value2Visible", sm_Visibility));
					values.Children.Add(bind(bind(new TextBlock(), TextBlock.TextProperty, "Unit"), UIElement.VisibilityProperty, "UnitVisible", sm_Visibility));
					StackPanel panel = new StackPanel();
					panel.Children.Add(bind(bind(bind(new ComboBox(), ItemsControl.ItemsSourceProperty, "ComparisonItems"),
						Selector.SelectedIndexProperty, "SelectedComboIndex"), UIElement.VisibilityProperty, "ComparisonItemsVisible", sm_Visibility));
					panel.Children.Add(values);
					view = new ContentControl { Content = panel };
					break;
			}
			// Every other view gets one CSearchParamCommonVM as DataContext, which its nested
			// controls inherit.
			view.DataContext = new CSearchParamCommonVM(pModel);
			return view;
		}

		private static StackPanel dimensionRow(string pDimension)
		{
			StackPanel row = new StackPanel { Orientation = Orientation.Horizontal };
			// Paths such as Width.Caption read sub-objects of CSizeParamVM named after the
			// dimension.
			row.Children.Add(bind(new TextBlock(), TextBlock.TextProperty, pDimension + ".Caption"));
			row.Children.Add(bind(new TextBox { MinWidth = 60 }, TextBox.TextProperty, pDimension + ".Value"));
			row.Children.Add(bind(new TextBlock(), TextBlock.TextProperty, pDimension + ".Unit"));
			return bind(row, UIElement.VisibilityProperty, pDimension + ".Visible", sm_Visibility);
		}

		private static T bind<T>(T pElement, DependencyProperty pProperty, string pPath, IValueConverter pConverter = null) where T : FrameworkElement
		{
			// Writes back to the source on every keystroke and shows the source's data errors on
			// the control; with no converter the value passes unchanged.
			pElement.SetBinding(pProperty, new Binding(pPath) { Converter = pConverter, ValidatesOnDataErrors = true, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
			return pElement;
		}
	}
}
