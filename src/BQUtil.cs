/*
 * Static helpers used across the game: debug-only logging, search and bulk alpha or colour changes
 * in UI hierarchies, chip and rank formatting, random account keys, localized time and room
 * strings, screen-rect math, Unix time conversion, JPG caching, local notifications and texture
 * rotation. Apart from the two lookup tables, the class holds no state. ConvertGoldstring and
 * ConvertGoldToHundreded both walk goldStrCast from the largest unit down, GetSimpleRoomInfoString
 * reuses ConvertGoldstring for the buy-in, and StopCrtn guards coroutine stops for callers such as
 * BQAutobuyinEffect.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Assets.SimpleAndroidNotifications;
using LitJson;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class BQUtil
{
	/// <summary>
	/// Keys are zero-based, so key 0 gives "1st" and key 7 gives "8th"; there are eight entries.
	/// </summary>
	public static Dictionary<int, string> OrdinalStr = new Dictionary<int, string>() { { 0, "1st" },
		{ 1, "2nd" },
		{ 2, "3rd" },
		{ 3, "4th" },
		{ 4, "5th" },
		{ 5, "6th" },
		{ 6, "7th" },
		{ 7, "8th" },
	};

	/// <summary>
	/// The gold formatters take the first entry whose quotient is positive, so they rely on these
	/// entries being enumerated in insertion order, largest unit first.
	/// </summary>
	public static Dictionary<long, string> goldStrCast = new Dictionary<long, string>
	{
		{ 1000000000000, "T" },
		{ 1000000000, "B" },
		{ 1000000, "M" },
		{ 1000, "K" },
		{ 1, string.Empty }
	};

	/// <summary>
	/// These wrappers write to the Unity console only in development builds and do nothing in
	/// release builds.
	/// </summary>
	public static void DebugLog(object msg)
	{
		if (Debug.isDebugBuild) {
			Debug.Log(msg);
		}
	}

	public static void DebugLog(object msg, UnityEngine.Object context)
	{
		if (Debug.isDebugBuild) {
			Debug.Log(msg, context);
		}
	}

	public static void DebugLogWarning(object msg)
	{
		if (Debug.isDebugBuild) {
			Debug.LogWarning(msg);
		}
	}

	public static void DebugLogWarning(object msg, UnityEngine.Object context)
	{
		if (Debug.isDebugBuild) {
			Debug.LogWarning(msg, context);
		}
	}

	public static void DebugLogError(object msg)
	{
		if (Debug.isDebugBuild) {
			Debug.LogError(msg);
		}
	}

	// Check recursive
	public static Transform GetChildByName(Transform target, string name)
	{
		if (target == null) {
			return null;
		}

		if (target.name == name) {
			return target;
		}

		// The search is depth-first: the node itself is checked before its children, and the first
		// match in child order is returned.
		for (int i = 0; i < target.childCount; i++) {
			Transform trans = GetChildByName(target.GetChild(i), name);
			if (trans != null) {
				return trans;
			}
		}

		return null;
	}

	public static void RemoveAllChildren(GameObject go)
	{
		if (go != null) {
			// The children are gathered first so that DestroyImmediate does not change the child
			// list while it is being enumerated.
			List<GameObject> children = new List<GameObject>();
			foreach (Transform child in go.transform) {
				children.Add(child.gameObject);
			}
			children.ForEach(child => UnityEngine.Object.DestroyImmediate(child));
		}
	}

	public static void SetAlphaAllUIChildren(GameObject go, float fVal)
	{
		if (go != null) {
			// If the root has a CanvasGroup, that alone sets the alpha; otherwise the alpha is set
			// on each Graphic found on the root and its active children.
			CanvasGroup cg = go.GetComponent<CanvasGroup>();

			if (cg != null) {
				cg.alpha = fVal;
			}
			else {
				Graphic[] grs = go.GetComponentsInChildren<Graphic>();
				for (int i = 0; i < grs.Length; i++) {
					if (grs[i] != null) {
						grs[i].canvasRenderer.SetAlpha(fVal);
					}
				}
			}
		}
	}

	public static void SetColorAllUiChildren(GameObject go, Color32 color)
	{
		if (go != null) {
			Graphic[] grs = go.GetComponentsInChildren<Graphic>();
			for (int i = 0; i < grs.Length; i++) {
				if (grs[i] != null) {
					grs[i].canvasRenderer.SetColor(color);
				}
			}
		}
	}

	// 자식들에 붙어있는 UI들을 같이 Fade된다.

	public static void CrossFadeAlphaAllUIChildren(GameObject go, float alpha, float duration, bool ignoreTimeScale = false)
	{
		if (go != null) {
			CanvasGroup cg = go.GetComponent<CanvasGroup>();
			if (cg != null) {
				// ignoreTimeScale only affects the per-Graphic branch; the CanvasGroup branch runs
				// a LeanTween alpha tween instead.
				LeanTween.alphaCanvas(cg, alpha, duration);
			}
			else {
				Graphic[] grs = go.GetComponentsInChildren<Graphic>();
				for (int i = 0; i < grs.Length; i++) {
					if (grs[i] != null) {
						grs[i].CrossFadeAlpha(alpha, duration, ignoreTimeScale);
					}
				}
			}
		}
	}

	public static string ConvertRankString(int n)
	{
		string strRank = n.ToString();

		// Zero and negative ranks show "-"; 1, 2 and 3 get "st", "nd" and "rd", and every higher
		// value gets "th", e.g. 4 gives "4th".
		if (n <= 0) {
			strRank = "-";
		}
		else if (n == 1) {
			strRank += "st";
		}
		else if (n == 2) {
			strRank += "nd";
		}
		else if (n == 3) {
			strRank += "rd";
		}
		else {
			strRank += "th";
		}

		return strRank;
	}

	public static string ConvertGoldstring(long gold, bool bDollarMark = true)
	{
		string strResult = string.Empty;
		long quotient = 0;
		string scale = string.Empty;
		string low = string.Empty;

		// Example: 1,234,567 first has a positive quotient at M, which gives 1; the remainder
		// 234567 divided by 100000 gives the digit 2, so the result is "$1.2M". For the unit 1 the
		// remainder is always 0, so pair.Key / 10 is never reached with a zero divisor.
		foreach (var pair in goldStrCast) {
			quotient = gold / pair.Key;
			if (quotient > 0) {
				long lower = gold - quotient * pair.Key;
				if (lower > 0) {
					lower = lower / (pair.Key / 10);
					// lower is below pair.Key, so after the division it is one digit from 0 to 9.
					// For example, 1050 gives "0" and formats as "$1.0K".
					low = lower.ToString().Substring(0, 1);
				}

				scale = pair.Value;
				break;
			}
		}

		// Zero never matches a unit and gives "0". A negative amount also never matches, so it
		// keeps the last quotient, which is the full amount, and gets no unit suffix.
		if (quotient == 0) {
			strResult = "0";
		}
		else if (low != string.Empty) {
			strResult = string.Format("{0}.{1}{2}", quotient, low, scale);
		}
		else {
			strResult = string.Format("{0}{1}", quotient.ToString("#.#"), scale);
		}

		if (bDollarMark) {
			strResult = "$" + strResult;
		}

		return strResult;
	}

	/// <summary>
	/// Uses the same unit search as ConvertGoldstring but joins the leading digits into an int and
	/// drops the unit: 1,234,567 gives 12, 1,000,000 gives 10, 5 gives 50 and 0 gives 0.
	/// </summary>
	public static int ConvertGoldToHundreded(long gold)
	{
		long quotient = 0;
		string low = string.Empty;

		foreach (var pair in goldStrCast) {
			quotient = gold / pair.Key;
			if (quotient > 0) {
				long lower = gold - quotient * pair.Key;
				if (lower > 0) {
					lower = lower / (pair.Key / 10);
					low = lower.ToString().Substring(0, 1);
				}

				break;
			}
		}

		if (quotient == 0) {
			return 0;
		}
		else if (low != string.Empty) {
			return int.Parse(string.Format("{0}{1}", quotient, low));
		}
		else {
			return int.Parse(string.Format("{0}0", quotient));
		}
	}

	/// <summary>
	/// The result is "guest_" plus ten random lowercase letters or digits.
	/// </summary>
	public static string GenerateAccount()
	{
		return "guest_" + GetUniqueKey(10).ToLower();
	}

	public static string GenerateNickname()
	{
		return "G" + GetUniqueKey(9);
	}

	/// <summary>
	/// The product of sixteen factors of up to 256 is far larger than a long, so it wraps unless
	/// overflow checking is on; the current tick count is then subtracted and the result is written
	/// in hex.
	/// </summary>
	public static string ShortGuid()
	{
		long product = 1;
		foreach (byte b in Guid.NewGuid().ToByteArray()) {
			product *= (b + 1);
		}
		return string.Format("{0:x}", product - DateTime.Now.Ticks);
	}

	/// <summary>
	/// Each character comes from a cryptographically random nonzero byte taken modulo 36, an index
	/// into the letter-and-digit alphabet. The first one-byte draw is not used, and an nSize of 0
	/// returns an empty string.
	/// </summary>
	public static string GetUniqueKey(int nSize)
	{
		char[] chars = new char[36];
		string strOrigin = "ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890";

		chars = strOrigin.ToCharArray();

		int size = nSize;
		byte[] data = new byte[1];
		RNGCryptoServiceProvider crypto = new RNGCryptoServiceProvider();
		crypto.GetNonZeroBytes(data);
		size = nSize;
		data = new byte[size];
		crypto.GetNonZeroBytes(data);
		StringBuilder result = new StringBuilder(size);
		foreach (byte b in data) { result.Append(chars[b % chars.Length]); }
		crypto.Dispose();
		return result.ToString();
	}

	public static void AdjustLimitText(Text txt)
	{
		// Cuts the text repeatedly until it fits the rect width or only "..." is left, replacing
		// its tail with "..." each pass.
		while (txt.preferredWidth > txt.rectTransform.sizeDelta.x && txt.text.Length > 3) {
			// Each pass drops four characters and adds three, so the text shrinks by one character
			// per pass: "Nickname" becomes "Nick..." and then "Nic...".
			txt.text = txt.text.Substring(0, txt.text.Length - 4) + "...";
		}
	}

	public static string SetNicknameColor(string str, Color32 color)
	{
		string result = string.Empty;

		if (!string.IsNullOrEmpty(str)) {
			string[] strs = str.Split(' ');

			for (int i = 0; i < strs.Length; i++) {
				if (strs[i].StartsWith("@")) {
					strs[i] = string.Format("<color=#{0}{1}{2}{3}>{4}</color>", color.r.ToString("X2"), color.g.ToString("X2"), color.b.ToString("X2"), color.a.ToString("X2"), strs[i]);
				}

				if (i > 0) {
					result += " " + strs[i];
				}
				else {
					result += strs[i];
				}
			}
		}

		return result;
	}

	/// <summary>
	/// nAgo is in seconds. Anything under 60, including negative values, reads as one minute; 7200
	/// gives the hours text with 2; 30 days or more reads as one month.
	/// </summary>
	public static string GetAgoString(long nAgo)
	{
		string result = "??? Ago";

		if (nAgo < 60) {
			result = LanguageManager.Instance.GetTextValue("BoxListItem.1MinuteAgo");
		}
		else if (nAgo < 3600) {
			result = string.Format(LanguageManager.Instance.GetTextValue("BoxListItem.MinutesAgo"), (nAgo / 60));
		}
		else if (nAgo < (3600 * 24)) {
			result = string.Format(LanguageManager.Instance.GetTextValue("BoxListItem.HoursAgo"), (nAgo / 3600));
		}
		else if (nAgo < (3600 * 24 * 30)) {
			result = string.Format(LanguageManager.Instance.GetTextValue("BoxListItem.DaysAgo"), (nAgo / (3600 * 24)));
		}
		else {
			result = LanguageManager.Instance.GetTextValue("BoxListItem.1MonthAgo");
		}

		return result;
	}

	public static string GetTimeString(long nTime)
	{
		if (nTime < 0) {
			nTime = 0;
		}

		// t.Hours is the hour within a day, so 90000 seconds, which is one day and one hour, shows
		// "01:00:00".
		var t = TimeSpan.FromSeconds(nTime);

		return string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
	}

	public static string GetPeriodString(string strStartDate, string strEndDate)
	{
		string result = string.Empty;

		// Both dates are parsed with Korean culture rules as local time, and unparseable text
		// throws FormatException. The non-Korean format takes its month names from the current
		// culture.
		DateTime startDate = DateTime.Parse(strStartDate, new System.Globalization.CultureInfo("ko-KR"), DateTimeStyles.AssumeLocal);
		DateTime endDate = DateTime.Parse(strEndDate, new System.Globalization.CultureInfo("ko-KR"), DateTimeStyles.AssumeLocal);

		if (BQOption.strLanguage == "ko") {
			result = string.Format("{0:yyyy년 MM월 dd일} - {1:MM월 dd일}", startDate, endDate);
		}
		else {
			result = string.Format("{0:dd MMM} - {1:dd MMM yyyy}", startDate, endDate);
		}

		return result;
	}

	public static string GetVipRankString(int nVipRank)
	{
		string strResult = string.Empty;

		// Ranks 1 to 5 have names; any other value, including 0, is "Grey".
		switch (nVipRank) {
			case 1:
				strResult = "Blue";
				break;
			case 2:
				strResult = "Red";
				break;
			case 3:
				strResult = "Silver";
				break;
			case 4:
				strResult = "Gold";
				break;
			case 5:
				strResult = "Platinum";
				break;
			default:
				strResult = "Grey";
				break;
		}

		return strResult;
	}

	public static void StopCrtn(MonoBehaviour b, Coroutine crtn)
	{
		// A null handle is skipped; the caller still has to clear its own field, as
		// BQAutobuyinEffect.Play does.
		if (crtn != null) {
			b.StopCoroutine(crtn);
		}
	}

	public static string GetSimpleRoomInfoString(RoomInfo roomInfo)
	{
		string result = string.Empty;
		string roomMode = string.Empty;

		// An unknown mode or speed leaves that segment empty. A typical result is "#12 / $1.2K /
		// Original / Fast".
		switch (roomInfo.mode) {
			case "original":
				roomMode = LanguageManager.Instance.GetTextValue("RoomListItem.Mode.Original");
				break;
			case "joker":
				roomMode = LanguageManager.Instance.GetTextValue("RoomListItem.Mode.Joker");
				break;
		}

		string roomSpeed = string.Empty;

		switch (roomInfo.speed) {
			case "normal":
				roomSpeed = LanguageManager.Instance.GetTextValue("RoomListItem.Speed.Normal");
				break;
			case "fast":
				roomSpeed = LanguageManager.Instance.GetTextValue("RoomListItem.Speed.Fast");
				break;
		}

		// "#{0} / {1} / {2} / {3}"
		result = string.Format("#{0} / {1} / {2} / {3}", roomInfo.room_id.ToString(), ConvertGoldstring(roomInfo.buy_in, true), roomMode, roomSpeed);

		return result;
	}

	public static Rect GetScreenRect(RectTransform rectTransform, Canvas canvas)
	{
		Vector3[] corners = new Vector3[4];

		rectTransform.GetWorldCorners(corners);

		Vector3[] screenCorners = new Vector3[2];

		// Overlay canvases convert with a null camera; the other render modes need the canvas
		// camera.
		if (canvas.renderMode == RenderMode.ScreenSpaceCamera || canvas.renderMode == RenderMode.WorldSpace) {
			screenCorners[0] = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, corners[1]);
			screenCorners[1] = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, corners[3]);
		}
		else {
			screenCorners[0] = RectTransformUtility.WorldToScreenPoint(null, corners[1]);
			screenCorners[1] = RectTransformUtility.WorldToScreenPoint(null, corners[3]);
		}

		// GetWorldCorners gives bottom-left, top-left, top-right and bottom-right, so index 1 is
		// the top-left corner and index 3 is the bottom-right. Flipping y to a top-left origin
		// makes the size from the first to the second corner positive.
		screenCorners[0].y = Screen.height - screenCorners[0].y;
		screenCorners[1].y = Screen.height - screenCorners[1].y;

		return new Rect(screenCorners[0], screenCorners[1] - screenCorners[0]);
	}

	public static string GetOSString()
	{
		return "android";
	}

	public static string UppercaseFirst(string s)
	{
		// Check for empty string.
		if (string.IsNullOrEmpty(s)) {
			return string.Empty;
		}
		// Return char and concat substring.
		return char.ToUpper(s[0]) + s.Substring(1).ToLower();
	}

	/// <summary>
	/// Copies anchors, pivot, position, offsets and size, but not rotation or scale; sizeDelta is
	/// written last.
	/// </summary>
	public static void CopyRectTrans(ref RectTransform copy, RectTransform src)
	{
		copy.anchoredPosition = src.anchoredPosition;
		copy.anchoredPosition3D = src.anchoredPosition3D;
		copy.anchorMax = src.anchorMax;
		copy.anchorMin = src.anchorMin;
		copy.offsetMax = src.offsetMax;
		copy.offsetMin = src.offsetMin;
		copy.pivot = src.pivot;
		copy.sizeDelta = src.sizeDelta;
	}

	public static Rect RectTransformToScreenSpace(RectTransform transform)
	{
		// Treats transform.position as screen pixels, as on a screen-space overlay canvas; the
		// position is the pivot point, and the size includes the inherited scale.
		Vector2 size = Vector2.Scale(transform.rect.size, transform.lossyScale);

		return new Rect(transform.position.x, Screen.height - transform.position.y, size.x, size.y);
	}

	public static string ByteToString(byte[] strByte)
	{
		return Encoding.UTF8.GetString(strByte);
	}

	public static byte[] StringToByte(string str)
	{
		return Encoding.UTF8.GetBytes(str);
	}

	public static long DateTimeToUnixTime(DateTime datetime)
	{
		DateTime sTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		// DateTime subtraction ignores Kind, so a local time is not converted to UTC first;
		// fractional seconds are truncated.
		return (long)(datetime - sTime).TotalSeconds;
	}

	public static DateTime UnixTimeToDateTime(long unixtime)
	{
		return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(unixtime);
	}

	public static void SaveImageToCacheFolder(Texture2D tex, string fileName)
	{
		byte[] bytes = tex.EncodeToJPG();

		// Saving and loading must use the same bare file name, because both add ".jpg" under
		// persistentDataPath.
		File.WriteAllBytes(Application.persistentDataPath + "/" + fileName + ".jpg", bytes);
	}

	public static Texture2D LoadImageFromCacheFolder(string fileName)
	{
		Texture2D tex = null;
		byte[] fileData;

		string filePath = Path.Combine(Application.persistentDataPath, fileName + ".jpg");
		// A missing file returns null rather than an empty texture.
		if (File.Exists(filePath)) {
			fileData = File.ReadAllBytes(filePath);
			tex = new Texture2D(2, 2);

			tex.LoadImage(fileData); //..this will auto-resize the texture dimensions.
		}

		return tex;
	}

	public static void SendLocalPushNotification(TimeSpan delay, string title, string message)
	{
		NotificationManager.SendWithAppIcon(delay, title, message, Color.white, "notification_icon_message");
	}

	public static void CancelAllLocalPushNotification()
	{
		NotificationManager.CancelAll();
	}

	public static Texture2D RotateTexture(Texture2D image, bool bCw)
	{
		// Width and height are swapped for the rotated copy, and it is created without mipmaps.
		Texture2D rotatedImage = new Texture2D(image.height, image.width, image.format, false);
		Color32[] pixels = image.GetPixels32(0);
		pixels = rotateTextureGrid(pixels, image.width, image.height, bCw);
		rotatedImage.SetPixels32(pixels);
		rotatedImage.Apply();
		return rotatedImage;
	}

	private static Color32[] rotateTextureGrid(Color32[] tex, int wid, int hi, bool bCw)
	{
		Color32[] rotatedTexture = new Color32[wid * hi];

		for (int y = 0; y < hi; y++) {
			for (int x = 0; x < wid; x++) {
				if (bCw) {
					// Rows start at the bottom. With wid 3 and hi 2, clockwise rotation moves
					// source (0,0) to index 4, the top-left of the 2-wide result; counterclockwise
					// rotation moves it to index 1, the bottom-right.
					rotatedTexture[y + (wid - 1 - x) * hi] = tex[x + y * wid];
				}
				else {
					rotatedTexture[hi - 1 - y + x * hi] = tex[x + y * wid];
				}
			}
		}
		return rotatedTexture;
	}
}
