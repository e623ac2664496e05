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
            var comId = Preferences.Get("CompanyId", "4");
            CompanyId = Int32.Parse(comId.ToString());
            var userID = Preferences.Get("UserId", Guid.Empty.ToString());
            UserId = Guid.Parse(userID);
            myWebView.Source = String.Format(Contants.BaseUrl + "/iOS/Cong-suat-phong-new?userId={0}&companyId={1}", UserId.ToString(), CompanyId.ToString());
        }

        private void myWebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            lblLoading.IsVisible = false;
        }

        private void myWebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            lblLoading.IsVisible = true;
        }
    }
}
