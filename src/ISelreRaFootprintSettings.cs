/*
 * Extends the footprint chart settings with read-only fonts and brushes for drawing delta values
 * and volume text.
 */
using NinjaTrader.Gui.Tools;
using System.Windows.Media;

namespace NinjaTrader.NinjaScript.Indicators
{
    internal interface ISelreRaFootprintSettings : IFootprintChartSettings
    {
        SimpleFont DeltaFont { get; }

        Brush PositiveDeltaColor { get; }

        Brush NegativeDeltaColor { get; }

        SimpleFont VolumeFont { get; }

        Brush VolumeFontColor { get; }
    }
}
