/*
 * Login page that restores saved credentials, seeds per-action flags in Preferences and hands off
 * to FrontDesk after a successful login. The constructor fills the view model with the stored user
 * name and, asynchronously, the stored password. It then binds the view model and wires keyboard
 * flow: Enter in UserName moves focus to Password, and Enter in Password runs the submit command.
 * On LoginSuccess it persists identity and password, tags the device for notifications, fetches
 * permissions and swaps itself for FrontDesk. ImageResourceExtension lets XAML load images
 * embedded in this assembly.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using solnono.Data;
using solnono.Service;
using System.Collections.Generic;
using solnono.ObjectModel.Permission;
using System.Reflection;
using Xamarin.Essentials;
using solnono.ViewModel;
using solnono.Resx;
using System.Globalization;

namespace solnono
{
    /// <summary>
    /// Because of ContentProperty, XAML can give the resource name as the extension's only
    /// argument; it is resolved against this assembly's embedded resources.
    /// </summary>
    [ContentProperty("Source")]
    class ImageResourceExtension : IMarkupExtension
    {
        public string Source { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // A missing Source yields no image instead of an exception from the resource lookup.
            if (Source == null)
            {
                return null;
            };
            return ImageSource.FromResource(Source, typeof(ImageResourceExtension).GetTypeInfo().Assembly);
        }
    }

    public partial class Login : ContentPage
    {
        #region "Local Storage"
        /// <summary>
        /// Preference keys for per-action flags; CheckLocalKey writes true for each one that is
        /// absent.
        /// </summary>
        public const string cCI = "nCheckIn_P";
        public const string cUCI = "nUndoCheckIn_P";
        public const string cCO = "nCheckOut_P";
        public const string cUCO = "nUndoCheckOut_P";
        public const string cCRR = "nChangeRoomRate_P";
        public const string cNBK = "nNewBooking_P";
        public const string cPD = "nPostDirty_P";
        public const string cPC = "nPostClean_P";
        public const string cCBK = "nCancelBooking_P";
        public const string cASV = "nAddService_P";
        public const string cESV = "nEditService_P";
        public const string cDSV = "nDeleteService_P";
        #endregion

        public Login()
        {
            InitializeComponent();

            var vm = new LoginViewModel();

            #region "Auto Login"

            vm.UserName = Preferences.Get("UserName", string.Empty);
            // Runs without being awaited, so the password may arrive after BindingContext is set.
            LoadSavedPassword(vm);

            #endregion

            BindingContext = vm;

            CheckLocalKey();

            #region "Events"
            vm.DisplayInvalidLoginPrompt += () => {
                DisplayAlert("Error", "Invalid Login, try again", "OK");
            };

            #region "Event of After put username"
            vm.LoginSuccess += Vm_LoginSuccess;

            UserName.Completed += (object sender, EventArgs e) =>
            {
                Password.Focus();
            };
            Password.Completed += (object sender, EventArgs e) =>
            {
                vm.SubmitCommand.Execute(null);
            };
            #endregion
            #endregion

            // Sets the UI culture to en-US, replacing the device's culture.
            CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        }

        private async void LoadSavedPassword(LoginViewModel vm)
        {
            try
            {
                // If SecureStorage has no password but Preferences still holds a plain copy, it is
                // moved into SecureStorage and the plain copy is deleted.
                string savedPassword = await SecureStorage.GetAsync("Password");
                if (savedPassword == null && Preferences.ContainsKey("Password"))
                {
                    savedPassword = Preferences.Get("Password", string.Empty);
                    if (!string.IsNullOrEmpty(savedPassword))
                        await SecureStorage.SetAsync("Password", savedPassword);
                    Preferences.Remove("Password");
                }
                // Only fills an empty field, so text the user has typed before the async read
                // finishes is kept.
                if (string.IsNullOrEmpty(vm.Password))
                    vm.Password = savedPassword ?? string.Empty;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only absent keys are written, so flags set to false earlier survive later launches.
        /// </summary>
        void CheckLocalKey()
        {
            #region "localkey"
            if (!Preferences.ContainsKey(cCI))
                Preferences.Set(cCI, true);

            if (!Preferences.ContainsKey(cCO))
                Preferences.Set(cCO, true);

            if (!Preferences.ContainsKey(cUCI))
                Preferences.Set(cUCI, true);

            if (!Preferences.ContainsKey(cUCO))
                Preferences.Set(cUCO, true);

            if (!Preferences.ContainsKey(cCRR))
                Preferences.Set(cCRR, true);

            if (!Preferences.ContainsKey(cNBK))
                Preferences.Set(cNBK, true);

            if (!Preferences.ContainsKey(cPD))
                Preferences.Set(cPD, true);

            if (!Preferences.ContainsKey(cPC))
                Preferences.Set(cPC, true);

            if (!Preferences.ContainsKey(cCBK))
                Preferences.Set(cCBK, true);

            if (!Preferences.ContainsKey(cASV))
                Preferences.Set(cASV, true);

            if (!Preferences.ContainsKey(cESV))
                Preferences.Set(cESV, true);

            if (!Preferences.ContainsKey(cDSV))
                Preferences.Set(cDSV, true);
            #endregion
        }

        private async void Vm_LoginSuccess(string companyId, string userId, string companyName, string userName)
        {
            Preferences.Set("CompanyId", companyId);
            Preferences.Set("CompanyName", companyName);
            Preferences.Set("UserId", userId);
            Preferences.Set("UserName", userName);
            try
            {
                // Saves the Password entry's text, not the view model property, and removes any
                // plain Preferences copy.
                await SecureStorage.SetAsync("Password", Password.Text ?? string.Empty);
                Preferences.Remove("Password");
            }
            catch (Exception)
            {
            }

            DependencyService.Get<Interface.INotificationService>().TagForNotification();


            PermsDataService pDS = new PermsDataService();

            // userId must be a GUID string; Guid.Parse throws otherwise and navigation does not
            // happen.
            List<string> perms = (await pDS.GetPerms(Guid.Parse(userId))).perms;

            // Inserting FrontDesk beneath this page and then popping replaces Login on the stack,
            // so going back does not return to it.
            Navigation.InsertPageBefore(new FrontDesk(perms), this);
            await Navigation.PopAsync();
        }
    }
}
