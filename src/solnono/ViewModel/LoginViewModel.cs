/*
 * Drives the login screen: it checks credentials through LoginService, remembers the chosen
 * language, and reports the outcome through two events that the page subscribes to. MainMenuItem
 * holds the home menu's fixed entries.
 */
using solnono.Model;
using solnono.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace solnono.ViewModel
{
    public class LoginViewModel : BaseViewModel
    {
        string userName;
        string password;
        LanguageItem selectedLanguage;

        public event Action DisplayInvalidLoginPrompt;
        public event Action<string, string, string, string> LoginSuccess;

        public string UserName { get => userName; set => SetProperty(ref userName, value); }
        public string Password { get => password; set => SetProperty(ref password, value); }
        public List<LanguageItem> Languages { get; } = new List<LanguageItem>
        {
            new LanguageItem { Code = "en-US", Name = "English" },
            new LanguageItem { Code = "vi", Name = "Tiếng Việt" }
        };
        public LanguageItem SelectedLanguage { get => selectedLanguage; set => SetProperty(ref selectedLanguage, value); }
        public ICommand SubmitCommand { get; }

        public LoginViewModel()
        {
            // Restores the language saved by an earlier successful login; an unknown or missing
            // code falls back to English, the first entry.
            SelectedLanguage = Languages.FirstOrDefault(o => o.Code == Preferences.Get("Lang", string.Empty)) ?? Languages[0];
            SubmitCommand = new Command(OnSubmit);
        }

        async void OnSubmit()
        {
            IsRunning = true;
            var result = await new LoginService().Login(UserName, Password);
            // Cleared before branching, so the spinner stops on both success and failure.
            IsRunning = false;
            if (result.success)
            {
                // The language is stored only after a successful login.
                Preferences.Set("Lang", (SelectedLanguage ?? Languages[0]).Code);
                // companyId goes out as a string; the argument order is company id, user id,
                // company name, user name.
                LoginSuccess?.Invoke(result.companyId.ToString(), result.userId, result.companyName, result.userName);
            }
            else
            {
                DisplayInvalidLoginPrompt?.Invoke();
            }
        }
    }

    public class MainMenuItem
    {
        public List<MainFeatureItem> Items { get; } = new List<MainFeatureItem>
        {
            new MainFeatureItem { Id = 0, FeatureText = "Front Desk" }
        };
    }
}
