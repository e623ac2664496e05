// Stand-in for Microcharts and Microcharts.Forms (no registry here serves them): the chart's
// entries are held, nothing is drawn; the phone lists the entries of a ChartView.
using SkiaSharp;
using System.Collections.Generic;

namespace Microcharts
{
    public class ChartEntry
    {
        public ChartEntry(float value) { Value = value; }
        public float Value { get; }
        public SKColor Color { get; set; }
        public SKColor TextColor { get; set; }
        public string Label { get; set; }
        public string ValueLabel { get; set; }
    }

    public abstract class Chart
    {
        public IEnumerable<ChartEntry> Entries { get; set; }
    }

    /// <summary>
    /// Draws nothing here; Microcharts renders the pie.
    /// </summary>
    public class PieChart : Chart { }
}

namespace Microcharts.Forms
{
    public class ChartView : Xamarin.Forms.View
    {
        public Chart Chart { get => (Chart)GetValue(); set => SetValue(value); }
    }
}
