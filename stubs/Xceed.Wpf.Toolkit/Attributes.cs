// Stand-in for the attributes of Xceed's WPF toolkit (package Extended.Wpf.Toolkit), which no
// registry of ours serves. Holds only what Litera's Config and FontSizeItemsSource use.
using System;
using System.Collections.Generic;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Attributes {
    /// <summary>
    /// Supplies the values that a property may take.
    /// </summary>
    public interface IItemsSource {
        ItemCollection GetValues();
    }

    public class ItemCollection : List<object> {
    }

    /// <summary>
    /// Names the IItemsSource type that lists a property's values.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ItemsSourceAttribute : Attribute {
        public ItemsSourceAttribute(Type type) {
            this.Type = type;
        }

        public Type Type { get; private set; }
    }

    /// <summary>
    /// The place of a property in the grid; lower comes first, and a property without it counts
    /// as 0.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyOrderAttribute : Attribute {
        public PropertyOrderAttribute(int order) {
            this.Order = order;
        }

        public int Order { get; private set; }
    }
}
