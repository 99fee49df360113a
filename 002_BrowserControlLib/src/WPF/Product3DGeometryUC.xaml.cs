using System.Windows.Controls;

namespace BrowserControlLib.WPF
{
  /// <summary>
  /// Interaction logic for Product3DGeometryUC.xaml: hosts the WinForms geometry control.
  /// </summary>
  public partial class Product3DGeometryUC : UserControl
  {
    public Product3DGeometryUC()
    {
      InitializeComponent();
    }

    public CGeometryControl GeometryControl { get { return geometryControl; } }
  }
}
