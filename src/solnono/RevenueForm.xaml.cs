/*
 * Shows a market revenue web page for the user and company ids kept in app preferences, with a
 * loading label visible during navigation.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace solnono
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RevenueForm : ContentPage
    {
        public int CompanyId { get; set; }
        public Guid UserId { get; set; }
        public RevenueForm()
        {
            InitializeComponent();

            // Falls back to a preset id when none is stored; a stored value that isn't numeric
            // makes int.Parse throw.
            CompanyId = int.Parse(Preferences.Get("CompanyId", "4"));
            UserId = Guid.Parse(Preferences.Get("UserId", Guid.Empty.ToString()));

            // Navigating shows the label and Navigated hides it.
            myWebView.Source = string.Format(Contants.BaseUrl + "/iOS/MarketRevenue?userId={0}&companyId={1}", UserId.ToString(), CompanyId.ToString());
        }
        void myWebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            lblLoading.IsVisible = false;
        }

        void myWebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            lblLoading.IsVisible = true;
        }
    }
}
