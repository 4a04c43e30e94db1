/*
 * Loads audio clips from Resources into dictionaries keyed by clip name, and plays each one on a
 * new AudioSource component added to this object. The static name classes fill their lists by
 * reflecting over their own const strings. LoadSounds runs those Init calls and starts the BGM and
 * Sfx loaders, and PlayBGM, PlaySfx and StopBGM find nothing until those clips are in DicSound.
 * The voice loaders read the lists that LoadSounds fills, and each loads a folder path into its
 * own dictionary. Coroutines destroy non-looping sources after their clip length, and FadeVolume
 * destroys any source it fades down to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;

static class BgmNames
{
	/// <summary>
	/// This is the only const here, so the reflected list holds just "bgm", which is loaded from
	/// "BGM/bgm".
	/// </summary>
	public const string bgm = "bgm";

	public static List<string> bgmNameList = new List<string>();

	public static void Init()
	{
		// Clearing first keeps a repeated Init from adding each name twice.
		bgmNameList.Clear();

		System.Type type = typeof(BgmNames);
		// Const fields count as public static fields, so they are returned, and so is bgmNameList
		// itself; Instance matches nothing in a static class.
		FieldInfo[] fieldInfos = type.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance);
		foreach (FieldInfo fieldInfo in fieldInfos)
		{
			// A const gives its value with a null target; the list field is not a string, so `as`
			// yields null and it is skipped.
			string str = fieldInfo.GetValue(null) as string;
			if (str != null)
				bgmNameList.Add(str);
		}
	}
}
static class SfxNames
{
	public const string action_allin = "action_allin";

	public const string action_allin_emotions = "action_allin_emotions";

	public const string action_bet_gauge_up_loop = "action_bet_gauge_up_loop";

	public const string action_call = "action_call";

	public const string action_bet = "action_bet";

	public const string action_check = "action_check";

	public const string action_distribute_card = "action_distribute_card";

	public const string action_fold = "action_fold";

	public const string action_raise = "action_raise";

	public const string action_turn_card = "action_turn_card";

	public const string action_win_chip = "action_win_chip";

	public const string alarm_3sec = "alarm_3sec";

	public const string alarm_my_turn = "alarm_my_turn";

	public const string ui_button_click = "ui_button_click";

	public const string ui_buy_coins = "ui_buy_coins";

	public const string ui_level_up = "ui_level_up";

	public const string ui_menu_close = "ui_menu_close";

	public const string ui_menu_open = "ui_menu_open";

	public const string ui_popup_close = "ui_popup_close";

	public const string ui_popup_open = "ui_popup_open";

	public const string ui_top_small_message = "ui_top_small_message";

	public const string win_1 = "win_1";
	public const string win_2 = "win_2";
	public const string win_3 = "win_3";
	public const string win_4 = "win_4";

	public const string heartbeat = "heartbeat";

	public const string wheel = "wheel";

	public const string wheel_pin = "wheel_pin";

	public const string wheel_score = "wheel_score";

	public const string wheel_blank = "wheel_blank";

	public const string wheel_level_up = "wheel_level_up";

	public const string wheel_win_coin = "wheel_win_coin";

	public const string gift_get_chip = "gift_get_chip";

	public const string gift_get_ticket = "gift_get_ticket";

	public const string gift_get_dia = "gift_get_dia";

	public const string click_invite = "click_invite";

	public const string dealer_tip = "dealer_tip";

	public const string seat = "seat";

	public const string tableitem_bomb = "tableitem_bomb";

	public const string tableitem_cake = "tableitem_cake";

	public const string tableitem_cocktail = "tableitem_cocktail";

	public const string tableitem_tea = "tableitem_tea";

	public const string tableitem_hammer = "tableitem_hammer";

	public const string tableitem_heart = "tableitem_heart";

	public const string tableitem_kiss = "tableitem_kiss";

	public const string tableitem_poopi = "tableitem_poopi";

	public const string tableitem_firecracker = "tableitem_firecracker";

	public const string tableitem_grave = "tableitem_grave";

	public static List<string> sfxNameList = new List<string>();

	public static void Init()
	{
		sfxNameList.Clear();

		System.Type type = typeof(SfxNames);
		FieldInfo[] fieldInfos = type.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance);
		foreach (FieldInfo fieldInfo in fieldInfos)
		{
			string str = fieldInfo.GetValue(null) as string;
			if (str != null)
				sfxNameList.Add(str);
		}
	}
}
static class CardrankVoiceNames
{
	public const string bigcards = "bigcards";

	/// <summary>
	/// The field is named ddouble, but its value "double" is what becomes the resource file name
	/// and the lookup key.
	/// </summary>
	public const string ddouble = "double";

	public const string sixdevils = "sixdevils";

	public const string smallcards = "smallcards";

	public const string twins  = "twins";

	public static List<string> cardrankVoiceNameList = new List<string>();

	public static void Init()
	{
		cardrankVoiceNameList.Clear();

		System.Type type = typeof(CardrankVoiceNames);
		FieldInfo[] fieldInfos = type.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance);
		foreach (FieldInfo fieldInfo in fieldInfos)
		{
			string str = fieldInfo.GetValue(null) as string;
			if (str != null)
				cardrankVoiceNameList.Add(str);
		}
	}
}
static class GameVoiceNames
{
	public const string allin = "allin";

	public const string bet = "bet";

	public const string call = "call";

	public const string check = "check";

	public const string fold = "fold";

	public const string raise = "raise";

	public static List<string> gameVoiceNameList = new List<string>();

	public static void Init()
	{
		gameVoiceNameList.Clear();

		System.Type type = typeof(GameVoiceNames);
		FieldInfo[] fieldInfos = type.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance);
		foreach (FieldInfo fieldInfo in fieldInfos)
		{
			string str = fieldInfo.GetValue(null) as string;
			if (str != null)
				gameVoiceNameList.Add(str);
		}
	}
}
static class DealerVoiceNames
{
	public const string cametorefresh = "cametorefresh";

	public const string goodluck = "goodluck";

	public const string goodtosee = "goodtosee";

	public const string herewego = "herewego";

	public const string hithere = "hithere";

	public const string iseeuoften = "iseeuoften";

	public const string longtime = "longtime";

	public static List<string> dealerVoiceNameList = new List<string>();

	public static void Init()
	{
		dealerVoiceNameList.Clear();

		System.Type type = typeof(DealerVoiceNames);
		FieldInfo[] fieldInfos = type.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance);
		foreach (FieldInfo fieldInfo in fieldInfos)
		{
			string str = fieldInfo.GetValue(null) as string;
			if (str != null)
				dealerVoiceNameList.Add(str);
		}
	}
}

public class BQSoundManager : BQSingleton<BQSoundManager>
{
	public AudioClip WelcomeVoice;

	/// <summary>
	/// This is the music source PlayBGM last created; PlayBGM compares against it so that it does
	/// not restart a playing track.
	/// </summary>
	private AudioSource CurBgm;
	private string CurBgmName;
	private bool bPlayedWelcom = false;

	private float FadeInTime = 2.5f;
	private float FadeOutTime = 0.5f;

	/// <summary>
	/// BGM and Sfx clips share one key space, so a music clip and an effect clip with the same name
	/// cannot both be kept; whichever loads first stays.
	/// </summary>
	public Dictionary<string, AudioClip> DicSound = new Dictionary<string, AudioClip>();
	public Dictionary<string, AudioClip> DicCardrankVoice = new Dictionary<string, AudioClip>();
	public Dictionary<string, AudioClip> DicGameVoice = new Dictionary<string, AudioClip>();
	public Dictionary<string, AudioClip> DicDealerVoice = new Dictionary<string, AudioClip>();
	private bool bGameVoiceLoading = false;

	private void Awake()
	{
		DontDestroyOnLoad(this);
	}

	public void LoadSounds()
	{
		// Loading starts only while DicSound is empty, so later calls do not reload; the
		// ContainsKey checks inside both loaders keep a second early call from adding a name
		// twice.
		if (DicSound.Count == 0)
		{
			SfxNames.Init();
			BgmNames.Init();
			CardrankVoiceNames.Init();
			GameVoiceNames.Init();
			DealerVoiceNames.Init();

			// The BGM and Sfx loaders run side by side, and each waits on one request at a time.
			StartCoroutine(LoadBGM());
			StartCoroutine(LoadSfx());
		}
	}

	IEnumerator LoadBGM()
	{
		if (BgmNames.bgmNameList.Count > 0)
		{
			for (int i = 0; i < BgmNames.bgmNameList.Count; i++)
			{
				if (!DicSound.ContainsKey(BgmNames.bgmNameList[i]))
				{
					ResourceRequest rr = Resources.LoadAsync("BGM/" + BgmNames.bgmNameList[i]);
					// Polls once per frame until the asynchronous load finishes, so clips arrive
					// over several frames and the loop stays sequential.
					while (!rr.isDone)
					{
						yield return null;
					}

					AudioClip ac = rr.asset as AudioClip;
					// Checked again after the wait because the other loader may have added the
					// same name meanwhile, and Dictionary.Add throws on a duplicate key; a missing
					// or non-audio asset gives null and is skipped.
					if (ac != null && !DicSound.ContainsKey(ac.name))
					{
						DicSound.Add(ac.name, ac);
					}
				}
			}
		}
	}

	IEnumerator LoadSfx()
	{
		if (SfxNames.sfxNameList.Count > 0)
		{
			for (int i = 0; i < SfxNames.sfxNameList.Count; i++)
			{
				if (!DicSound.ContainsKey(SfxNames.sfxNameList[i]))
				{
					ResourceRequest rr = Resources.LoadAsync("Sfx/" + SfxNames.sfxNameList[i]);
					while (!rr.isDone)
					{
						yield return null;
					}

					AudioClip ac = rr.asset as AudioClip;
					if (ac != null && !DicSound.ContainsKey(ac.name))
					{
						DicSound.Add(ac.name, ac);
					}
				}
			}
		}
	}

	public void LoadCardrankVoice(string strPath)
	{
		StartCoroutine(_LoadCardrankVoice(strPath));
	}

	IEnumerator _LoadCardrankVoice(string strPath)
	{
		// Cleared at once, so clips from an earlier path are gone while the new ones arrive frame
		// by frame; PlayCardrankVoice skips names that are not loaded yet.
		DicCardrankVoice.Clear();
		if (CardrankVoiceNames.cardrankVoiceNameList.Count > 0)
		{
			for (int i = 0; i < CardrankVoiceNames.cardrankVoiceNameList.Count; i++)
			{
				if (!DicCardrankVoice.ContainsKey(CardrankVoiceNames.cardrankVoiceNameList[i]))
				{
					ResourceRequest rr = Resources.LoadAsync(strPath + "/" + CardrankVoiceNames.cardrankVoiceNameList[i]);
					while (!rr.isDone)
					{
						yield return null;
					}

					AudioClip ac = rr.asset as AudioClip;
					if (ac != null)
						DicCardrankVoice.Add(ac.name, ac);
				}
			}
		}
	}

	public void LoadGameVoice(string strPath)
	{
		StartCoroutine(_LoadGameVoice(strPath));
	}

	IEnumerator _LoadGameVoice(string strPath)
	{
		// A call made while a load is running ends at once, so its path is dropped rather than
		// queued; the flag resets only when the loop completes.
		if (bGameVoiceLoading)
			yield break;
		bGameVoiceLoading = true;

		DicGameVoice.Clear();
		if (GameVoiceNames.gameVoiceNameList.Count > 0)
		{
			for (int i = 0; i < GameVoiceNames.gameVoiceNameList.Count; i++)
			{
				if (!DicGameVoice.ContainsKey(GameVoiceNames.gameVoiceNameList[i]))
				{
					ResourceRequest rr = Resources.LoadAsync(strPath + "/" + GameVoiceNames.gameVoiceNameList[i]);
					while (!rr.isDone)
					{
						yield return null;
					}

					AudioClip ac = rr.asset as AudioClip;
					if (ac != null)
						DicGameVoice.Add(ac.name, ac);
				}
			}
		}

		bGameVoiceLoading = false;
	}

	public void LoadDealerVoice(string strPath)
	{
		StartCoroutine(_LoadDealerVoice(strPath));
	}

	IEnumerator _LoadDealerVoice(string strPath)
	{
		DicDealerVoice.Clear();
		if (DealerVoiceNames.dealerVoiceNameList.Count > 0)
		{
			// One randomly picked clip is loaded synchronously first, so PlayDealerVoice has
			// something to play at once; Random.Range with ints excludes the max, so 7 names give
			// an index from 0 to 6.
			AudioClip ac = Resources.Load(strPath + "/" + DealerVoiceNames.dealerVoiceNameList[Random.Range(0, DealerVoiceNames.dealerVoiceNameList.Count)]) as AudioClip;
			if (ac != null)
				DicDealerVoice.Add(ac.name, ac);

			for (int i = 0; i < DealerVoiceNames.dealerVoiceNameList.Count; i++)
			{
				// The clip loaded above is skipped here when its asset name matches its list
				// entry.
				if (!DicDealerVoice.ContainsKey(DealerVoiceNames.dealerVoiceNameList[i]))
				{
					ResourceRequest rr = Resources.LoadAsync(strPath + "/" + DealerVoiceNames.dealerVoiceNameList[i]);
					while (!rr.isDone)
					{
						yield return null;
					}

					ac = rr.asset as AudioClip;
					if (ac != null)
						DicDealerVoice.Add(ac.name, ac);
				}
			}
		}
	}

	public void LoadWelcomeVoice(string strPath)
	{
		StartCoroutine(_LoadWelcomeVoice(strPath));
	}

	IEnumerator _LoadWelcomeVoice(string strPath)
	{
		ResourceRequest rr = Resources.LoadAsync(strPath + "/welcome");
		while (!rr.isDone)
		{
			yield return null;
		}

		// This is null if the asset is missing or is not audio, and then PlayWelcomeVoice plays
		// nothing.
		WelcomeVoice = rr.asset as AudioClip;
	}

	IEnumerator DestroyAudioSrcSrc(AudioSource src)
	{
		// WaitForSeconds uses scaled time, so changing Time.timeScale stretches or shortens the
		// wait before the source is removed.
		yield return new WaitForSeconds(src.clip.length);
		DestroyImmediate(src);
	}

	/// <summary>
	/// Unlike PlaySfx, this plays any clip it is given without checking the sound options; a
	/// looping source stays until ClearAll destroys it.
	/// </summary>
	public void PlaySoundClip(AudioClip clip, bool bLoop, float vol = 1)
	{
		AudioSource src = this.gameObject.AddComponent<AudioSource>();
		src.clip = clip;
		src.loop = bLoop;
		src.volume = vol;
		src.Play();

		if (!bLoop)
		{
			StartCoroutine(DestroyAudioSrcSrc(src));
		}
	}

	public void StopSoundClip(AudioClip clip)
	{
		AudioSource[] srcs = this.gameObject.GetComponents<AudioSource>();

		for (int i = 0; i < srcs.Length; i++)
		{
			// Only the first source with this clip is stopped, and it is left in place; a one-shot
			// source is still removed later by its destroy coroutine.
			if (srcs[i].clip == clip)
			{
				srcs[i].Stop();
				break;
			}
		}
	}

	public void Pause()
	{
		AudioSource[] srcs = this.gameObject.GetComponents<AudioSource>();

		for (int i = 0; i < srcs.Length; i++)
		{
			if (srcs[i].clip != null)
			{
				srcs[i].Pause();
			}
		}
	}

	public void Continue()
	{
		AudioSource[] srcs = this.gameObject.GetComponents<AudioSource>();

		for (int i = 0; i < srcs.Length; i++)
		{
			// Play is called on every source that has a clip, including ones that were stopped
			// rather than paused.
			if (srcs[i].clip != null)
			{
				srcs[i].Play();
			}
		}
	}

	public void ClearAll()
	{
		AudioSource[] srcs = this.gameObject.GetComponents<AudioSource>();

		for (int i = 0; i < srcs.Length; i++)
		{
			// CurBgm then points at a destroyed component, which Unity's == reports as null, so
			// the next PlayBGM creates a new source.
			DestroyImmediate(srcs[i]);
		}
	}

	public void PlayBGM(string name)
	{
		PlayBGM(name, 0.7f);
	}

	public AudioSource PlayBGM(string name, float vol)
	{
		if (string.IsNullOrEmpty(name))
			return null;

		AudioClip ac = GetAudioClip(name);
		if (ac == null)
			return null;

		if (CurBgm != null)
		{
			// A request for the track already playing returns it untouched. Any other current
			// track, or the same one when it is stopped, fades out over FadeOutTime and is then
			// destroyed by FadeVolume.
			if (CurBgm.clip.name == name && CurBgm.isPlaying)
				return CurBgm;

			StartCoroutine(FadeVolume(CurBgm, CurBgm.volume, 0f, FadeOutTime));
		}

		CurBgm = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		CurBgm.clip = ac;
		CurBgm.volume = vol;
		CurBgm.loop = true;
		CurBgmName = name;

		// StartCoroutine runs FadeVolume up to its first yield at once, which sets the volume to
		// Lerp(0, vol, 0) = 0 before Play; it then raises the volume toward vol over 2.5 seconds.
		StartCoroutine(FadeVolume(CurBgm, 0f, vol, FadeInTime));

		// With music off, the source is still made current and faded but is not played; a later
		// PlayCurBgm sees that it is not playing, fades it out and starts a new source.
		if (BQOption.bBgm)
			CurBgm.Play();
		return CurBgm;
	}

	public void PlayCurBgm()
	{
		PlayBGM(CurBgmName);
	}

	public void StopBGM(string name)
	{
		AudioClip ac = GetAudioClip(name);
		if (ac == null)
			return;

		AudioSource[] srcs = GetComponents<AudioSource>();
		AudioSource curSrc = null;
		if (srcs == null)
			return;

		foreach (AudioSource src in srcs)
		{
			// The first match may be a source that is already fading out; with no match, curSrc
			// stays null and StopBGM returns without effect.
			if (src.clip.name == name)
			{
				curSrc = src;
				break;
			}
		}

		StopBGM(curSrc);
	}

	public void StopBGM(AudioSource asrc)
	{
		if (asrc == null)
			return;

		// A fading track is no longer current, so a PlayBGM of the same name starts it anew.
		if (asrc == CurBgm)
			CurBgm = null;
		StartCoroutine(FadeVolume(asrc, asrc.volume, 0f, FadeOutTime));
	}

	public void StopCurBGM(bool bImmadiately = false)
	{
		if (CurBgm == null)
			return;

		// The source is stopped first, so the non-immediate path only fades a silent source until
		// FadeVolume destroys it; CurBgm keeps that reference meanwhile and reads as null
		// afterwards.
		CurBgm.Stop();
		if (bImmadiately)
		{
			DestroyImmediate(CurBgm);
			CurBgm = null;
		}
		else
			StartCoroutine(FadeVolume(CurBgm, CurBgm.volume, 0f, FadeOutTime));
	}

	public void StopAllSounds()
	{
		AudioSource[] srcs = GetComponents<AudioSource>();
		if (srcs == null)
			return;

		foreach (AudioSource src in srcs)
		{
			// Sources are stopped but kept; one-shot sources are still destroyed by their
			// StopEffect coroutines after the clip length.
			if (src.isPlaying)
				src.Stop();
		}
	}

	public AudioSource PlaySfx(string name, bool bloop = false)
	{
		return PlaySfx(name, 1f, bloop);
	}

	public void StopSfx(string name)
	{
		AudioSource[] srcs = GetComponents<AudioSource>();
		if (srcs == null)
			return;

		foreach (AudioSource src in srcs)
		{
			// BGM and Sfx share DicSound, so a music source with this clip name can match too; the
			// StopEffect coroutine of a destroyed source ends at its null check.
			if (src.clip != null && src.clip.name == name)
			{
				src.Stop();
				Destroy(src);
				break;
			}
		}
	}

	public void PlaySfxDelayed(string name, float delay)
	{
		StartCoroutine(PlaySfxDelayedCrtn(name, delay));
	}

	IEnumerator PlaySfxDelayedCrtn(string name, float delay)
	{
		// The bSfx option is read when the delay ends, not when the sound is scheduled.
		yield return new WaitForSeconds(delay);
		PlaySfx(name, 1f, false);
	}

	public AudioSource PlaySfx(string name, float vol, bool bloop = false)
	{
		// Returns null when sound effects are off or the name is not loaded, so callers that keep
		// the result must allow for null.
		if (BQOption.bSfx)
		{
			AudioClip ac = GetAudioClip(name);
			if (ac == null)
				return null;

			AudioSource src = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
			src.clip = ac;
			src.volume = vol;
			src.loop = bloop;
			src.Play();

			// Looping effects are never destroyed automatically; StopSfx or ClearAll removes them.
			if (!bloop)
				StartCoroutine(StopEffect(src));

			return src;
		}

		return null;
	}

	public void PlayCardrankVoice(string name)
	{
		if (BQOption.bVoice && DicCardrankVoice.Count > 0 && DicCardrankVoice.ContainsKey(name))
		{
			AudioClip ac = DicCardrankVoice[name];
			if (ac != null)
			{
				AudioSource src = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
				src.clip = ac;
				src.volume = 1f;
				src.Play();
				StartCoroutine(StopEffect(src));
			}
		}
	}

	public void PlayGameVoice(string name)
	{
		if (BQOption.bVoice && DicGameVoice.Count > 0 && DicGameVoice.ContainsKey(name))
		{
			AudioClip ac = DicGameVoice[name];
			if (ac != null)
			{
				AudioSource src = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
				src.clip = ac;
				src.volume = 1f;
				src.Play();
				StartCoroutine(StopEffect(src));
			}
		}
	}

	public void PlayDealerVoice()
	{
		if (BQOption.bVoice && DicDealerVoice.Count > 0)
		{
			AudioSource src = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
			// The source is added before the pick. The loop walks the dictionary's enumeration up
			// to rndIdx, so with 7 clips and rndIdx 3, the fourth enumerated pair plays.
			int rndIdx = Random.Range(0, DicDealerVoice.Count);
			int idx = 0;
			foreach (KeyValuePair<string, AudioClip> pair in DicDealerVoice)
			{
				if (idx == rndIdx)
				{
					src.clip = pair.Value;
					break;
				}
				idx++;
			}
			src.volume = 1f;
			src.Play();
			StartCoroutine(StopEffect(src));
		}
	}

	public void PlayWelcomeVoice()
	{
		if (!bPlayedWelcom)
		{
			// The flag is set on the first call whatever happens next, so the welcome plays at
			// most once for this object, and never if voices are off or the clip has not loaded by
			// then.
			bPlayedWelcom = !bPlayedWelcom;

			if (BQOption.bVoice && WelcomeVoice != null)
			{
				AudioSource src = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
				src.clip = WelcomeVoice;
				src.volume = 1f;
				src.Play();
				StartCoroutine(StopEffect(src));
			}
		}
	}

	public IEnumerator StopEffect(AudioSource eff)
	{
		yield return new WaitForSeconds(eff.clip.length);
		// During the wait, StopSfx, ClearAll or a fade may have destroyed the source; Unity's ==
		// treats a destroyed component as null, so nothing is stopped twice.
		if (eff == null || eff.clip == null)
			yield break;
		
		eff.Stop();
		Destroy(eff);
	}

	AudioClip GetAudioClip(string name)
	{
		// Unknown names, including clips that are still loading, give null rather than an
		// exception.
		if (DicSound == null || !DicSound.ContainsKey(name))
			return null;

		return DicSound[name];
	}

	IEnumerator FadeVolume(AudioSource target, float from, float to, float dur)
	{
		if (target == null)
			yield break;

		float t = 0f;
		// t grows by deltaTime/dur each frame; for dur 2.5 at 60 fps that is about 0.0067 per
		// frame, or about 150 frames. The loop exits early if the target is destroyed.
		while (t < 1f)
		{
			if (target == null)
				yield break;
			target.volume = Mathf.Lerp(from, to, t);
			t += Time.deltaTime / dur;
			yield return null;
		}

		// Only fade-outs destroy their source; a fade-in leaves it in place.
		if (to == 0f && target != null)
		{
			target.Stop();
			DestroyImmediate(target);
		}
	}
}
