/*
 * Key gesture that matches only while no registered blocker element holds keyboard focus. Elements
 * opt in through the InterruptsKeyBindings attached property: while focus is within one, it sits
 * in a shared static blocker list, and Matches refuses every key. The DefaultFocusElement attached
 * property makes a left click on an element move keyboard focus to a chosen target, which can take
 * focus out of a blocker and release the gesture.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace SolmeRel.Inputs
{
    public sealed class IdleKeyGesture : InputGesture
    {
        #region Dependency Properties

        /// <summary>
        /// Attached property naming the element that receives keyboard focus on a left click of its
        /// owner; the value must be a non-null IInputElement.
        /// </summary>
        public static readonly DependencyProperty DefaultFocusElement =
            DependencyProperty.RegisterAttached(
                nameof(DefaultFocusElement),
                typeof(IInputElement),
                typeof(IdleKeyGesture),
                new PropertyMetadata(null, OnPropertyChanged_DefaultFocusElement)
            );

        /// <summary>
        /// Attached boolean; when true, the owner's keyboard focus changes register and unregister
        /// it as a blocker.
        /// </summary>
        public static readonly DependencyProperty InterruptsKeyBindings =
            DependencyProperty.RegisterAttached(
                "InterruptsKeyBindings",
                typeof(bool),
                typeof(IdleKeyGesture),
                new PropertyMetadata(false, OnPropertyChanged_InterruptsKeyBindings)
            );

        #endregion

        #region Properties

        public Key Key { get; set; }

        public ModifierKeys Modifiers { get; set; }

        #endregion

        #region InputGesture

        /// <summary>
        /// Only keyboard events can match; mouse or other input returns false.
        /// </summary>
        public override bool Matches(object caller, InputEventArgs args)
        {
            if (args is not KeyEventArgs e)
            {
                return false;
            }

            if (IsKeyBindingsBlocked())
            {
                return false;
            }

            // Modifiers must match exactly, so a gesture for Ctrl+K does not match Ctrl+Shift+K.
            return this.Key == e.Key && Keyboard.Modifiers == this.Modifiers;
        }

        #endregion

        #region Blocker Management

        /// <summary>
        /// Shared by every gesture instance; any non-null entry suppresses all key gestures.
        /// </summary>
        private static readonly List<DependencyObject> _blockers = [];

        /// <summary>
        /// Duplicates are ignored, so an element appears at most once.
        /// </summary>
        public static void AddBlocker(DependencyObject element)
        {
            if (_blockers.Contains(element))
            {
                return;
            }

            _blockers.Add(element);
        }

        public static void RemoveBlocker(DependencyObject element)
        {
            _ = _blockers.Remove(element);
        }

        #endregion

        #region Attached Properties

        public static void SetDefaultFocusElement(UIElement element, IInputElement input)
            => element.SetValue(DefaultFocusElement, input);

        public static IInputElement GetDefaultFocusElement(UIElement element)
            => (IInputElement)element.GetValue(DefaultFocusElement);

        public static void SetInterruptsKeyBindings(UIElement element, bool flag)
            => element.SetValue(InterruptsKeyBindings, flag);

        public static bool GetInterruptsKeyBindings(UIElement element)
            => (bool)element.GetValue(InterruptsKeyBindings);

        /// <summary>
        /// Focus entering the element or any descendant adds it; focus leaving removes it.
        /// </summary>
        private static void Handle_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                AddBlocker((DependencyObject)sender);
            }
            else
            {
                RemoveBlocker((DependencyObject)sender);
            }
        }

        private static void OnPropertyChanged_DefaultFocusElement(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is not UIElement uie)
            {
                throw new InvalidOperationException($"{nameof(DefaultFocusElement)} property should be only attached to an UIElement!");
            }

            if (e.NewValue is not IInputElement element)
            {
                throw new InvalidCastException($"Default focus element should derive from {nameof(IInputElement)}!");
            }

            // Removing before adding keeps a single handler attached when the property is set more
            // than once.
            uie.MouseLeftButtonDown -= ChangeFocusOnMouse;
            uie.MouseLeftButtonDown += ChangeFocusOnMouse;

            // Static, so every call names the same handler and the removal above finds it.
            static void ChangeFocusOnMouse(object sender, MouseButtonEventArgs args) => Keyboard.Focus(GetDefaultFocusElement((UIElement)sender));
        }

        /// <summary>
        /// Objects that are not UIElements are ignored without error.
        /// </summary>
        private static void OnPropertyChanged_InterruptsKeyBindings(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is not UIElement uie)
            {
                return;
            }

            if ((bool)e.NewValue)
            {
                AttachBlockerEvents(uie);
            }
            else
            {
                DetachBlockerEvents(uie);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void AttachBlockerEvents(UIElement element)
        {
            element.IsKeyboardFocusWithinChanged += Handle_IsKeyboardFocusWithinChanged;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void DetachBlockerEvents(UIElement element)
        {
            element.IsKeyboardFocusWithinChanged -= Handle_IsKeyboardFocusWithinChanged;
        }

        /// <summary>
        /// Returns true at the first non-null entry, pruning any null entries seen before it; the
        /// method returns right after pruning, so the loop does not advance over the changed list.
        /// </summary>
        private static bool IsKeyBindingsBlocked()
        {
            bool clean = false;

            foreach (DependencyObject element in _blockers)
            {
                if (element is null)
                {
                    clean = true;
                }
                else
                {
                    if (clean)
                    {
                        CleanUpBlockers();
                    }

                    return true;
                }
            }

            if (clean)
            {
                CleanUpBlockers();
            }

            return false;
        }

        /// <summary>
        /// Walks backward so removals do not shift indexes still to be visited.
        /// </summary>
        private static void CleanUpBlockers()
        {
            // Don't use foreach because we're removing items from the collection
            for (int index = _blockers.Count - 1; index >= 0; index--)
            {
                if (_blockers[index] is null)
                {
                    _blockers.RemoveAt(index);
                }
            }
        }

        #endregion
    }
}
