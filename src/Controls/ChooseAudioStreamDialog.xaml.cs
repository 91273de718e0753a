/*
 * Lists audio streams; OK passes the selected stream to the view model's switch command and closes
 * the dialog.
 */
using System;
using System.Windows;
using Wpf.Ui.Appearance;

namespace SolmeRel.Controls;

/// <summary>
/// Логика взаимодействия для ChooseAudioStreamDialog.xaml
/// </summary>
public partial class ChooseAudioStreamDialog : ThemedWindow
{        
    public ChooseAudioStreamDialog()
    {        
        InitializeComponent();
        Console.WriteLine(Theme.GetAppTheme().ToString());
    }

    private void OKButton_Click(object sender, RoutedEventArgs e)
    {
        // With nothing selected, or an item that is not a stream, OK does nothing and the dialog
        // stays open.
        if (this.AudioList.SelectedItem is Unosquare.FFME.Common.StreamInfo si)
        {
            App.ViewModel.SwitchAudioStreamCommand.Execute(si);
            this.Close();
        }        
    }
}
