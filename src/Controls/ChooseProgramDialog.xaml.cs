/*
 * Lists programs; OK passes the selected program to the view model's switch command and closes the
 * dialog.
 */
using System;
using System.Windows;
using Wpf.Ui.Appearance;

namespace SolmeRel.Controls;

/// <summary>
/// Логика взаимодействия для ChooseProgramDialog.xaml
/// </summary>
public partial class ChooseProgramDialog : ThemedWindow
{        
    public ChooseProgramDialog()
    {        
        InitializeComponent();
        Console.WriteLine(Theme.GetAppTheme().ToString());
    }

    private void OKButton_Click(object sender, RoutedEventArgs e)
    {
        // With nothing selected, or an item that is not a program, OK does nothing and the dialog
        // stays open.
        if (this.ProgramList.SelectedItem is Unosquare.FFME.Common.ProgramInfo pi)
        {
            App.ViewModel.SwitchProgramCommand.Execute(pi);
            this.Close();
        }        
    }
}
