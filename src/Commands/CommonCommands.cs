/*
 * Holds the general application actions: the options window, exit, text statistics and the about
 * box. Exit asks FileCommands to settle unsaved changes first. ShowStats reads the editor's plain
 * text and fills a StatsWindow with the counts.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.IO;
using Litera.Configuration;

namespace Litera.Commands {
    public sealed class CommonCommands : CommandBag<CommonCommands> {
        public void ShowConfig() {
            new OptionsWindow() { Owner = App.Current.MainWindow }.Show();
        }

        public void Exit() {
            // The application shuts down only if the save prompt or autosave did not cancel or
            // fail.
            if (FileCommands.Instance.SaveIfNeeded()) {
                App.Current.Shutdown();
            }
        }

        public void ShowStats() {
            RichTextBox rtb = App.Current.Wnd().ObtainEditor();
            TextRange docRange = new TextRange(rtb.Document.ContentStart, rtb.Document.ContentEnd);

            string text = docRange.Text;

            int syms = 0;
            int words = 0;
            int lines = 0;

            // A word is counted when a space, tab, CR or LF ends a run of other characters.
            // Symbols counts every character that is not one of these four.
            bool lastWasWordChar = false;

            for (int i = 0; i < text.Length; i++) {
                char c = text[i];
                if (c == ' ' || c == '\t' || c == '\r' || c == '\n') {
                    // Lines counts LF characters only. For "ab cd\r\n" the result is 4 symbols, 2
                    // words, 1 line and 7 symbols with spaces.
                    if (c == '\n') {
                        lines++;
                    }
                    if (lastWasWordChar) {
                        lastWasWordChar = false;
                        words++;
                    }
                } else {
                    syms++;
                    lastWasWordChar = true;
                }
            }

            // Sheet is the full length including whitespace divided by 40000 and rounded to two
            // decimals: 100000 characters give 2.5.
            StatsWindow sw = new StatsWindow () {
                DocumentName = Config.Instance.HasDocument ? new FileInfo(Config.Instance.LastDocument).Name : "(not saved)",
                Lines = lines.ToString(),
                Words = words.ToString(),
                Symbols = syms.ToString(),
                SymbolsSpaces = text.Length.ToString(),
                Sheet = Math.Round(text.Length / 40000.0, 2).ToString()
            };

            sw.Owner = App.Current.Wnd();
            sw.ShowDialog();
        }

        public void ShowAbout() {
            new AboutWindow() { Owner = App.Current.Wnd() }.ShowDialog();
        }
    }
}
