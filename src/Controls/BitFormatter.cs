using System;

namespace SolmeRel.Controls;

public static class BitFormatter
{
    /// <summary>
    /// Each unit is its power of ten: 1 Mbit is 1,000,000 bit.
    /// </summary>
    public enum Units
    {
        Mega = 6
    }

    public static double ConvertToUnits(double value, Units units, int decimals)
        => Math.Round(value / Math.Pow(10, (int)units), decimals);
}
