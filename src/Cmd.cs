/*
 * Declares the application's shared routed UI commands, each created with a menu text, a command
 * name and MainWindow as its owner type. They carry no behaviour: a command binding elsewhere is
 * needed to connect each one to a handler. A command does nothing until such a binding exists. The
 * display text is the label that menus pick up.
 */
using System.Windows.Input;

namespace Litera {
    public static class Cmd {
        public static readonly RoutedUICommand ShowConfig = new RoutedUICommand("Options...", "ShowConfig", typeof(MainWindow));
        public static readonly RoutedUICommand ExitApp    = new RoutedUICommand("Exit",       "ExitApp",    typeof(MainWindow));
        public static readonly RoutedUICommand NewFile    = new RoutedUICommand("New...",     "NewFile",    typeof(MainWindow));
        public static readonly RoutedUICommand OpenFile   = new RoutedUICommand("Open...",    "OpenFile",   typeof(MainWindow));
        public static readonly RoutedUICommand SaveFile   = new RoutedUICommand("Save",       "SaveFile",    typeof(MainWindow));
        public static readonly RoutedUICommand SaveAsFile = new RoutedUICommand("Save As...", "SaveAsFile", typeof(MainWindow));

        /// <summary>
        /// The two selection commands act on the text around the caret rather than on the whole
        /// document.
        /// </summary>
        public static readonly RoutedUICommand SelectWord = new RoutedUICommand("Select Word",     "SelectWord",      typeof(MainWindow));
        public static readonly RoutedUICommand SelectParagraph = new RoutedUICommand("Select Paragraph", "SelectParagraph", typeof(MainWindow));

        /// <summary>
        /// Statistics and About both open modal dialogs owned by the main window.
        /// </summary>
        public static readonly RoutedUICommand ShowStats = new RoutedUICommand("Show Statistics", "ShowStats", typeof(MainWindow));
        public static readonly RoutedUICommand About     = new RoutedUICommand("About Litera",   "About",     typeof(MainWindow));
    }
}
