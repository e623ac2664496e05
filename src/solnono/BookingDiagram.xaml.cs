/*
 * Shows the booking list web page in a WebView for the company and user held in device
 * preferences, with a loading label shown during navigation.
 */
using System;
using Microcharts;
using Newtonsoft.Json;
using SkiaSharp;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace solnono 
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BookingDiagram : ContentPage
    {
        public int CompanyId { get; set; }
        public Guid UserId { set; get; }
        public BookingDiagram()
        {
            InitializeComponent();
            CompanyId = int.Parse(Preferences.Get(nameof(CompanyId), "4"));
            UserId = Guid.Parse(Preferences.Get("UserId", Guid.Empty.ToString()));
            // The company goes into the comId query parameter here, and a missing user sends
            // Guid.Empty as userId.
            myWebView.Source = string.Format(Contants.HostUrl + "/iOS/MyBookingList?userId={0}&comId={1}", UserId.ToString(), CompanyId.ToString());

        }
        void myWebView_Navigated(object sender, WebNavigatedEventArgs e)
        {

            // Hides the label that myWebView_Navigating made visible once a navigation completes.
            lblLoading.IsVisible = false;
        }
        void myWebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // Show loading message
            lblLoading.IsVisible = true;

        }
    }
}
