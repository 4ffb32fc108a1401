/*
 * Displays the document statistics that ShowStats passes in as preformatted strings through its
 * properties. Each property reads and writes the text of a named element from the window's markup.
 * The copy handler turns the same values into a plain-text report on the clipboard, and Escape
 * closes the window.
 */
using System.Windows;
using System.Windows.Input;
using System.Text;

namespace Litera.Commands {
    /// <summary>
    /// Interaction logic for StatsWindow.xaml
    /// </summary>
    public partial class StatsWindow : Window {
        public StatsWindow() {
            InitializeComponent();
        }

        /// <summary>
        /// The report starts with a blank line and puts Symbols before Words, which is not the
        /// order of the properties. Each line ends with CRLF.
        /// </summary>
        private void CopyToClipboard(object sender, RoutedEventArgs e) {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("\r\nDocument: {0}\r\n", DocumentName);
            sb.AppendFormat("Lines: {0}\r\n", Lines);
            sb.AppendFormat("Symbols: {0}\r\n", Symbols);
            sb.AppendFormat("Symbols with spaces: {0}\r\n", SymbolsSpaces);
            sb.AppendFormat("Words: {0}\r\n", Words);
            sb.AppendFormat("Author's sheet: {0}\r\n", Sheet);
            Clipboard.SetText(sb.ToString());
        }

        /// <summary>
        /// Each property passes straight through to a named markup element, so the window stores no
        /// values of its own and no conversion takes place.
        /// </summary>
        public string DocumentName {
            get { return name.Text; }
            set { name.Text = value; }
        }

        public string Lines {
            get { return lines.Text; }
            set { lines.Text = value; }
        }

        public string SymbolsSpaces {
            get { return symsSpaces.Text; }
            set { symsSpaces.Text = value; }
        }

        public string Words {
            get { return words.Text; }
            set { words.Text = value; }
        }

        public string Sheet {
            get { return sheet.Text; }
            set { sheet.Text = value; }
        }

        public string Symbols {
            get { return syms.Text; }
            set { syms.Text = value; }
        }

        /// <summary>
        /// KeyUp gives the same Escape-to-close behaviour as the about window.
        /// </summary>
        private void WindowKeyUp(object sender, KeyEventArgs e) {
            if (e.Key == Key.Escape) {
                this.Close();
            }
        }
    }
}
