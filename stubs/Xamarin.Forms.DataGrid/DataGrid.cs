// Stand-in for the Xamarin.Forms.DataGrid package, which the registry does not serve: a Grid with
// a header row of the column titles and a row per item of ItemsSource, each cell showing the
// item's PropertyName value; only the members that the pages set.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Input;

namespace Xamarin.Forms.DataGrid
{
    public class DataGrid : Grid
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(DataGrid), propertyChanged: (grid, oldValue, newValue) => ((DataGrid)grid).ShowItems());

        /// <summary>
        /// Nothing in this stub sets it on a tap; the package sets it when a row is tapped with
        /// selection enabled.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(DataGrid), defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Stored but never run here; the package runs it when its rows are pulled down to refresh.
        /// </summary>
        public static readonly BindableProperty PullToRefreshCommandProperty =
            BindableProperty.Create(nameof(PullToRefreshCommand), typeof(ICommand), typeof(DataGrid));

        public static readonly BindableProperty IsRefreshingProperty =
            BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(DataGrid), false, BindingMode.TwoWay);

        public DataGrid()
        {
        }

        /// <summary>
        /// The caching strategy is ignored in this stub; the package hands it to the ListView that
        /// shows its rows.
        /// </summary>
        public DataGrid(ListViewCachingStrategy cachingStrategy)
        {
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public ICommand PullToRefreshCommand
        {
            get => (ICommand)GetValue(PullToRefreshCommandProperty);
            set => SetValue(PullToRefreshCommandProperty, value);
        }

        public bool IsRefreshing
        {
            get => (bool)GetValue(IsRefreshingProperty);
            set => SetValue(IsRefreshingProperty, value);
        }

        public List<DataGridColumn> Columns { get; } = new List<DataGridColumn>();

        public PaletteCollection RowsBackgroundColorPalette { get; set; } = new PaletteCollection();

        public bool SelectionEnabled { get; set; }

        public double RowHeight { get; set; } = 40;

        public double HeaderHeight { get; set; } = 40;

        public Color BorderColor { get; set; }

        public Color HeaderBackground { get; set; }

        public Color ActiveRowColor { get; set; }

        void ShowItems()
        {
            Children.Clear();
            RowDefinitions.Clear();
            ColumnDefinitions.Clear();
            foreach (var column in Columns)
            {
                ColumnDefinitions.Add(new ColumnDefinition { Width = column.Width });
            }
            RowDefinitions.Add(new RowDefinition { Height = HeaderHeight });
            for (int c = 0; c < Columns.Count; c++)
            {
                Children.Add(new Label { Text = Columns[c].Title, FontAttributes = FontAttributes.Bold, BackgroundColor = HeaderBackground }, c, 0);
            }
            foreach (var item in ItemsSource ?? new object[0])
            {
                int row = RowDefinitions.Count;
                RowDefinitions.Add(new RowDefinition { Height = RowHeight });
                var background = RowsBackgroundColorPalette.Count == 0 ? Color.Default : RowsBackgroundColorPalette[(row - 1) % RowsBackgroundColorPalette.Count];
                for (int c = 0; c < Columns.Count; c++)
                {
                    var cell = new Label
                    {
                        BindingContext = item,
                        BackgroundColor = background,
                        HorizontalOptions = Columns[c].HorizontalContentAlignment,
                        VerticalOptions = Columns[c].VerticalContentAlignment
                    };
                    cell.SetBinding(Label.TextProperty, Columns[c].PropertyName);
                    Children.Add(cell, c, row);
                }
            }
        }
    }

    public class DataGridColumn
    {
        public string Title { get; set; }

        public string PropertyName { get; set; }

        public GridLength Width { get; set; } = GridLength.Star;

        public LayoutOptions HorizontalContentAlignment { get; set; }

        public LayoutOptions VerticalContentAlignment { get; set; }
    }

    public class PaletteCollection : List<Color>
    {
    }
}
