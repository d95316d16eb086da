// Stand-in for the maker's libraries: an observable collection that can hold back its change
// notifications and raise one Reset when the delay is disposed.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Melradex.Core.Common.Collections
{
    public class DelayedNotifyObservableCollection<T> : ObservableCollection<T>, IDisposable
    {
        private bool _delaying;
        private bool _changedWhileDelaying;

        public DelayedNotifyObservableCollection<T> DelayNotifications()
        {
            _delaying = true;
            _changedWhileDelaying = false;
            return this;
        }

        public void Dispose()
        {
            if (!_delaying)
            {
                return;
            }

            _delaying = false;
            if (_changedWhileDelaying)
            {
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (_delaying)
            {
                _changedWhileDelaying = true;
                return;
            }

            base.OnCollectionChanged(e);
        }
    }
}
