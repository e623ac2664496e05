/*
 * Draws a pie chart from three fixed revenue entries into revenueChart once the XAML is loaded.
 */
using Microcharts;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace solnono
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MarketRevenue : ContentPage
    {
        /// <summary>
        /// The number passed to each ChartEntry sets the size of its slice, while ValueLabel is
        /// separate text that must be kept in step by hand. The three values total 41000000, so
        /// TA's 30000000 takes about 73% of the pie, OTA about 24% and Direct about 2%.
        /// </summary>
        List<ChartEntry> entries = new List<ChartEntry>()
        {
            new ChartEntry(10000000)
            {
                Color =SkiaSharp.SKColor.Parse("#ff0000"), TextColor = SkiaSharp.SKColor.Parse("#ff0000"),
                  Label = "OTA",
                ValueLabel = "10000000"
            },
            new ChartEntry(30000000)
            {
              Color =SkiaSharp.SKColor.Parse("#0080ff"), TextColor = SkiaSharp.SKColor.Parse("#0080ff"),
                Label = "TA",
                ValueLabel = "30000000"
            },
            new ChartEntry(1000000)
            {
                Color =SkiaSharp.SKColor.Parse("#bf00ff"), TextColor = SkiaSharp.SKColor.Parse("#bf00ff"),
                Label = "Direct",
                ValueLabel = "1000000"
            }};
        public MarketRevenue()
        {
            InitializeComponent();
            // Must come after InitializeComponent, which creates revenueChart.
            revenueChart.Chart = new PieChart { Entries = entries };
        }
    }
}
