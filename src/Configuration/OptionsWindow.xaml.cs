/*
 * Shows the shared Config instance in the property grid props of the options window. Picking a
 * list-box item limits the grid to the comma-separated property names in that item's Tag. On load
 * the item named first is selected, so one group shows at once. Escape closes the window.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace Litera.Configuration
{
    /// <summary>
    /// Interaction logic for OptionsWindow.xaml
    /// </summary>
    public partial class OptionsWindow : Window
    {
        public OptionsWindow()
        {
            InitializeComponent();
            InitializeEnvironment();
            Loaded += new RoutedEventHandler(OptionsWindow_Loaded); 
            KeyUp += WindowKeyUp;

        }

        void OptionsWindow_Loaded(object sender, RoutedEventArgs e)
        {
            first.IsSelected = true;
        }

        private void InitializeEnvironment()
        {
            props.DataContext = Config.Instance;
        }

        private void WindowKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                var lbi = (ListBoxItem) e.AddedItems[0];
                // The added item must be a ListBoxItem with a non-null Tag, and the names are not
                // trimmed, so any spaces after the commas stay in them.
                var properties = lbi.Tag.ToString().Split(',');

                props.PropertyDefinitions.Clear();
                props.PropertyDefinitions.Add(new Xceed.Wpf.Toolkit.PropertyGrid.PropertyDefinition() { TargetProperties = properties });
            }
        }

    }
}
