/*
 * Implements the editing commands on the main window's RichTextBox. Paste inserts only plain text
 * at the caret. SelectWord and SelectParagraph build a selection from the text of the run that
 * holds the caret, so a selection never reaches past that run.
 */
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows;

namespace Litera.Commands {
    public sealed class EditCommands : CommandBag<EditCommands> {
        public void Paste() {
            RichTextBox rtb = App.Current.Wnd().ObtainEditor();
            string data = string.Empty;
            // Rich text from the clipboard is converted to plain text by loading it into a Windows
            // Forms RichTextBox, which drops all formatting.
            if (Clipboard.ContainsText(TextDataFormat.Rtf)) {
                using (System.Windows.Forms.RichTextBox converter = new System.Windows.Forms.RichTextBox() { Rtf = Clipboard.GetText(TextDataFormat.Rtf) }) {
                    data = converter.Text;
                }
            } else {
                data = Clipboard.GetText();
            }
            // The range is empty and sits at the caret, so setting its Text inserts the data
            // there. The current selection is not replaced.
            TextRange range = new TextRange(rtb.CaretPosition.GetPositionAtOffset(0), rtb.CaretPosition.GetPositionAtOffset(0));
            range.Text = data;
        }

        public void SelectWord() {
            RichTextBox rtb = App.Current.Wnd().ObtainEditor();
            TextPointer caret = rtb.CaretPosition;
            string backwards = caret.GetTextInRun(LogicalDirection.Backward);
            string forwards = caret.GetTextInRun(LogicalDirection.Forward);

            int countFrom = 0;
            int countTo = forwards.Length;

            // Walks left from the caret until a separator is found. For "hello wor|ld!" the count
            // is 3.
            for (int i = backwards.Length - 1; i >= 0; i--) {
                char c = backwards[i];
                if (IsNonWord(c)) {
                    break;
                } else {
                    countFrom++;
                }
            }

            // Walks right until a separator; for "ld!" the end is 2, so "world" is selected. With
            // no separator the selection runs to the end of the run.
            for (int i = 0; i < forwards.Length; i++) {
                char c = forwards[i];
                if (IsNonWord(c)) {
                    countTo = i;
                    break;
                }
            }

            TextPointer from = caret.GetPositionAtOffset(-countFrom, LogicalDirection.Backward);
            TextPointer to = caret.GetPositionAtOffset(countTo, LogicalDirection.Forward);

            rtb.Selection.Select(from, to);
        }

        public void SelectParagraph() {
            RichTextBox rtb = App.Current.Wnd().ObtainEditor();
            TextPointer caret = rtb.CaretPosition;
            string backwards = caret.GetTextInRun(LogicalDirection.Backward);
            string forwards = caret.GetTextInRun(LogicalDirection.Forward);

            // The paragraph is taken to be the whole run around the caret, because offsets equal
            // the run text lengths on each side.
            TextPointer from = caret.GetPositionAtOffset(-backwards.Length, LogicalDirection.Backward);
            TextPointer to = caret.GetPositionAtOffset(forwards.Length, LogicalDirection.Forward);

            rtb.Selection.Select(from, to);
        }

        /// <summary>
        /// Whitespace and the listed punctuation end a word. Letters, digits and every character
        /// not listed count as part of a word.
        /// </summary>
        private bool IsNonWord(char c) {
            return      c == ' ' || c == '\t' || c == '\r' || c == '\n'
                    ||  c == '.' || c == ',' || c == ':' || c == ';' || c == '!' || c == '?'
                    ||  c == '(' || c == ')' || c == '{' || c == '}' || c == '[' || c == ']' || c == '<' || c == '>'
                    ||  c == '+' || c == '*' || c == '&' || c == '\'' || c == '/';

        }
    }
}
