/*
 * A ListBox whose items can be dragged along one axis and dropped into a new place. A press walks
 * up the visual tree to the pressed ListBoxItem with a matching TemplateID. Mouse moves shift that
 * item through one shared TranslateTransform. Once the shift reaches one item's size, Reorder
 * swaps two entries in a copy of ItemsSource and assigns the copy. The resulting container
 * regeneration raises StatusChanged, which puts the transform on the new container and folds the
 * swap's shift into the drag origin. Releasing ends the drag, and an unmoved press-and-release
 * runs OnItemSelected.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;


namespace SolmeRel.Modules
{
    public class ReordableList : ListBox
    {
        #region DependencyProperties

        /// <summary>
        /// Read from the ListBoxItem itself. GetDragHander takes only items whose value equals this
        /// list's GroupID; both default to 0, so by default any item matches.
        /// </summary>
        public static readonly DependencyProperty TemplateIDProperty =
            DependencyProperty.RegisterAttached("TemplateID", typeof(int), typeof(ReordableList), new PropertyMetadata(0));
        public static int GetTemplateID(DependencyObject obj)
        {
            return (int)obj.GetValue(TemplateIDProperty);
        }
        public static void SetTemplateID(DependencyObject obj, int value)
        {
            obj.SetValue(TemplateIDProperty, value);
        }

        /// <summary>
        /// Only Vertical and Horizontal are handled; Reorder throws for any other value.
        /// </summary>
        public static readonly DependencyProperty DragAxisProperty =
            DependencyProperty.Register("DragAxis", typeof(Axis), typeof(ReordableList), new PropertyMetadata(Axis.Vertical));

        public static readonly DependencyProperty GroupIDProperty =
            DependencyProperty.Register("GroupID", typeof(int), typeof(ReordableList), new PropertyMetadata(0));
        /// <summary>
        /// Executed with SelectedItem when the button is released at the exact point where it was
        /// pressed.
        /// </summary>
        public static readonly DependencyProperty OnItemSelectedProperty =
            DependencyProperty.Register("OnItemSelected",typeof(ICommand),typeof(ReordableList),new PropertyMetadata(null));

        #endregion

        public Axis DragAxis
        {
            get { return (Axis)GetValue(DragAxisProperty); }
            set { SetValue(DragAxisProperty, value); }
        }
        public int GroupID
        {
            get { return (int)GetValue(GroupIDProperty); }
            set { SetValue(GroupIDProperty, value); }
        }
        public ICommand? OnItemSelected
        {
            get { return (ICommand?)GetValue(OnItemSelectedProperty); }
            set { SetValue(OnItemSelectedProperty, value); }
        }

        /// <summary>
        /// One transform that moves between containers. It is put on the dragged item and replaced
        /// by an identity transform when that item is let go.
        /// </summary>
        private readonly TranslateTransform _transform = new TranslateTransform(0, 0);
        private ListBoxItem? _draggingElement;
        private Cursor _defaultCursor;

        /// <summary>
        /// The pointer position at the last press on an item, used both for the click test and as
        /// the drag origin.
        /// </summary>
        private Point
            _lastMousePosition;
        /// <summary>
        /// The drag origin, shifted by each swap's size so the dragged item stays under the pointer
        /// in its new slot.
        /// </summary>
        private Vector _offset;
        private bool _isDragging;
        /// <summary>
        /// The data item being dragged, kept so that its new container can be found after
        /// ItemsSource is replaced.
        /// </summary>
        private object? _relatedItem;
        /// <summary>
        /// True from a swap until the containers are regenerated; it blocks further swaps in
        /// between.
        /// </summary>
        private bool _isStandingBy;
        /// <summary>
        /// The last swap's shift, added to _offset once the new containers exist.
        /// </summary>
        private double _deltaX, _deltaY;

        public ReordableList() : base()
        {
            ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
            // The cursor at construction, restored when dragging stops.
            _defaultCursor = Cursor;
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs args)
        {
            var listBoxItem = GetDragHander(args.OriginalSource);
            if(listBoxItem != null)
            {
                _lastMousePosition = args.GetPosition(this);
                // Translating the origin to this control itself gives (0,0), so _offset is just
                // the press position.
                var translatePoint = TranslatePoint(new Point(0,0), this);
                _offset = _lastMousePosition - translatePoint;
            }
            // Also called when no item was hit, which drops any earlier drag.
            SetDraggingElement(listBoxItem);
        }
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs args)
        {
            ResetDraggingElement();
            IsDragging = false;

            Point point = args.GetPosition(this);
            /* Select */
            if (_lastMousePosition == point)
            {
                // Only an exactly unmoved release counts as a click; any pointer motion since the
                // press blocks it.
                OnItemSelected?.Execute(SelectedItem);
            }
        }
        protected override void OnMouseMove(MouseEventArgs args)
        {
            // Acts only while a pressed item is being tracked.
            if (_draggingElement == null || _transform == null)
                return;

            IsDragging = true;
            var current = args.GetPosition(this);
            var calculatedPoint = TranslatePoint(new Point(0,0), this) + _offset;
            // diff is the pointer's displacement from the drag origin, and the item follows it
            // along the chosen axis only.
            var diff = current - calculatedPoint;

            Axis axis = DragAxis;
            // Vertical is 0, so it is compared for equality rather than tested as a flag.
            if (axis == Axis.Vertical)
                _transform.Y = diff.Y;
            if (axis.HasFlag(Axis.Horizontal))
                _transform.X = diff.X;

            if(ShouldReorder())
                Reorder();
        }

        /// <summary>
        /// Each of these getters builds a new exception instance.
        /// </summary>
        protected static NotSupportedException Exception_BothAxisUsageIsNotSupported
        {
            get { return new("Usage of both axises in a ReordableList, as list itself is an one dimensional collection."); }
        }
        protected static NotSupportedException Exception_UsageOfUnsupportedAxis
        {
            get { return new("Trying to use unsupported axis in an ReordableList!"); }
        }
        protected static Exception Exception_RefersToAListItemFromAnOtherListBox
        {
            get { return new($"{nameof(ReordableList)} refers to an {nameof(ListBoxItem)} that is not belong to mentioned ReordableList!\n" +
                    $"Please, re-check {nameof(GroupID)} of your {nameof(ReordableList)} as well as {nameof(TemplateIDProperty)} of {nameof(ItemTemplate)}."
                ); }
        }

        /// <summary>
        /// Setting true picks the cursor from DragAxis: north-south for Vertical, east-west for
        /// Horizontal. Setting false restores the cursor saved in the constructor.
        /// </summary>
        private bool IsDragging
        {
            get { return _isDragging; }
            set
            {
                _isDragging = value;
                if (value)
                {
                    Axis axis = DragAxis;

                    Cursor cursor =
                        (axis & Axis.Horizontal) == 0 ? (axis & Axis.Vertical) == 0 ? Cursors.SizeNS : Cursors.SizeWE :
                        (axis & Axis.Horizontal) == Axis.Horizontal ? Cursors.SizeWE :
                        throw Exception_BothAxisUsageIsNotSupported;

                    base.Cursor = cursor;
                }
                else
                    base.Cursor = _defaultCursor;
            }
        }

        /// <summary>
        /// Items 30 high with the pointer 35 below the origin give one swap. _offset.Y then grows
        /// by 30, and the next move draws the item 5 below its new slot.
        /// </summary>
        private void ItemContainerGenerator_StatusChanged(object? sender, EventArgs e)
        {
            // Nothing is being dragged, so a regeneration needs no follow-up.
            if (_relatedItem == null)
                return;

            if (ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                //Reorder Ended
                _isStandingBy = false;
                SetDraggingElement((ListBoxItem?)ItemContainerGenerator.ContainerFromItem(_relatedItem));

                _offset.X += _deltaX;
                _offset.Y += _deltaY;
                _deltaX = 0;
                _deltaY = 0;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        protected void ResetDraggingElement()
            => SetDraggingElement(null);
        /// <summary>
        /// Moves the shared transform from the old container to the new one and records the new
        /// container's data item; null ends the drag. The old container gets a frozen identity
        /// transform so it snaps back into its slot. The transform's offsets are kept until the
        /// next mouse move recomputes them.
        /// </summary>
        protected void SetDraggingElement(ListBoxItem? source)
        {
            if (_draggingElement == source)
                return;

            if (_draggingElement != null && _transform != null)
            {
                TranslateTransform transformNull = new TranslateTransform(0, 0);
                _draggingElement.RenderTransform = transformNull;
                transformNull.Freeze();
            }
            _draggingElement = source;
            if (source != null)
            {
                source.RenderTransform = _transform;
                _relatedItem = ItemContainerGenerator.ItemFromContainer(source);
            }
            else
                _relatedItem = null;
        }
        /// <summary>
        /// Walks up the visual tree from the pressed element's parent to the first ListBoxItem
        /// whose TemplateID equals GroupID. Reaching this list or the tree root returns null, and
        /// more than 640 steps throws.
        /// </summary>
        protected ListBoxItem? GetDragHander(object? source)
        {
            if (source is not DependencyObject current)
                return null;

            const int maxDepth = 640;
            int id = GroupID;
            for (int i = 0; i < maxDepth; ++i)
            {
                DependencyObject? parent = VisualTreeHelper.GetParent(current);
                if (parent == null || parent == this)
                    return null;

                if (parent is ListBoxItem listBoxItem && GetTemplateID(listBoxItem) == id)
                    return listBoxItem;

                current = parent;
            }

            throw new Exception($"{nameof(ReordableList)} reached iteration limit of ({maxDepth}) elements!");
        }

        /// <summary>
        /// A swap is due once the item has moved at least its own height for Vertical, or its own
        /// width for Horizontal.
        /// </summary>
        private bool ShouldReorder()
        {
            if (_transform == null || _draggingElement == null)
                return false;

            Axis axis = DragAxis;
            if (axis == Axis.Vertical)
                return Math.Abs(_transform.Y) >= _draggingElement.ActualHeight;

            if ((axis & Axis.Horizontal) == Axis.Horizontal)
                return Math.Abs(_transform.X) >= _draggingElement.ActualWidth;

            return false;
        }
        /// <summary>
        /// Swaps the dragged item with the one it has been moved over and assigns the reordered
        /// copy as ItemsSource. ItemsSource must be set, since it is enumerated. A move across two
        /// slots swaps the ends and leaves the middle in place: with A, B, C and items 30 high,
        /// dragging A 65 down gives C, B, A.
        /// </summary>
        private void Reorder()
        {
            static object[] GetItems(ReordableList list)
            {
                var items = new System.Collections.Generic.List<object>(list.Items.Count);
                foreach (var item in list.ItemsSource)
                    items.Add(item);

                return items.ToArray();
            }
            if (_isStandingBy)
                return;
            if (_transform == null || _draggingElement == null)
                return;

            int linearIndex = ItemContainerGenerator.IndexFromContainer(_draggingElement);
            // A negative index means the container was not produced by this list's own generator.
            if (linearIndex < 0)
                throw Exception_RefersToAListItemFromAnOtherListBox;

            int deltaIndex;
            int linearEndIndex;
            switch (DragAxis)
            {
                case Axis.Horizontal:
                    deltaIndex = (int)(Math.Floor(Math.Abs(_transform.X) / _draggingElement.ActualWidth));
                    if (_transform.X < 0)
                        deltaIndex = -deltaIndex;

                    // Clamped to the list, so a drag past either end swaps with the first or last
                    // item; if the index does not change, no swap happens.
                    linearEndIndex = Math.Clamp(linearIndex + deltaIndex, 0, Items.Count - 1);
                    if (linearIndex == linearEndIndex)
                        return;
                    // The swap's shift in pixels, which goes into _offset after regeneration; with
                    // a width of 40 and two slots to the left it is -80.
                    _deltaX = deltaIndex * _draggingElement.ActualWidth;
                    break;
                case Axis.Vertical:
                    deltaIndex = (int)(Math.Floor(Math.Abs(_transform.Y) / _draggingElement.ActualHeight));
                    if (_transform.Y < 0)
                        deltaIndex = -deltaIndex;

                    linearEndIndex = Math.Clamp(linearIndex + deltaIndex, 0, Items.Count - 1);
                    if (linearIndex == linearEndIndex)
                        return;
                    _deltaY = deltaIndex * _draggingElement.ActualHeight;
                    break;
                default:
                    throw Exception_UsageOfUnsupportedAxis;
            }

            object[] itemsFinal = GetItems(this);
            (itemsFinal[linearEndIndex], itemsFinal[linearIndex]) = (itemsFinal[linearIndex], itemsFinal[linearEndIndex]);

            _relatedItem = itemsFinal[linearEndIndex];
            ItemsSource = itemsFinal;
            // Blocks further swaps until StatusChanged reports that the new containers exist.
            _isStandingBy = true;
        }

        /// <summary>
        /// A byte flags enum whose zero value is Vertical, so a default DragAxis means vertical
        /// dragging.
        /// </summary>
        [Flags]
        public enum Axis : byte
        {
            Vertical = 0,
            Horizontal = 1
        }
    }
}
