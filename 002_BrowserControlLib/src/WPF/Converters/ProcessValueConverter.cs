using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using BrowserControlLib.WPF.ViewModels;

namespace BrowserControlLib.WPF.Converters
{
  /// <summary>
  /// Picks the entry of one process from a ProductDataInputVM dictionary: values are the
  /// dictionary and the process id.
  /// </summary>
  public class ProcessValueConverter : IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      var entries = values[0] as Dictionary<int, ProductDataInputValueVM>;
      if (entries == null || !(values[1] is IConvertible)) return null;
      ProductDataInputValueVM entry;
      entries.TryGetValue(System.Convert.ToInt32(values[1]), out entry);
      return entry;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
