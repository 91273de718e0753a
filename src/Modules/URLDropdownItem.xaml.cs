using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace SolmeRel.Modules
{
    /// <summary>
    /// Interaction logic for URLDropdownItem.xaml
    /// </summary>
    public partial class URLDropdownItem : Grid
    {
        public URLDropdownItem() : base()
        {
            InitializeComponent();
        }

        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            base.OnPreviewMouseWheel(e);

            var m = Text.Margin;
            double xNew = m.Left - (e.Delta * Constants.DropdownScrollSpeed);
            // Scrolls the text sideways by half the wheel delta, kept between its start and the
            // point where its right end meets the item's right edge; a text narrower than the item
            // stays at its start.
            xNew = Math.Clamp(xNew, Math.Min(-(Text.ActualWidth - this.ActualWidth), 0), 0);
            m.Left = xNew;
            Text.Margin = m;
        }
    }
}
