// Stand-in for Keyoti's find-and-replace popup (assembly Keyoti4.RapidFindReplace.WPF), a paid
// package that no registry of ours serves. MainWindow.xaml places the control and nothing calls
// any member of it, so this is a plain WPF control that does nothing.
using System.Windows.Controls;

namespace Keyoti.RapidFindReplace.WPF {
    public class RapidFindReplacePopupControl : Control {
    }
}
