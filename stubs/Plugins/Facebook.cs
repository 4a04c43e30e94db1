// Stand-in for the Facebook SDK's engine plug-in (Facebook.Unity): sign-in, graph calls and app
// requests are answered at once, with no network, from a user given by settings:
//   FB_USER_ID    the signed-in user's id; unset or empty, every log-in answers as cancelled.
//   FB_USER_NAME  that user's name (default "User <id>").
//   FB_FRIENDS    the user's friends, "id:name,id:name,..."; they answer both /me/friends
//                 (friends who play) and /me/invitable_friends (friends to invite).
// The access token is "<user id>:" followed by a random hex string.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
	public interface IFacebookCallbackHandler { }
	public interface IFacebookResultHandler { }

	/// <summary>A reply as the SDK receives it: the raw JSON and its top-level object.</summary>
	public class ResultContainer
	{
		public string RawResult { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }
		internal ResultContainer(Dictionary<string, object> result) { ResultDictionary = result; RawResult = JsonSerializer.Serialize(result); }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string TokenString { get; private set; }
		public string UserId { get; private set; }
		internal AccessToken(string tokenString, string userId) { TokenString = tokenString; UserId = userId; }
	}

	internal class ResultBase : IResult
	{
		public string Error { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }
		public string RawResult { get; private set; }
		public bool Cancelled { get; private set; }
		internal ResultBase(ResultContainer result, string error, bool cancelled)
		{
			RawResult = result.RawResult; ResultDictionary = result.ResultDictionary; Error = error; Cancelled = cancelled;
		}
	}

	internal sealed class LoginResult : ResultBase, ILoginResult
	{
		public AccessToken AccessToken { get; private set; }
		internal LoginResult(ResultContainer result, AccessToken token) : base(result, null, token == null) { AccessToken = token; }
	}

	internal sealed class GraphResult : ResultBase, IGraphResult
	{
		/// <summary>
		/// Both are always null here. In the SDK, Texture holds the image that a picture query
		/// returns.
		/// </summary>
		public IList<object> ResultList { get { return null; } }
		public Texture2D Texture { get { return null; } }
		internal GraphResult(ResultContainer result, string error) : base(result, error, false) { }
	}

	internal sealed class AppRequestResult : ResultBase, IAppRequestResult
	{
		public string RequestID { get; private set; }
		public IEnumerable<string> To { get; private set; }
		internal AppRequestResult(ResultContainer result, string error, string requestId, IEnumerable<string> to) : base(result, error, false) { RequestID = requestId; To = to; }
	}

	public static class FB
	{
		static int nextRequest;
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		/// <summary>
		/// The SDK needs an app id from its settings and finishes initializing asynchronously. This
		/// stub marks itself initialized at once and ignores every argument.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			onInitComplete?.Invoke();
		}
		/// <summary>
		/// Does nothing here; the SDK's call logs an app-activation event with Facebook.
		/// </summary>
		public static void ActivateApp() { }
		public static void LogOut() { AccessToken.CurrentAccessToken = null; }

		/// <summary>
		/// No sign-in dialog opens, and every permission asked for is reported as granted. Nor is
		/// FB.Init required first. The SDK shows Facebook's dialog, reports only what the user
		/// grants, and fails if called before initialization.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			string id = Environment.GetEnvironmentVariable("FB_USER_ID");
			if (string.IsNullOrEmpty(id))
			{
				AccessToken.CurrentAccessToken = null;
				callback?.Invoke(new LoginResult(new ResultContainer(new Dictionary<string, object> { { "cancelled", true } }), null));
				return;
			}
			var token = new AccessToken(id + ":" + Guid.NewGuid().ToString("N"), id);
			AccessToken.CurrentAccessToken = token;
			var result = new Dictionary<string, object> { { "user_id", id }, { "access_token", token.TokenString }, { "granted_permissions", string.Join(",", permissions ?? new string[0]) } };
			callback?.Invoke(new LoginResult(new ResultContainer(result), token));
		}

		/// <summary>Answers "/me?fields=...", "/me/friends" and "/me/invitable_friends" (with limit and offset).</summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			string[] parts = query.Split(new[] { '?' }, 2);
			var args = (parts.Length > 1 ? parts[1] : "").Split('&').Select(a => a.Split(new[] { '=' }, 2)).Where(a => a.Length == 2).ToDictionary(a => a[0], a => Uri.UnescapeDataString(a[1]));
			string path = parts[0].TrimEnd('/');
			string error = null;
			Dictionary<string, object> result;
			if (!IsLoggedIn) result = Error(error = "An active access token must be used to query information about the current user.", 2500);
			else if (path == "/me")
			{
				string id = AccessToken.CurrentAccessToken.UserId;
				result = new Dictionary<string, object> { { "id", id } };
				foreach (string field in (args.TryGetValue("fields", out string f) ? f : "name").Split(','))
					if (field == "name") result["name"] = UserName(id);
					else if (field == "token_for_business") result["token_for_business"] = "tfb" + id;
			}
			else if (path == "/me/friends" || path == "/me/invitable_friends")
			{
				int limit = args.TryGetValue("limit", out string l) ? int.Parse(l) : 25, offset = args.TryGetValue("offset", out string o) ? int.Parse(o) : 0;
				List<string[]> friends = Friends();
				var data = friends.Skip(offset).Take(limit).Select(p =>
				{
					var user = new Dictionary<string, object> { { "id", p[0] }, { "name", p[1] } };
					if (path == "/me/invitable_friends") user["picture"] = new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", "https://picture.invalid/" + p[0] } } } };
					return (object)user;
				}).ToList();
				var paging = new Dictionary<string, object>();
				if (offset + limit < friends.Count) paging["next"] = path + "?limit=" + limit + "&offset=" + (offset + limit);
				result = new Dictionary<string, object> { { "data", data }, { "paging", paging } };
			}
			else result = Error(error = "Unsupported get request: " + query, 100);
			callback?.Invoke(new GraphResult(new ResultContainer(result), error));
		}

		/// <summary>Every request is sent: the answer names the ids asked for.</summary>
		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			// No request dialog opens, and message, filters, excludeIds, maxRecipients, data and
			// title are ignored. The SDK shows Facebook's dialog, where the user picks or confirms
			// the recipients.
			List<string> ids = (to ?? new string[0]).ToList();
			if (!IsLoggedIn)
			{
				string error = "An active access token must be used to send requests.";
				callback?.Invoke(new AppRequestResult(new ResultContainer(Error(error, 2500)), error, null, null));
				return;
			}
			string request = (++nextRequest).ToString();
			var result = new Dictionary<string, object> { { "request", request }, { "to", string.Join(",", ids) } };
			callback?.Invoke(new AppRequestResult(new ResultContainer(result), null, request, ids));
		}

		static Dictionary<string, object> Error(string message, int code)
		{
			return new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "message", message }, { "type", "OAuthException" }, { "code", code } } } };
		}
		static string UserName(string id)
		{
			string name = Environment.GetEnvironmentVariable("FB_USER_NAME");
			return string.IsNullOrEmpty(name) ? "User " + id : name;
		}
		static List<string[]> Friends()
		{
			return (Environment.GetEnvironmentVariable("FB_FRIENDS") ?? "").Split(',').Select(p => p.Trim().Split(new[] { ':' }, 2))
				.Where(p => p.Length == 2 && p[0].Length > 0).ToList();
		}
	}
}
