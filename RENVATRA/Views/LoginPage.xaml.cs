/*
 * Signs in using only the password field, then replaces the app's root page with a new navigation
 * stack on success; the forgot button swaps the root the same way.
 */
using RENVATRA.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RENVATRA.Views
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        private APIServices Login = new APIServices();
        public LoginPage()
        {
            InitializeComponent();
            // Markup bindings resolve against the page itself, including IsBusy.
            BindingContext = this;
            this.IsBusy = false;
        }


        async void BtnLogin_Clicked(object sender, EventArgs e)
        {

            this.IsBusy = true;

            var user = await Login.LoginAsync("NIL", txtPassword.Text, "NIL");

            // A null or empty reply means failure, and busy is cleared so the user can retry.
            if (string.IsNullOrEmpty(user))
            {
                this.IsBusy = false;
                await DisplayAlert("Alert", "Invalid User Name/Password", "OK");
            }
            else
            {
                // Replacing MainPage leaves no back navigation to this page.
                Application.Current.MainPage = new NavigationPage(new NewCollection());
            }
        }
        void BtnForgot_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage = new NavigationPage(new ForgotPassword());
        }


    }
}
