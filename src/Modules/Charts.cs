/*
 * Keeps timestamped values in charts held in a static registry by string key, with units stored in
 * the order they are added. Add appends a unit after dropping units older than the chart's time
 * frame, at most 64 per call. It keeps the minimum and maximum units up to date incrementally,
 * recomputing them only when a removed unit was an extreme. Each add raises OnChartChanged on the
 * application dispatcher unless a notification is already in progress. From, To and Within walk
 * the list in order, treating DateTime.MinValue and MaxValue as open ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Windows;

namespace SolmeRel.Modules
{
	public static class BitrateChart
	{
		public static readonly Dictionary<string, ChartData> Data = [];
		
		
		/// <summary>
		/// Dictionary.Add throws if the key is already registered; GetChart instead returns the
		/// existing chart or creates one with an undefined time frame.
		/// </summary>
		public static void Register(string key, ChartData chart) => Data.Add(key, chart);
		
		public static ChartData GetChart(string key)
		{
			if (!Data.TryGetValue(key, out var chart))
			{
				chart = new();
				Data.Add(key, chart);
			}

			return chart;
		}
	}

	public sealed class ChartData
	{
		private const int MaxRemovesPerUsage = 64;
		/// <summary>
		/// With a time frame of long.MaxValue ticks, Add's cutoff is now minus that value, a large
		/// negative tick count, so no unit ever counts as expired.
		/// </summary>
		public const long TimeFrame_Undefined = long.MaxValue;

		public event Action OnChartChanged;

		public readonly List<Unit> Units = [];
		private bool m_dispatching;

		private TimeSpan m_timeFrame = TimeSpan.FromTicks(TimeFrame_Undefined);
		private Unit m_min = Unit.DefaultMinimal, m_max = Unit.DefaultMaximal;


		public TimeSpan TimeFrame { get => m_timeFrame; set => m_timeFrame = value; }
		public Unit MinUnit { get => m_min; set => m_min = value; }
		public Unit MaxUnit { get => m_max; set => m_max = value; }

		public DateTime MinTime => Units.Count > 0 ? Units[0].time : DateTime.MinValue;
		public DateTime MaxTime => Units.Count > 0 ? Units[^1].time : DateTime.MaxValue;
		
		public int Length { [MethodImpl(MethodImplOptions.AggressiveInlining)] get => Units.Count; }


		public ChartData() { }

		public ChartData(TimeSpan timeFrame) : this()
		{
			m_timeFrame = timeFrame;
		}


		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool IsTimeFrameUndefined() => m_timeFrame.Ticks == TimeFrame_Undefined;

		public void Add(double value) => Add(new Unit(DateTime.Now, value));
		public void Add(DateTime time, double value) => Add(new Unit(time, value));

		public void Add(Unit unit)
		{
			// remove old units
			if (Units.Count == 0)
				_ = OnUnitAdding(unit, Length);
			else
			{
				// Units older than this cutoff are expired; with a 10-second frame and units at 0,
				// 10 and 25 seconds when now is 30 s, the cutoff is 20 s and i stops at the
				// 25-second unit.
				var maxTime = DateTime.Now.Ticks - TimeFrame.Ticks;
				int i = 0;

				for (; i < Units.Count; ++i)
				{
					var u = Units[i];

					// Stopping at MaxRemovesPerUsage bounds the work per call; with 100 expired
					// units only the first 64 go now, and the rest go on later adds.
					if (u.time.Ticks >= maxTime || i >= MaxRemovesPerUsage)
						break;
				}

				int chartLength = Length - i;

				bool shouldUpdateMinimal = false, shouldUpdateMaximal = false;

				// Removal runs from the highest expired index down so the indices still to remove
				// stay valid.
				for (--i; i >= 0; --i)
				{
					_ = OnUnitRemoving(Units[i], chartLength, ref shouldUpdateMinimal, ref shouldUpdateMaximal);
					Units.RemoveAt(i);
				}

				// Min and Max use Unit's CompareTo, which orders by value alone; when every unit
				// was removed, the extremes were reset instead and these flags stay false.
				if (shouldUpdateMinimal) m_min = Units.Min();
				if (shouldUpdateMaximal) m_max = Units.Max();
				// The new unit is weighed against the remaining units, after the expired ones are gone.
				_ = OnUnitAdding(unit, chartLength);
			}

			// add new unit
			Units.Add(unit);

			// Skips notifying while an earlier dispatch has not yet cleared the flag, e.g. when a
			// handler of OnChartChanged itself calls Add.
			if (m_dispatching) return;

			m_dispatching = true;
			Application.Current?.Dispatcher?.Invoke(() =>
			{
				m_dispatching = false;
				OnChartChanged?.Invoke();
			});
		}

		private Unit OnUnitAdding(Unit unit, int chartLength)
		{
			if (chartLength == 0) // means no any unit was added before
				m_min = m_max = unit;
			else
			{
				if (unit.value < m_min.value) m_min = unit;
				if (unit.value > m_max.value) m_max = unit;
			}

			return unit;
		}

		private Unit OnUnitRemoving(Unit unit, int chartLength, ref bool shouldUpdateMinimal, ref bool shouldUpdateMaximal)
		{
			if (chartLength == 0) // means no any unit will be remaining after removal
			{
				m_min = Unit.DefaultMinimal;
				m_max = Unit.DefaultMaximal;
			}
			else
			{
				if (unit.value <= m_min.value) shouldUpdateMinimal = true;
				if (unit.value >= m_max.value) shouldUpdateMaximal = true;
			}

			return unit;
		}


		/// <summary>
		/// Returns a bare enumerator, so callers drive MoveNext themselves; it yields every unit
		/// from the first one at or after the time, without checking later ones again.
		/// </summary>
		public IEnumerator<Unit> From(DateTime time)
		{
			if (time.Ticks == DateTime.MinValue.Ticks)
			{
				foreach (var s in Units)
					yield return s;
				
				yield break;
			}

			var enumerator = Units.GetEnumerator();

			while (enumerator.MoveNext())
				if (enumerator.Current.time >= time)
				{
					yield return enumerator.Current;
					break;
				}

			while (enumerator.MoveNext())
				yield return enumerator.Current;
		}

		public IEnumerator<Unit> To(DateTime time)
		{
			if (time.Ticks == DateTime.MaxValue.Ticks)
			{
				foreach (var s in Units)
					yield return s;

				yield break;
			}

			var enumerator = Units.GetEnumerator();

			while (enumerator.MoveNext())
			{
				if (enumerator.Current.time > time)
					break;

				yield return enumerator.Current;
			}
		}

		public IEnumerator<Unit> Within(DateTime from, DateTime to)
		{
			var enumerator = Units.GetEnumerator();

			// from
			//==========
			// The MinValue sentinel starts at the first unit, so nothing is skipped.
			if (from.Ticks != DateTime.MinValue.Ticks)
				while (enumerator.MoveNext())
				{
					if (enumerator.Current.time >= from)
					{
						// The first unit at or after from is yielded only if it is no later than
						// to; e.g. units at 2, 4 and 9 with a range of 5 to 8 yield nothing.
						if (enumerator.Current.time <= to)
							yield return enumerator.Current;
						break;
					}
				}

			// to
			//========
			// The MaxValue sentinel yields every remaining unit; a range that ends before it
			// starts yields nothing more.
			if (to >= from)
				while (enumerator.MoveNext())
				{
					if (enumerator.Current.time > to)
						break;

					yield return enumerator.Current;
				}
		}


		[Serializable]
		public struct Unit : IComparable<Unit>
		{
			public DateTime time;
			public double value;

			public static Unit DefaultMinimal => new(DateTime.MaxValue, 0);
			public static Unit DefaultMaximal => new(DateTime.MinValue, 0);


			public Unit(DateTime time, double value)
			{
				this.time = time;
				this.value = value;
			}


			public override readonly string ToString() => $"{nameof(ChartData)}.{nameof(Unit)} Time: {time}  Value: {value}";


			/// <summary>
			/// Compares by value only, ignoring time, so two units with equal values compare as
			/// equal.
			/// </summary>
			readonly int IComparable<Unit>.CompareTo(Unit other) => other.value > this.value ? -1 : other.value == this.value ? 0 : 1;
		}


		[OnSerializingAttribute()]
		private void OnSerializingCallback() => throw new NotImplementedException($"Serialization of the chart is in development.");
	}
}
