/*
 * Runs the full-screen editor around the RichTextBox rtb, with the shared Config instance as its
 * data context. Routed-command handlers only forward to singleton CommandBag objects for file,
 * edit and common actions. On every idle pass of the dispatcher thread, the caret's line and
 * column are written to lineCol. Each text change marks the file dirty and, when Config allows,
 * swaps a just-typed hyphen or straight quote for a typographic dash or quote.
 */
using System.Windows;
using System.Windows.Input;
using System;
using System.Windows.Controls;
using Litera.Commands;
using Litera.Configuration;
using System.Windows.Interop;
using System.Windows.Documents;

namespace Litera
{
    /// <summary>
    /// MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public Thickness Zero
        {
            get { return new Thickness(0, 0, 0, 0); }
        }

        public MainWindow()
        {
            // InitializeComponent must come first, since the lines below use rtb and other
            // elements built from the XAML.
            InitializeComponent();
            InitializeEnvironment();

            // These settings make the window borderless, maximized, topmost and absent from the
            // taskbar, so it covers the screen.
            this.WindowState = System.Windows.WindowState.Maximized;
            this.WindowStyle = System.Windows.WindowStyle.None;
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            this.ShowInTaskbar = false;
            this.Topmost = true;
            rtb.Focus();

            // Runs on every idle pass and is never detached, so the position shown stays current
            // after any edit or caret move.
            ComponentDispatcher.ThreadIdle += delegate(object o, EventArgs ev)
            {
                int tmpStart;
                rtb.CaretPosition.GetLineStartPosition(-Int32.MaxValue, out tmpStart);

                // The offset is counted in TextPointer symbols from the start of the caret's line,
                // so element edges count as well as characters.
                int caretOffset = rtb.CaretPosition.GetLineStartPosition(0).GetOffsetToPosition(rtb.CaretPosition);

                if (tmpStart == 0)
                {
                    caretOffset = caretOffset - 1;
                }
                lineCol.Text = string.Format("{0} - {1}", -tmpStart + 1, caretOffset + 1);

            };

            Litera.HintManager.ContextMenuHint();
        }

        /// <summary>
        /// Dirty is cleared after Initialize, so the editor starts out marked as unchanged.
        /// </summary>
        private void InitializeEnvironment()
        {
            this.DataContext = Config.Instance;
            
            CommandBag<FileCommands>.Instance.Initialize();
            CommandBag<FileCommands>.Instance.Dirty = false;
        }

        void ShowConfig(object sender, ExecutedRoutedEventArgs e)
        {
            CommandBag<CommonCommands>.Instance.ShowConfig();
        }

        void Exit(object sender, ExecutedRoutedEventArgs e)
        {
            CommandBag<CommonCommands>.Instance.Exit();
        }

        void NewFile(object sender, ExecutedRoutedEventArgs e)
        {
            CommandBag<FileCommands>.Instance.NewFile();
        }

        void OpenFile(object sender, ExecutedRoutedEventArgs e)
        {
            CommandBag<FileCommands>.Instance.OpenFile();
        }

        void SaveFile(object sender, ExecutedRoutedEventArgs e)
        {
            CommandBag<FileCommands>.Instance.SaveFile();
        }

        void SaveAsFile(object sender, ExecutedRoutedEventArgs e)
        {
            CommandBag<FileCommands>.Instance.SaveAs();
        }

        void Paste(object sender, ExecutedRoutedEventArgs e)
        {
            CommandBag<EditCommands>.Instance.Paste();
        }

        void SelectWord(object sender, ExecutedRoutedEventArgs e)
        {
            CommandBag<EditCommands>.Instance.SelectWord();
        }

        void SelectParagraph(object sender, ExecutedRoutedEventArgs e)
        {
            CommandBag<EditCommands>.Instance.SelectParagraph();
        }

        void ShowStats(object sender, ExecutedRoutedEventArgs e)
        {
            CommandBag<CommonCommands>.Instance.ShowStats();
        }

        void About(object sender, ExecutedRoutedEventArgs e)
        {
            CommandBag<CommonCommands>.Instance.ShowAbout();
        }

        void Idle(object sender, ExecutedRoutedEventArgs e)
        {
        }

        void ClickLabel(object sender, MouseButtonEventArgs e)
        {
            HideLabel();
        }

        /// <summary>
        /// One overlay serves all messages, so a new call replaces the text shown, and ClickLabel
        /// keeps the default footer's promise by hiding it.
        /// </summary>
        public void ShowLabel(string text, string header = "Information", string footer = "Click this window to close it")
        {
            infoMainContent.Text = text;
            infoHeader.Text = header;
            infoFooter.Text = footer;
            infoLabel.Visibility = Visibility.Visible;
        }
        public void HideLabel()
        {
            infoLabel.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Uses separate elements from ShowLabel, so an error can show alongside an info message.
        /// </summary>
        public void ShowErrorLabel(string text, string header = "Error", string footer = "Click this window to close it")
        {
            errorContent.Text = text;
            errorHeader.Text = header;
            errorFooter.Text = footer;

            errorLabel.Visibility = Visibility.Visible;
        }
        public void HideErrorLabel()
        {
            errorLabel.Visibility = Visibility.Hidden;
        }

        public RichTextBox ObtainEditor()
        {
            return rtb;
        }

        /// <summary>
        /// Gives a zero size until the grid has been laid out once.
        /// </summary>
        public Size ObtainRenderSize()
        {
            return grid.RenderSize;
        }

        //Focus can be moved away from the editor if this event is not caught 
        private void EditorLostFocus(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
        }

        private void ClickErrorLabel(object sender, MouseButtonEventArgs e)
        {
            HideErrorLabel();
        }

        private void DocumentTextChanged(object sender, TextChangedEventArgs e)
        {
            // Dirty is set before the AutoReplace check, so any change, including the replacement
            // made below, marks the file dirty.
            CommandBag<FileCommands>.Instance.Dirty = true;
            if (!Config.Instance.AutoReplace)
            {
                return;
            }

            var cfg = Config.Instance;

            // Only the current run is read, so a character on the far side of a formatting
            // boundary is not seen.
            var textBefore = rtb.CaretPosition.GetTextInRun(LogicalDirection.Backward);
            string found = null;

            var deleteCount = 0;

            var textLen = textBefore.Length;

            if (textLen > 1)
            {
                // Both characters are deleted on a match, but the first is put back in front of
                // the replacement, so only the second one changes.
                textBefore = textBefore.Substring(textBefore.Length - 2, 2);

                deleteCount = -2;

                // A hyphen followed by a space or tab becomes a dash: 'a - ' becomes 'a – ',
                // keeping that space or tab.
                if (cfg.LongDash && textBefore[0] == '-')
                {
                    if (textBefore[1] == ' ' || textBefore[1] == '\t')
                    {
                        found = "–" + textBefore[1];
                    }
                }

                // English forms are tried before Russian ones. After whitespace, '[' or '(', a
                // straight quote opens, so '(' then a quote gives '(“'. After a letter or digit it
                // closes, so 'd' then a quote gives 'd”'.
                if (cfg.QuotesEng && textBefore[1] == '"' && IsAllowedChar(textBefore[0]))
                {
                    found = textBefore[0] + "“";
                }
                else if (cfg.QuotesEng && textBefore[1] == '"' && Char.IsLetterOrDigit(textBefore[0]))
                {
                    found = textBefore[0] + "”";
                }
                else if (cfg.QuotesRus && textBefore[1] == '"' && IsAllowedChar(textBefore[0]))
                {
                    found = textBefore[0] + "«";
                }
                else if (cfg.QuotesRus && textBefore[1] == '"' && (Char.IsLetterOrDigit(textBefore[0]) || Char.IsPunctuation(textBefore[0])))
                {
                    // The Russian closing form also accepts punctuation before the quote, so '!'
                    // then a quote gives '!»'. Any other preceding character gives no replacement.
                    found = textBefore[0] + "»";
                }
            }
            else if (textLen == 1)
            {
                // A one-character run has no preceding character to check, so a lone hyphen
                // becomes a dash at once and a lone quote always opens.
                textBefore = textBefore.Substring(textBefore.Length - 1, 1);

                deleteCount = -1;

                if (cfg.LongDash && textBefore == "-")
                {
                    found = "–";
                }
                if (cfg.QuotesEng && textBefore == "\"")
                {
                    found = "“";
                }
                else if (cfg.QuotesRus && textBefore == "\"")
                {
                    found = "«";
                }
            }

            // An empty run, or text that matches no pattern, leaves found null and the text
            // untouched.
            if (found != null)
            {
                rtb.BeginChange();
                // Deletes the typed characters and inserts the replacement inside one change
                // block, so both count as one edit. The inserted text never ends in a hyphen plus
                // space or tab, or in a straight quote, so the TextChanged it raises makes no
                // further replacement.
                rtb.CaretPosition.DeleteTextInRun(deleteCount);
                rtb.CaretPosition = rtb.CaretPosition.GetPositionAtOffset(0, LogicalDirection.Forward);
                rtb.CaretPosition.InsertTextInRun(found);
                rtb.EndChange();
            }
        }

        /// <summary>
        /// These are the characters after which a straight quote counts as opening.
        /// </summary>
        bool IsAllowedChar(char c)
        {
            return c == ' ' || c == '\n' || c == '\r' || c == '\t' || c == '[' || c == '(';
        }

    }

}
