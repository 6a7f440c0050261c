/*
 * Lists the background styles a cell renderer can use.
 */
using SharpDX;
using SharpDX.Direct2D1;


using NinjaTrader.Gui.Chart;

namespace NinjaTrader.NinjaScript.Indicators
{
    public enum CellBackgroundRendererType
    {
        RelativeVolume,
        MarketProfile,
        RelativeVolumeWithVolumeBg
    }
}
