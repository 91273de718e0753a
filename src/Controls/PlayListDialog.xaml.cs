using SolmeRel.Inputs;
using SolmeRel.ViewModels;
using System.Windows;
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
                    // message box shows the text; the result below is set only after it passes.
                    // The dialog edits a copy: the caller writes it back and reopens the stream.
                    vm.Validate();
                    DialogResult = true;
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
