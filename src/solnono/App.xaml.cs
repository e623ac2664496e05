/*
 * Registers NotificationService as the INotificationService implementation, then opens the Login
 * page inside a NavigationPage as the app's root.
 */
using solnono.Interface;
using solnono.Service;
using Xamarin.Forms;

namespace solnono
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            DependencyService.Register<INotificationService, NotificationService>();

            MainPage = new NavigationPage(new Login());
        }
    }
}
