// Stand-in for WPF-UI's UiWindow: a plain WPF window with the system frame.
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.lepo.co/wpfui/2022/xaml", "Wpf.Ui.Controls")]

namespace Wpf.Ui.Controls;

public class UiWindow : Window
{
}
