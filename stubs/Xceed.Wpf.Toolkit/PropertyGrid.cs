// Stand-in for the property grid of Xceed's WPF toolkit (package Extended.Wpf.Toolkit), which no
// registry of ours serves. Holds only what Litera's OptionsWindow uses: it shows one row for each
// property of SelectedObject that the definitions name, with an editor bound two-way to it.
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit.PropertyGrid")]

namespace Xceed.Wpf.Toolkit.PropertyGrid {
    /// <summary>
    /// Names the properties of the selected object that the grid shows.
    /// </summary>
    public class PropertyDefinition {
        public IList TargetProperties { get; set; }
    }

    public class PropertyGrid : ContentControl {
        public static readonly DependencyProperty SelectedObjectProperty = DependencyProperty.Register(
            "SelectedObject", typeof(object), typeof(PropertyGrid),
            new PropertyMetadata(null, (d, e) => ((PropertyGrid)d).Refresh()));

        public PropertyGrid() {
            this.PropertyDefinitions = new ObservableCollection<PropertyDefinition>();
            this.PropertyDefinitions.CollectionChanged += (o, e) => this.Refresh();
        }

        public object SelectedObject {
            get { return this.GetValue(SelectedObjectProperty); }
            set { this.SetValue(SelectedObjectProperty, value); }
        }

        /// <summary>
        /// Only the properties that PropertyDefinitions name are shown, whether this is on or off.
        /// </summary>
        public bool AutoGenerateProperties { get; set; }

        public ObservableCollection<PropertyDefinition> PropertyDefinitions { get; private set; }

        /// <summary>
        /// Rebuilds the rows: a name that is not a property of the selected object shows nothing,
        /// and properties keep the definitions' order among equal PropertyOrder values.
        /// </summary>
        private void Refresh() {
            Grid rows = new Grid() { Margin = new Thickness(5) };
            rows.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            rows.ColumnDefinitions.Add(new ColumnDefinition());
            this.Content = new ScrollViewer() { Content = rows, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };

            if (this.SelectedObject == null) {
                return;
            }

            PropertyDescriptorCollection all = TypeDescriptor.GetProperties(this.SelectedObject);
            var shown = this.PropertyDefinitions
                .SelectMany(d => d.TargetProperties.Cast<object>())
                .Select(name => all.Find(name.ToString(), false))
                .Where(p => p != null)
                .OrderBy(p => {
                    PropertyOrderAttribute order = (PropertyOrderAttribute)p.Attributes[typeof(PropertyOrderAttribute)];
                    return order != null ? order.Order : 0;
                });

            foreach (PropertyDescriptor p in shown) {
                int row = rows.RowDefinitions.Count;
                rows.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

                TextBlock label = new TextBlock() { Text = p.DisplayName, Margin = new Thickness(0, 3, 10, 3) };
                Grid.SetRow(label, row);
                rows.Children.Add(label);

                Binding binding = new Binding(p.Name) {
                    Source = this.SelectedObject,
                    Mode = p.IsReadOnly ? BindingMode.OneWay : BindingMode.TwoWay
                };
                FrameworkElement editor;
                if (p.PropertyType == typeof(bool)) {
                    editor = new CheckBox() { IsEnabled = !p.IsReadOnly };
                    editor.SetBinding(CheckBox.IsCheckedProperty, binding);
                } else {
                    editor = new TextBox() { IsReadOnly = p.IsReadOnly };
                    editor.SetBinding(TextBox.TextProperty, binding);
                }
                editor.Margin = new Thickness(0, 3, 0, 3);
                editor.VerticalAlignment = VerticalAlignment.Center;
                Grid.SetRow(editor, row);
                Grid.SetColumn(editor, 1);
                rows.Children.Add(editor);
            }
        }
    }
}
