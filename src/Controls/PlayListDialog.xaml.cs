using SolmeRel.Inputs;
using SolmeRel.ViewModels;
using System.Windows;
using Unosquare.FFME;
using Wpf.Ui.Controls;

namespace SolmeRel.Controls
{
    /// <summary>
    /// Interaction logic for PlayListDialog.xaml
    /// </summary>
    public partial class PlayListDialog : UiWindow
    {
        public PlayListDialog()
        {
            InitializeComponent();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is PlayListDialogViewModel vm)
            {
                try
                {
                    // Validate signals a bad entry by throwing, so the dialog stays open and the
                    // message box shows the text; the result and reload below run only after it
                    // passes.
                    vm.Validate();
                    DialogResult = true;
                    // The reload task is discarded, so the dialog closes without waiting and a
                    // failure there never reaches this catch.
                    _ = MediaManager.ReloadAssociatedMedia(vm.LocalData);
                    Close();
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message, LocalizationResourceManager.Current.GetValue("Error"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }
    }
}
