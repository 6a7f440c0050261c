/*
 * Tracks DrawZones by starting bar in two sorted maps, open and finalized, plus the zones of the
 * bar still forming. Zones enter through SetLastBarZones or SetCurrentBarZones. The two Finalize
 * methods test a bar's open, high and low against each open zone. Any zone the bar trades into
 * moves to the finalized map and ends one bar earlier.
 */
using System.Collections.Generic;
using NinjaTrader.Gui.Tools;
using System.Linq;
using NinjaTrader.NinjaScript;

namespace NinjaTrader.NinjaScript.Indicators
{
	public class ZoneManager
	{
		private SortedDictionary<int, List<DrawZone>> _zonesOpen;
		private SortedDictionary<int, List<DrawZone>> _zonesFinalized;
		/// <summary>
		/// Stays null until SetCurrentBarZones is called; the constructor does not create it.
		/// </summary>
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

		public void FinalizeClusters(Indicator indicator, int barIndex)
		{
			decimal barOpenPrice = (decimal)indicator.Open.GetValueAt(barIndex);
			decimal barLowPrice = (decimal)indicator.Low.GetValueAt(barIndex);
			decimal barHighPrice = (decimal)indicator.High.GetValueAt(barIndex);

			// Keys and each list are copied to arrays first because zones and emptied keys are
			// removed during the loop.
			foreach (int zoneBarIndex in _zonesOpen.Keys.ToArray())
			{
				List<DrawZone> openZones = _zonesOpen[zoneBarIndex];
				foreach (DrawZone zone in openZones.ToArray())
				{
					// A zone is reached if the bar opened at or above its start and traded down to
					// its end, or opened at or below its end and traded up to its start. E.g. zone
					// 100–101, open 102 and low 100.5 match.
					if (barOpenPrice >= zone.StartPrice && barLowPrice <= zone.EndPrice || barOpenPrice <= zone.EndPrice && barHighPrice >= zone.StartPrice)
					{
						// The zone ends on the bar before the one that reached it.
						zone.BarIndexEnd = barIndex - 1;
						openZones.Remove(zone);

						List<DrawZone> finalizedZones;
						if (!_zonesFinalized.TryGetValue(zoneBarIndex, out finalizedZones))
						{
							finalizedZones = new List<DrawZone>();
							_zonesFinalized[zoneBarIndex] = finalizedZones;
						}
						finalizedZones.Add(zone);

						if (openZones.Count == 0)
						{
							_zonesOpen.Remove(zoneBarIndex);
						}
					}
				}
			}
		}

		public void FinalizeClustersWithoutCurrentBar(Indicator indicator, int barIndex)
		{
			decimal barOpenPrice = (decimal)indicator.Open.GetValueAt(barIndex);
			decimal barLowPrice = (decimal)indicator.Low.GetValueAt(barIndex);
			decimal barHighPrice = (decimal)indicator.High.GetValueAt(barIndex);

			foreach (int zoneBarIndex in _zonesOpen.Keys.ToArray())
			{
				// Keys are sorted ascending, so once one reaches the checked bar all later keys do
				// too. Zones from that bar onward stay open.
				if (zoneBarIndex >= barIndex)
				{
					break;
				}

				List<DrawZone> openZones = _zonesOpen[zoneBarIndex];
				foreach (DrawZone zone in openZones.ToArray())
				{
					if (barOpenPrice >= zone.StartPrice && barLowPrice <= zone.EndPrice || barOpenPrice <= zone.EndPrice && barHighPrice >= zone.StartPrice)
					{
						zone.BarIndexEnd = barIndex - 1;
						openZones.Remove(zone);

						List<DrawZone> finalizedZones;
						if (!_zonesFinalized.TryGetValue(zoneBarIndex, out finalizedZones))
						{
							finalizedZones = new List<DrawZone>();
							_zonesFinalized[zoneBarIndex] = finalizedZones;
						}
						finalizedZones.Add(zone);

						if (openZones.Count == 0)
						{
							_zonesOpen.Remove(zoneBarIndex);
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
