// Stands in for the UTNotifications push plugin, plainly: there is no push service here, so no
// registration id is ever sent.
namespace UTNotifications
{
    public class Manager
    {
        public delegate void OnSendRegistrationIdHandler(string providerName, string registrationId);

        private static readonly Manager _instance = new Manager();

        public static Manager Instance { get { return _instance; } }

#pragma warning disable CS0067 // never raised: no push service here
        public event OnSendRegistrationIdHandler OnSendRegistrationId;
#pragma warning restore CS0067

        public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
        {
            return false;
        }
    }
}
