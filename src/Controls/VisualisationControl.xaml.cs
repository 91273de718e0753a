/*
 * Hosts the visualisation view; its toggle handler flips the RootViewModel's bitrate chart between
 * shown and collapsed, and does nothing with any other DataContext.
 */
using SolmeRel.ViewModels;
using System.Windows;
using System.Windows.Controls;
using Wpf.Ui.Controls;

namespace SolmeRel.Controls;

/// <summary>
/// Interaction logic for VisualisationControl.xaml
/// </summary>
public partial class VisualisationControl : System.Windows.Controls.UserControl
{
    public VisualisationControl()
    {
        InitializeComponent();
    }

    internal void ToggleBitrateChart(object sender, RoutedEventArgs args)
    {
        if (this.DataContext is not RootViewModel dataContext) return;
        // Only Visible collapses; Hidden or any other value becomes Visible, so one click always
        // shows a hidden chart.
        dataContext.BitrateChartVisibility = dataContext.BitrateChartVisibility switch
        {
            Visibility.Visible => Visibility.Collapsed,
            Visibility.Hidden => Visibility.Visible,
            Visibility.Collapsed => Visibility.Visible,
            _ => Visibility.Visible,
        };
    }
}
