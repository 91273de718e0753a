/*
 * Binding converter that shows a numeric value in mega units as text with two decimals; converting
 * back throws, so bindings must be one-way.
 */
using System;
using System.Globalization;
using Unosquare.FFME.Common;

namespace SolmeRel.Controls;

public sealed class LazyMegabitFormatter : AbstractConverter<LazyMegabitFormatter>
{
    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        => BitFormatter.ConvertToUnits(System.Convert.ToDouble(value, CultureInfo.InvariantCulture), BitFormatter.Units.Mega, 2).ToString("0.00");
    
    public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        => throw new NotImplementedException();
}
