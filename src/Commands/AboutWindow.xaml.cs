/*
 * Shows the about dialog with the product version read from the running assembly's file version
 * data, and closes it on Escape.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

namespace Litera.Commands {
    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow : Window {
        public AboutWindow() {
            this.InitializeComponent();

            FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(typeof(AboutWindow).Assembly.Location);
            version.Text = String.Format(@"{0}.{1}", fvi.ProductMajorPart, fvi.ProductMinorPart);
        }

        private void WindowKeyUp(object sender, KeyEventArgs e) {
            if (e.Key == Key.Escape) {
                this.Close();
            }
        }
    }
}
