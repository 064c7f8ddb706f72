/*
 * Routed event arguments that carry a checked state together with the routed event they belong to.
 */
using System.Windows;

namespace BridaTro.MainDevice
{
    public class CheckedChangedEventArgs : RoutedEventArgs
    {
        private bool _isChecked;

        /// <summary>
        /// The id is stored as RoutedEvent, which raising these args requires.
        /// </summary>
        public CheckedChangedEventArgs(RoutedEvent id, bool isChecked)
        { 
            this._isChecked = isChecked;           
            this.RoutedEvent = id;
        }

        public bool IsChecked
        {
            get { return _isChecked; }
        }
    }
}
