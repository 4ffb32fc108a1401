/*
 * Gives the property grid a fixed menu of font sizes: GetValues builds a new collection on every
 * call, holding doubles from 5 to 10 in steps of 0.5 and then 12 to 30 in steps of 2.
 */
namespace Litera.Configuration
{
    public class FontSizeItemsSource : Xceed.Wpf.Toolkit.PropertyGrid.Attributes.IItemsSource
    {
        public Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection GetValues()
        {
            var items = new Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection();

            items.Add(5d);
            items.Add(5.5d);
            items.Add(6d);
            items.Add(6.5d);
            items.Add(7d);
            items.Add(7.5d);
            items.Add(8d);
            items.Add(8.5d);
            items.Add(9d);
            items.Add(9.5d);
            items.Add(10d);
            // There is no 10.5 or 11 here, because above 10 only even sizes are offered.
            items.Add(12d);
            items.Add(14d);
            items.Add(16d);
            items.Add(18d);
            items.Add(20d);
            items.Add(22d);
            items.Add(24d);
            items.Add(26d);
            items.Add(28d);
            items.Add(30d);

            return items;
        }
    }
}
