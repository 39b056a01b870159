/*
 * Callback for endpoint discovery: found endpoints arrive with details, lost ones only by ID.
 */
namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Endpoint discovery callback.
    /// </summary>
    public interface IDiscoveryListener
    {
        void OnEndpointFound(EndpointDetails discoveredEndpoint);

        void OnEndpointLost(string lostEndpointId);
    }
}
