using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace SolmeRel.Controls;

/// <summary>
/// A value converter that XAML can use as a markup extension, e.g. {controls:LazyMegabitFormatter}; every use
/// shares one instance.
/// </summary>
public abstract class AbstractConverter<T> : MarkupExtension, IValueConverter where T : class, new()
{
    private static T instance;

    public override object ProvideValue(IServiceProvider serviceProvider) => instance ??= new T();

    public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

    public abstract object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
}
