/*
 * Declares one method that turns a value and the maximum it is measured against into an alpha for
 * drawing.
 */
using SharpDX;
using SharpDX.Direct2D1;
using System.Runtime.CompilerServices;

using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui;
using NinjaTrader.NinjaScript.Indicators;

namespace NinjaTrader.NinjaScript.Indicators
{
    public interface IAlphaCalculator
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        double GetAlpha(double value, double maxValue);
    }
}
