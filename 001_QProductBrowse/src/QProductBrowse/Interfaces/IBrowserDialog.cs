/*
 * Contract for a dialog shown with browse settings that returns a bool and raises settingsUpdated.
 */
namespace QProductBrowse.Interfaces {
    using System.Windows.Forms;

    internal interface IBrowserDialog {
        bool showDialog(QProductBrowse.CBrowseSettings settings);
        event MethodInvoker settingsUpdated;
    }
}
