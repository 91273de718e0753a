// Stand-in for WPF-UI's TitleBar: the window keeps its system frame, so the bar holds only the help button.
using System.Windows;
using System.Windows.Controls;

namespace Wpf.Ui.Controls;

public class TitleBar : ContentControl
{
    public static readonly DependencyProperty ShowHelpProperty = DependencyProperty.Register(
        nameof(ShowHelp), typeof(bool), typeof(TitleBar),
        new PropertyMetadata(false, (d, e) => ((TitleBar)d)._help.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));

    public static readonly RoutedEvent HelpClickedEvent = EventManager.RegisterRoutedEvent(
        nameof(HelpClicked), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TitleBar));

    private readonly System.Windows.Controls.Button _help = new()
    {
        Content = "?",
        Width = 28,
        HorizontalAlignment = HorizontalAlignment.Right,
        Visibility = Visibility.Collapsed
    };

    public TitleBar()
    {
        _help.Click += (_, _) => RaiseEvent(new RoutedEventArgs(HelpClickedEvent, this));
        Content = _help;
    }

    public bool ShowHelp
    {
        get => (bool)GetValue(ShowHelpProperty);
        set => SetValue(ShowHelpProperty, value);
    }

    public event RoutedEventHandler HelpClicked
    {
        add => AddHandler(HelpClickedEvent, value);
        remove => RemoveHandler(HelpClickedEvent, value);
    }
}
