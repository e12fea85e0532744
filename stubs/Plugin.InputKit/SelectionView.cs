// Stand-in for InputKit's SelectionView: one button per item of ItemsSource, labelled by its
// ToString, laid out in ColumnNumber columns; tapping one sets SelectedItem.
using System.Collections;
using Xamarin.Forms;

namespace Plugin.InputKit.Shared.Controls
{
    public class SelectionView : Grid
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(SelectionView), propertyChanged: (b, o, n) => ((SelectionView)b).Render());
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SelectionView), defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty ColumnNumberProperty = BindableProperty.Create(nameof(ColumnNumber), typeof(int), typeof(SelectionView), 2, propertyChanged: (b, o, n) => ((SelectionView)b).Render());

        public IList ItemsSource
        {
            get => (IList)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public int ColumnNumber
        {
            get => (int)GetValue(ColumnNumberProperty);
            set => SetValue(ColumnNumberProperty, value);
        }

        /// <summary>
        /// Never read in this stub, so the buttons keep their default look; in InputKit it colours
        /// the selection items.
        /// </summary>
        public Color Color { get; set; }

        void Render()
        {
            Children.Clear();
            for (var i = 0; i < (ItemsSource?.Count ?? 0); i++)
            {
                var item = ItemsSource[i];
                var button = new Button { Text = item?.ToString() };
                button.Clicked += (s, e) => SelectedItem = item;
                Children.Add(button, i % ColumnNumber, i / ColumnNumber);
            }
        }
    }
}
