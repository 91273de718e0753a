// Stand-in for WPF-UI's Snackbar: shows a title and a message for a few seconds.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Wpf.Ui.Common;

namespace Wpf.Ui.Controls;

public class Snackbar : ContentControl
{
    private readonly TextBlock _title = new() { FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap };
    private readonly TextBlock _message = new() { TextWrapping = TextWrapping.Wrap };
    private readonly DispatcherTimer _timer = new() { Interval = TimeSpan.FromSeconds(5) };

    public Snackbar()
    {
        Visibility = Visibility.Collapsed;
        VerticalAlignment = VerticalAlignment.Bottom;
        Padding = new Thickness(12, 8, 12, 8);
        Foreground = Brushes.White;
        Content = new StackPanel { Children = { _title, _message } };
        _timer.Tick += (_, _) =>
        {
            _timer.Stop();
            Visibility = Visibility.Collapsed;
        };
    }

    public void Show(string title, string message, ControlAppearance appearance)
    {
        _title.Text = title;
        _message.Text = message;
        _message.Visibility = string.IsNullOrEmpty(message) ? Visibility.Collapsed : Visibility.Visible;
        Background = appearance == ControlAppearance.Danger ? Brushes.Firebrick : Brushes.DimGray;
        Visibility = Visibility.Visible;
        _timer.Stop();
        _timer.Start();
    }
}
