// Stand-in for WPF-UI's Button: a plain WPF button.
namespace Wpf.Ui.Controls;

public class Button : System.Windows.Controls.Button
{
}
