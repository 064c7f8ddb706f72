/*
 * Arguments of NumericUpDown.ValueChanged: the value before and after the change.
 */
using System;

namespace BridaTro.Controls
{
    public class ValueChangedEventArgs : EventArgs
    {
        public ValueChangedEventArgs(int oldValue, int newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public int OldValue { get; private set; }
        public int NewValue { get; private set; }
    }
}
