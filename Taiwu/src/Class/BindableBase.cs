/*
 * Provides property-change notification for bindable classes, plus a HasChanges flag that turns
 * true at the first stored change and is never cleared.
 */
namespace Taiwu.Class
{
    using System;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    public class BindableBase : INotifyPropertyChanged
    {
        public bool HasChanges { get; private set; }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Returns true only when a new value was stored and listeners were notified; a missing
        /// name or an equal value returns false. If a handler throws, the value is already stored
        /// and HasChanges already set, but false is returned.
        /// </summary>
        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (string.IsNullOrEmpty(propertyName)) return false;
            if (object.Equals(storage, value)) return false;
            try
            {
                HasChanges = true;
                storage = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The argument is cast to string, so it must be a string or null.
        /// </summary>
        protected void NotifyPropertyChanged(object propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs((string)propertyName));
            }
        }
    }
}
