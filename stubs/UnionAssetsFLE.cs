// Stand-in for the native plug-in events library (UnionAssets FLE): event dispatchers for the rate pop-ups and cloud messages.
using System.Collections.Generic;

namespace UnionAssets.FLE
{
    public delegate void DataEventHandlerFunction(CEvent e);

    public class CEvent
    {
        public string name;
        public object data;
        public BaseEventDispatcher dispatcher;

        public CEvent(string name, object data, BaseEventDispatcher dispatcher)
        {
            this.name = name;
            this.data = data;
            this.dispatcher = dispatcher;
        }
    }

    public class BaseEventDispatcher
    {
        public const string COMPLETE = "complete";
        Dictionary<string, List<DataEventHandlerFunction>> listeners = new Dictionary<string, List<DataEventHandlerFunction>>();

        public void addEventListener(string eventName, DataEventHandlerFunction handler)
        {
            if (!listeners.ContainsKey(eventName)) listeners[eventName] = new List<DataEventHandlerFunction>();
            if (!listeners[eventName].Contains(handler)) listeners[eventName].Add(handler);
        }

        public void removeEventListener(string eventName, DataEventHandlerFunction handler)
        {
            if (listeners.ContainsKey(eventName)) listeners[eventName].Remove(handler);
        }

        // Listeners may remove themselves while the event is delivered.
        public void dispatchEvent(string eventName, object data = null)
        {
            if (!listeners.ContainsKey(eventName)) return;
            CEvent e = new CEvent(eventName, data, this);
            foreach (DataEventHandlerFunction handler in listeners[eventName].ToArray()) handler(e);
        }
    }

    public class AndroidRateUsPopUp : BaseEventDispatcher { }

    public class IOSRateUsPopUp : BaseEventDispatcher { }

    public class GoogleCloudMessageService : BaseEventDispatcher
    {
        static GoogleCloudMessageService current;
        public string registrationId;

        public static GoogleCloudMessageService instance
        {
            get
            {
                if (current == null) current = new GoogleCloudMessageService();
                return current;
            }
        }
    }
}
