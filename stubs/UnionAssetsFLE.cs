// Stand-in for the native plug-in events library (UnionAssets FLE): event dispatchers for the rate pop-ups and cloud messages.
namespace UnionAssets.FLE
{
    public delegate void DataEventHandlerFunction(CEvent e);

    public class CEvent
    {
        public object data;
        public BaseEventDispatcher dispatcher;
    }

    // Nothing here adds listeners, so there is none to remove.
    public class BaseEventDispatcher
    {
        public const string COMPLETE = "complete";

        public void removeEventListener(string eventName, DataEventHandlerFunction handler) { }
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
