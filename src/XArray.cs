/*
 * Stores one T per price level, keyed by the price divided by Step and rounded to a long, so
 * decimal prices map to integer slots. GetOrCreate and FillBlank add slots and keep a sorted
 * decimal key list in step. AddTick records a separate sorted set of traded levels, which
 * GetPreviousItem and GetNextItem walk.
 */
#region Using declarations
using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;

using NinjaTrader.Cbi;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.Tools;
using NinjaTrader.Data;
using NinjaTrader.NinjaScript;

using SharpDX;
using SharpDX.Direct2D1;
using SharpDX.DirectWrite;
#endregion

namespace NinjaTrader.NinjaScript.Indicators
{
	public class XArray<T> where T : new()
    {
		private SortedDictionary<long, T> items;
        private SortedList<long, long> _realItems;
		private SortedList<decimal, long> _keys;
        
		private long maxValue = long.MinValue;
		private long minValue = long.MaxValue;
		
        public readonly decimal Step = 1;
        public readonly long LongStep = 1;
        public readonly T Default = default(T);
        
        private readonly T _nullValue = new T();
                
        public XArray()
            : this(1)
        {
        }
        public XArray(decimal step)
            : this(step, default(T))
        {
        }
        public XArray(decimal step, T _default)
        {
			items = new SortedDictionary<long, T>();
            _realItems = new SortedList<long, long>();
            _keys = new SortedList<decimal, long>();
            Step = step;
            // LongStep is the number of slots per unit of price, e.g. step 0.25 gives 4.
            LongStep = (long)Math.Round(1 / step);
			Default = _default;
        }
        
        public T GetOrCreate(decimal idx)
        {
            // E.g. with step 0.25, price 100.30 rounds to slot 401 and is listed under key 100.25.
            var longIdx = IdxLong(idx);
            if (items.ContainsKey(longIdx)) return items[longIdx];
            
            // The first slot sets both bounds and later slots widen them; FillBlank relies on
            // these bounds.
            if(items.Count == 0)
            {
            	minValue = longIdx;
            	maxValue = longIdx;
            }
            else
            {
            	minValue = Math.Min(minValue, longIdx);
            	maxValue = Math.Max(maxValue, longIdx);
            }
            
            items.Add(longIdx, new T());
            _keys.Add(KeyToDecimal(longIdx), longIdx);
            
            return items[longIdx];
        }

        public T this[decimal idx]
        {
            get
            {
                var longIdx = IdxLong(idx);
                if (items.ContainsKey(longIdx)) return items[longIdx];
                // A missing price yields the same shared empty instance on every miss rather than
                // null.
                return _nullValue;
            }

            // The setter lists the unrounded price, and SortedList.Add throws if that price is
            // already listed.
            set
            {
                _keys.Add(idx, IdxLong(idx));
                items[IdxLong(idx)] = value;
            }
        }
        
        public IReadOnlyDictionary<long, T> Data
		{
		    get
		    {
		        return items;
		    }
		}
        
        public bool ContainsValue(decimal value)
        {
            return items.Keys.Contains(IdxLong(value));
        }

        /// <summary>
        /// Math.Round on decimal rounds halfway values to the even slot, e.g. exactly 2.5 steps
        /// becomes slot 2.
        /// </summary>
        public long IdxLong(decimal idx)
        {
            if (Step == 0) return 0;
            return (long)Math.Round(idx / Step);
        }
        
        public decimal KeyToDecimal(long idx)
        {
        	return idx * Step;
        }
        
        public IList<decimal> Keys
        {
            get
            {
                return _keys.Keys;
            }
        }

		/// <summary>
		/// Creates every missing slot between the current bounds and the given price. E.g. with
		/// slots 400–402, a price at slot 405 adds 403, 404 and 405. With no items it creates only
		/// the given slot. New slots get Default, the same instance each time, when it is not null,
		/// otherwise a fresh T.
		/// </summary>
		public void FillBlank(decimal idx)
		{
			long longIdx = IdxLong(idx);
			if(items.Count == 0)
            {
            	minValue = longIdx;
            	maxValue = longIdx;
				items.Add(longIdx, new T());
				_keys.Add(KeyToDecimal(longIdx), longIdx);
            }
			
			if(longIdx < minValue)
			{
				for(long i = longIdx; i < minValue; i++)
				{
					T newT = new T();
					if(Default != null)
					{
						newT = Default;
					}
					items.Add(i, newT);
					_keys.Add(KeyToDecimal(i), i);
				}
				minValue = longIdx;
			}
			
			if(longIdx > maxValue)
			{
				for(long i = maxValue + 1; i <= longIdx; i++)
				{
					T newT = new T();
					if(Default != null)
					{
						newT = Default;
					}
					items.Add(i, newT);
					_keys.Add(KeyToDecimal(i), i);
				}
				maxValue = longIdx;
			}
		}
		
		/// <summary>
		/// Each traded level is recorded once; this set is separate from items, so blank-filled
		/// slots are not included.
		/// </summary>
		public void AddTick(decimal idx)
		{
			long longIdx = IdxLong(idx);
			if(!_realItems.ContainsKey(longIdx))
			{
				_realItems.Add(longIdx, longIdx);
			}
		}
		
		/// <summary>
		/// Returns the traded level just below, or -1 when the price is the lowest or was never
		/// passed to AddTick, since IndexOfKey then gives -1.
		/// </summary>
		public decimal GetPreviousItem(decimal idx)
		{
			long longIdx = IdxLong(idx);
			int currentIndex =_realItems.IndexOfKey(longIdx);
			if(currentIndex > 0)
			{
				return KeyToDecimal(_realItems.Keys[currentIndex - 1]);
			}
			else
			{
				return -1;
			}
		}
		
		/// <summary>
		/// Returns the next higher traded level, or -1 when the price is the highest or was never
		/// recorded.
		/// </summary>
		public decimal GetNextItem(decimal idx)
		{
			long longIdx = IdxLong(idx);
			int currentIndex =_realItems.IndexOfKey(longIdx);
			if(currentIndex != -1 && currentIndex < (_realItems.Count - 1))
			{
				return KeyToDecimal(_realItems.Keys[currentIndex + 1]);
			}
			else
			{
				return -1;
			}
		}
    }
}
