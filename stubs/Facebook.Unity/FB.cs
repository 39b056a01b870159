// Stands in for the Facebook SDK (Facebook.Unity), plainly: no one is logged in and there is no
// access token, so dialogs answer at once with a "not logged in" error.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface IAppRequestResult : IResult { }

    public interface IPayResult : IResult { }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get { return null; } }

        public string TokenString { get; private set; }
        public string UserId { get; private set; }
    }

    internal sealed class NotLoggedInResult : IAppRequestResult, IPayResult
    {
        public string Error { get { return "not logged in"; } }
        public bool Cancelled { get { return false; } }
        public string RawResult { get { return "{\"error\":\"not logged in\"}"; } }
    }

    public static class FB
    {
        public static bool IsLoggedIn { get { return false; } }

        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds,
            int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            if (callback != null) callback(new NotLoggedInResult());
        }

        public static class Canvas
        {
            public static void Pay(string product, string action, int quantity, int? quantityMin, int? quantityMax, string requestId,
                string pricepointId, string testCurrency, FacebookDelegate<IPayResult> callback)
            {
                if (callback != null) callback(new NotLoggedInResult());
            }
        }
    }
}
