/*
 * Signs a user in by querying the Registrations endpoint under App.API_DOMAIN and keeps the first
 * matching registration's fields in Xamarin.Essentials Preferences, so they outlast the call.
 */
using Newtonsoft.Json;
using RENVATRA.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace RENVATRA.Services
{
    public class APIServices
    {
        /// <summary>
        /// Returns the user name of the registration that the password opens, after storing its
        /// session keys; "" when none matches or the call fails.
        /// </summary>
        public async Task<string> LoginAsync(string UserName, string Password, string DeviceNo)
        {
            ObservableCollection<Registration> Items = null;
            try
            {
                // Only the password is escaped, so one holding & or = still arrives as a single
                // value; the name and device number go in as given.
                string api_url = App.API_DOMAIN + "api/Registrations?UserName=" + UserName + "&Password=" + Uri.EscapeDataString(Password) + "&DeviceNo=" + DeviceNo;
                var Client = new HttpClient();
                using (HttpContent content = (await Client.GetAsync(api_url)).Content)
                {
                    Items = JsonConvert.DeserializeObject<ObservableCollection<Registration>>(await content.ReadAsStringAsync());
                }
                // Only the first match counts; a body of JSON null leaves Items null, so this call
                // throws and the catch returns "".
                var item = Items.FirstOrDefault();
                if (item == null)
                {
                    return "";
                }
                // Keys are written only after a match, so a failed sign-in leaves the previous
                // session's values in place.
                Preferences.Set("RegID", item.RegID);
                Preferences.Set("UserName", item.UserName);
                Preferences.Set("User_Code", item.User_Code);
                Preferences.Set("UserType", item.UserType);
                Preferences.Set("ProfileName", item.ProfileName);
                Preferences.Set("Phone", item.Phone);
                Preferences.Set("DeviceNo", item.DeviceNo);
                Preferences.Set("EMailID", item.EMailID);
                Preferences.Set("BankCode", item.BankCode);
                return item.UserName;
            }
            catch (Exception)
            {
                // A missing server or a body that isn't a registration list reads the same as a
                // wrong password.
                return "";
            }
        }
    }
}
