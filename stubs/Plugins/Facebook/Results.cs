// Stand-in for the Facebook SDK's Facebook.Unity results and access token: the SDK is not available here.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    internal class FacebookResult : ILoginResult, IGraphResult
    {
        public FacebookResult(string error)
        {
            Error = error;
        }

        public string Error { get; }
        public bool Cancelled => false;
        public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object>();
        public string RawResult => string.Empty;
    }

    // Nobody logs in here, so CurrentAccessToken stays null.
    public class AccessToken
    {
        private AccessToken()
        {
        }

        public static AccessToken CurrentAccessToken => null;
        public string TokenString { get; }
        public string UserId { get; }
        public IEnumerable<string> Permissions { get; }
    }

    public static class FacebookExtensions
    {
        public static string ToStringNullOk(this object obj) => obj == null ? "null" : obj.ToString();

        public static bool TryGetValue<T>(this IDictionary<string, object> dictionary, string key, out T value)
        {
            if (dictionary.TryGetValue(key, out object found) && found is T typed)
            {
                value = typed;
                return true;
            }
            value = default(T);
            return false;
        }
    }
}
