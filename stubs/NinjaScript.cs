// Stand-in for the NinjaTrader 8 platform (NinjaTrader.NinjaScript): only the members this project
// calls, written from its callers. What NinjaTrader itself does (setting State, CurrentBar,
// IsFirstTickOfBar, Bars and Instrument, calling OnStateChange, OnMarketData and OnBarUpdate) is
// done by the host, a test or the example, through the settable properties and the three host
// methods SetState, MarketData and BarUpdate.
using System;
using System.Collections.Generic;
using System.Linq;
using NinjaTrader.Cbi;
using NinjaTrader.Data;

namespace NinjaTrader.NinjaScript
{
    public enum State
    {
        SetDefaults,
        Configure,
        DataLoaded,
        Historical,
        Transition,
        Realtime,
        Terminated
    }

    public enum Calculate
    {
        OnBarClose
    }

    public enum MaximumBarsLookBack
    {
        Infinite
    }

    public interface ISeries<T>
    {
        T this[int barsAgo] { get; }

        T GetValueAt(int barIndex);
    }

    /// <summary>
    /// One value per bar of its owner: the indexer counts bars ago from the owner's CurrentBar,
    /// GetValueAt takes the bar's index. A bar that was never set, or was reset, reads as the
    /// default value and is not a valid data point.
    /// </summary>
    public class Series<T> : ISeries<T>
    {
        private readonly NinjaScriptBase _owner;
        private readonly Dictionary<int, T> _values = new Dictionary<int, T>();
        private readonly Func<int, T> _read;

        public Series(NinjaScriptBase owner, MaximumBarsLookBack maximumBarsLookBack)
        {
            _owner = owner;
        }

        /// <summary>A read-only series computed from the bar index, such as a price series of Bars.</summary>
        internal Series(NinjaScriptBase owner, Func<int, T> read)
        {
            _owner = owner;
            _read = read;
        }

        public T this[int barsAgo]
        {
            get { return GetValueAt(_owner.CurrentBar - barsAgo); }
            set { _values[_owner.CurrentBar - barsAgo] = value; }
        }

        public T GetValueAt(int barIndex)
        {
            if (_read != null)
                return _read(barIndex);
            T value;
            return _values.TryGetValue(barIndex, out value) ? value : default(T);
        }

        public bool IsValidDataPoint(int barsAgo)
        {
            return IsValidDataPointAt(_owner.CurrentBar - barsAgo);
        }

        public bool IsValidDataPointAt(int barIndex)
        {
            if (_read != null)
                return barIndex >= 0 && barIndex < _owner.Bars.Count;
            return _values.ContainsKey(barIndex);
        }

        public void Reset(int barsAgo = 0)
        {
            _values.Remove(_owner.CurrentBar - barsAgo);
        }
    }

    public static class NinjaScript
    {
        /// <summary>Writes to the host's log, here the console.</summary>
        public static void Log(string message, LogLevel logLevel)
        {
            Console.WriteLine(logLevel + ": " + message);
        }
    }

    public abstract class NinjaScriptBase
    {
        private Series<double> _open, _high, _low;
        private Series<DateTime> _time;

        public string Name { get; set; }

        public string Description { get; set; }

        public Calculate Calculate { get; set; }

        public State State { get; set; }

        public Bars Bars { get; set; }

        public Instrument Instrument { get; set; }

        public int CurrentBar { get; set; }

        public bool IsFirstTickOfBar { get; set; }

        /// <summary>Every message given to Log, as "level: message".</summary>
        public List<string> Logged { get; } = new List<string>();

        public double TickSize
        {
            get { return Instrument.MasterInstrument.TickSize; }
        }

        public int[] CurrentBars
        {
            get { return new[] { CurrentBar }; }
        }

        public Series<double> Open
        {
            get { return _open ?? (_open = new Series<double>(this, i => Bars.GetOpen(i))); }
        }

        public Series<double> High
        {
            get { return _high ?? (_high = new Series<double>(this, i => Bars.GetHigh(i))); }
        }

        public Series<double> Low
        {
            get { return _low ?? (_low = new Series<double>(this, i => Bars.GetLow(i))); }
        }

        public Series<DateTime> Time
        {
            get { return _time ?? (_time = new Series<DateTime>(this, i => Bars.GetTime(i))); }
        }

        public Series<double>[] Opens
        {
            get { return new[] { Open }; }
        }

        public Series<double>[] Highs
        {
            get { return new[] { High }; }
        }

        public Series<double>[] Lows
        {
            get { return new[] { Low }; }
        }

        public virtual string DisplayName
        {
            get { return Name; }
        }

        public System.Windows.Threading.Dispatcher Dispatcher
        {
            get { return System.Windows.Threading.Dispatcher.CurrentDispatcher; }
        }

        public void Print(object value)
        {
            Console.WriteLine(value);
        }

        public void Log(string message, LogLevel logLevel)
        {
            Logged.Add(logLevel + ": " + message);
            NinjaScript.Log(message, logLevel);
        }

        /// <summary>The highest value of the period bars ending at each bar.</summary>
        public ISeries<double> MAX(ISeries<double> input, int period)
        {
            return new Series<double>(this, i => Window(input, period, i).Max());
        }

        /// <summary>The lowest value of the period bars ending at each bar.</summary>
        public ISeries<double> MIN(ISeries<double> input, int period)
        {
            return new Series<double>(this, i => Window(input, period, i).Min());
        }

        private static IEnumerable<double> Window(ISeries<double> input, int period, int barIndex)
        {
            for (int i = Math.Max(0, barIndex - period + 1); i <= barIndex; i++)
                yield return input.GetValueAt(i);
        }

        /// <summary>Host: moves the script to a state and lets it react.</summary>
        public void SetState(State state)
        {
            State = state;
            OnStateChange();
        }

        /// <summary>Host: delivers one market data event.</summary>
        public void MarketData(MarketDataEventArgs marketDataUpdate)
        {
            OnMarketData(marketDataUpdate);
        }

        /// <summary>Host: runs the bar update of CurrentBar.</summary>
        public void BarUpdate()
        {
            OnBarUpdate();
        }

        protected virtual void OnStateChange()
        {
        }

        protected virtual void OnBarUpdate()
        {
        }

        protected virtual void OnMarketData(MarketDataEventArgs marketDataUpdate)
        {
        }
    }
}
