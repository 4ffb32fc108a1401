/*
 * Owns the one open document: its file, its Dirty flag, and the moves of plain text between the
 * editor and disk. Initialize must run once the main window's editor exists. It hooks dispatcher
 * idle for autosave and may reload the last document from Config. Open, New and Exit first call
 * SaveIfNeeded, which prompts for or autosaves pending changes. Save goes to SaveAs when there is
 * no file path. Every path that writes to disk ends in InternalSaveFile, and every successful load
 * or save clears Dirty. InternalSetCurrentDocument also writes the path back to
 * Config.LastDocument.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Litera.Configuration;
using Microsoft.Win32;
using DataFormats = System.Windows.DataFormats;

namespace Litera.Commands {
    public sealed class FileCommands : CommandBag<FileCommands> {
        /// <summary>
        /// Null until a file has been loaded, created or saved under a name. Autosave and QuickSave
        /// need it to be set.
        /// </summary>
        public FileInfo CurrentDocument { get; private set; }
        /// <summary>
        /// This class only ever clears the flag, after a successful load or save. Setting it to
        /// true has to be done by other code in the assembly.
        /// </summary>
        public bool Dirty { get; internal set; }

        const string FILTER = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
        readonly SaveFileDialog saveFile = new SaveFileDialog() {
            Title = "Save File",
            Filter = FILTER
        };
        /// <summary>
        /// Starts at DateTime's default minimum, so the first idle check after a change saves at
        /// once.
        /// </summary>
        DateTime lastSave;

        public FileCommands() {
            
        }

        public void Initialize() {
            System.Windows.Interop.ComponentDispatcher.ThreadIdle += new EventHandler(this.Idle);

            // AutoLoad reopens the last document at startup. If that load fails, LastDocument is
            // cleared so the next start does not try the same file again.
            if (Config.Instance.AutoLoad && Config.Instance.HasDocument) {
                if (!this.InternalLoad(new FileInfo(Config.Instance.LastDocument))) {
                    Config.Instance.LastDocument = null;
                    return;
                }
                this.CurrentDocument = new FileInfo(Config.Instance.LastDocument);
            }
        }

        /// <summary>
        /// Runs on every dispatcher idle tick; autosaves at most once a minute, and only when
        /// there are changes and a file name.
        /// </summary>
        private void Idle(object sender, EventArgs e) {
            if (this.Dirty && Config.Instance.AutoSave && this.CurrentDocument != null) {
                // lastSave is updated even when AutoSaveFile fails. A failing autosave therefore
                // shows its error no more than about once a minute.
                if ((DateTime.Now - this.lastSave).TotalSeconds > 60) {
                    this.AutoSaveFile();
                    this.lastSave = DateTime.Now;
                }
            }
        }

        public void OpenFile() {
            if (!this.SaveIfNeeded())
                return;

            OpenFileDialog openFile = new OpenFileDialog() {
                Title = "Open File",
                Filter = FILTER,
                RestoreDirectory = true,
                Multiselect = false,
                CheckFileExists = true,
                CheckPathExists = true,
                ShowReadOnly = false
            };

            // ShowDialog returns a nullable bool, so comparing with true treats both cancel and
            // null as no choice.
            if (openFile.ShowDialog(App.Current.MainWindow) == true) {
                this.InternalLoad(new FileInfo(openFile.FileName));
            }
        }

        /// <summary>
        /// Replaces the whole editor content with the file read as plain text. On any exception it
        /// shows an error label, returns false, and leaves CurrentDocument and Dirty unchanged.
        /// </summary>
        private bool InternalLoad(FileInfo fi) {
            RichTextBox rtb = App.Current.Wnd().ObtainEditor();
            try {
                using (FileStream fs = File.OpenRead(fi.FullName)) {
                    TextRange documentRange = new TextRange(rtb.Document.ContentStart, rtb.Document.ContentEnd);
                    documentRange.Load(fs, DataFormats.Text);
                }

                this.InternalSetCurrentDocument(fi);
                return true;
            } catch (Exception ex) {
                App.Current.Wnd().ShowErrorLabel(string.Format("We are unable to open a file \"{0}\" because of an error: {1}", fi.Name, ex.Message), "Open File", "Click this window to close it");
                return false;
            }
        }

        /// <summary>
        /// Performs some actions if the document is not saved.
        /// </summary>
        /// <returns>true if user decided to proceed and saving process has not failed. false if user decided to stop or saving process failed.</returns>
        public bool SaveIfNeeded() {
            // The user is prompted when autosave is off or the document has no path yet, so
            // autosave cannot cover it.
            if (Dirty && (!Config.Instance.AutoSave || CurrentDocument == null)) {
                // manual save mode
                MessageBoxResult result = MessageBox.Show(App.Current.Wnd(), "Current file is not saved. Do you want to save this file?", "Save File", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                // && binds tighter than ||. The method returns false for Cancel, or for Yes when
                // the save fails or is cancelled. No returns true and the changes are discarded.
                if (result == MessageBoxResult.Yes && !this.SaveFile()
                    || result == MessageBoxResult.Cancel) {
                    return false;
                }
                return true;
            }
            // In autosave mode with a known path, the save happens silently, and a failed save
            // stops the caller.
            if (Dirty && Config.Instance.AutoSave) {
                // autosave mode
                if (!QuickSave()) {
                    return false;
                }
            }
            return true;
        }

        public void NewFile() {
            if (!this.SaveIfNeeded())
                return;

            // An open dialog with CheckFileExists off lets the user type a name that does not
            // exist yet. Names of existing files are then rejected below.
            OpenFileDialog newFile = new OpenFileDialog() {
                Title = "New File",
                Filter = FILTER,
                RestoreDirectory = true,
                Multiselect = false,
                CheckPathExists = true,
                CheckFileExists = false,
                ShowReadOnly = false,
                DefaultExt = "txt",
                FileName = "unnamed.txt"
            };

            if (newFile.ShowDialog(App.Current.MainWindow) == true) {
                FileInfo newFileFi = new FileInfo(newFile.FileName);
                if (newFileFi.Exists) {
                    App.Current.Wnd().ShowErrorLabel(string.Format("We are unable to create a new file named \"{0}\". Please choose a different file name.", newFileFi.Name), "New File", "Click this window to close it");
                    return;
                }

                try {
                    // Creates an empty file and releases its handle before loading it. Loading the
                    // empty file clears the editor and makes the new file current.
                    File.Create(newFile.FileName).Close();
                    this.InternalLoad(newFileFi);
                    this.InternalSetCurrentDocument(newFileFi);
                } catch (Exception ex) {
                    App.Current.Wnd().ShowErrorLabel(String.Format("An unexpected error occured while creating a file named \"{0}\": {1}", newFileFi.Name, ex.Message), "New File", "Click this window to close it"); 
                }
            }
        }

        public bool SaveAs() {
            // The dialog is filled in with the current file's full path, or left empty for an
            // unnamed document.
            SaveFileDialog sfd = new SaveFileDialog() {
                Title = "Save File",
                Filter = FILTER,
                RestoreDirectory = true,
                CheckPathExists = true,
                DefaultExt = "txt",
                FileName = CurrentDocument != null ? CurrentDocument.FullName : null
            };

            if (sfd.ShowDialog(App.Current.MainWindow) == true) {
                FileInfo sfdFi = new FileInfo(sfd.FileName);
                if (!this.InternalSaveFile(sfdFi)) {
                    App.Current.Wnd().ShowErrorLabel("We are unable to save file to the new location. Please choose a different location for the file.", "Save", "Click this window to close it");
                    return false;
                }
                // The new location becomes the current document only after the write has
                // succeeded.
                this.InternalSetCurrentDocument(sfdFi);
                this.Dirty = false;
                return true;
            }

            return false;
        }

        public bool SaveFile() {
            if (this.CurrentDocument == null) {
                return this.SaveAs();
            }

            if (!this.InternalSaveFile(this.CurrentDocument)) {
                App.Current.Wnd().ShowErrorLabel("We are unable to save file to its current location. You can use a \"Save as...\" command to choose a different file name.", "Save", "Click this window to close it");
                return false;
            }

            this.Dirty = false;
            return true;
        }

        public bool AutoSaveFile() {
            // No null check here: the caller must make sure CurrentDocument is set, as Idle does
            // before calling.
            if (!this.InternalSaveFile(this.CurrentDocument)) {
                App.Current.Wnd().ShowErrorLabel("We are unable to autosave the current file. Please take a minute and make sure that everything is saved properly. You can use a \"Save as...\" command to choose a different file name.", "Autosave", "Click this window to close it");
                return false;
            }

            this.Dirty = false;
            return true;
        }

        public bool QuickSave() {
            // Without a path this returns false and shows no error.
            if (this.CurrentDocument == null)
                return false;

            if (!this.InternalSaveFile(this.CurrentDocument)) {
                App.Current.Wnd().ShowErrorLabel("We are unable to save the current file. Please take a minute and make sure that everything is saved properly. You can use a \"Save as...\" command to choose a different file name."
                                                    , "Save", "Click this window to close it");
                return false;
            }

            this.Dirty = false;
            return true;
        }

        private bool InternalSaveFile(FileInfo fi) {
            RichTextBox rtb = App.Current.Wnd().ObtainEditor();
            TextRange text = new TextRange(rtb.Document.ContentStart, rtb.Document.ContentEnd);
            try {
                // Overwrites the whole file with the editor's plain text as UTF-8, which
                // Encoding.UTF8 writes with a byte order mark. Any exception becomes false, and
                // the caller reports it.
                using (StreamWriter sw = new StreamWriter(fi.FullName, false, Encoding.UTF8)) {
                    sw.Write(text.Text);
                }

                return true;
            } catch (Exception) {
                return false;
            }
        }

        /// <summary>
        /// Records the path in Config so that AutoLoad can reopen it. Also clears Dirty, because
        /// the editor now matches the file.
        /// </summary>
        private void InternalSetCurrentDocument(FileInfo fi) {
            Config.Instance.LastDocument = fi.FullName;
            this.CurrentDocument = fi;
            this.Dirty = false;
        }
    }
}
