using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BrowserControlLib.WPF
{
  /// <summary>
  /// Interaction logic for ProductDiagramsUC.xaml. The DataContext is a process view model; its
  /// image sizes and click point are written by name.
  /// </summary>
  public partial class ProductDiagramsUC : UserControl
  {
    public ProductDiagramsUC()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Writes the sizes of the two image areas into the view model, which redraws the images.
    /// </summary>
    public void RefreshImageSizes()
    {
      if (DataContext == null) return;
      setVmValue("DiagramImageSize", new System.Drawing.Size((int)DiagramArea.ActualWidth, (int)DiagramArea.ActualHeight));
      setVmValue("SoundSpectrumImageSize", new System.Drawing.Size((int)SoundArea.ActualWidth, (int)SoundArea.ActualHeight));
    }

    private void setVmValue(string name, object value)
    {
      DataContext.GetType().GetProperty(name).SetValue(DataContext, value, null);
    }

    #region control event handlers
    private void ImageArea_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      RefreshImageSizes();
    }

    private void DiagramImg_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      // Y comes last: setting it applies the click.
      var pt = e.GetPosition(DiagramImg);
      setVmValue("DiagramClickPointX", (int)pt.X);
      setVmValue("DiagramClickPointY", (int)pt.Y);
    }
    #endregion
  }
}
