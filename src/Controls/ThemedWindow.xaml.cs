using System.Windows;
using System.Windows.Media;
using Wpf.Ui.Controls;
using Wpf.Ui.Appearance;

namespace SolmeRel.Controls
{
    public class ThemedWindow : UiWindow
    {
        /// <summary>
        /// Available light theme background brush.
        /// </summary>
        public static readonly DependencyProperty LightBackgroundBrushProperty = DependencyProperty.Register(
            nameof(LightBackgroundBrush),
            typeof(Brush),
            typeof(ThemedWindow),
            new PropertyMetadata(
                new SolidColorBrush(Color.FromArgb(0xFF, 0xEE, 0xEE, 0xEE)),
                (d, _) => ((ThemedWindow)d).UpdateThemeBackgroundColor()
            )
        );

        /// <summary>
        /// Gets or sets the light theme background brush.
        /// The <see cref="DependencyProperty"/> for this property is <see cref="LightBackgroundBrushProperty"/>.
        /// </summary>
        public Brush LightBackgroundBrush
        {
            get => (Brush)GetValue(LightBackgroundBrushProperty);
            set => SetValue(LightBackgroundBrushProperty, value);
        }

        /// <summary>
        /// Available dark theme background brush.
        /// </summary>
        public static readonly DependencyProperty DarkBackgroundBrushProperty = DependencyProperty.Register(
            nameof(DarkBackgroundBrush),
            typeof(Brush),
            typeof(ThemedWindow),
            new PropertyMetadata(
                new SolidColorBrush(Color.FromArgb(0xFF, 0x20, 0x20, 0x20)),
                (d, _) => ((ThemedWindow)d).UpdateThemeBackgroundColor()
            )
        );

        /// <summary>
        /// Gets or sets the dark theme background brush.
        /// The <see cref="DependencyProperty"/> for this property is <see cref="DarkBackgroundBrushProperty"/>.
        /// </summary>
        public Brush DarkBackgroundBrush
        {
            get => (Brush)GetValue(DarkBackgroundBrushProperty);
            set => SetValue(DarkBackgroundBrushProperty, value);
        }

        public ThemedWindow()
        {
            // The static event would keep the window reachable from Theme, so it is removed when
            // the window closes.
            Theme.Changed += Theme_Changed;
            Closed += (_, _) => Theme.Changed -= Theme_Changed;
            // Runs before any XAML or caller sets the brush properties; setting either brush later
            // applies it again.
            UpdateThemeBackgroundColor();
        }

        /// <summary>
        /// Subclasses may override to refresh more than the background on a theme switch.
        /// </summary>
        protected virtual void Theme_Changed(ThemeType newTheme, Color systemAccent)
        {
            UpdateThemeBackgroundColor();
        }

        /// <summary>
        /// Any theme other than Dark, including an unknown one, falls back to the light brush.
        /// </summary>
        public void UpdateThemeBackgroundColor()
        {
            switch (Theme.GetAppTheme())
            {
                case ThemeType.Dark:
                    Background = DarkBackgroundBrush;
                    break;
                default:
                    Background = LightBackgroundBrush;
                    break;
            }
        }
    }
}
