using RENVATRA.Views;
using System;
using Xamarin.Forms;

namespace RENVATRA
{
    public class App : Application
    {
        // Every page's API_DOMAIN and APIServices read this one setting.
        public static string API_DOMAIN = Environment.GetEnvironmentVariable("RENVATRA_API_DOMAIN") ?? "https://api.collections.example/RENVATRA/";

        public App()
        {
            MainPage = new NavigationPage(new LoginPage());
        }
    }
}
