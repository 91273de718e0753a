/*
 * A user control used as the overlay for help mode. On construction it registers itself through
 * IHelpServiceControl.Register and starts watching HelpService.HelpItems. OnMouseMove is reachable
 * only through the interface, and it moves the help list to the side and half opposite the
 * pointer. The mode indicator shows only while no help items exist.
 */
using SolmeRel.Services.HelpModule;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SolmeRel.Services
{
    public partial class HelpServiceControl : UserControl, IHelpServiceControl
    {
        #region Properties

        Visibility IHelpServiceControl.Visibility
        {
            get => Visibility;
            set => Visibility = value;
        }

        #endregion


        #region Constructors

        public HelpServiceControl()
        {
            InitializeComponent();

            IHelpServiceControl.Register(this);

            HelpService.HelpItems.CollectionChanged += HelpItems_CollectionChanged;
        }

        #endregion



        #region Methods

        void IHelpServiceControl.OnMouseMove(MouseEventArgs args)
        {
            var point = args.GetPosition(this);

            // For example, with the pointer at X=300 and ActualWidth 400, the indicator moves
            // right and the list moves left. The list also takes the vertical half away from the
            // pointer.
            ModeIndicator.HorizontalAlignment = point.X > ActualWidth * 0.5 ? HorizontalAlignment.Right : HorizontalAlignment.Left;

            HelpList.HorizontalAlignment = point.X > ActualWidth * 0.5 ? HorizontalAlignment.Left : HorizontalAlignment.Right;
            HelpList.VerticalAlignment = point.Y > ActualHeight * 0.5 ? VerticalAlignment.Top : VerticalAlignment.Bottom;
        }

        private void HelpItems_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs args)
        {
            // Count 0 shows the indicator and any item hides it. Hidden keeps its layout space.
            ModeIndicator.Visibility = HelpService.HelpItems.Count > 0 ? Visibility.Hidden : Visibility.Visible;
        }

        #endregion

    }
}
