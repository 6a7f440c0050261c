// Stand-in for the NinjaTrader 8 platform (NinjaTrader.Gui.Chart): only the members this project
// calls, written from its callers. Prices and bar indexes map to pixels linearly.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using NinjaTrader.Cbi;
using NinjaTrader.Data;

namespace NinjaTrader.Gui.Chart
{
    public enum ScaleJustification
    {
        Right
    }

    public class ChartStyle
    {
        public System.Windows.Media.Brush DownBrush { get; set; }

        public System.Windows.Media.Brush UpBrush { get; set; }

        public Stroke Stroke { get; set; }

        public Stroke Stroke2 { get; set; }
    }

    public class ChartBarsProperties
    {
        public ChartStyle ChartStyle { get; set; }
    }

    public class ChartBars
    {
        public Bars Bars { get; set; }

        public int FromIndex { get; set; }

        public int ToIndex { get; set; }

        public ChartBarsProperties Properties { get; set; }
    }

    public class ChartPanel
    {
        public int W { get; set; }

        public int H { get; set; }
    }

    /// <summary>Maps prices between MinValue (bottom, y = Height) and MaxValue (top, y = 0).</summary>
    public class ChartScale
    {
        public double MinValue { get; set; }

        public double MaxValue { get; set; }

        public int Height { get; set; }

        public int GetYByValue(double value)
        {
            return (int)Math.Round((MaxValue - value) / (MaxValue - MinValue) * Height);
        }

        public double GetValueByY(float y)
        {
            return MaxValue - y / Height * (MaxValue - MinValue);
        }
    }

    public class ChartControlProperties
    {
        public int BarMarginRight { get; set; }

        public float BarDistance { get; set; }

        public System.Windows.Media.Brush ChartBackground { get; set; }
    }

    /// <summary>
    /// The chart canvas. The last visible bar sits BarMarginRight pixels left of CanvasRight, and
    /// every bar before it BarDistance pixels further left.
    /// </summary>
    public class ChartControl : UIElement
    {
        public ChartControlProperties Properties { get; set; }

        public int CanvasLeft { get; set; }

        public int CanvasRight { get; set; }

        public Instrument Instrument { get; set; }

        public List<ChartBars> BarsArray { get; set; }

        public int GetXByBarIndex(ChartBars chartBars, int barIndex)
        {
            return (int)Math.Round(CanvasRight - Properties.BarMarginRight - (chartBars.ToIndex - barIndex) * Properties.BarDistance);
        }
    }

    /// <summary>The chart window; its main menu takes the indicator's menu.</summary>
    public class Chart : Window
    {
        public ObservableCollection<object> MainMenu { get; } = new ObservableCollection<object>();
    }
}
