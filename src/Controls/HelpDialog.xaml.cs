using System.Windows;

namespace SolmeRel.Controls;

/// <summary>
/// Логика взаимодействия для HelpDialog.xaml
/// </summary>
public partial class HelpDialog : Window
{
    /// <summary>
    /// Derives from plain Window rather than ThemedWindow, unlike the other dialogs.
    /// </summary>
    public HelpDialog()
    {
        InitializeComponent();
    }
}
