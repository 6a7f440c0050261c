/*
 * Declares what a footprint implementation must supply: fourteen get-only formatting values,
 * fonts, strokes and brushes, followed by twelve boolean flags that also have setters.
 */
using NinjaTrader.Gui;
using NinjaTrader.Gui.Tools;
using System.Windows.Media;

namespace NinjaTrader.NinjaScript.Indicators
{
    /// <summary>
    /// Footprint settings shared by the cell, candle and background renderers. The display flags
    /// can be set, because the chart menu toggles them through this interface.
    /// </summary>
    public interface IFootprintChartSettings
    {
        bool UseKiloFormat { get; }

        bool DisplayCryptoVolume { get; }

        float FixedBarWidth { get; }

        Brush TextColor { get; }

        /// <summary>
        /// The ladder and volume imbalance text each get their own font, so the two can be styled
        /// independently.
        /// </summary>
        SimpleFont LadderFont { get; }

        SimpleFont VolumeImbalanceFont { get; }

        Stroke CandleOutlineStroke { get; }

        Stroke WickStroke { get; }

        Brush UpCandleColor { get; }

        Brush DownCandleColor { get; }

        Brush DojiCandleColor { get; }

        Brush ImbalanceTextColorBid { get; }

        Brush ImbalanceTextColorAsk { get; }

        Brush VolumeColor { get; }

        /// <summary>
        /// Implementers must give these twelve flags writable storage, because callers can change
        /// them after construction.
        /// </summary>
        bool DetectUnfinishedBusiness { get; set; }

        bool DisplayVolumeProfile { get; set; }

        bool DisplayImbalanceClusters { get; set; }

        bool DisplaySummaryPanelCumDelta { get; set; }

        bool DisplaySummaryPanelMinDelta { get; set; }

        bool DisplaySummaryPanelMaxDelta { get; set; }

        bool DisplaySummaryPanelDelta { get; set; }

        bool DisplaySummaryPanelBid { get; set; }

        bool DisplaySummaryPanelAsk { get; set; }

        bool DisplaySummaryPanelTotalVolume { get; set; }

        bool DisplaySummaryPanelBarVolume { get; set; }

        bool DisplaySummaryPanelCumDeltaByVolume { get; set; }
    }
}
