/*
 * Accumulates one bar's order flow for a footprint chart. Each trade passed to BarData.AddTick is
 * classified as bid, ask or between by comparing its price with the quote. It is then added to a
 * price-keyed ladder of rows and folded into the bar totals, a running diagonal delta, three
 * points of control and an optional value area. The imbalance checks read that ladder, pitting ask
 * volume at a price against bid volume one tick below, or bid volume against ask volume one tick
 * above. The count members apply those checks to every ladder price, and the renderer classes
 * paint cell backgrounds scaled against the session's largest cell.
 */
using System;
using System.Linq;
using SharpDX;
using SharpDX.Direct2D1;
using SharpDX.DirectWrite;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.Tools;

namespace NinjaTrader.NinjaScript.Indicators
{
    /// <summary>
    /// Holds the ladder and running statistics for one bar; all mutation goes through AddTick,
    /// which must see the bar's trades in arrival order because POC, diagonal and value-area state
    /// are updated incrementally.
    /// </summary>
    public class BarData : IBarOrderflowData
    {
        private decimal _poc;
        /// <summary>
        /// A single trade whose volume is at least this value is also counted as block volume; zero
        /// or a negative value turns block tracking off.
        /// </summary>
        private readonly long _blockVolume;
        protected decimal _tickSize;
        /// <summary>
        /// Imbalance ratio in percent: 300 means the dominant side must be at least three times the
        /// diagonal opposite side.
        /// </summary>
        private long _imbalanceInPercent;
        /// <summary>
        /// Share of the bar's Volume, in percent, that the value area has to cover before it stops
        /// expanding.
        /// </summary>
        private int _valueAreaInPercent;
        /// <summary>
        /// Running volume total credited to the value area between ValueAreaLow and ValueAreaHigh,
        /// kept incrementally by AddTick rather than summed over the ladder.
        /// </summary>
        private long _valueAreaVolume;
        private bool _enableValueArea;

        public BarData(
            DateTime timestamp,
            decimal tickSize,
            long blockVolume,
            long imbalanceInPercent,
            int valueAreaInPercent,
            bool enableValueArea
        )
        {
            _poc = -1;
            TimeStamp = timestamp;
            // High and Low start at the extreme decimals so the first Math.Max and Math.Min in
            // AddTick take the first price.
            High = decimal.MinValue;
            Low = decimal.MaxValue;
            BarLadder = new XArray<LadderRow>(tickSize);
            _blockVolume = blockVolume;
            _tickSize = tickSize;
            _imbalanceInPercent = imbalanceInPercent;
            _valueAreaInPercent = valueAreaInPercent;
            _enableValueArea = enableValueArea;
        }

        public XArray<LadderRow> BarLadder { get; set; }

        public long VolumeAsk { get; set; }

        public long VolumeBid { get; set; }

        public long VolumeBetween { get; set; }

        /// <summary>
        /// Receives every trade's volume, including trades that match none of the three
        /// classification branches, so it can exceed Volume.
        /// </summary>
        public long VolumeCum { get; set; }

        /// <summary>
        /// Moves with each classified trade exactly as Delta does, up for ask trades and down for
        /// bid trades.
        /// </summary>
        public long DeltaCum { get; set; }

        /// <summary>
        /// DeltaMax and DeltaMin start at zero, so their range always contains zero: bid trades of
        /// 5 then ask trades of 8 give Delta -5 then 3, hence DeltaMin -5 and DeltaMax 3.
        /// </summary>
        public long DeltaMax { get; set; }

        public long DeltaMin { get; set; }

        /// <summary>
        /// Largest single-side (bid or ask) volume in any row, whereas MaxTotalVolumeInCell tracks
        /// the largest row total.
        /// </summary>
        public long MaxVolumeInCell { get; set; }

        public long MaxTotalVolumeInCell { get; set; }

        public decimal Open { get; set; }

        public decimal Close { get; set; }

        public decimal High { get; set; }

        public decimal Low { get; set; }

        /// <summary>
        /// Sum of every row's ImbalanceVolumeAsk minus every row's ImbalanceVolumeBid, kept by
        /// AddTick subtracting a row pair's old contributions before writing new ones.
        /// </summary>
        public long DiagonalDelta { get; set; }

        public DateTime TimeStamp { get; private set; }

        public long Delta
        {
            get { return VolumeAsk - VolumeBid; }
        }

        public long Volume
        {
            get { return VolumeAsk + VolumeBid + VolumeBetween; }
        }

        /// <summary>
        /// Price of the previous trade; a change of level is what makes AddTick snapshot
        /// DiagonalDeltaBase on the row.
        /// </summary>
        public decimal Last { get; set; }

        public bool DeltaDivergenceHigh { get; set; }

        public bool DeltaDivergenceLow { get; set; }

        public bool PriceActionDivergenceHigh { get; set; }

        public bool PriceActionDivergenceLow { get; set; }

        /// <summary>
        /// Records one trade at price: classifies it from data's price, bid and ask, updates the
        /// row and bar totals, refreshes the diagonal imbalances with both neighbouring rows, then
        /// re-evaluates the three POCs and, if enabled, the value area.
        /// </summary>
        public void AddTick(decimal price, MarketDataEventArgs data, long volume)
        {
            bool pocIsNew = false;

            // An empty ladder means this is the bar's first trade, so Open and all three POCs are
            // seeded here and pocIsNew forces the POC branches below to accept this price.
            if (BarLadder.Keys.Count == 0)
            {
                Open = price;
                PocPrice = price;
                PocPriceAsk = price;
                PocPriceBid = price;
                pocIsNew = true;
            }

            High = Math.Max(High, price);
            Low = Math.Min(Low, price);
            Close = price;

            BarLadder.AddTick(price);

            LadderRow item = BarLadder.GetOrCreate(price);

            // Only when the price level changes does the row record the bar's current
            // DiagonalDelta as its base; repeated trades at the same price leave it alone.
            if (Last != price)
            {
                item.DiagonalDeltaBase = DiagonalDelta;
                Last = price;
            }

            // trade at or below the bid
            if (data.Price <= data.Bid && data.Bid < data.Ask)
            {
                item.VolumeBid += volume;
                VolumeBid += volume;
                DeltaCum -= volume;
                // Block volume is extra bookkeeping: the trade still counts in the normal bid
                // volume, and only trades of at least _blockVolume add their whole size here.
                if (_blockVolume > 0 && volume >= _blockVolume)
                {
                    item.VolumeBlockBid += volume;
                }
            }
            // trade at or above the ask
            else if (data.Price >= data.Ask && data.Ask > data.Bid)
            {
                item.VolumeAsk += volume;
                VolumeAsk += volume;
                DeltaCum += volume;

                if (_blockVolume > 0 && volume >= _blockVolume)
                {
                    item.VolumeBlockAsk += volume;
                }
            }
            // trade made between
            else if ((data.Price < data.Ask && data.Price > data.Bid) || (data.Ask == data.Bid && data.Ask == data.Price))
            {
                // This branch also catches a locked quote where the trade prints exactly at bid
                // equal to ask; under a locked or crossed quote at any other price none of the
                // three branches match, so the volume reaches only VolumeCum.
                item.VolumeBetween += volume;
                VolumeBetween += volume;
            }

            // imbalance
            if (BarLadder.ContainsValue(price - _tickSize))
            {
                // Each row's ImbalanceVolumeAsk belongs to the pair with the row below, and
                // ImbalanceVolumeBid to the pair with the row above. The old contributions of this
                // pair are removed from DiagonalDelta first, so re-adding them after recomputation
                // keeps the running sum exact.
                LadderRow prev = BarLadder[price - _tickSize];
                DiagonalDelta -= item.ImbalanceVolumeAsk;
                DiagonalDelta += prev.ImbalanceVolumeBid;

                // POSITIVE DIAGONAL DELTA
                item.DiagonalDelta = item.VolumeAsk - prev.VolumeBid;

                // Only one side of a pair is ever nonzero: ask 12 over bid 4 gives
                // ImbalanceVolumeAsk 8 and a net +8 to DiagonalDelta, while ask 3 under bid 10
                // gives the lower row ImbalanceVolumeBid 7 and a net -7.
                if (item.VolumeAsk > prev.VolumeBid)
                {
                    item.ImbalanceVolumeAsk = item.DiagonalDelta;
                    prev.ImbalanceVolumeBid = 0;
                }
                else if (item.VolumeAsk < prev.VolumeBid)
                {
                    item.ImbalanceVolumeAsk = 0;
                    prev.ImbalanceVolumeBid = -(item.DiagonalDelta);
                }
                else
                {
                    item.ImbalanceVolumeAsk = 0;
                    prev.ImbalanceVolumeBid = 0;
                }

                DiagonalDelta += item.ImbalanceVolumeAsk;
                DiagonalDelta -= prev.ImbalanceVolumeBid;
            }

            if (BarLadder.ContainsValue(price + _tickSize))
            {
                // Mirror of the block above for the pair formed with the row one tick up, where
                // this row supplies the bid side.
                LadderRow next = BarLadder[price + _tickSize];
                DiagonalDelta -= next.ImbalanceVolumeAsk;
                DiagonalDelta += item.ImbalanceVolumeBid;

                // NEGATIVE DIAGONAL DELTA
                next.DiagonalDelta = next.VolumeAsk - item.VolumeBid;

                if (next.VolumeAsk < item.VolumeBid)
                {
                    item.ImbalanceVolumeBid = -(next.DiagonalDelta);
                    next.ImbalanceVolumeAsk = 0;
                }
                else if (next.VolumeAsk > item.VolumeBid)
                {
                    item.ImbalanceVolumeBid = 0;
                    next.ImbalanceVolumeAsk = next.DiagonalDelta;
                }
                else
                {
                    item.ImbalanceVolumeBid = 0;
                    next.ImbalanceVolumeAsk = 0;
                }

                DiagonalDelta += next.ImbalanceVolumeAsk;
                DiagonalDelta -= item.ImbalanceVolumeBid;
            }

            // Stores the bar's DiagonalDelta as it stands after this trade on the row that
            // received it.
            item.DiagonalDeltaLast = DiagonalDelta;

            VolumeCum += volume;
            DeltaMax = Math.Max(DeltaMax, Delta);
            DeltaMin = Math.Min(DeltaMin, Delta);
            MaxVolumeInCell = Math.Max(item.VolumeBid, Math.Max(item.VolumeAsk, MaxVolumeInCell));
            MaxTotalVolumeInCell = Math.Max(item.Volume, MaxTotalVolumeInCell);

            // POC section
            bool valueAreaUpdated = false;
            // A strictly larger row volume moves the POC. The value area is then collapsed onto
            // the new POC with only its row volume, and the expansion loop further down rebuilds
            // it.
            if (item.Volume > BarLadder[PocPrice].Volume || pocIsNew)
            {
                PocPrice = price;
                _valueAreaVolume = BarLadder[PocPrice].Volume;
                ValueAreaHigh = PocPrice;
                ValueAreaLow = PocPrice;
                valueAreaUpdated = true;
            }
            else if (item.Volume == BarLadder[PocPrice].Volume)
            {
                // On a tie, the three-row neighbourhoods decide. With POC 100 holding 5, 20 and 3
                // at 99, 100 and 101 (sum 28), price 102 reaching 20 with 3 below and 10 above
                // (sum 33) takes the POC; an equal sum keeps the old one.
                long newPocNeighborhoodVolume =
                    BarLadder[PocPrice - _tickSize].Volume
                    + BarLadder[PocPrice].Volume
                    + BarLadder[PocPrice + _tickSize].Volume;

                long currentItemNeighborhoodVolume =
                    BarLadder[price - _tickSize].Volume
                    + BarLadder[price].Volume
                    + BarLadder[price + _tickSize].Volume;

                if (currentItemNeighborhoodVolume > newPocNeighborhoodVolume)
                {
                    PocPrice = price;
                    _valueAreaVolume = BarLadder[PocPrice].Volume;
                    ValueAreaHigh = PocPrice;
                    ValueAreaLow = PocPrice;
                    valueAreaUpdated = true;
                }
            }
            else if ((price > ValueAreaHigh && item.Volume >= BarLadder[ValueAreaLow].Volume)
                || (price < ValueAreaLow && item.Volume >= BarLadder[ValueAreaHigh].Volume))
            {
                _valueAreaVolume = BarLadder[PocPrice].Volume;
                ValueAreaHigh = PocPrice;
                ValueAreaLow = PocPrice;
                valueAreaUpdated = true;
            }

            // The ask POC follows the same strict-greater and neighbourhood tie rules on ask
            // volume only and never touches the value area; the bid POC below does the same with
            // bid volume.
            if (item.VolumeAsk > BarLadder[PocPriceAsk].VolumeAsk || pocIsNew)
            {
                PocPriceAsk = price;
            }
            else if (item.VolumeAsk == BarLadder[PocPriceAsk].VolumeAsk)
            {
                long pocNeighborhoodVolumeAsk =
                    BarLadder[PocPriceAsk - _tickSize].VolumeAsk
                    + BarLadder[PocPriceAsk].VolumeAsk
                    + BarLadder[PocPriceAsk + _tickSize].VolumeAsk;

                long currentItemNeighborhoodVolume =
                    BarLadder[price - _tickSize].VolumeAsk
                    + BarLadder[price].VolumeAsk
                    + BarLadder[price + _tickSize].VolumeAsk;

                if (currentItemNeighborhoodVolume > pocNeighborhoodVolumeAsk)
                {
                    PocPriceAsk = price;
                }
            }

            if (item.VolumeBid > BarLadder[PocPriceBid].VolumeBid || pocIsNew)
            {
                PocPriceBid = price;
            }
            else if (item.VolumeBid == BarLadder[PocPriceBid].VolumeBid)
            {
                long pocNeighborhoodVolumeBid =
                    BarLadder[PocPriceBid - _tickSize].VolumeBid
                    + BarLadder[PocPriceBid].VolumeBid
                    + BarLadder[PocPriceBid + _tickSize].VolumeBid;

                long currentItemNeighborhoodVolume =
                    BarLadder[price - _tickSize].VolumeBid
                    + BarLadder[price].VolumeBid
                    + BarLadder[price + _tickSize].VolumeBid;

                if (currentItemNeighborhoodVolume > pocNeighborhoodVolumeBid)
                {
                    PocPriceBid = price;
                }
            }

            // Requiring Volume above zero also keeps the percentage divisions below from dividing
            // by zero when only unclassified trades have arrived.
            if (_enableValueArea && Volume > 0)
            {
                // A trade inside an area that was not just reset only adds to the running total,
                // which may now cover more than needed, so the edges are trimmed instead of grown.
                if (!valueAreaUpdated && price >= ValueAreaLow && price <= ValueAreaHigh)
                {
                    bool updated;
                    _valueAreaVolume += volume;

                    // shrink the value area while the remaining part still covers the threshold
                    do
                    {
                        // Each pass looks at the smaller edge (ties go to the high edge) and drops
                        // it only while that edge lies beyond the POC and the rest still exceeds
                        // the target. With Volume 100, target 70, total 80 and low edge 5 under
                        // high edge 12, 75 > 70, so ValueAreaLow moves up and the total becomes
                        // 75.
                        updated = false;
                        long lowVolume = BarLadder[ValueAreaLow].Volume;
                        long highVolume = BarLadder[ValueAreaHigh].Volume;

                        if (lowVolume < highVolume)
                        {
                            // formula:
                            // percent = 100 * cumulatedVol[valueAreaLow~valueAreaHigh] / volume
                            if (ValueAreaLow < PocPrice && new decimal(100) * (_valueAreaVolume - lowVolume) / Volume > _valueAreaInPercent)
                            {
                                decimal nextLow = BarLadder.GetNextItem(ValueAreaLow);
                                // A result of -1 is taken as no further ladder price, and the edge
                                // then stays where it is.
                                if (nextLow != -1)
                                {
                                    ValueAreaLow = nextLow;
                                    _valueAreaVolume -= lowVolume;
                                    updated = true;
                                }
                            }
                        }
                        else if (ValueAreaHigh > PocPrice && new decimal(100) * (_valueAreaVolume - highVolume) / Volume > _valueAreaInPercent)
                        {
                            decimal nextHigh = BarLadder.GetPreviousItem(ValueAreaHigh);
                            if (nextHigh != -1)
                            {
                                ValueAreaHigh = nextHigh;
                                _valueAreaVolume -= highVolume;
                                updated = true;
                            }
                        }
                    }
                    while (updated);
                }
                else
                {
                    // expand value area up || down according to greater next volume
                    while (new decimal(100) * _valueAreaVolume / Volume < _valueAreaInPercent)
                    {
                        decimal nextHighPrice = BarLadder.GetNextItem(ValueAreaHigh);
                        decimal nextLowPrice = BarLadder.GetPreviousItem(ValueAreaLow);

                        // A side is used only when the ladder contains that candidate price; the
                        // loop ends early, below target, when neither side has a row left.
                        if (BarLadder.ContainsValue(nextHighPrice))
                        {
                            long nextHighVolume = BarLadder[nextHighPrice].Volume;
                            if (BarLadder.ContainsValue(nextLowPrice))
                            {
                                long nextLowVolume = BarLadder[nextLowPrice].Volume;
                                if (nextHighVolume >= nextLowVolume)
                                {
                                    _valueAreaVolume += nextHighVolume;
                                    ValueAreaHigh = nextHighPrice;
                                }
                                else
                                {
                                    _valueAreaVolume += nextLowVolume;
                                    ValueAreaLow = nextLowPrice;
                                }
                            }
                            else
                            {
                                _valueAreaVolume += nextHighVolume;
                                ValueAreaHigh = nextHighPrice;
                            }
                        }
                        else if (BarLadder.ContainsValue(nextLowPrice))
                        {
                            long nextLowVolume = BarLadder[nextLowPrice].Volume;
                            _valueAreaVolume += nextLowVolume;
                            ValueAreaLow = nextLowPrice;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// IsUpBar and IsDownBar are both false when Open equals Close; IsDojiBar treats prices
        /// within 0.000001 of each other as equal.
        /// </summary>
        public bool IsUpBar
        {
            get { return Open < Close; }
        }
        
        public bool IsDownBar
        {
            get { return Open > Close; }
        }
        
        public bool IsDojiBar
        {
            get { return Math.Abs(Open - Close) < new decimal(0.000001); }
        }

        public decimal PocPrice { get; set; }

        public decimal PocPriceAsk { get; set; }

        public decimal PocPriceBid { get; set; }

        public decimal ValueAreaHigh { get; set; }

        public decimal ValueAreaLow { get; set; }

        /// <summary>
        /// Uses the stored percent with no minimum volume; DifferenceImbalanceBarData overrides
        /// this overload, which changes AskImbalancesCount too.
        /// </summary>
        public virtual bool CheckAskImbalance(decimal price)
        {
            return CheckAskImbalanceWithThreshold(price, _imbalanceInPercent, 0);
        }

        public virtual bool CheckBidImbalance(decimal price)
        {
            return CheckBidImbalanceWithThreshold(price, _imbalanceInPercent, 0);
        }

        /// <summary>
        /// Needs the row one tick below and ask volume of at least minVolume. True when positive
        /// ask faces zero bid, or when ask over bid reaches threshold/100; &amp;&amp; binds tighter
        /// than ||. At 300, ask 9 over bid 3 gives 3.0 and passes, while 8 over 3 gives 2.67 and
        /// fails.
        /// </summary>
        public virtual bool CheckAskImbalanceWithThreshold(decimal price, long threshold, int minVolume)
        {
            if (BarLadder.ContainsValue(price - _tickSize) && BarLadder[price].VolumeAsk >= minVolume)
            {
                return 
                    // against zero
                    BarLadder[price].VolumeAsk > 0 && BarLadder[price - _tickSize].VolumeBid == 0
                    // against nonzero
                    || BarLadder[price - _tickSize].VolumeBid > 0 && ((double)BarLadder[price].VolumeAsk / BarLadder[price - _tickSize].VolumeBid) >= threshold / 100.0;
            }

            return false;
        }

        /// <summary>
        /// Mirror of the ask test: bid volume at price against ask volume one tick above.
        /// </summary>
        public virtual bool CheckBidImbalanceWithThreshold(decimal price, long threshold, int minVolume)
        {
            if (BarLadder.ContainsValue(price + _tickSize) && BarLadder[price].VolumeBid >= minVolume)
            {
                return 
                    // against zero
                    BarLadder[price].VolumeBid > 0 && BarLadder[price + _tickSize].VolumeAsk == 0
                    // against nonzero
                    || BarLadder[price + _tickSize].VolumeAsk > 0 && ((double)BarLadder[price].VolumeBid / BarLadder[price + _tickSize].VolumeAsk) >= threshold / 100.0;
            }

            return false;
        }
        
        /// <summary>
        /// A zero print needs the row to exist with no volume on that side; the ask variant below
        /// checks ask volume the same way.
        /// </summary>
        public virtual bool CheckZeroPrintBid(decimal price)
        {
            return BarLadder.ContainsValue(price) && BarLadder[price].VolumeBid == 0;
        }

        public virtual bool CheckZeroPrintAsk(decimal price)
        {
            return BarLadder.ContainsValue(price) && BarLadder[price].VolumeAsk == 0;
        }

        /// <summary>
        /// Same test as CheckAskImbalanceWithThreshold but with the stored percent as threshold.
        /// </summary>
        public virtual bool CheckAskImbalance(decimal price, int minVolume)
        {
            if (BarLadder.ContainsValue(price - _tickSize) && BarLadder[price].VolumeAsk >= minVolume)
            {
                return 
                    // against zero
                    BarLadder[price].VolumeAsk > 0 && BarLadder[price - _tickSize].VolumeBid == 0
                    // against nonzero
                    || BarLadder[price - _tickSize].VolumeBid > 0 && ((double)BarLadder[price].VolumeAsk / BarLadder[price - _tickSize].VolumeBid) >= _imbalanceInPercent / 100.0;
            }

            return false;
        }
        
        public virtual bool CheckBidImbalance(decimal price, int minVolume)
        {
            if (BarLadder.ContainsValue(price + _tickSize) && BarLadder[price].VolumeBid >= minVolume)
            {
                return 
                    // against zero
                    BarLadder[price].VolumeBid > 0 && BarLadder[price + _tickSize].VolumeAsk == 0
                    // against nonzero
                    || BarLadder[price + _tickSize].VolumeAsk > 0 && ((double)BarLadder[price].VolumeBid / BarLadder[price + _tickSize].VolumeAsk) >= _imbalanceInPercent / 100.0;
            }

            return false;
        }

        /// <summary>
        /// In the against-zero case the ask must be strictly above minVolumeAgainstZero rather than
        /// merely positive; the ratio case is unchanged.
        /// </summary>
        public virtual bool CheckAskImbalanceMinVolumeAgainstZero(decimal price, int minVolume, int minVolumeAgainstZero)
        {
            if (BarLadder.ContainsValue(price - _tickSize) && BarLadder[price].VolumeAsk >= minVolume)
            {
                return 
                    // against zero
                    BarLadder[price].VolumeAsk > minVolumeAgainstZero && BarLadder[price - _tickSize].VolumeBid == 0
                    // against nonzero
                    || BarLadder[price - _tickSize].VolumeBid > 0 && ((double)BarLadder[price].VolumeAsk / BarLadder[price - _tickSize].VolumeBid) >= _imbalanceInPercent / 100.0;
            }

            return false;
        }
        
        public virtual bool CheckBidImbalanceMinVolumeAgainstZero(decimal price, int minVolume, int minVolumeAgainstZero)
        {
            if (BarLadder.ContainsValue(price + _tickSize) && BarLadder[price].VolumeBid >= minVolume)
            {
                return 
                    // against zero
                    BarLadder[price].VolumeBid > minVolumeAgainstZero && BarLadder[price + _tickSize].VolumeAsk == 0
                    // against nonzero
                    || BarLadder[price + _tickSize].VolumeAsk > 0 && ((double)BarLadder[price].VolumeBid / BarLadder[price + _tickSize].VolumeAsk) >= _imbalanceInPercent / 100.0;
            }

            return false;
        }

        /// <summary>
        /// A zero bid is divided as 1, so the ask alone must reach the percent: at 300, ask 3
        /// against bid 0 gives 300 and passes, while ask 2 fails.
        /// </summary>
        public virtual bool CheckAskImbalanceWithZero(decimal price)
        {
            return BarLadder.ContainsValue(price - _tickSize)
                && ((double)BarLadder[price].VolumeAsk / Math.Max(1, BarLadder[price - _tickSize].VolumeBid)) * 100.0 >= _imbalanceInPercent;
        }

        /// <summary>
        /// A zero bid below never counts here, whatever the ask volume.
        /// </summary>
        public virtual bool CheckAskImbalanceWithoutZero(decimal price)
        {
            return BarLadder.ContainsValue(price - _tickSize)
                && BarLadder[price - _tickSize].VolumeBid > 0
                && ((double)BarLadder[price].VolumeAsk / BarLadder[price - _tickSize].VolumeBid) * 100.0 >= _imbalanceInPercent;
        }

        public virtual bool CheckBidImbalanceWithZero(decimal price)
        {
            return BarLadder.ContainsValue(price + _tickSize)
                && ((double)BarLadder[price].VolumeBid / Math.Max(1, BarLadder[price + _tickSize].VolumeAsk)) * 100.0 >= _imbalanceInPercent;
        }

        public virtual bool CheckBidImbalanceWithoutZero(decimal price)
        {
            return BarLadder.ContainsValue(price + _tickSize)
                && BarLadder[price + _tickSize].VolumeAsk > 0
                && ((double)BarLadder[price].VolumeBid / BarLadder[price + _tickSize].VolumeAsk) * 100.0 >= _imbalanceInPercent;
        }

        /// <summary>
        /// Ask volume must reach the larger of minDifference and minVolume, and in the ratio case
        /// ask minus bid must also be at least minDifference. With minVolume 5, minDifference 10
        /// and 300%, ask 15 over bid 4 passes, but ask 12 over bid 3 fails on a difference of 9
        /// despite a ratio of 4.
        /// </summary>
        public virtual bool CheckAskImbalance(decimal price, int minVolume, int minDifference)
        {
            if (BarLadder.ContainsValue(price - _tickSize) && BarLadder[price].VolumeAsk >= Math.Max(minDifference, minVolume))
            {
                return BarLadder[price].VolumeAsk > 0 && BarLadder[price - _tickSize].VolumeBid == 0
                    || (BarLadder[price - _tickSize].VolumeBid > 0 && BarLadder[price].VolumeAsk - BarLadder[price - _tickSize].VolumeBid >= minDifference && ((double)BarLadder[price].VolumeAsk / BarLadder[price - _tickSize].VolumeBid) >= _imbalanceInPercent / 100.0);
            }

            return false;
        }
        
        /// <summary>
        /// Mirror of the overload above for bid volume against ask volume one tick up.
        /// </summary>
        public virtual bool CheckBidImbalance(decimal price, int minVolume, int minDifference)
        {
            if (BarLadder.ContainsValue(price + _tickSize) && BarLadder[price].VolumeBid >= Math.Max(minDifference, minVolume))
            {
                return BarLadder[price].VolumeBid > 0 && BarLadder[price + _tickSize].VolumeAsk == 0
                    || (BarLadder[price + _tickSize].VolumeAsk > 0 && BarLadder[price].VolumeBid - BarLadder[price + _tickSize].VolumeAsk >= minDifference && ((double)BarLadder[price].VolumeBid / BarLadder[price + _tickSize].VolumeAsk) >= _imbalanceInPercent / 100.0);
            }

            return false;
        }

        /// <summary>
        /// Recomputed over every ladder price on each read, so the cost grows with the bar's price
        /// range.
        /// </summary>
        public virtual int AskImbalancesCount
        {
            get
            {
                return BarLadder.Keys.Count(price => CheckAskImbalance(price));
            }
        }

        /// <summary>
        /// withZero picks the variant that treats a zero opposite side as 1; false excludes such
        /// rows.
        /// </summary>
        public virtual int AskImbalancesCountZero(bool withZero)
        {
            return BarLadder.Keys.Count(price => withZero ? CheckAskImbalanceWithZero(price) : CheckAskImbalanceWithoutZero(price));
        }

        public virtual int AskImbalancesCountMinVolume(int minVolume)
        {
            return BarLadder.Keys.Count(price => CheckAskImbalance(price, minVolume));
        }

        public virtual int BidImbalancesCount
        {
            get
            {
                return BarLadder.Keys.Count(price => CheckBidImbalance(price));
            }
        }

        public virtual int BidImbalancesCountMinVolume(int minVolume)
        {
            return BarLadder.Keys.Count(price => CheckBidImbalance(price, minVolume));
        }

        public virtual int BidImbalancesCountZero(bool withZero)
        {
            return BarLadder.Keys.Count(price => withZero ? CheckBidImbalanceWithZero(price) : CheckBidImbalanceWithoutZero(price));
        }
    }

    /// <summary>
    /// Built with no block volume, a zero threshold and the value area off. Only the
    /// single-argument checks are overridden, to a plain greater-than; the other overloads still
    /// run the percent test against that zero threshold.
    /// </summary>
    public class DifferenceImbalanceBarData : BarData
    {
        public DifferenceImbalanceBarData(DateTime timestamp, decimal tickSize)
            : base(timestamp, tickSize, 0, 0, 0, false)
        {
        }

        /// <summary>
        /// Ask 5 over bid 4 one tick below is an imbalance, while 4 over 4 is not; the bid override
        /// mirrors this against the ask one tick above.
        /// </summary>
        public override bool CheckAskImbalance(decimal price)
        {
            return BarLadder.ContainsValue(price - _tickSize) && BarLadder[price].VolumeAsk > BarLadder[price - _tickSize].VolumeBid;
        }

        public override bool CheckBidImbalance(decimal price)
        {
            return BarLadder.ContainsValue(price + _tickSize) && BarLadder[price].VolumeBid > BarLadder[price + _tickSize].VolumeAsk;
        }
    }
    
    internal class TextLayoutFactory : ITextLayoutFactory
    {
        private ChartPanel _chartPanel;
        
        public TextLayoutFactory(ChartPanel chartPanel)
        {
            _chartPanel = chartPanel;
        }
        
        private TextFormat GetTextFormat(SimpleFont font)
        {
            return font.ToDirectWriteTextFormat();
        }

        public TextLayout GetTextLayout(SimpleFont font, string text)
        {
            // The TextFormat is disposed when the method returns; the returned TextLayout, limited
            // to the panel width and one font-size of height, belongs to the caller.
            using var format = GetTextFormat(font);
            return new TextLayout(NinjaTrader.Core.Globals.DirectWriteFactory, text, format, _chartPanel.W, format.FontSize);
        }
    }
    
    /// <summary>
    /// Paints a cell background whose colour comes from the row's delta sign and whose opacity
    /// comes from the alpha calculator.
    /// </summary>
    internal class RelativeVolumeBackgroundRenderer : ICellBackgroundRenderer
    {
        protected readonly IFootprintChartSettings _settings;
        protected readonly IAlphaCalculator _alphaCalculator;
        
        public RelativeVolumeBackgroundRenderer(IFootprintChartSettings settings, IAlphaCalculator alphaCalculator)
        {
            _settings = settings;
            _alphaCalculator = alphaCalculator;
        }
        
        /// <summary>
        /// A new brush is made per cell and disposed after filling. A row with no bid or ask
        /// volume, even if it has between volume, is fully transparent; a zero delta uses the up
        /// colour.
        /// </summary>
        public void RenderBackground(RenderTarget renderTarget, LadderRow row, RectangleF cell, SessionData sessionData)
        {
            Brush bgCol = GetBgColor(row.Delta, renderTarget);
            
            if (row.VolumeAsk == 0 && row.VolumeBid == 0)
            {
                bgCol.Opacity = 0;
            }
            else
            {
                bgCol.Opacity = (float)_alphaCalculator.GetAlpha(row.Volume, sessionData.MaxTotalVolumeInCell);
            }
            
            renderTarget.FillRectangle(GetFillArea(cell), bgCol);
            bgCol.Dispose();
        }
        

        protected virtual Brush GetBgColor(long value, RenderTarget renderTarget)
        {
            return value < 0 ? _settings.DownCandleColor.ToDxBrush(renderTarget) : _settings.UpCandleColor.ToDxBrush(renderTarget);
        }
        
        /// <summary>
        /// The fill starts FixedBarWidth to the right of the cell's left edge and is narrowed by
        /// the same amount, leaving that strip unpainted.
        /// </summary>
        private RectangleF GetFillArea(RectangleF cell)
        {
            return new RectangleF(
                cell.X + _settings.FixedBarWidth,
                cell.Y, 
                cell.Width - _settings.FixedBarWidth,
                cell.Height
            );
        }
    }
    
    /// <summary>
    /// Same opacity rule as its base, but every cell uses VolumeColor regardless of delta.
    /// </summary>
    internal class RelativeVolumeBackgroundRendererVolumeBg : RelativeVolumeBackgroundRenderer
    {
        public RelativeVolumeBackgroundRendererVolumeBg(IFootprintChartSettings settings, IAlphaCalculator alphaCalculator)
            : base(settings, alphaCalculator)
        {
        }

        protected override Brush GetBgColor(long value, RenderTarget renderTarget)
        {
            return _settings.VolumeColor.ToDxBrush(renderTarget);
        }
    }
    
    
    /// <summary>
    /// Draws a horizontal bar whose length is the row's share of the session's largest cell volume,
    /// at full brush opacity.
    /// </summary>
    internal class MarketProfileBackgroundRenderer : ICellBackgroundRenderer
    {
        protected readonly IFootprintChartSettings _settings;
        
        public MarketProfileBackgroundRenderer(IFootprintChartSettings settings)
        {
            _settings = settings;
        }
        
        public void RenderBackground(RenderTarget renderTarget, LadderRow row, RectangleF cell, SessionData sessionData)
        {
            Brush bgCol = row.Delta < 0 ? _settings.DownCandleColor.ToDxBrush(renderTarget) : _settings.UpCandleColor.ToDxBrush(renderTarget);
            // Row volume 30 against a session maximum of 120 gives 0.25, so the bar covers a
            // quarter of the width left after FixedBarWidth.
            renderTarget.FillRectangle(GetFillArea(cell, row.Volume / (float)sessionData.MaxTotalVolumeInCell), bgCol);
            bgCol.Dispose();
        }

        private RectangleF GetFillArea(RectangleF cell, float relativeWidth)
        {
            return new RectangleF(
                cell.X + _settings.FixedBarWidth,
                cell.Y, 
                (cell.Width - _settings.FixedBarWidth) * relativeWidth,
                cell.Height
            );
        }
    }
}
