/*
 * Themed feedback window with no logic beyond loading its XAML.
 */
using Wpf.Ui.Appearance;

namespace SolmeRel.Controls;

public partial class FeedbackDialog : ThemedWindow
{
    public FeedbackDialog()
    {        
        InitializeComponent();
    }
}
