using System.Windows.Controls;

namespace SolmeRel.Extensions
{
    /// <summary>
    /// Interaction logic for URLDropdown.xaml
    /// </summary>
    public partial class URLDropdown : ComboBox
    {
        /// <summary>
        /// All content comes from the XAML.
        /// </summary>
        public URLDropdown()
        {
            InitializeComponent();
        }
    }
}
