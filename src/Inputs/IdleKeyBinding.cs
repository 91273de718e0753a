/*
 * Key binding whose gesture is an IdleKeyGesture, so it stops matching while a blocking element
 * holds keyboard focus; Key and Modifiers forward to that gesture.
 */
using System.Windows.Input;

namespace SolmeRel.Inputs
{
    public sealed class IdleKeyBinding : InputBinding
    {
        private readonly IdleKeyGesture _gesture = new();

        public IdleKeyBinding() => this.Gesture = this._gesture;

        public Key Key
        {
            get => this._gesture.Key;
            set => this._gesture.Key = value;
        }

        public ModifierKeys Modifiers
        {
            get => this._gesture.Modifiers;
            set => this._gesture.Modifiers = value;
        }
    }
}
