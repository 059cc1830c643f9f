/*
 * Builds the three tabs of the collection report page in code: Collected, Accounted and History.
 * InitializeComponent builds each tab from small factory methods that make pickers, row grids,
 * buttons, title labels and report DataGrids. Their data comes through binding paths resolved
 * against the page's BindingContext, and their events go to handlers of this partial class. Each
 * tab gets its own ResourceDictionary from CreateResources, and the suffix "", "A" or "H" keeps
 * its font and style keys apart. The fields keep the controls so the handlers can read and change
 * them.
 */
using System;
using System.Collections.Generic;
using RestSharp;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Xamarin.Forms.DataGrid;

namespace RENVATRA.Views
{
    public partial class CollectionHistory : TabbedPage
    {
        /// <summary>
        /// Field names do not follow tab titles: ViewPendingReportCard holds the Collected tab's
        /// content and ViewCollectedReportCard holds the History tab's.
        /// </summary>
        private StackLayout ViewPendingReportCard;
        private Picker drpBranch;
        private Picker drpScheme;
        private Picker drpAgent;
        private Entry txtACCNO;
        private ImageButton btnAccNo;
        private Picker drpCustomer;
        private ImageButton btnSearch;
        private Label lblReportTitle;
        private DataGrid dgReport;
        private StackLayout ViewAcceptedReportCard;
        private Label lblReportTitleAccepted;
        private DataGrid dgAccepted;
        private StackLayout ViewCollectedReportCard;
        private Picker drpSchemeH;
        private Picker drpAgentH;
        private Picker drpFrom;
        private Picker drpTo;
        private ImageButton btnSearchH;
        private Label lblReportTitleH;
        private DataGrid dgHistory;

        private void InitializeComponent()
        {
            // Collected tab
            var collectedResources = CreateResources(string.Empty);

            drpBranch = CreatePicker(0, "branName", "Select Branch", "BranchList", DrpBranch_SelectedIndexChanged);
            drpScheme = CreatePicker(1, "scheName", "Select Scheme", "SchemeList", DrpScheme_SelectedIndexChanged);
            var branchGrid = CreateRowGrid(0, 50, 50);
            branchGrid.Children.Add(drpBranch);
            branchGrid.Children.Add(drpScheme);

            drpAgent = CreatePicker(0, "agenFirstName", "Select Agent", "AgentList", DrpAgent_SelectedIndexChanged);
            txtACCNO = new Entry
            {
                IsEnabled = true,
                TextColor = Color.Blue,
                Placeholder = "Account No",
                ReturnType = ReturnType.Next,
                Keyboard = Keyboard.Numeric
            };
            Grid.SetColumn(txtACCNO, 1);
            txtACCNO.FontSize = Device.GetNamedSize(NamedSize.Small, txtACCNO);
            txtACCNO.SetBinding(Entry.TextProperty, "Amount");
            txtACCNO.TextChanged += TxtACCNO_TextChanged;
            btnAccNo = CreateImageButton(2, "tab_search.png", ImageButton_Clicked);
            btnAccNo.IsVisible = false;
            var agentGrid = CreateRowGrid(1, 50, 40, 10);
            agentGrid.Children.Add(drpAgent);
            agentGrid.Children.Add(txtACCNO);
            agentGrid.Children.Add(btnAccNo);

            drpCustomer = CreatePicker(0, "CustomerAddress", "Select Customer", "CustomerList", DrpCustomer_SelectedIndexChanged);
            btnSearch = CreateImageButton(1, "search.png", BtnSearch_Clicked);
            var customerGrid = CreateRowGrid(1, 90, 10);
            customerGrid.Children.Add(drpCustomer);
            customerGrid.Children.Add(btnSearch);

            lblReportTitle = CreateTitleLabel(collectedResources);

            var pendingFilters = CreateFilterPanel();
            pendingFilters.Children.Add(CreateSpacer());
            pendingFilters.Children.Add(branchGrid);
            pendingFilters.Children.Add(agentGrid);
            pendingFilters.Children.Add(customerGrid);
            pendingFilters.Children.Add(lblReportTitle);

            dgReport = CreateReportGrid("PendingCollectionList");

            ViewPendingReportCard = new StackLayout();
            ViewPendingReportCard.Children.Add(pendingFilters);
            ViewPendingReportCard.Children.Add(dgReport);
            Children.Add(CreatePage("Collected", collectedResources, ViewPendingReportCard));

            // Accounted tab
            var acceptedResources = CreateResources("A");

            lblReportTitleAccepted = CreateTitleLabel(acceptedResources);

            var acceptedHeader = CreateFilterPanel();
            acceptedHeader.Children.Add(lblReportTitleAccepted);

            dgAccepted = CreateReportGrid("AcceptedCollectionList");

            ViewAcceptedReportCard = new StackLayout();
            ViewAcceptedReportCard.Children.Add(acceptedHeader);
            ViewAcceptedReportCard.Children.Add(dgAccepted);
            Children.Add(CreatePage("Accounted", acceptedResources, ViewAcceptedReportCard));

            // History tab
            var historyResources = CreateResources("H");

            drpSchemeH = CreatePicker(0, "scheName", "Select Scheme", "SchemeList", DrpSchemeH_SelectedIndexChanged);
            drpAgentH = CreatePicker(1, "agenFirstName", "Select Agent", "AgentList", DrpAgentH_SelectedIndexChanged);
            var schemeGrid = CreateRowGrid(0, 50, 50);
            schemeGrid.Children.Add(drpSchemeH);
            schemeGrid.Children.Add(drpAgentH);

            drpFrom = CreatePicker(0, "MonthName", "From Month", "MonthList", DrpFrom_SelectedIndexChanged);
            drpTo = CreatePicker(1, "MonthName", "To Month", "MonthList", DrpTo_SelectedIndexChanged);
            btnSearchH = CreateImageButton(2, "search.png", BtnSearchH_Clicked);
            var monthGrid = CreateRowGrid(1, 50, 40, 10);
            monthGrid.Children.Add(drpFrom);
            monthGrid.Children.Add(drpTo);
            monthGrid.Children.Add(btnSearchH);

            lblReportTitleH = CreateTitleLabel(historyResources);

            var historyFilters = CreateFilterPanel();
            historyFilters.Children.Add(CreateSpacer());
            historyFilters.Children.Add(schemeGrid);
            historyFilters.Children.Add(monthGrid);
            historyFilters.Children.Add(lblReportTitleH);

            dgHistory = CreateReportGrid("AccountedCollectionList");

            ViewCollectedReportCard = new StackLayout();
            ViewCollectedReportCard.Children.Add(historyFilters);
            ViewCollectedReportCard.Children.Add(dgHistory);
            Children.Add(CreatePage("History", historyResources, ViewCollectedReportCard));
        }

        /// <summary>
        /// Adds three colours under fixed keys, then font and label style entries whose keys end in
        /// the suffix; for example, suffix "A" gives "RegularA", "SolidA", "regular_labelA" and
        /// "bold_labelA".
        /// </summary>
        private static ResourceDictionary CreateResources(string suffix)
        {
            var resources = new ResourceDictionary();
            resources.Add("Primary", Color.FromRgb(156, 208, 225));
            resources.Add("Accent", Color.FromRgb(63, 81, 181));
            resources.Add("LightTextColor", Color.FromRgb(48, 63, 159));

            // The font file names are supplied only for Android; on other platforms OnPlatform
            // finds no match and falls back to its Default.
            var regular = ForAndroid<string>("rockwell-regular.ttf");
            resources.Add("Regular" + suffix, regular);
            var solid = ForAndroid<string>("rockwell-bold.ttf");
            resources.Add("Solid" + suffix, solid);

            var regularLabel = new Style(typeof(Label));
            regularLabel.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = regular });
            resources.Add("regular_label" + suffix, regularLabel);

            var boldLabel = new Style(typeof(Label));
            boldLabel.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = solid });
            resources.Add("bold_label" + suffix, boldLabel);

            return resources;
        }

        /// <summary>
        /// Wraps a value in an OnPlatform holding one Android entry; the T chosen by the caller is
        /// the type the value resolves to, string for font files and FileImageSource for toolbar
        /// icons.
        /// </summary>
        private static OnPlatform<T> ForAndroid<T>(object value)
        {
            var onPlatform = new OnPlatform<T>();
            onPlatform.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = value });
            return onPlatform;
        }

        /// <summary>
        /// Every tab gets its own Back and Refresh items, but all of them call the same two
        /// handlers, so one handler pair serves all three tabs.
        /// </summary>
        private ContentPage CreatePage(string title, ResourceDictionary resources, StackLayout card)
        {
            var page = new ContentPage { Title = title, Resources = resources };

            var back = new ToolbarItem { Text = "Back", Icon = ForAndroid<FileImageSource>("Previous.png") };
            back.Clicked += ToolbarItem_Clicked;
            page.ToolbarItems.Add(back);

            var refresh = new ToolbarItem { Text = "Refresh", Icon = ForAndroid<FileImageSource>("refresh.png") };
            refresh.Clicked += ToolbarItem_Clicked_1;
            page.ToolbarItems.Add(refresh);

            card.HorizontalOptions = LayoutOptions.StartAndExpand;
            card.VerticalOptions = LayoutOptions.StartAndExpand;

            // The card sits in a white ScrollView so a tall filter panel plus grid can scroll.
            var scroll = new ScrollView { BackgroundColor = Color.White, Content = card };
            page.Content = new ContentView { Content = scroll };
            return page;
        }

        private static StackLayout CreateFilterPanel()
        {
            return new StackLayout { Orientation = StackOrientation.Vertical, BackgroundColor = Color.Default };
        }

        private static BoxView CreateSpacer()
        {
            return new BoxView
            {
                HeightRequest = 10,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
        }

        /// <summary>
        /// Each width is a star share, so 50, 40, 10 splits the row 50%, 40% and 10% of the space
        /// left after the 8-unit column gaps.
        /// </summary>
        private static Grid CreateRowGrid(int row, params double[] starWidths)
        {
            var grid = new Grid { ColumnSpacing = 8, HorizontalOptions = LayoutOptions.FillAndExpand };
            foreach (var width in starWidths)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(width, GridUnitType.Star) });
            }
            Grid.SetRow(grid, row);
            return grid;
        }

        /// <summary>
        /// The column argument places the picker inside its row grid; items and the displayed
        /// member both come from bindings, and the selection handler is subscribed last.
        /// </summary>
        private static Picker CreatePicker(int column, string displayPath, string title, string itemsSourcePath, EventHandler selectedIndexChanged)
        {
            var picker = new Picker { Title = title, ItemDisplayBinding = new Binding(displayPath) };
            Grid.SetColumn(picker, column);
            picker.FontSize = Device.GetNamedSize(NamedSize.Small, picker);
            picker.SetBinding(Picker.ItemsSourceProperty, itemsSourcePath);
            picker.SelectedIndexChanged += selectedIndexChanged;
            return picker;
        }

        private static ImageButton CreateImageButton(int column, string source, EventHandler clicked)
        {
            // The 10 by 10 size is only a request; the star column the button sits in also shapes
            // it.
            var button = new ImageButton
            {
                Source = source,
                BackgroundColor = Color.White,
                HeightRequest = 10,
                WidthRequest = 10
            };
            Grid.SetColumn(button, column);
            button.Clicked += clicked;
            return button;
        }

        private static Label CreateTitleLabel(ResourceDictionary resources)
        {
            // The cast requires the dictionary to hold a Color under "Accent", which
            // CreateResources always adds.
            var label = new Label
            {
                Margin = new Thickness(4),
                FontAttributes = FontAttributes.Bold,
                TextColor = (Color)resources["Accent"],
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            // All three title labels bind the same "ItemDetails" path, so they show the same text
            // when the tabs share a context.
            label.SetBinding(Label.TextProperty, "ItemDetails");
            label.FontSize = Device.GetNamedSize(NamedSize.Small, label);
            return label;
        }

        /// <summary>
        /// All three report grids get the same look and columns; only the items source path
        /// differs.
        /// </summary>
        private static DataGrid CreateReportGrid(string itemsSourcePath)
        {
            var grid = new DataGrid(ListViewCachingStrategy.RetainElement);
            grid.SetBinding(DataGrid.ItemsSourceProperty, itemsSourcePath);
            grid.SelectionEnabled = true;
            // Selection, pull-to-refresh command and refreshing flag bind the same paths on every
            // grid, so a refresh on any tab drives the same IsRefreshing value.
            grid.SetBinding(DataGrid.SelectedItemProperty, "SelectedItems");
            grid.RowHeight = 35;
            grid.HeaderHeight = 35;
            grid.BorderColor = Color.FromRgb(204, 204, 204);
            grid.HeaderBackground = Color.FromRgb(156, 208, 225);
            grid.SetBinding(DataGrid.PullToRefreshCommandProperty, "RefreshCommand");
            grid.SetBinding(DataGrid.IsRefreshingProperty, "IsRefreshing");
            grid.ActiveRowColor = Color.FromRgb(136, 153, 170);

            // Star widths 1, 2, 4 and 2 add up to 9, so Customer Name takes 4/9 of the row and Sl
            // No 1/9.
            AddColumn(grid, "Sl No", "patmRemark2", 1, LayoutOptions.End);
            AddColumn(grid, "Date", "patmRemark1", 2, LayoutOptions.End);
            AddColumn(grid, "Customer Name", "custFirstName", 4, LayoutOptions.Start);
            AddColumn(grid, "Amount", "patmRemittanceAmount", 2, LayoutOptions.End);

            // Rows alternate between the two palette colours, light grey first.
            grid.RowsBackgroundColorPalette = new PaletteCollection
            {
                Color.FromRgb(242, 242, 242),
                Color.White
            };
            return grid;
        }

        private static void AddColumn(DataGrid grid, string title, string propertyName, double starWidth, LayoutOptions horizontalAlignment)
        {
            // Every column aligns its cells to the top; only horizontal alignment varies per
            // column.
            grid.Columns.Add(new DataGridColumn
            {
                Title = title,
                PropertyName = propertyName,
                Width = new GridLength(starWidth, GridUnitType.Star),
                VerticalContentAlignment = LayoutOptions.Start,
                HorizontalContentAlignment = horizontalAlignment
            });
        }
    }
}
