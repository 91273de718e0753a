/*
 * Code-behind for the control panel. Below a width threshold it collapses the secondary controls
 * behind a toggle button, and a single flag holding that narrow state is shared by the size,
 * selection and button handlers. The URL field starts playback on Enter and pastes or copies the
 * link on modified clicks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SolmeRel.Extensions;
using SolmeRel.Services;
using SolmeRel.ViewModels;
using Wpf.Ui.Common;

namespace SolmeRel.Controls
{
    public partial class ControlPanelControl
    {
        /// <summary>
        /// Width in device-independent pixels below which the panel switches to its narrow layout.
        /// </summary>
        private const float CollapsePoint = 636;
        private bool shouldCollapseInterControls = false;

        public ControlPanelControl()
        {
            this.InitializeComponent();

            this.SizeChanged += ControlPanelControl_SizeChanged;
        }

        private void ControlPanelControl_SizeChanged(object sender, SizeChangedEventArgs args)
        {
            if (!args.WidthChanged)
                return;

            // For example, a width of 600 hides the panel behind the button and moves it to row 0,
            // while 700 shows it inline in row 1.
            this.shouldCollapseInterControls = args.NewSize.Width < CollapsePoint;

            if (this.shouldCollapseInterControls)
            {
                this.InterControlsPanel.Visibility = Visibility.Collapsed;
                this.InterControlsButton.Visibility = Visibility.Visible;
                Grid.SetRow(this.InterControlsPanel, 0);
            }
            else
            {
                this.InterControlsPanel.Visibility = Visibility.Visible;
                this.InterControlsButton.Visibility = Visibility.Collapsed;
                Grid.SetRow(this.InterControlsPanel, 1);
            }
        }

        private void TextBox_SelectionChanged(object sender, RoutedEventArgs args)
        {
            // Only in the narrow layout does a selection change in a text box hide the popped-out
            // panel.
            if (!this.shouldCollapseInterControls)
                return;

            this.InterControlsPanel.Visibility = Visibility.Collapsed;
        }

        private void InterControlsButton_Click(object sender, RoutedEventArgs args)
        {
            // In narrow mode this toggles the panel; in wide mode it always yields Visible.
            this.InterControlsPanel.Visibility = this.shouldCollapseInterControls && this.InterControlsPanel.Visibility != Visibility.Collapsed
                ? Visibility.Collapsed
                : Visibility.Visible;
        }

        private void URLField_KeyDown(object sender, KeyEventArgs args)
        {
            if (args.Key == Key.Enter)
            {
                if (this.DataContext is RootViewModel viewmodel)
                {
                    // Enter is marked handled only when the data context is the root view model;
                    // otherwise the key passes on.
                    args.Handled = true;
                    viewmodel.ControlPanelViewModel.Play();
                    ResetFocus();
                }
            }

            if (args.Key == Key.Escape)
                ResetFocus();

            void ResetFocus()
            {
                _ = Application.Current.MainWindow is MainWindow window;
            }
        }

        private void URLField_LeftMouseButtonDown(object sender, MouseButtonEventArgs args)
        {
            // Only the left Ctrl and Shift keys count, and Ctrl wins: it replaces the text with
            // the clipboard and skips the copy.
            if (Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                ((ComboBox)sender).Text = Clipboard.GetText();
                return;
            }

            if (Keyboard.IsKeyDown(Key.LeftShift))
            {
                Clipboard.SetText(((ComboBox)sender).Text);
                // Flush keeps the copied text on the clipboard after the application exits.
                Clipboard.Flush();

                SnackbarService.Instance.Show(
                    "Link copied to clipboard",
                    string.Empty,
                    SymbolRegular.Note24,
                    Wpf.Ui.Common.ControlAppearance.Info
                );
            }
        }

        private void ComboBox_UpdateInterfaces(object sender, MouseEventArgs e)
        {
            // Unlike the key handler, which skips a wrong data context, this handler throws.
            if (this.DataContext is not RootViewModel viewmodel)
                throw new InvalidCastException("Data context is not of type 'RootViewModel'");

            viewmodel.UpdateInterfaces();
        }
    }
}
