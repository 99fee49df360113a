using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace BrowserControlLib.WPF.Converters
{
  /// <summary>
  /// Shows a System.Drawing.Image in a WPF Image: the picture is passed on as PNG.
  /// </summary>
  public class ImageToImageSourceConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var img = value as System.Drawing.Image;
      if (img == null) return null;
      var ms = new MemoryStream();
      img.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
      ms.Position = 0;
      var bmp = new BitmapImage();
      bmp.BeginInit();
      bmp.CacheOption = BitmapCacheOption.OnLoad;
      bmp.StreamSource = ms;
      bmp.EndInit();
      return bmp;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
