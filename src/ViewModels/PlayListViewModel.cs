/*
 * Keeps the player's playlist as an observable collection of entries. The list is loaded from
 * ConfigurationService when the application loads and written back through SetPlayList after each
 * add, edit, delete or import. Commands made by RelayCommand drive it from the view: Play copies
 * an entry's address into the control panel and asks the root model to play it, while Add and Edit
 * go through a modal PlayListDialog whose view model fills the entry through To. Save and Load
 * move the whole list to and from an indented JSON file, showing file errors in a message box. The
 * drag and selection members only write their own names to the console.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SolmeRel.Controls;
using SolmeRel.Inputs;
using SolmeRel.Models;
using SolmeRel.Services;

namespace SolmeRel.ViewModels {
    public sealed partial class PlayListViewModel(RootViewModel model) : AttachedViewModel(model) {

        /// <summary>
        /// The ObservableProperty attribute generates the bound PlayList property from this field;
        /// it starts empty so OnApplicationLoaded can append to it.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<PriroVikListItem> playList = [];

        /// <summary>
        /// Null when nothing is selected; Edit and Delete return at once in that case.
        /// </summary>
        [ObservableProperty]
        private PriroVikListItem? selectedItem;

        /// <summary>
        /// Appends the stored entries without clearing first, so anything already in the collection
        /// stays ahead of them.
        /// </summary>
        internal override void OnApplicationLoaded() {
            var items = ConfigurationService.Instance.GetPlayList();
            foreach (var item in items) {
                PlayList.Add(item);
            }
        }

        [RelayCommand]
        private async void Play(object? item) {
            // Only a PriroVikListItem updates the control panel's address; any other argument,
            // null included, is still passed to Root.Play unchanged.
            if(item is PriroVikListItem spec) {
                Root.ControlPanelViewModel.StreamAddress = spec.Data.Address;
            }
            await Root.Play(item, false);
        }

        [RelayCommand]
        private void Add() {
            // The dialog starts from the control panel's current address, format and interface, so
            // adding what is playing now needs no typing.
            var playListDialog = new PlayListDialog();
            var dataContext = new PlayListDialogViewModel();
            dataContext.LocalData.Address = Root.ControlPanelViewModel.StreamAddress;
            dataContext.LocalData.Format = Root.ControlPanelViewModel.SelectedFormat;
            dataContext.LocalData.Interface = Root.ControlPanelViewModel.SelectedInterface;
            playListDialog.Owner = Application.Current.MainWindow;
            playListDialog.DataContext = dataContext;
            var result = playListDialog.ShowDialog();
            // ShowDialog returns a nullable bool, and only an explicit true adds the entry, so
            // closing or cancelling leaves the list and the stored state untouched.
            if(result.HasValue && result.Value) {
                var item = new PriroVikListItem();
                // To fills the new entry from the dialog's fields before it joins the list.
                dataContext.To(ref item);
                PlayList.Add(item);
                ConfigurationService.Instance.SetPlayList(PlayList);
            }
        }

        [RelayCommand]
        private void Edit() {
            var item = SelectedItem;
            if(item == null) {
                return;
            }
            var playListDialog = new PlayListDialog();
            // Unlike Add, the dialog is built from the selected entry, so its fields start with
            // that entry's values.
            var dataContext = new PlayListDialogViewModel(item);
            playListDialog.Owner = Application.Current.MainWindow;
            playListDialog.DataContext = dataContext;
            var result = playListDialog.ShowDialog();
            if(result.HasValue && result.Value) {
                // Writes the dialog's edited values back into the selected entry. The list is
                // persisted only when the dialog returns true; cancelling keeps the stored state.
                // The dialog edits a copy, so the entry that plays is reopened once it holds the
                // edits; the reload task is discarded, so a failure there is not waited for.
                dataContext.To(ref item);
                _ = Unosquare.FFME.MediaManager.ReloadAssociatedMedia(item.Data);
                ConfigurationService.Instance.SetPlayList(PlayList);
            }
        }

        [RelayCommand]
        private void Delete() {
            var item = SelectedItem;
            if(item == null) {
                return;
            }
            // Clearing the selection first means SelectedItem never refers to an entry that is no
            // longer in PlayList.
            SelectedItem = null;
            PlayList.Remove(item);
            ConfigurationService.Instance.SetPlayList(PlayList);
        }

        [RelayCommand]
        private void Save() {
            var saveFileDialog = new SaveFileDialog {
                Title = LocalizationResourceManager.Current.GetValue("ExportPlaylist"),
                Filter = "LantaNix player playlist (.ecppl)|*.ecppl"
            };
            var result = saveFileDialog.ShowDialog();
            if(result.HasValue && result.Value) {
                // ToList serializes a plain List snapshot, the same shape Load reads back as
                // List<PriroVikListItem>.
                var json = JsonSerializer.Serialize(PlayList.ToList(), new JsonSerializerOptions { WriteIndented = true });
                // Only the file write is guarded; a failure there is shown with the localized
                // export error title, and nothing is retried.
                try {
                    File.WriteAllText(saveFileDialog.FileName, json);
                }
                catch(Exception exception) {
                    MessageBox.Show(exception.Message, LocalizationResourceManager.Current.GetValue("ExportPlaylistError"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        [RelayCommand]
        private void Load() {
            var openFileDialog = new OpenFileDialog {
                Title = LocalizationResourceManager.Current.GetValue("ImportPlaylist"),
                Filter = "LantaNix player playlist (.ecppl)|*.ecppl"
            };
            var result = openFileDialog.ShowDialog();
            if(result.HasValue && result.Value) {
                try {
                    var json = File.ReadAllText(openFileDialog.FileName);
                    var items = JsonSerializer.Deserialize<List<PriroVikListItem>>(json);
                    // A null result, such as a file holding the JSON literal null, or an empty
                    // array leaves the current list and the stored playlist as they were.
                    if(items is { Count: > 0 }) {
                        PlayList.Clear();
                        items.ForEach(PlayList.Add);
                        // Stores the deserialized list, which holds the same entries just copied
                        // into PlayList.
                        ConfigurationService.Instance.SetPlayList(items);
                    }
                }
                catch(Exception exception) {
                    // Read errors and malformed JSON both land here before the list is cleared, so
                    // a bad file never empties the playlist.
                    MessageBox.Show(exception.Message, LocalizationResourceManager.Current.GetValue("ImportPlaylistError"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private static void LogEvent(string name) {
            Console.WriteLine(name);
        }

        /// <summary>
        /// Each read of these properties builds a new command whose only effect is writing the
        /// property name to the console.
        /// </summary>
        public IRelayCommand LogDragEnter => new RelayCommand(() => { LogEvent(nameof(LogDragEnter)); });

        public IRelayCommand LogDragOver => new RelayCommand(() => { LogEvent(nameof(LogDragOver)); });

        public IRelayCommand LogDragLeave => new RelayCommand(() => { LogEvent(nameof(LogDragLeave)); });

        /// <summary>
        /// Like the handlers below it, this only logs its own name; the event arguments are not
        /// read.
        /// </summary>
        private void PlayList_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            LogEvent(nameof(PlayList_SelectionChanged));
        }

        private void PlayList_PreviewDragEnter(object sender, DragEventArgs e) {
            LogEvent(nameof(PlayList_PreviewDragEnter));
        }

        private void PlayList_PreviewDragLeave(object sender, DragEventArgs e) {
            LogEvent(nameof(PlayList_PreviewDragLeave));
        }

        private void PlayList_PreviewDragOver(object sender, DragEventArgs e) {
            LogEvent(nameof(PlayList_PreviewDragOver));
        }

        private void Image_DragEnter(object sender, DragEventArgs e) {
            LogEvent(nameof(Image_DragEnter));
        }

        private void Image_DragOver(object sender, DragEventArgs e) {
            LogEvent(nameof(Image_DragOver));
        }

        private void Image_DragLeave(object sender, DragEventArgs e) {
            LogEvent(nameof(Image_DragLeave));
        }
    }
}
