// Stand-in for DLToolkit's FlowListView: a ListView whose rows group FlowItemsSource by
// FlowColumnCount, rebuilt when the source collection changes; each column shows
// FlowColumnTemplate and a tap on it runs FlowItemTappedCommand with its item.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
    public enum FlowColumnExpand
    {
        None,
        First,
        Last,
        Proportional,
        ProportionalFirst,
        ProportionalLast
    }

    public class FlowListView : ListView
    {
        public static readonly BindableProperty FlowItemsSourceProperty = BindableProperty.Create(nameof(FlowItemsSource), typeof(IList), typeof(FlowListView), propertyChanged: (b, o, n) => ((FlowListView)b).OnFlowItemsSourceChanged((IList)o, (IList)n));
        public static readonly BindableProperty FlowColumnCountProperty = BindableProperty.Create(nameof(FlowColumnCount), typeof(int), typeof(FlowListView), 1, propertyChanged: (b, o, n) => ((FlowListView)b).BuildRows());
        public static readonly BindableProperty FlowItemTappedCommandProperty = BindableProperty.Create(nameof(FlowItemTappedCommand), typeof(ICommand), typeof(FlowListView));

        readonly ObservableCollection<IList<object>> rows = new ObservableCollection<IList<object>>();

        public FlowListView()
        {
            ItemsSource = rows;
            ItemTemplate = new DataTemplate(CreateRow);
        }

        public static void Init() { }

        public IList FlowItemsSource
        {
            get => (IList)GetValue(FlowItemsSourceProperty);
            set => SetValue(FlowItemsSourceProperty, value);
        }

        public int FlowColumnCount
        {
            get => (int)GetValue(FlowColumnCountProperty);
            set => SetValue(FlowColumnCountProperty, value);
        }

        public ICommand FlowItemTappedCommand
        {
            get => (ICommand)GetValue(FlowItemTappedCommandProperty);
            set => SetValue(FlowItemTappedCommandProperty, value);
        }

        /// <summary>
        /// Never read in this stub, so columns are laid out the same whatever it is set to; in
        /// DLToolkit it decides how the columns of a row with fewer than FlowColumnCount items
        /// expand.
        /// </summary>
        public FlowColumnExpand FlowColumnExpand { get; set; }

        public DataTemplate FlowColumnTemplate { get; set; }

        void OnFlowItemsSourceChanged(IList oldSource, IList newSource)
        {
            if (oldSource is INotifyCollectionChanged oldNotify)
                oldNotify.CollectionChanged -= OnSourceCollectionChanged;
            if (newSource is INotifyCollectionChanged newNotify)
                newNotify.CollectionChanged += OnSourceCollectionChanged;
            BuildRows();
        }

        void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => BuildRows();

        void BuildRows()
        {
            var items = FlowItemsSource?.Cast<object>().ToList() ?? new List<object>();
            var count = System.Math.Max(1, FlowColumnCount);
            rows.Clear();
            for (var i = 0; i < items.Count; i += count)
                rows.Add(items.Skip(i).Take(count).ToList());
        }

        ViewCell CreateRow()
        {
            var grid = new Grid();
            grid.BindingContextChanged += (s, e) =>
            {
                grid.Children.Clear();
                var row = grid.BindingContext as IList<object> ?? new List<object>();
                for (var i = 0; i < row.Count; i++)
                {
                    var column = (View)FlowColumnTemplate.CreateContent();
                    column.BindingContext = row[i];
                    var tap = new TapGestureRecognizer { CommandParameter = row[i] };
                    tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(FlowItemTappedCommand), source: this));
                    column.GestureRecognizers.Add(tap);
                    grid.Children.Add(column, i, 0);
                }
            };
            return new ViewCell { View = grid };
        }
    }
}
