/*
 * A Xamarin.Forms page that checks the entry before showing a "credentials sent" alert, and offers
 * a way back to the login page. The forgot button sets IsBusy, awaits ValidateEntry, clears IsBusy
 * on either result and shows the sent message only on success.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RENVATRA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPassword : ContentPage
    {
        public ForgotPassword()
        {
            InitializeComponent();
            IsBusy = false;
        }

        private async Task<bool> ValidateEntry()
        {
            try
            {
                if (txtPhoneNo.Text == "")
                {
                    await DisplayAlert("Alert", "Password/PIN Not Entered..", "OK");
                    txtPhoneNo.Focus();
                    return false;
                }
                // Null text is not equal to "", so it reaches this Length call, throws, and lands
                // in the catch with the same alert. One character such as "7" also fails here.
                if (txtPhoneNo.Text.Length < 2)
                {
                    await DisplayAlert("Alert", "Password/PIN Not Entered..", "OK");
                    txtPhoneNo.Focus();
                    return false;
                }


            }
            catch
            {
                await DisplayAlert("Alert", "Password/PIN Not Entered..", "OK");
                txtPhoneNo.Focus();
                return false;


            }
            return true;
        }

        private async void BtnForgot_Clicked(object sender, EventArgs e)
        {
          
            IsBusy = true;
            if (await ValidateEntry())
            {
                // Cleared before awaiting the dialog, so IsBusy is not held while the alert stays
                // open.
                IsBusy = false;
                await DisplayAlert("Alert", "User Credential SMS to your Registerd Mobile No...", "OK");
            }
            else
            {
                IsBusy = false;
            }

        }

        private void BtnLogin_Clicked(object sender, EventArgs e)
        {
            // Replaces the main page with a new navigation stack instead of pushing, so this page
            // is discarded.
            App.Current.MainPage = new NavigationPage(new LoginPage());
        }
    }
}
