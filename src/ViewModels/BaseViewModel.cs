/*
 * Base view model with change notification from ObservableObject and a helper that queues an
 * action on the UI dispatcher without waiting for it.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;

using System.Runtime.CompilerServices;
using System.Windows;

namespace SolmeRel.ViewModels
{
    public abstract class BaseViewModel : ObservableObject
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void UI(Action action) =>
            System.Windows.Application.Current.Dispatcher.BeginInvoke(action);
    }
}    
