/*
 * Gives code a typed shortcut to the application's main window as a MainWindow.
 */
using System.Windows;
using System.Windows.Controls;

namespace Litera {
    public partial class App : Application {

    }

    public static class ApplicationExtensions {
        public static MainWindow Wnd(this Application @this) {
            return (MainWindow)@this.MainWindow;
        }
    }
}
