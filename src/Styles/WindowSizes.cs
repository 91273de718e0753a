/*
 * Extension methods that size a window to one of three preset layouts, keep it inside the working
 * area of its screen, and cycle through the presets. ApplyLayout adds fixed offsets to each
 * content size. It returns the layout it actually applied, so callers can store that value.
 */
using System;
using System.Drawing;
using System.Windows;

namespace SolmeRel.Styles
{
    public static class WindowSizes
    {
        #region Constants

        public const double WidthOffset = 20;

        public const double HeightOffset = 50;

        public const WindowSize Default = WindowSize.x480;

        #endregion



        #region Methods

        public static WindowSize ApplyLayout(this Window window, WindowSize layout)
        {
            double width = WidthOffset;
            double height = HeightOffset;

            // For example, x480 gives a width of 20+640+40=700 and a height of 50+480+20=550.
            switch (layout)
            {
                case WindowSize.x270:
                    width += 360;
                    height += 270;
                    break;
                case WindowSize.x480:
                    width += 640 + 40;
                    height += 480 + 20;
                    break;
                case WindowSize.x720:
                    width += 960 + 120;
                    height += 720;
                    break;
                // An unknown value is rewritten to x480, so the returned value reports the layout
                // that was applied.
                default:
                    layout = WindowSize.x480;
                    goto case WindowSize.x480;
            }

            window.Width = width;
            window.Height = height;

            // The screen is picked from the window's center. ActualWidth and ActualHeight may
            // still hold the size from before this call. The clamps below use the new width and
            // height.
            Rectangle screenRect = System.Windows.Forms.Screen.FromPoint(new System.Drawing.Point((int) Math.Round(window.Left + window.ActualWidth * 0.5),
                                                                                                  (int) Math.Round(window.Top + window.ActualHeight * 0.5))).WorkingArea;

            // The far edges are clamped first and the near edges after. A window larger than the
            // area ends up at the area's left and top edges, so its top-left stays visible.
            if (window.Left + width > screenRect.Right)
            {
                window.Left = screenRect.Right - width;
            }

            if (window.Left < screenRect.Left)
            {
                window.Left = screenRect.Left;
            }

            if (window.Top + height > screenRect.Bottom)
            {
                window.Top = screenRect.Bottom - height;
            }


            if (window.Top < screenRect.Top)
            {
                window.Top = screenRect.Top;
            }

            return layout;
        }

        /// <summary>
        /// Cycles x270 → x480 → x720 → x270. Any unknown value goes to x480.
        /// </summary>
        public static WindowSize NextLayout(this WindowSize layout)
        {
            switch (layout)
            {
                case WindowSize.x270:
                    return WindowSize.x480;
                case WindowSize.x480:
                    return WindowSize.x720;
                case WindowSize.x720:
                    return WindowSize.x270;
                default:
                    return WindowSize.x480;
            }
        }

        #endregion

    }
}
