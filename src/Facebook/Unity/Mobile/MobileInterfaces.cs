/*
 * Declares mobile callback interfaces in two parallel sets, each extending the general handler
 * interface. In one set the methods take a raw string message; in the other, same-named methods
 * take a ResultContainer. IAndroidJavaClass wraps static Java calls with two overloads: one
 * returns a typed value and one passes arguments.
 */
namespace Facebook.Unity.Mobile
{
    internal interface IMobileFacebookCallbackHandler : IFacebookCallbackHandler
    {
        void OnAppInviteComplete(string message);
        void OnFetchDeferredAppLinkComplete(string message);
        void OnRefreshCurrentAccessTokenComplete(string message);
    }

    internal interface IMobileFacebookResultHandler : IFacebookResultHandler
    {
        void OnAppInviteComplete(ResultContainer resultContainer);
        void OnFetchDeferredAppLinkComplete(ResultContainer resultContainer);
        void OnRefreshCurrentAccessTokenComplete(ResultContainer resultContainer);
    }
}

namespace Facebook.Unity.Mobile.Android
{
    internal interface IAndroidJavaClass
    {
        T CallStatic<T>(string methodName);
        void CallStatic(string methodName, params object[] args);
    }
}
