/*
 * Draws a scrolling line chart of one named data series into a bitmap and paints that bitmap over
 * the control. The series comes from BitrateChart by ChartKey, and every change it reports, like
 * every theme change, invalidates the control so OnRender redraws everything. Each render rounds
 * the value range up to a multiple of ChartScale and updates the min and max labels. It then
 * places the separator TextBlocks held in Content, draws the axis and separator lines, and plots
 * the points of the last TimeFrame seconds, oldest at the left and now at the right.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Wpf.Ui.Appearance;

namespace SolmeRel.Modules
{
    public sealed class ChartModel : UserControl
    {
        #region Dependency Props

        public static readonly DependencyProperty ChartKeyProperty =
            DependencyProperty.Register("ChartKey", typeof(string), typeof(ChartModel), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty TimeFrameProperty =
            DependencyProperty.Register("TimeFrame", typeof(double), typeof(ChartModel), new PropertyMetadata(10d));

        public static readonly DependencyProperty LineColorProperty =
            DependencyProperty.Register("LineColor", typeof(Color), typeof(ChartModel), new PropertyMetadata(ToMediaColor(System.Drawing.Color.Aquamarine)));

        public static readonly DependencyProperty AxisColorProperty =
            DependencyProperty.Register("AxisColor", typeof(Color), typeof(ChartModel), new PropertyMetadata(ToMediaColor(System.Drawing.Color.LightGray)));

        public static readonly DependencyProperty SeparatorColorProperty =
            DependencyProperty.Register("SeparatorColor", typeof(Color), typeof(ChartModel), new PropertyMetadata(ToMediaColor(System.Drawing.Color.Gray)));

        /// <summary>
        /// The validation callback rejects values below 1, so setting such a value throws. The
        /// value is the step that the chart's range is rounded to in OnRender.
        /// </summary>
        public static readonly DependencyProperty ChartScaleProperty =
            DependencyProperty.Register("ChartScale", typeof(double), typeof(ChartModel), new PropertyMetadata(1d), (object value) => value != null && (double)value >= 1d);

        /// <summary>
        /// When true, the multiple of ChartScale used for the top grows by doubling (2, 4, 8). When
        /// false, it grows in steps of two (2, 4, 6).
        /// </summary>
        public static readonly DependencyProperty UseExponentialScalingProperty =
            DependencyProperty.Register("UseExponentialScaling", typeof(bool), typeof(ChartModel), new PropertyMetadata(true));

        /// <summary>
        /// Used in RenderGraph as the line colour's alpha, as a fraction from 0 to 1.
        /// </summary>
        public static readonly DependencyProperty LineOpacityProperty =
            DependencyProperty.Register("LineOpacity", typeof(double), typeof(ChartModel), new PropertyMetadata(1d));

        /// <summary>
        /// OnRender overwrites this and MaximalValueText only while ValueConverter is set;
        /// otherwise the defaults stay.
        /// </summary>
        public static readonly DependencyProperty MinimalValueTextProperty =
            DependencyProperty.Register("MinimalValueText", typeof(string), typeof(ChartModel), new PropertyMetadata("0bit/s"));

        public static readonly DependencyProperty MaximalValueTextProperty =
            DependencyProperty.Register("MaximalValueText", typeof(string), typeof(ChartModel), new PropertyMetadata("0bit/s"));

        public static readonly DependencyProperty ValueConverterProperty =
            DependencyProperty.Register("ValueConverter", typeof(IValueConverter), typeof(ChartModel), new PropertyMetadata(null));

        /// <summary>
        /// Turns each separator's value into its label text; when it is null the labels stay empty.
        /// </summary>
        public static readonly DependencyProperty SeparatorValueConverterProperty =
            DependencyProperty.Register("SeparatorValueConverter", typeof(IValueConverter), typeof(ChartModel), new PropertyMetadata(null));

        public string ChartKey
        {
            get { return (string)GetValue(ChartKeyProperty); }
            set
            {
                SetValue(ChartKeyProperty, value);
                // Unsubscribes from the previous series before switching, so that series no longer
                // invalidates this control.
                if (m_chart != null)
                    m_chart.OnChartChanged -= InvalidateVisual;
                m_chart = BitrateChart.GetChart(value);
                m_chart.OnChartChanged += InvalidateVisual;
            }
        }
        public double TimeFrame
        {
            get { return (double)GetValue(TimeFrameProperty); }
            set
            {
                SetValue(TimeFrameProperty, value);
                // Only widens the series' window, so a longer window already set on the series is
                // kept.
                if (m_chart != null)
                    if (m_chart.TimeFrame.TotalSeconds < TimeFrame)
                        m_chart.TimeFrame = TimeSpan.FromSeconds(TimeFrame);
            }
        }
        public Color LineColor
        {
            get { return (Color)GetValue(LineColorProperty); }
            set { SetValue(LineColorProperty, value); }
        }
        public Color AxisColor
        {
            get { return (Color)GetValue(AxisColorProperty); }
            set { SetValue(AxisColorProperty, value); }
        }
        public Color SeparatorColor
        {
            get { return (Color)GetValue(SeparatorColorProperty); }
            set { SetValue(SeparatorColorProperty, value); }
        }
        public double LineOpacity
        {
            get { return (double)GetValue(LineOpacityProperty); }
            set { SetValue(LineOpacityProperty, value); }
        }
        public double ChartScale
        {
            get { return (double)GetValue(ChartScaleProperty); }
            set { SetValue(ChartScaleProperty, value); }
        }
        public bool UseExponentialScaling
        {
            get { return (bool)GetValue(UseExponentialScalingProperty); }
            set { SetValue(UseExponentialScalingProperty, value); }
        }

        #region Values

        public string MinimalValueText
        {
            get { return (string)GetValue(MinimalValueTextProperty); }
            set { SetValue(MinimalValueTextProperty, value); }
        }
        public string MaximalValueText
        {
            get { return (string)GetValue(MaximalValueTextProperty); }
            set { SetValue(MaximalValueTextProperty, value); }
        }
        public IValueConverter? ValueConverter
        {
            get { return (IValueConverter?)GetValue(ValueConverterProperty); }
            set { SetValue(ValueConverterProperty, value); }
        }
        public IValueConverter? SeparatorValueConverter
        {
            get { return (IValueConverter?)GetValue(SeparatorValueConverterProperty); }
            set { SetValue(SeparatorValueConverterProperty, value); }
        }

        #endregion

        #endregion

        #region Render

        /// <summary>
        /// Label blocks taken from Content's visual children, one for each separator line.
        /// </summary>
        private TextBlock[] m_separators = Array.Empty<TextBlock>();
        private ChartData m_chart;
        /// <summary>
        /// Reused between renders and replaced only when the control's size changes.
        /// </summary>
        private WriteableBitmap m_bitmap;

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // Makes the series keep at least this control's window of data, including when it has
            // no window defined yet.
            m_chart = BitrateChart.GetChart(ChartKey);
            if (m_chart.IsTimeFrameUndefined() || (m_chart.TimeFrame.TotalSeconds < TimeFrame))
                m_chart.TimeFrame = TimeSpan.FromSeconds(TimeFrame);

            // Labels start empty until the first render fills them.
            ValidateSeparators(ref m_separators);
            for (int i = 0; i < m_separators.Length; i++)
                m_separators[i].Text = string.Empty;

            m_chart.OnChartChanged += InvalidateVisual;
            // A theme change triggers the same full redraw as a change in the series.
            Theme.Changed += (theme, accent) => InvalidateVisual();
        }

        protected override void OnRender(DrawingContext context)
        {
            // Plots the points with a horizontal lead-in from the left edge at the first point's
            // height and a tail to the right edge at the last point's height, so the line spans
            // the full width.
            void RenderGraph(int renderWidthClamp, int renderHeightClamp, double minValue, double valueDelta)
            {
                Color lineColor = LineColor;
                // Takes the alpha from LineOpacity; the control's Opacity is applied by WPF itself.
                lineColor.ScA = (float)LineOpacity;

                // With no data at all, a flat line is drawn along the bottom row.
                if (m_chart.Units.Count == 0)
                {
                    m_bitmap.DrawLine(
                        0, renderHeightClamp,
                        renderWidthClamp, renderHeightClamp,
                        lineColor
                        );
                    return;
                }

                // The window in ticks, which GetPoint scales x by; a 10 s window gives 100,000,000
                // ticks.
                double timeFrameTicks = TimeFrame * TimeSpan.TicksPerSecond;

                // Only units from the last TimeFrame seconds are plotted. If none fall in that
                // window, nothing is drawn, not even the bottom line.
                IEnumerator<ChartData.Unit> enumerator = m_chart.From(DateTime.Now.AddSeconds(-TimeFrame));
                if (!enumerator.MoveNext())
                    return;

                System.Drawing.Point firstPoint = GetPoint(enumerator.Current,
                    timeFrameTicks,
                    renderWidthClamp, renderHeightClamp,
                    minValue, valueDelta
                    );

                m_bitmap.DrawLine(
                    0, firstPoint.Y,
                    firstPoint.X, firstPoint.Y,
                    lineColor
                    );

                // Joins the previous point to this one, then makes this one the start of the next
                // segment.
                void ExecuteLoopAction(ChartData.Unit unit)
                {
                    var currentPoint = GetPoint(unit,
                        timeFrameTicks,
                        renderWidthClamp, renderHeightClamp,
                        minValue, valueDelta
                        );

                    m_bitmap.DrawLine(
                        firstPoint.X, firstPoint.Y,
                        currentPoint.X, currentPoint.Y,
                        lineColor
                        );

                    firstPoint = currentPoint;
                }

                // The first unit is passed as well, which draws a zero-length segment before the
                // loop goes on to the rest.
                ExecuteLoopAction(enumerator.Current);
                while (enumerator.MoveNext())
                    ExecuteLoopAction(enumerator.Current);

                // The tail runs to PixelWidth, one past the last pixel column.
                m_bitmap.DrawLine(
                    firstPoint.X, firstPoint.Y,
                    m_bitmap.PixelWidth, firstPoint.Y,
                    lineColor
                    );
            }
            // Spaces the separators evenly between top and bottom, centres each label on its line
            // and sets the label's text to the value at that height.
            void RenderSeparators(int renderWidthClamp, int renderHeightClamp, double minValue, double maxValue)
            {
                IValueConverter? separatorValueConverter = SeparatorValueConverter;
                // A range under 0.0001 draws no separators, and the second loop then blanks every
                // label.
                int separatorsLength = maxValue - minValue < 0.0001
                    ? 0
                    : m_separators.Length;

                Color separatorColor = SeparatorColor;
                int separatorIndex = 0;
                for (; separatorIndex < separatorsLength; separatorIndex++)
                {
                    // With three separators, yRelative is 0.25, 0.5 and 0.75. For a range of 0 to
                    // 8000 the labels get 6000, 4000 and 2000, so higher values sit nearer the
                    // top.
                    double yRelative = (separatorIndex + 1d) / (separatorsLength + 1d);
                    int yScreen = (int)(yRelative * renderHeightClamp);

                    m_bitmap.DrawLine(0, yScreen,
                        renderWidthClamp, yScreen,
                        separatorColor
                        );

                    Thickness separatorMargin = m_separators[separatorIndex].Margin;
                    // Uses the control's height in device-independent units and lifts the label by
                    // half its own height, so the line runs through its middle.
                    separatorMargin.Top = ActualHeight * yRelative - (m_separators[separatorIndex].ActualHeight * 0.5);
                    m_separators[separatorIndex].Margin = separatorMargin;

                    m_separators[separatorIndex].Text = (separatorValueConverter == null ? string.Empty : (separatorValueConverter.Convert(
                        (minValue + ((maxValue - minValue) * (1 - yRelative))), typeof(string), null, null)))!.ToString();
                }
                // Labels beyond the drawn count are blanked so no stale text stays on screen.
                for (; separatorIndex < m_separators.Length; separatorIndex++)
                    m_separators[separatorIndex].Text = string.Empty;
            }

            base.OnRender(context);

            // No series has been resolved yet, so there is nothing to draw.
            if (m_chart == null)
                return;

            // A new bitmap is made only when the size changed; otherwise the old one is cleared
            // and reused.
            if (m_bitmap == null || m_bitmap.Width != (int)ActualWidth || m_bitmap.Height != (int)ActualHeight)
                m_bitmap = BitmapFactory.New((int)ActualWidth, (int)ActualHeight);
            else
                m_bitmap.Clear();

            // The last valid pixel index on each axis; drawing at the full size would land one
            // pixel outside.
            int renderWidthClamp = m_bitmap.PixelWidth - 1;
            int renderHeightClamp = m_bitmap.PixelHeight - 1;

            /* AXIS */
            m_bitmap.DrawLine(0, 0,
                0, renderHeightClamp,
                AxisColor
                );

            double chartScale = ChartScale;
            double minValue = m_chart.MinUnit.value;
            double maxValue = m_chart.MaxUnit.value;
            // With ChartScale 1000 and a maximum of 5000, doubling gives 2, 4, 8 and a top of
            // 8000, while steps give 2, 4, 6 and a top of 6000. A maximum of 500 gives a top of
            // 2000 either way. A maximum of 0 or below leaves the top at 0. A minimum of 1500
            // floors to 1000.
            if (chartScale >= 1d)
            {
                int scaleValue = 0;
                bool useES = UseExponentialScaling;
                if ((scaleValue * chartScale) < maxValue)
                {
                    if (useES)
                        scaleValue = 1;
                    do
                    {
                        if (useES)
                            scaleValue *= 2;
                        else
                            scaleValue += 2;
                    } while ((scaleValue * chartScale) < maxValue);
                }

                minValue = Math.Floor(minValue / chartScale) * chartScale;
                maxValue = scaleValue * chartScale;
            }

            // Convert must return a non-null value here, or the ToString call throws.
            if (GetValue(ValueConverterProperty) is IValueConverter valueConverter)
            {
                MinimalValueText = (valueConverter.Convert(minValue, typeof(string), null, null))!.ToString() ?? string.Empty;
                MaximalValueText = (valueConverter.Convert(maxValue, typeof(string), null, null))!.ToString() ?? string.Empty;
            }

            // Read again on each render so that labels added to or removed from Content are picked
            // up.
            ValidateSeparators(ref m_separators);

            RenderSeparators(renderWidthClamp, renderHeightClamp, minValue, maxValue);

            // valueDelta is the range shown over the full height. For a minimum of 0 and a maximum
            // of 8000, maxLineY falls on the bottom row and minLineY on the top row.
            double valueDelta = maxValue - minValue;
            int maxLineY = (int)((1.0 - (Math.Clamp(minValue / valueDelta, 0.0, 1.0))) * renderHeightClamp);
            m_bitmap.DrawLine(0, maxLineY,
                renderWidthClamp, maxLineY,
                AxisColor
                );

            int minLineY = (int)((1.0 - (Math.Clamp(maxValue / valueDelta, 0.0, 1.0))) * renderHeightClamp);
            m_bitmap.DrawLine(0, minLineY,
                renderWidthClamp, minLineY,
                AxisColor
                );

            // The graph is drawn last, so it lies over the separators and axis lines.
            RenderGraph(  renderWidthClamp,   renderHeightClamp,   minValue,   valueDelta);
            // The bitmap is stretched to the control's size; WPF applies RenderTransform itself.
            context.DrawImage(m_bitmap, new Rect(new(ActualWidth, ActualHeight)));
        }

        /// <summary>
        /// Redraws on a theme change, with the same effect as the handler subscribed in
        /// OnInitialized.
        /// </summary>
        void Theme_ThemeChanged(ThemeType theme, Color accent)
        {
            this.InvalidateVisual();
        }

        /// <summary>
        /// Rebuilds the label array from Content's visual children only when their count differs
        /// from the cached array. Every child must be a TextBlock, or the cast throws. If Content
        /// is not a DependencyObject, the array is left as it is.
        /// </summary>
        private void ValidateSeparators(ref TextBlock[] blocks)
        {
            if (Content is not DependencyObject childObject)
                return;

            int childrenCount = VisualTreeHelper.GetChildrenCount(childObject);
            if (blocks.Length != childrenCount)
            {
                blocks = new TextBlock[childrenCount];
                for (int i = 0; i < childrenCount; i++)
                    blocks[i] = (TextBlock)VisualTreeHelper.GetChild(childObject, i);
            }
        }

        /// <summary>
        /// Maps a unit to bitmap pixels: x is its place within the time window and y is its value
        /// within the range, inverted because row 0 is the top. With a 10 s window, a unit 5 s old
        /// and a width of 199, x is about 100. A value equal to minValue gives y = height, and
        /// minValue + delta gives 0. A delta of 0 is treated as 1, so a flat series does not divide
        /// by zero.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        internal static System.Drawing.Point GetPoint(ChartData.Unit unit,
            double timeFrame,
            double width, double height,
            double minValue, double delta)
        {
            return new System.Drawing.Point(
                (int)Math.Round(((unit.time.Ticks - (DateTime.Now.Ticks - timeFrame)) / timeFrame) * width),
                (int)Math.Round((1 - ((unit.value - minValue) / (delta == 0 ? 1 : delta))) * height)
            );
        }

        /// <summary>
        /// Copies each channel of a System.Drawing colour into a WPF colour, which the property
        /// defaults above need.
        /// </summary>
        private static Color ToMediaColor(System.Drawing.Color color)
        {
            return Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        #endregion
    }
}
