// Stand-in for the maker's libraries: a message bus that hands a payload to the handlers
// registered for its message.
using System;
using System.Collections.Generic;

namespace Melradex.Core.Common.MVVM.Synergy
{
    public static class MessagesManager
    {
        private static readonly Dictionary<string, List<Action<object>>> _registrants = new Dictionary<string, List<Action<object>>>();

        public static void Register(string message, Action<object> handler)
        {
            lock (_registrants)
            {
                if (!_registrants.TryGetValue(message, out var handlers))
                {
                    _registrants[message] = handlers = new List<Action<object>>();
                }
                handlers.Add(handler);
            }
        }

        public static void NotifyRegistrants(string message, object payload)
        {
            Action<object>[] handlers;
            lock (_registrants)
            {
                if (!_registrants.TryGetValue(message, out var registered))
                {
                    return;
                }
                handlers = registered.ToArray();
            }

            foreach (var handler in handlers)
            {
                handler(payload);
            }
        }
    }
}

namespace Melradex.Core.Common
{
    public static class CommonMessages
    {
        public const string OpportunityClosed = "OpportunityClosed";
    }
}
