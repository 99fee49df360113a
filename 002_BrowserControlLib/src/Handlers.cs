using System.Windows.Forms;

namespace BrowserControlLib
{
  /// <summary>
  /// The selected item arrives typed as object, so handlers cast it themselves.
  /// </summary>
  public delegate void DSelectedChanged(object selectedItem);

  /// <summary>
  /// represents the diagram picture clicked delegate
  /// </summary>
  /// <param name="sender">picture box</param>
  /// <param name="e">mouse event args</param>
  public delegate void diagramPictureClickedDelegate(object sender, MouseEventArgs e);
}
