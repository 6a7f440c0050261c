using System.Collections.Generic;
using NinjaTrader.Gui.Tools;
using System.Linq;
using NinjaTrader.NinjaScript;

namespace NinjaTrader.NinjaScript.Indicators
{
	/// <summary>
	/// Tracks zones by the bar that created them. Zones stay open until price trades into them,
	/// then are moved to the finalized set.
	/// </summary>
	public class ZoneManager
	{
		private SortedDictionary<int, List<DrawZone>> _zonesOpen;
		private SortedDictionary<int, List<DrawZone>> _zonesFinalized;
		private List<DrawZone> _zonesCurrent;

		public ZoneManager()
		{
			_zonesOpen = new SortedDictionary<int, List<DrawZone>>();
			_zonesFinalized = new SortedDictionary<int, List<DrawZone>>();
		}

		public SortedDictionary<int, List<DrawZone>> Open
		{
			get { return _zonesOpen; }
		}

		public SortedDictionary<int, List<DrawZone>> Finalized
		{
			get { return _zonesFinalized; }
		}
		
		public List<DrawZone> Current
		{
			get { return _zonesCurrent; }
		}

		/// <summary>
		/// Closes every open zone that the bar's range touches, setting its end to the bar before.
		/// Keys are copied first so entries can be removed during the loop.
		/// </summary>
		public void FinalizeClusters(Indicator indi, int barIndex)
		{
			decimal barOpenPrice = (decimal)indi.Open.GetValueAt(barIndex);
			decimal barLowPrice = (decimal)indi.Low.GetValueAt(barIndex);
			decimal barHighPrice = (decimal)indi.High.GetValueAt(barIndex);

			foreach (int ozk in _zonesOpen.Keys.ToArray())
			{
				List<DrawZone> ozl = _zonesOpen[ozk];
				foreach (DrawZone oz in ozl.ToArray())
				{
					// The zone is crossed when price opens above it and the low reaches its end,
					// or opens below it and the high reaches its start.
					if (barOpenPrice >= oz.StartPrice && barLowPrice <= oz.EndPrice || barOpenPrice <= oz.EndPrice && barHighPrice >= oz.StartPrice)
					{
						oz.BarIndexEnd = barIndex - 1;
						ozl.Remove(oz);

						List<DrawZone> fzl;
						if (!_zonesFinalized.TryGetValue(ozk, out fzl))
						{
							fzl = new List<DrawZone>();
							_zonesFinalized[ozk] = fzl;
						}
						fzl.Add(oz);

						if (ozl.Count == 0)
						{
							_zonesOpen.Remove(ozk);
						}
					}
				}
			}
		}

		/// <summary>
		/// Same as FinalizeClusters, but only zones created before barIndex are checked. A bar
		/// cannot close its own zones.
		/// </summary>
		public void FinalizeClustersWithoutCurrentBar(Indicator indi, int barIndex)
		{
			decimal barOpenPrice = (decimal)indi.Open.GetValueAt(barIndex);
			decimal barLowPrice = (decimal)indi.Low.GetValueAt(barIndex);
			decimal barHighPrice = (decimal)indi.High.GetValueAt(barIndex);

			foreach (int currentBarIndex in _zonesOpen.Keys.ToArray())
			{
				// The keys are sorted, so the loop can stop at the first key at or after barIndex.
				if (currentBarIndex >= barIndex)
				{
					break;
				}

				List<DrawZone> ozl = _zonesOpen[currentBarIndex];
				foreach (DrawZone oz in ozl.ToArray())
				{
					if (barOpenPrice >= oz.StartPrice && barLowPrice <= oz.EndPrice || barOpenPrice <= oz.EndPrice && barHighPrice >= oz.StartPrice)
					{
						oz.BarIndexEnd = barIndex - 1;
						ozl.Remove(oz);

						List<DrawZone> fzl;
						if (!_zonesFinalized.TryGetValue(currentBarIndex, out fzl))
						{
							fzl = new List<DrawZone>();
							_zonesFinalized[currentBarIndex] = fzl;
						}
						fzl.Add(oz);

						if (ozl.Count == 0)
						{
							_zonesOpen.Remove(currentBarIndex);
						}
					}
				}
			}
		}

		/// <summary>
		/// Replaces a bar's zones. In Fixed mode they go straight to finalized, otherwise to
		/// open. An empty list removes the entry.
		/// </summary>
		public void SetLastBarZones(int barIndex, List<DrawZone> zones, LevelDrawMode drawMode)
		{
			if (drawMode == LevelDrawMode.Fixed)
			{
				if (zones.Count > 0)
				{
					_zonesFinalized[barIndex] = zones;
				}
				else
				{
					_zonesFinalized.Remove(barIndex);
				}
			}
			else
			{
				if (zones.Count > 0)
				{
					_zonesOpen[barIndex] = zones;
				}
				else
				{
					_zonesOpen.Remove(barIndex);
				}
			}
		}

		public void SetCurrentBarZones(List<DrawZone> zones)
		{
			_zonesCurrent = zones;
		}
	}
}
