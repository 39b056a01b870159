// Stands in for the Facebook SDK (Facebook.Unity), plainly: the SDK initializes, but no one is
// logged in and there is no access token, so logins, Graph calls and dialogs answer at once with a
// "not logged in" error.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult { }

    public interface IAppRequestResult : IResult { }

    public interface IPayResult : IResult { }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get { return null; } }

        public string TokenString { get; private set; }
    }

    internal sealed class NotLoggedInResult : ILoginResult, IGraphResult, IAppRequestResult, IPayResult
    {
        public string Error { get { return "not logged in"; } }
        public bool Cancelled { get { return false; } }
        public string RawResult { get { return "{\"error\":\"not logged in\"}"; } }
        public AccessToken AccessToken { get { return null; } }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get { return false; } }

        public static void Init(InitDelegate onInitComplete)
        {
            // The stub marks itself initialized and runs onInitComplete before returning, while
            // the real SDK initializes asynchronously and calls back later.
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        /// <summary>
        /// This does nothing here, while the real SDK logs an app activation event.
        /// </summary>
        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            if (callback != null) callback(new NotLoggedInResult());
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            if (callback != null) callback(new NotLoggedInResult());
        }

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
