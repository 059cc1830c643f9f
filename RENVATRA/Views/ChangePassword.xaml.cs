using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RENVATRA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePassword : ContentPage
    {
        /// <summary>
        /// The request URL is built by appending "api/Registrations" straight onto this value.
        /// </summary>
        private string API_DOMAIN = App.API_DOMAIN;
        public ChangePassword()
        {
            InitializeComponent();
            IsBusy = false;

            // Falls back to an empty string when no "UserName" preference is stored; the field is
            // locked so the user cannot edit it here.
            string UserName = Preferences.Get("UserName", string.Empty);
            txtUserName.Text= UserName;
            txtUserName.IsEnabled = false;
        }
        /// <summary>
        /// Checks the entries in order and stops at the first failure: it shows an alert, focuses
        /// the field at fault and returns false. For example, "ab1#" passes the four-character
        /// minimum but fails on '#'.
        /// </summary>
        async Task<bool> ValidateEntry()
        {
            try
            {
                if (txtPassword.Text == "" || txtPassword.Text.Length < 2)
                {
                    await DisplayAlert("Alert", "Password/PIN Not Entered..", "OK");
                    txtPassword.Focus();
                    return false;
                }

                if (txtNewPassword.Text == "" || txtNewPassword.Text.Length < 4)
                {
                    await DisplayAlert("Alert", "New Password/PIN Not Entered (Minimum Password Length is 4 characters)", "OK");
                    txtNewPassword.Focus();
                    return false;
                }
                else
                {
                    string str = txtNewPassword.Text;                   
                    if (str.Contains("'") || str.Contains("/") || str.Contains(@"\") || str.Contains("#") )
                    {
                        await DisplayAlert("Alert", "New Password/PIN conatins special characters like (','',/ etc)", "OK");
                        txtNewPassword.Focus();
                        return false;
                    }
                }

            }
            catch
            {
                // An Entry nobody typed in can have null Text, so the Length call throws and lands
                // here; this reports the current-password message and focuses that field,
                // whichever field was empty.
                await DisplayAlert("Alert", "Password/PIN Not Entered..", "OK");
                txtPassword.Focus();
                return false;
            }
            return true;
        }
        /// <summary>
        /// The submit button stays disabled from validation success until the server reply is
        /// handled, and is re-enabled on both outcomes.
        /// </summary>
        async void BtnSubmit_Clicked(object sender, EventArgs e)
        {
            IsBusy = true;
            if (await ValidateEntry())
            {
                IsBusy = true;
                btnSubmit.IsEnabled = false;
                bool IsChanged = false;
                HttpClient client = new HttpClient();
                string api_url = API_DOMAIN + "api/Registrations";
                // Reads 0 when no "RegID" preference is stored; that value is still sent.
                int RegID = Preferences.Get("RegID", 0);

                try
                {
                    // The POST runs on a thread-pool thread and blocks there for the reply;
                    // IsChanged is captured by the lambda and read only after this await
                    // completes.
                    await Task.Run(() =>
                    {
                        var postData = new List<KeyValuePair<string, string>>
                        {
                            new KeyValuePair<string, string>("RegID", RegID.ToString()),
                            new KeyValuePair<string, string>("Password", txtPassword.Text),
                            new KeyValuePair<string, string>("NewPassword", txtNewPassword.Text)

                    };
                        // The PINs travel only in the form body, never in the URL.
                        api_url += "?RegID=" + RegID;

                        var response = client.PostAsync(api_url, new FormUrlEncodedContent(postData));

                        response.GetAwaiter().GetResult();
                        // Only a 2xx status sets IsChanged; any other status leads to the "Invalid
                        // User Name/Password" alert.
                        if (response.Result.IsSuccessStatusCode)
                        {
                            IsChanged = true;

                        }
                    });
                }
                catch
                {
                    // An unreachable server leaves IsChanged false, so the alert below is shown.
                }

                if (IsChanged)
                {
                    IsBusy = false;
                    await DisplayAlert("Confirmation..", "Your Lakeside Cooperative Mobile Login Password Changed Successfully..", "OK");
                    // Replaces the whole navigation stack with a new login page as its root, so
                    // this page cannot be navigated back to.
                    Application.Current.MainPage = new NavigationPage(new LoginPage());
                }
                else
                {
                   await DisplayAlert("Alert", "Invalid User Name/Password", "OK");
                }
                IsBusy = false;
                btnSubmit.IsEnabled = true;

            }
            else
            {
                IsBusy = false;
            }
        }

        private void BtnLogin_Clicked(object sender, EventArgs e)
        {
            // Resets navigation to a fresh login page the same way, without sending anything.
            Application.Current.MainPage = new NavigationPage(new LoginPage());
        }
    }
}
