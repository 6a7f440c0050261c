// Stand-in for the NinjaTrader 8 platform (NinjaTrader.NinjaScript.Indicators.Indicator): only the
// members this project calls, written from its callers. The chart members are set by the host.
using System.Collections.Generic;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using SharpDX.Direct2D1;

namespace NinjaTrader.NinjaScript.Indicators
{
    public class Indicator : NinjaScriptBase
    {
        public bool IsOverlay { get; set; }

        public bool DisplayInDataBox { get; set; }

        public bool DrawOnPricePanel { get; set; }

        public bool DrawVerticalGridLines { get; set; }

        public bool DrawHorizontalGridLines { get; set; }

        public bool PaintPriceMarkers { get; set; }

        public ScaleJustification ScaleJustification { get; set; }

        public bool IsSuspendedWhileInactive { get; set; }

        public int BarsRequiredToPlot { get; set; }

        public int ZOrder { get; set; }

        public ChartControl ChartControl { get; set; }

        public ChartBars ChartBars { get; set; }

        public ChartPanel ChartPanel { get; set; }

        public RenderTarget RenderTarget { get; set; }

        public bool IsInHitTest { get; set; }

        public double MinValue { get; set; }

        public double MaxValue { get; set; }

        public List<Plot> Plots { get; } = new List<Plot>();

        /// <summary>One series per plot, in the order the plots were added.</summary>
        public List<Series<double>> Values { get; } = new List<Series<double>>();

        /// <summary>
        /// Only the stroke's brush is kept here; the plot style and name are ignored, while
        /// NinjaTrader stores both on the new plot.
        /// </summary>
        public void AddPlot(Stroke stroke, PlotStyle plotStyle, string name)
        {
            Plots.Add(new Plot { Brush = stroke.Brush });
            Values.Add(new Series<double>(this, MaximumBarsLookBack.Infinite));
        }

        /// <summary>
        /// Empty in this stub; NinjaTrader's base OnRender draws the indicator's plots.
        /// </summary>
        protected virtual void OnRender(ChartControl chartControl, ChartScale chartScale)
        {
        }

        public virtual void OnCalculateMinMax()
        {
        }

        public virtual void OnRenderTargetChanged()
        {
        }
    }
}
