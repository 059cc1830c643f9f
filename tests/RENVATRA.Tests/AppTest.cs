using Android.App;
using Microsoft.AspNetCore.Builder;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.DataGrid;
using Xamarin.Forms.Internals;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RENVATRA.Tests
{
    /// <summary>
    /// Each test gets the API stand-in on a free loopback port with this folder's data.json
    /// ("{today-N}" and "{year}" dated from today), a culture that puts the month first, and the
    /// app started through MainActivity.
    /// </summary>
    public abstract class AppTest : IDisposable
    {
        protected const string AgentPin = "1234", OfficePin = "5678";

        readonly WebApplication api;
        readonly List<string> alerts = new List<string>();
        /// <summary>Each request the API stand-in got: method, path and query.</summary>
        protected readonly List<string> Requests = new List<string>();

        protected AppTest()
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("en-US");
            var data = Regex.Replace(File.ReadAllText("data.json"), @"\{today-(\d+)\}", m => DateTime.Today.AddDays(-int.Parse(m.Groups[1].Value)).AddHours(10).ToString("s"))
                .Replace("{year}", DateTime.Today.Year.ToString());
            var file = Path.GetTempFileName();
            File.WriteAllText(file, data);
            api = Api.Create(file, "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning");
            File.Delete(file);
            api.Use((context, next) => { lock (Requests) Requests.Add(context.Request.Method + " " + context.Request.Path + context.Request.QueryString); return next(); });
            api.StartAsync().Wait();
            App.API_DOMAIN = api.Urls.First() + "/RENVATRA/";
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => { lock (alerts) alerts.Add(alert.Message); });
            Launcher.Start();
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            api.StopAsync().Wait();
        }

        protected static Page Shown => Application.Current.MainPage is NavigationPage navigation ? navigation.CurrentPage : Application.Current.MainPage;

        protected static T Until<T>(Func<T> found)
        {
            for (var end = DateTime.Now.AddSeconds(10); DateTime.Now < end; Thread.Sleep(20))
            {
                var value = found();
                if (!Equals(value, default(T)))
                {
                    return value;
                }
            }
            throw new TimeoutException();
        }

        /// <summary>Waits for the next alert and returns its message.</summary>
        protected string Alert(Action tap)
        {
            int count;
            lock (alerts) count = alerts.Count;
            tap();
            return Until(() => { lock (alerts) return alerts.Skip(count).FirstOrDefault(); });
        }

        /// <summary>The page's control of that name: its XAML x:Name, or its field where code builds it.</summary>
        protected static T Get<T>(Element page, string name) =>
            (T)page.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page);

        protected static IEnumerable<T> All<T>(Element element) =>
            new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(All<Element>)).OfType<T>();

        /// <summary>Points a page that is already open at another server, as a dropped network does.</summary>
        protected static void Point(Page page, string domain) =>
            page.GetType().GetField("API_DOMAIN", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(page, domain);

        protected const string NoServer = "http://127.0.0.1:1/RENVATRA/";

        protected static void Tap(Element button) => ((IButtonController)button).SendClicked();

        protected static void Toolbar(Page page, string text) =>
            ((IMenuItemController)All<Page>(page).SelectMany(p => p.ToolbarItems).First(t => t.Text == text)).Activate();

        protected static string[][] Cells(DataGrid grid) =>
            grid.Children.Skip(grid.Columns.Count).GroupBy(Grid.GetRow).Select(row => row.Select(cell => ((Label)cell).Text).ToArray()).ToArray();

        protected static void SignIn(string pin)
        {
            Application.Current.MainPage = new NavigationPage(new Views.LoginPage());
            Get<Entry>(Shown, "txtPassword").Text = pin;
            Tap(Get<Button>(Shown, "btnLogin"));
            Until(() => Shown is Views.NewCollection);
        }

        /// <summary>Opens MainPage, as Back does, and taps the menu entry with that title.</summary>
        protected static Page Menu(string title)
        {
            Application.Current.MainPage = new NavigationPage(new Views.MainPage());
            var menu = Get<ListView>(Shown, "ListViewMenu");
            menu.NotifyRowTapped(menu.ItemsSource.Cast<Models.AgentMenuItem>().ToList().FindIndex(item => item.Title == title), null);
            return Shown;
        }
    }
}
