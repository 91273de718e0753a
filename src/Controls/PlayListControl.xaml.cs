/*
 * User control that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace SolmeRel.Controls;

public partial class PlayListControl : UserControl
{        
    public PlayListControl()
    {
        InitializeComponent();
    }
}
