using System.Windows;

namespace SolmeRel.Controls;

/// <summary>
/// Логика взаимодействия для AboutDialog.xaml
/// </summary>
public partial class AboutDialog : Wpf.Ui.Controls.UiWindow
{
    /// <summary>
    /// Content comes only from the XAML; nothing is set here.
    /// </summary>
    public AboutDialog()
    {
        InitializeComponent();
    }
}
