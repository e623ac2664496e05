/*
 * Loads a web page into myWebView, passing the stored user and company ids as query parameters. A
 * loading label is shown while each navigation runs.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace solnono
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OccupancyForm : ContentPage
    {
        public int CompanyId { get; set; }
        public Guid UserId { get; set; }
        public OccupancyForm()
        {
            InitializeComponent();
            // Missing preferences fall back to 4 and an empty Guid, and a stored value that does
            // not parse makes either Parse call throw.
            CompanyId = Int32.Parse(Preferences.Get("CompanyId", "4"));
            UserId = Guid.Parse(Preferences.Get("UserId", Guid.Empty.ToString()));
            myWebView.Source = String.Format(Contants.BaseUrl + "/iOS/Cong-suat-phong-new?userId={0}&companyId={1}", UserId.ToString(), CompanyId.ToString());
        }

        private void myWebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            lblLoading.IsVisible = false;
        }

        private void myWebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // Shown here and hidden in Navigated, so the label covers every load, including link
            // clicks inside the page.
            lblLoading.IsVisible = true;
        }
    }
}
