/*
 * Checks the time filtering of ChartData. From yields the units after a moment, and Within yields
 * those between two moments with both ends included. Each result is read back as a list of values.
 */
using SolmeRel.Modules;
using Xunit;

namespace SolmeRel.Tests;

public class ChartTests
{
    private static readonly DateTime Start = new(2026, 12, 13, 12, 0, 0);

    /// <summary>
    /// Drains the enumerator into its values, so an empty range gives an empty list.
    /// </summary>
    private static List<double> Values(IEnumerator<ChartData.Unit> units)
    {
        var values = new List<double>();
        while (units.MoveNext())
            values.Add(units.Current.value);
        return values;
    }

    [Fact]
    public void The_chart_yields_only_the_units_inside_the_asked_time_range()
    {
        // As the bit-rate timer leaves them: one unit a second, oldest first.
        var chart = new ChartData(TimeSpan.FromSeconds(10));
        chart.Units.AddRange([new(Start, 1), new(Start.AddSeconds(1), 2), new(Start.AddSeconds(2), 3)]);

        // ChartModel draws From(now - time frame).
        Assert.Equal([2, 3], Values(chart.From(Start.AddSeconds(0.5))));
        Assert.Equal([1, 2, 3], Values(chart.From(DateTime.MinValue)));
        Assert.Empty(Values(chart.From(Start.AddSeconds(5))));
        Assert.Empty(Values(new ChartData().From(Start)));

        Assert.Equal([2], Values(chart.Within(Start.AddSeconds(0.5), Start.AddSeconds(1.5))));
        // A unit lying exactly on the upper bound is kept, and the next assert shows the same for
        // the lower bound.
        Assert.Equal([1, 2], Values(chart.Within(DateTime.MinValue, Start.AddSeconds(1))));
        Assert.Equal([2, 3], Values(chart.Within(Start.AddSeconds(1), DateTime.MaxValue)));
        Assert.Equal([1, 2, 3], Values(chart.Within(DateTime.MinValue, DateTime.MaxValue)));
        // No unit falls between 1.2 and 1.5 seconds, so nothing is yielded.
        Assert.Empty(Values(chart.Within(Start.AddSeconds(1.2), Start.AddSeconds(1.5))));
    }
}
