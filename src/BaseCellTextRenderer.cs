/*
 * Draws the numbers inside footprint ladder cells, and the candle bodies beside them, with
 * Direct2D. A bar renderer (CandleRenderer or BarRenderer) picks a cell text renderer from a
 * RendererType and asks CellRectangleCalculator for the pixel rectangle of a price level. It then
 * hands each ladder row and its rectangle to that text renderer. The text renderers format a row's
 * numbers (bid/ask volume, delta, diagonal delta or total volume) and funnel into the shared
 * BaseCellTextRenderer layouts: either one right-aligned string, or a bid, delimiter and ask
 * triple placed around the cell's centre. Settings supply fonts, colours and FixedBarWidth, and
 * the alpha calculators map a value onto a configured range that BarRenderer hands to its
 * relative-volume background renderers.
 */
using System;
using System.Runtime.CompilerServices;
using SharpDX;
using SharpDX.Direct2D1;
using SharpDX.DirectWrite;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.Tools;

namespace NinjaTrader.NinjaScript.Indicators
{
	/// <summary>
	/// Holds the drawing code shared by every cell text renderer; subclasses only decide which
	/// strings to produce and which of the two layout overloads to call.
	/// </summary>
	internal abstract class BaseCellTextRenderer : ICellTextRenderer
	{
		protected readonly IFootprintChartSettings _settings;
		protected readonly ITextLayoutFactory _textLayoutFactory;

		public BaseCellTextRenderer(IFootprintChartSettings settings, ITextLayoutFactory textLayoutFactory)
		{
			this._settings = settings;
			this._textLayoutFactory = textLayoutFactory;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public abstract void RenderString(RenderTarget renderTarget, LadderRow row, RectangleF cell, bool bidImbalance, bool askImbalance);

		public void RenderString(RenderTarget renderTarget, RectangleF cell, string text)
		{
			// The appended space counts in WidthIncludingTrailingWhitespace, so right-aligning the
			// padded layout leaves a one-space gap between the text and the cell's right edge; the
			// layout is disposed when the method returns.
			using var textLayout = _textLayoutFactory.GetTextLayout(_settings.LadderFont, text + " ");

			float textMiddleY = cell.Y + cell.Height / 2f;

			using (Brush brush = _settings.TextColor.ToDxBrush(renderTarget))
			{
				// X is the right edge minus the text width (right alignment), Y is the cell's
				// vertical midpoint minus half the text height (vertical centring).
				renderTarget.DrawTextLayout(
					new Vector2(
						cell.X + cell.Width - textLayout.Metrics.WidthIncludingTrailingWhitespace,
						textMiddleY - textLayout.Metrics.Height / 2f),
					textLayout,
					brush);
			}
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public abstract void RenderString(RenderTarget renderTarget, LadderRow row, RectangleF cell, bool bidImbalance, bool askImbalance, FontOverride fontOverride);

		/// <summary>
		/// Lays out three strings around the cell's horizontal centre: bid ends just left of a
		/// central gap, the delimiter is centred, and ask starts just right of the gap. A side in
		/// imbalance switches to VolumeImbalanceFont and its side's imbalance colour, otherwise
		/// LadderFont and TextColor; the delimiter always uses LadderFont and TextColor. Null bid
		/// or ask strings become empty layouts, so a side can be left blank.
		/// </summary>
		public virtual void RenderString(RenderTarget renderTarget, RectangleF cell, bool bidImbalance, bool askImbalance, string bidString, string delimiterString, string askString)
		{
			SimpleFont bidFont = bidImbalance ? _settings.VolumeImbalanceFont : _settings.LadderFont;
			SimpleFont askFont = askImbalance ? _settings.VolumeImbalanceFont : _settings.LadderFont;

			using (Brush bidBrush = (bidImbalance ? _settings.ImbalanceTextColorBid : _settings.TextColor).ToDxBrush(renderTarget))
			using (Brush askBrush = (askImbalance ? _settings.ImbalanceTextColorAsk : _settings.TextColor).ToDxBrush(renderTarget))
			using (Brush delimiterBrush = _settings.TextColor.ToDxBrush(renderTarget))
			{
				using TextLayout bidTextLayout = _textLayoutFactory.GetTextLayout(bidFont, bidString ?? "");
				using TextLayout askTextLayout = _textLayoutFactory.GetTextLayout(askFont, askString ?? "");
				using TextLayout delimiterTextLayout = _textLayoutFactory.GetTextLayout(_settings.LadderFont, delimiterString);

				float textHeight = bidTextLayout.Metrics.Height;
				float textMiddleY = cell.Y + cell.Height / 2f;
				float centerX = cell.X + cell.Width / 2f;
				// The central gap is at least FixedBarWidth wide, and wider if the delimiter text
				// needs more room. Example: cell X 100, width 80, so centerX 140; FixedBarWidth 10
				// and delimiter width 12 give centerWidth 12.
				float centerWidth = Math.Max(_settings.FixedBarWidth, delimiterTextLayout.Metrics.WidthIncludingTrailingWhitespace);

				// Bid is right-aligned against the left side of the gap. Continuing the example
				// with a bid width of 20: x = 140 - 6 - 20 - 1 = 113, so it ends at 133, where the
				// gap begins less one pixel.
				renderTarget.DrawTextLayout(
					new Vector2(
						centerX - centerWidth / 2f - bidTextLayout.Metrics.WidthIncludingTrailingWhitespace - 1,
						textMiddleY - bidTextLayout.Metrics.Height / 2f),
					bidTextLayout,
					bidBrush);

				// The delimiter is centred on centerX, shifted one pixel left like the other two
				// parts: with width 12, x = 140 - 6 - 1 = 133.
				renderTarget.DrawTextLayout(
					new Vector2(
						centerX - delimiterTextLayout.Metrics.WidthIncludingTrailingWhitespace / 2f - 1,
						textMiddleY - bidTextLayout.Metrics.Height / 2f),
					delimiterTextLayout,
					delimiterBrush);

				// Ask is left-aligned at the right side of the gap regardless of its own width: x
				// = 140 + 6 - 1 = 145.
				renderTarget.DrawTextLayout(
					new Vector2(
						centerX + centerWidth / 2f - 1,
						textMiddleY - askTextLayout.Metrics.Height / 2f),
					askTextLayout,
					askBrush);
			}
		}

		/// <summary>
		/// Same layout as the overload above, but a FontOverride can replace each side's font and
		/// colour. Overriding happens per side, and only when fontOverride is non-null and that
		/// side's font is set; otherwise the imbalance-based choice is kept.
		/// </summary>
		public virtual void RenderString(SharpDX.Direct2D1.RenderTarget renderTarget, RectangleF cell, bool bidImbalance, bool askImbalance, string bidString, string delimiterString, string askString, FontOverride fontOverride)
		{
			SimpleFont bidFont = fontOverride != null && fontOverride.BidFont != null ? fontOverride.BidFont : (bidImbalance ? _settings.VolumeImbalanceFont : _settings.LadderFont);
			SimpleFont askFont = fontOverride != null && fontOverride.AskFont != null ? fontOverride.AskFont : (askImbalance ? _settings.VolumeImbalanceFont : _settings.LadderFont);

			System.Windows.Media.Brush bidTextColorFallback = bidImbalance ? _settings.ImbalanceTextColorBid : _settings.TextColor;
			System.Windows.Media.Brush askTextColorFallback = askImbalance ? _settings.ImbalanceTextColorAsk : _settings.TextColor;

			// The override colour is chosen by the presence of the override font, not of the
			// colour itself, so BidColor only takes effect together with BidFont (and AskColor
			// with AskFont).
			System.Windows.Media.Brush bidTextColor = fontOverride != null && fontOverride.BidFont != null ? fontOverride.BidColor : bidTextColorFallback;
			System.Windows.Media.Brush askTextColor = fontOverride != null && fontOverride.AskFont != null ? fontOverride.AskColor : askTextColorFallback;


			using (Brush bidBrush = bidTextColor.ToDxBrush(renderTarget))
			using (Brush askBrush = askTextColor.ToDxBrush(renderTarget))
			using (Brush delimiterBrush = _settings.TextColor.ToDxBrush(renderTarget))
			{
				using TextLayout bidTextLayout = _textLayoutFactory.GetTextLayout(bidFont, bidString ?? "");
				using TextLayout askTextLayout = _textLayoutFactory.GetTextLayout(askFont, askString ?? "");
				using TextLayout delimiterTextLayout = _textLayoutFactory.GetTextLayout(_settings.LadderFont, delimiterString);

				float textHeight = bidTextLayout.Metrics.Height;
				float textMiddleY = cell.Y + cell.Height / 2f;
				float centerX = cell.X + cell.Width / 2f;
				float centerWidth = Math.Max(_settings.FixedBarWidth, delimiterTextLayout.Metrics.WidthIncludingTrailingWhitespace);

				renderTarget.DrawTextLayout(
					new Vector2(
						centerX - centerWidth / 2f - bidTextLayout.Metrics.WidthIncludingTrailingWhitespace - 1,
						textMiddleY - bidTextLayout.Metrics.Height / 2f),
					bidTextLayout,
					bidBrush);

				renderTarget.DrawTextLayout(
					new Vector2(
						centerX - delimiterTextLayout.Metrics.WidthIncludingTrailingWhitespace / 2f - 1,
						textMiddleY - bidTextLayout.Metrics.Height / 2f),
					delimiterTextLayout,
					delimiterBrush);

				renderTarget.DrawTextLayout(
					new Vector2(
						centerX + centerWidth / 2f - 1,
						textMiddleY - askTextLayout.Metrics.Height / 2f),
					askTextLayout,
					askBrush);
			}
		}
	}

	/// <summary>
	/// Shows bid volume and ask volume on either side of a caller-supplied delimiter, both
	/// formatted with the kilo and crypto-volume settings.
	/// </summary>
	internal class BidXAskRenderer : BaseCellTextRenderer
	{
		private readonly string _delimiter;

		public BidXAskRenderer(IFootprintChartSettings settings, ITextLayoutFactory textLayoutFactory, string delimiter)
			: base(settings, textLayoutFactory)
		{
			_delimiter = delimiter;
		}

		public override void RenderString(RenderTarget renderTarget, LadderRow row, RectangleF cell, bool bidImbalance, bool askImbalance)
		{
			RenderString(
				renderTarget,
				cell, bidImbalance,
				askImbalance,
				row.VolumeBid.FormatNumber(_settings.UseKiloFormat, _settings.DisplayCryptoVolume),
				_delimiter,
				row.VolumeAsk.FormatNumber(_settings.UseKiloFormat, _settings.DisplayCryptoVolume));
		}

		public override void RenderString(RenderTarget renderTarget, LadderRow row, RectangleF cell, bool bidImbalance, bool askImbalance, FontOverride fontOverride)
		{
			// Forwards the font override, so per-side fonts and colours can replace the imbalance
			// styling.
			RenderString(
				renderTarget,
				cell, bidImbalance,
				askImbalance,
				row.VolumeBid.FormatNumber(_settings.UseKiloFormat, _settings.DisplayCryptoVolume),
				_delimiter,
				row.VolumeAsk.FormatNumber(_settings.UseKiloFormat, _settings.DisplayCryptoVolume),
				fontOverride);
		}
	}

	/// <summary>
	/// Shows a row's delta on one side only: a negative value in the bid slot, a positive value in
	/// the ask slot, and nothing when it is zero.
	/// </summary>
	internal class DeltaRenderer : BaseCellTextRenderer
	{
		public DeltaRenderer(IFootprintChartSettings settings, ITextLayoutFactory textLayoutFactory) : base(settings,
			textLayoutFactory)
		{
		}

		/// <summary>
		/// Extension point for the value to display; DiagonalDeltaRenderer swaps in DiagonalDelta
		/// while keeping the same side-selection logic.
		/// </summary>
		protected virtual long GetDelta(LadderRow row)
		{
			return row.Delta;
		}

		public override void RenderString(RenderTarget renderTarget, LadderRow row, RectangleF cell, bool bidImbalance, bool askImbalance)
		{
			// Delegates to the override-taking overload with null, so both entry points share one
			// code path.
			RenderString(renderTarget, row, cell, bidImbalance, askImbalance, null);
		}

		/// <summary>
		/// The fontOverride argument is not passed on to the base layout, so fonts and colours here
		/// follow the imbalance flags and settings only.
		/// </summary>
		public override void RenderString(RenderTarget renderTarget, LadderRow row, RectangleF cell, bool bidImbalance, bool askImbalance, FontOverride fontOverride)
		{
			var colorFilter = GetDelta(row);
			// Example: delta -250 puts the formatted -250 left of the gap with an empty ask side;
			// delta 0 yields two empty strings, so only the three-space delimiter is drawn.
			RenderString(
				renderTarget,
				cell,
				bidImbalance,
				askImbalance,				
				colorFilter < 0 ? colorFilter.FormatNumber(_settings.UseKiloFormat, _settings.DisplayCryptoVolume) : "",
				"   ",
				colorFilter > 0 ? colorFilter.FormatNumber(_settings.UseKiloFormat, _settings.DisplayCryptoVolume) : "");
		}
	}

	/// <summary>
	/// Same negative-left, positive-right display as DeltaRenderer, but fed from the row's diagonal
	/// delta.
	/// </summary>
	internal class DiagonalDeltaRenderer : DeltaRenderer
	{
		public DiagonalDeltaRenderer(IFootprintChartSettings settings, ITextLayoutFactory textLayoutFactory) : base(
			settings, textLayoutFactory)
		{
		}

		protected override long GetDelta(LadderRow row)
		{
			return row.DiagonalDelta;
		}
	}

	/// <summary>
	/// Shows total row volume in the bid slot, so it sits right-aligned just left of the centre
	/// gap, with an empty ask side.
	/// </summary>
	internal class VolumeRenderer : BaseCellTextRenderer
	{
		public VolumeRenderer(IFootprintChartSettings settings, ITextLayoutFactory textLayoutFactory) : base(settings,
			textLayoutFactory)
		{
		}

		public override void RenderString(RenderTarget renderTarget, LadderRow row, RectangleF cell, bool bidImbalance, bool askImbalance)
		{
			// Imbalance flags are forced to false, so the volume always uses LadderFont and
			// TextColor whatever the caller passes.
			RenderString(renderTarget, cell, false, false, row.Volume.FormatNumber(_settings.UseKiloFormat, _settings.DisplayCryptoVolume), "   ", "");
		}

		public override void RenderString(RenderTarget renderTarget, LadderRow row, RectangleF cell, bool bidImbalance, bool askImbalance, FontOverride fontOverride)
		{
			// Here the font override is forwarded, so only an override BidFont (and its BidColor)
			// can change the volume's look.
			RenderString(renderTarget, cell, false, false, row.Volume.FormatNumber(_settings.UseKiloFormat, _settings.DisplayCryptoVolume), "   ", "", fontOverride);
		}
	}

	/// <summary>
	/// Variant for BarRenderer cells: total volume drawn as one right-aligned string, ignoring
	/// imbalance flags and any font override.
	/// </summary>
	internal class VolumeRendererForBar : BaseCellTextRenderer
	{
		public VolumeRendererForBar(IFootprintChartSettings settings, ITextLayoutFactory textLayoutFactory) : base(
			settings, textLayoutFactory)
		{
		}

		public override void RenderString(RenderTarget renderTarget, LadderRow row, RectangleF cell, bool bidImbalance, bool askImbalance)
		{
			RenderString(renderTarget, cell, row.Volume.FormatNumber(_settings.UseKiloFormat, _settings.DisplayCryptoVolume));
		}

		public override void RenderString(RenderTarget renderTarget, LadderRow row, RectangleF cell, bool bidImbalance, bool askImbalance, FontOverride fontOverride)
		{
			RenderString(renderTarget, cell, row.Volume.FormatNumber(_settings.UseKiloFormat, _settings.DisplayCryptoVolume));
		}
	}

	/// <summary>
	/// Variant for BarRenderer cells: the signed delta drawn as one right-aligned string, so
	/// negative and positive values share the same position.
	/// </summary>
	internal class DeltaRendererForBar : BaseCellTextRenderer
	{
		public DeltaRendererForBar(IFootprintChartSettings settings, ITextLayoutFactory textLayoutFactory) : base(
			settings, textLayoutFactory)
		{
		}

		public override void RenderString(RenderTarget renderTarget, LadderRow row, RectangleF cell, bool bidImbalance, bool askImbalance)
		{
			RenderString(renderTarget, cell, row.Delta.FormatNumber(_settings.UseKiloFormat, _settings.DisplayCryptoVolume));
		}

		public override void RenderString(RenderTarget renderTarget, LadderRow row, RectangleF cell, bool bidImbalance, bool askImbalance, FontOverride fontOverride)
		{
			RenderString(renderTarget, cell, row.Delta.FormatNumber(_settings.UseKiloFormat, _settings.DisplayCryptoVolume));
		}
	}

	/// <summary>
	/// Variant for BarRenderer cells: the signed diagonal delta drawn as one right-aligned string.
	/// </summary>
	internal class DiagonalDeltaRendererForBar : BaseCellTextRenderer
	{
		public DiagonalDeltaRendererForBar(IFootprintChartSettings settings, ITextLayoutFactory textLayoutFactory) : base(
			settings, textLayoutFactory)
		{
		}

		public override void RenderString(RenderTarget renderTarget, LadderRow row, RectangleF cell, bool bidImbalance, bool askImbalance)
		{
			RenderString(renderTarget, cell, row.DiagonalDelta.FormatNumber(_settings.UseKiloFormat, _settings.DisplayCryptoVolume));
		}

		public override void RenderString(RenderTarget renderTarget, LadderRow row, RectangleF cell, bool bidImbalance, bool askImbalance, FontOverride fontOverride)
		{
			RenderString(renderTarget, cell, row.DiagonalDelta.FormatNumber(_settings.UseKiloFormat, _settings.DisplayCryptoVolume));
		}
	}

	/// <summary>
	/// Turns a bar index and price into a cell rectangle whose edges lie halfway between
	/// neighbouring bars and halfway between neighbouring tick prices, so adjacent cells tile
	/// without overlap.
	/// </summary>
	internal class CellRectangleCalculator
	{
		public readonly double TickSize;

		public CellRectangleCalculator(double tickSize)
		{
			TickSize = tickSize;
		}

		/// <summary>
		/// Samples the x of the previous, current and next bar and the y of price + TickSize, price
		/// and price - TickSize; the bar and price themselves land in the cell's centre.
		/// </summary>
		public RectangleF GetCellRectangle(ChartControl chartControl, ChartScale chartScale, ChartBars chartBars, int barIndex, double price)
		{
			float xStart = chartControl.GetXByBarIndex(chartBars, barIndex - 1);
			float yEnd = chartScale.GetYByValue(price + TickSize);
			float xMiddle = chartControl.GetXByBarIndex(chartBars, barIndex);
			float yMiddle = chartScale.GetYByValue(price);
			float xEnd = chartControl.GetXByBarIndex(chartBars, barIndex + 1);
			float yStart = chartScale.GetYByValue(price - TickSize);

			// Example: x of 100, 120, 140 give left (120+100)/2 = 110 and width (140+120)/2 - 110
			// - 1 = 19, the minus one leaving a pixel gap between columns. For y of 200, 210, 220
			// at price + tick, price and price - tick: top 205, height 215 - 205 = 10. Each value
			// is truncated to int.
			return new RectangleF((int)((xMiddle + xStart) / 2), (int)((yEnd + yMiddle) / 2), (int)((xEnd + xMiddle) / 2 - (xMiddle + xStart) / 2) - 1, (int)((yMiddle + yStart) / 2 - (yEnd + yMiddle) / 2));
		}
	}

	/// <summary>
	/// Optional per-side styling for a cell; a side's colour is only used when that side's font is
	/// set.
	/// </summary>
	public class FontOverride
	{
		public SimpleFont BidFont { get; set; }
		public SimpleFont AskFont { get; set; }
		public System.Windows.Media.Brush BidColor { get; set; }
		public System.Windows.Media.Brush AskColor { get; set; }
	}

	/// <summary>
	/// Draws a conventional candle (wick, filled body and outline) centred in the bar's column,
	/// with the cell text drawn over the ladder and no cell backgrounds.
	/// </summary>
	internal sealed class CandleRenderer : IBarRenderer
	{
		private readonly IFootprintChartSettings _settings;
		private readonly CellRectangleCalculator _cellRectangleCalculator;
		private readonly ICellTextRenderer _cellTextRenderer;

		/// <summary>
		/// Uses a text renderer supplied by the caller instead of choosing one from a RendererType.
		/// </summary>
		public CandleRenderer(IFootprintChartSettings settings, double tickSize, ICellTextRenderer cellTextRenderer,
			CellBackgroundRendererType cellBackgroundRendererType, ITextLayoutFactory textLayoutFactory)
		{
			_settings = settings;
			_cellRectangleCalculator = new CellRectangleCalculator(tickSize);
			_cellTextRenderer = cellTextRenderer;
		}

		/// <summary>
		/// Picks the text renderer from rendererType; any value not listed, including delta, falls
		/// to the default DeltaRenderer.
		/// </summary>
		public CandleRenderer(IFootprintChartSettings settings, double tickSize, RendererType rendererType,
			CellBackgroundRendererType cellBackgroundRendererType, ITextLayoutFactory textLayoutFactory)
		{
			_settings = settings;
			_cellRectangleCalculator = new CellRectangleCalculator(tickSize);

			switch (rendererType)
			{
				default:
					_cellTextRenderer = new DeltaRenderer(settings, textLayoutFactory);
					break;

				case RendererType.Volume:
					_cellTextRenderer = new VolumeRenderer(settings, textLayoutFactory);
					break;

				case RendererType.BidAsk:
					// Three spaces as the delimiter, so the bid and ask numbers sit apart with no
					// visible separator, unlike the " x " used by BarRenderer.
					_cellTextRenderer = new BidXAskRenderer(settings, textLayoutFactory, "   ");
					break;

				case RendererType.DiagonalDelta:
					_cellTextRenderer = new DiagonalDeltaRenderer(settings, textLayoutFactory);
					break;
			}
		}

		public RectangleF GetCellRectangle(ChartControl chartControl, ChartScale chartScale, ChartBars chartBars, int barIndex, double price)
		{
			return _cellRectangleCalculator.GetCellRectangle(chartControl, chartScale, chartBars, barIndex, price);
		}

		/// <summary>
		/// Draws only the text; sessionData plays no part here, since this renderer has no cell
		/// backgrounds.
		/// </summary>
		public void RenderCell(RenderTarget renderTarget, LadderRow row, RectangleF cell, bool bidImbalance, bool askImbalance, SessionData sessionData)
		{
			_cellTextRenderer.RenderString(renderTarget, row, cell, bidImbalance, askImbalance);
		}

		/// <summary>
		/// Draws the wick first and the body over it, so the body covers the wick where they
		/// overlap. Positions come from the cell rectangles of the high, low, open and close
		/// prices, so the candle's ends line up with the ladder cells rather than with exact price
		/// values.
		/// </summary>
		public void RenderBar(ChartControl chartControl, ChartScale chartScale, ChartBars chartBars, RenderTarget renderTarget, int idx)
		{
			var barWidth = _settings.FixedBarWidth;
			var open = chartBars.Bars.GetOpen(idx);
			var close = chartBars.Bars.GetClose(idx);
			var cellHigh = _cellRectangleCalculator.GetCellRectangle(chartControl, chartScale, chartBars, idx, chartBars.Bars.GetHigh(idx));
			var cellLow = _cellRectangleCalculator.GetCellRectangle(chartControl, chartScale, chartBars, idx, chartBars.Bars.GetLow(idx));
			var cellOpen = _cellRectangleCalculator.GetCellRectangle(chartControl, chartScale, chartBars, idx, open);
			var cellClose = _cellRectangleCalculator.GetCellRectangle(chartControl, chartScale, chartBars, idx, close);
			// Horizontal centre of the bar's column, taken from the high cell; every cell of one
			// bar shares the same x extent.
			var middleX = (cellHigh.Left + cellHigh.Right) / 2;

			using (Brush wickBrush = _settings.WickStroke.BrushDX)
			{
				// Wick runs from the top edge of the high cell to the bottom edge of the low cell,
				// covering the full extent of both extreme cells.
				renderTarget.DrawLine(new Vector2(middleX, cellHigh.Top), new Vector2(middleX, cellLow.Bottom),
					wickBrush,
					_settings.WickStroke.Width, _settings.WickStroke.StrokeStyle);
			}

			using (Brush candleOutlineBrush = _settings.CandleOutlineStroke.BrushDX)
			{
				// Open and close within 1e-6 are treated as equal (doji), which avoids exact
				// floating-point equality. If none of the three branches matches (for example, a
				// NaN price), no body is drawn.
				if (Math.Abs(close - open) < 0.000001)
				{
					// A doji body spans exactly the open price's cell; its height is Top - Bottom,
					// a negative value, so the rectangle extends upward from the cell's bottom
					// edge.
					var dojiCandleRect = new RectangleF(middleX - barWidth / 2f, cellOpen.Bottom, barWidth,
						cellOpen.Top - cellOpen.Bottom);

					using (Brush dojiCandleBrush = _settings.DojiCandleColor.ToDxBrush(renderTarget))
					{
						renderTarget.FillRectangle(dojiCandleRect, dojiCandleBrush);
					}

					renderTarget.DrawRectangle(dojiCandleRect, candleOutlineBrush,
						_settings.CandleOutlineStroke.Width,
						_settings.CandleOutlineStroke.StrokeStyle);
				}
				else if (open > close)
				{
					// A down body spans from the open cell's top down to the close cell's bottom,
					// so both boundary cells are covered completely.
					var downCandleRect = new RectangleF(middleX - barWidth / 2f, cellClose.Bottom, barWidth,
						cellOpen.Top - cellClose.Bottom);

					using (Brush downCandleBrush = _settings.DownCandleColor.ToDxBrush(renderTarget))
					{
						renderTarget.FillRectangle(downCandleRect, downCandleBrush);
					}

					renderTarget.DrawRectangle(downCandleRect, candleOutlineBrush,
						_settings.CandleOutlineStroke.Width,
						_settings.CandleOutlineStroke.StrokeStyle);
				}
				else if (open < close)
				{
					// An up body spans from the open cell's bottom up to the close cell's top,
					// again with a negative height that grows upward.
					var upCandleRect = new RectangleF(middleX - barWidth / 2f, cellOpen.Bottom, barWidth,
						cellClose.Top - cellOpen.Bottom);

					using (Brush upCandleBrush = _settings.UpCandleColor.ToDxBrush(renderTarget))
					{
						renderTarget.FillRectangle(upCandleRect, upCandleBrush);
					}

					// The outline is stroked after the fill, so it stays visible on top of the
					// body colour.
					renderTarget.DrawRectangle(upCandleRect, candleOutlineBrush,
						_settings.CandleOutlineStroke.Width,
						_settings.CandleOutlineStroke.StrokeStyle);
				}
			}
		}

		public void RenderCell(RenderTarget renderTarget, LadderRow row, RectangleF cell, bool bidImbalance, bool askImbalance, SessionData sessionData, FontOverride fontOverride)
		{
			_cellTextRenderer.RenderString(renderTarget, row, cell, bidImbalance, askImbalance, fontOverride);
		}
	}

	/// <summary>
	/// Draws a thin body strip at the left edge of each bar column and fills the rest of each cell
	/// with a background and the cell text. Both the text renderer and the background renderer are
	/// fixed at construction from their enum types.
	/// </summary>
	internal sealed class BarRenderer : IBarRenderer
	{
		private readonly IFootprintChartSettings _settings;
		private readonly CellRectangleCalculator _cellRectangleCalculator;
		private readonly ICellTextRenderer _cellTextRenderer;
		private readonly ICellBackgroundRenderer _cellBackgroundRenderer;
		private readonly IAlphaCalculator _alphaCalculator;

		public BarRenderer(IFootprintChartSettings settings, double tickSize, RendererType rendererType,
			CellBackgroundRendererType cellBackgroundRendererType, ITextLayoutFactory textLayoutFactory, IAlphaCalculator alphaCalculator)
		{
			_settings = settings;
			_cellRectangleCalculator = new CellRectangleCalculator(tickSize);

			// Any rendererType not listed falls to DeltaRendererForBar.
			switch (rendererType)
			{
				default:
					_cellTextRenderer = new DeltaRendererForBar(settings, textLayoutFactory);
					break;

				case RendererType.Volume:
					_cellTextRenderer = new VolumeRendererForBar(settings, textLayoutFactory);
					break;

				case RendererType.BidAsk:
					// A visible " x " delimiter separates bid and ask here.
					_cellTextRenderer = new BidXAskRenderer(settings, textLayoutFactory, " x ");
					break;

				case RendererType.DiagonalDelta:
					_cellTextRenderer = new DiagonalDeltaRendererForBar(settings, textLayoutFactory);
					break;
			}

			// The alpha calculator is stored and also handed to the relative-volume background
			// renderers chosen below.
			_alphaCalculator = alphaCalculator;

			// Any background type not listed falls to the market-profile background, which does
			// not receive the alpha calculator.
			switch (cellBackgroundRendererType)
			{
				default:
					_cellBackgroundRenderer = new MarketProfileBackgroundRenderer(settings);
					break;

				case CellBackgroundRendererType.RelativeVolume:
					_cellBackgroundRenderer = new RelativeVolumeBackgroundRenderer(settings, alphaCalculator);
					break;

				case CellBackgroundRendererType.RelativeVolumeWithVolumeBg:
					_cellBackgroundRenderer = new RelativeVolumeBackgroundRendererVolumeBg(settings, alphaCalculator);
					break;
			}
		}

		/// <summary>
		/// Background is drawn over the full cell first, so the text, drawn into the inset text
		/// area afterwards, stays on top.
		/// </summary>
		public void RenderCell(RenderTarget renderTarget, LadderRow row, RectangleF cell, bool bidImbalance, bool askImbalance, SessionData sessionData)
		{
			_cellBackgroundRenderer.RenderBackground(renderTarget, row, cell, sessionData);

			var textArea = GetTextArea(cell);

			_cellTextRenderer.RenderString(renderTarget, row, textArea, bidImbalance, askImbalance);
		}

		/// <summary>
		/// Returns the text area rather than the full cell, so callers get the part of the cell to
		/// the right of the body strip.
		/// </summary>
		public RectangleF GetCellRectangle(ChartControl chartControl, ChartScale chartScale, ChartBars chartBars, int barIndex, double price)
		{
			return GetTextArea(_cellRectangleCalculator.GetCellRectangle(chartControl, chartScale, chartBars, barIndex, price));
		}

		/// <summary>
		/// Draws only a filled body, without a wick or outline, at the column's left edge
		/// (cellHigh.Left) and FixedBarWidth wide, the strip that GetTextArea leaves free. A doji
		/// fills the open cell; down and up bodies span the open and close cells as in
		/// CandleRenderer.
		/// </summary>
		public void RenderBar(ChartControl chartControl, ChartScale chartScale, ChartBars chartBars, RenderTarget renderTarget, int idx)
		{
			var barWidth = _settings.FixedBarWidth;
			var open = chartBars.Bars.GetOpen(idx);
			var close = chartBars.Bars.GetClose(idx);
			var cellHigh = _cellRectangleCalculator.GetCellRectangle(chartControl, chartScale, chartBars, idx, chartBars.Bars.GetHigh(idx));
			var cellOpen = _cellRectangleCalculator.GetCellRectangle(chartControl, chartScale, chartBars, idx, open);
			var cellClose = _cellRectangleCalculator.GetCellRectangle(chartControl, chartScale, chartBars, idx, close);

			if (Math.Abs(close - open) < 0.000001)
			{
				var dojiCandleRect = new RectangleF(cellHigh.Left, cellOpen.Bottom, barWidth, cellOpen.Top - cellOpen.Bottom);

				using (Brush dojiCandleBrush = _settings.DojiCandleColor.ToDxBrush(renderTarget))
				{
					renderTarget.FillRectangle(dojiCandleRect, dojiCandleBrush);
				}
			}
			else if (open > close)
			{
				// For a down bar the rectangle starts at the open cell's top and has a positive
				// height down to the close cell's bottom.
				var downCandleRect = new RectangleF(cellHigh.Left, cellOpen.Top, barWidth, cellClose.Bottom - cellOpen.Top);

				using (Brush downCandleBrush = _settings.DownCandleColor.ToDxBrush(renderTarget))
				{
					renderTarget.FillRectangle(downCandleRect, downCandleBrush);
				}
			}
			else if (open < close)
			{
				var upCandleRect = new RectangleF(cellHigh.Left, cellOpen.Bottom, barWidth, cellClose.Top - cellOpen.Bottom);

				using (Brush upCandleBrush = _settings.UpCandleColor.ToDxBrush(renderTarget))
				{
					renderTarget.FillRectangle(upCandleRect, upCandleBrush);
				}
			}
		}

		/// <summary>
		/// Skips the body strip plus one pixel on the left and one pixel at the top. Example: cell
		/// X 110, width 19, FixedBarWidth 6 gives text X 117, width 12. A cell narrower than
		/// FixedBarWidth + 1 gives a negative width.
		/// </summary>
		private RectangleF GetTextArea(RectangleF cell)
		{
			return new RectangleF(
					cell.X + _settings.FixedBarWidth + 1,
					cell.Y + 1,
					cell.Width - _settings.FixedBarWidth - 1,
					cell.Height - 1);
		}

		/// <summary>
		/// Same strip exclusion as GetTextArea but without the one-pixel inset on the left and top.
		/// </summary>
		private RectangleF GetFillArea(RectangleF cell)
		{
			return new RectangleF(
					cell.X + _settings.FixedBarWidth,
					cell.Y,
					cell.Width - _settings.FixedBarWidth,
					cell.Height);
		}

		public void RenderCell(RenderTarget renderTarget, LadderRow row, RectangleF cell, bool bidImbalance, bool askImbalance, SessionData sessionData, FontOverride fontOverride)
		{
			_cellBackgroundRenderer.RenderBackground(renderTarget, row, cell, sessionData);

			var textArea = GetTextArea(cell);

			_cellTextRenderer.RenderString(renderTarget, row, textArea, bidImbalance, askImbalance, fontOverride);
		}
	}

	/// <summary>
	/// Maps a value linearly onto the range from _rangeFrom to _rangeTo, in proportion to its share
	/// of maxValue.
	/// </summary>
	public class LinearAlphaCalculator : IAlphaCalculator
	{
		private double _rangeFrom;
		private double _rangeTo;

		public LinearAlphaCalculator(double rangeFrom, double rangeTo)
		{
			_rangeFrom = rangeFrom;
			_rangeTo = rangeTo;			
		}

		public double GetAlpha(double currentValue, double maxValue)
		{
			// Example: range 0.2 to 0.8, current 50, max 200: 0.25 * 0.6 + 0.2 = 0.35. Values
			// above maxValue or below zero fall outside the range, since nothing clamps them; a
			// maxValue of zero gives Infinity or NaN under double arithmetic.
			var normalized = currentValue / maxValue;
			return normalized * (_rangeTo - _rangeFrom) + _rangeFrom;
		}
	}

	/// <summary>
	/// Maps a value onto the range from _rangeFrom to _rangeTo by the ratio of the logarithms of
	/// its size and of maxValue's size, so small values are lifted more than in the linear mapping.
	/// </summary>
	public class LogAlphaCalculator : IAlphaCalculator
	{
		private double _rangeFrom;
		private double _rangeTo;

		public LogAlphaCalculator(double rangeFrom, double rangeTo)
		{
			_rangeFrom = rangeFrom;
			_rangeTo = rangeTo;
		}

		public double GetAlpha(double currentValue, double maxValue)
		{
			// Example: current 100, max 10000: ln 100 / ln 10000 = 0.5, so a range of 0.2 to 0.8
			// gives 0.5. A current of ±1 gives ln 1 = 0 and thus _rangeFrom; magnitudes below 1
			// give negative logs and land below _rangeFrom, and zero gives negative infinity.
			var normalized = Math.Log(Math.Abs(currentValue)) / Math.Log(Math.Abs(maxValue));
			return normalized * (_rangeTo - _rangeFrom) + _rangeFrom;
		}
	}
}
