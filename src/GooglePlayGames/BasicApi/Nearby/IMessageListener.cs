/*
 * Callback for messages from remote endpoints, with a reliability flag, and for their
 * disconnections.
 */
namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Message and disconnection callback.
    /// </summary>
    public interface IMessageListener
    {
        void OnMessageReceived(string remoteEndpointId, byte[] data, bool isReliableMessage);

        void OnRemoteEndpointDisconnected(string remoteEndpointId);
    }
}
