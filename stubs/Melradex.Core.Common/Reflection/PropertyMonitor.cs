// Stand-in for the maker's libraries: calls the handlers registered for a property with the
// source object whenever that property changes.
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Melradex.Core.Common.Reflection
{
    public class PropertyMonitor<T> where T : INotifyPropertyChanged
    {
        private readonly T _source;
        private readonly Dictionary<string, List<Action<T>>> _handlers = new Dictionary<string, List<Action<T>>>();

        public PropertyMonitor(T source)
        {
            _source = source;
            _source.PropertyChanged += SourcePropertyChanged;
        }

        public PropertyMonitor<T> RegisterHandler(string propertyName, Action<T> handler)
        {
            lock (_handlers)
            {
                if (!_handlers.TryGetValue(propertyName, out var handlers))
                {
                    _handlers[propertyName] = handlers = new List<Action<T>>();
                }
                handlers.Add(handler);
            }
            return this;
        }

        public void UnregisterHandler(string propertyName, Action<T> handler)
        {
            lock (_handlers)
            {
                if (_handlers.TryGetValue(propertyName, out var handlers))
                {
                    handlers.Remove(handler);
                }
            }
        }

        private void SourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Action<T>[] handlers;
            lock (_handlers)
            {
                if (e.PropertyName == null || !_handlers.TryGetValue(e.PropertyName, out var registered))
                {
                    return;
                }
                handlers = registered.ToArray();
            }

            foreach (var handler in handlers)
            {
                handler(_source);
            }
        }
    }
}
