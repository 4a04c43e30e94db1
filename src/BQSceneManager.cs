/*
 * Switches scenes and reports which named scene is active, and Awake keeps it alive across scene
 * loads. ChangeScene detaches network listeners, stops the ping and all sounds, and only then
 * loads the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BQSceneManager : BQSingleton<BQSceneManager>
{
	public string strCurSceneName;

	private void Awake()
	{
		DontDestroyOnLoad(this);
	}

	public void ChangeScene(string strName)
	{
		BQPlugin.ShowProgress(true, string.Empty);
		if (BQSingleton<BQNetManager>.Instance.smartFox != null)
			BQSingleton<BQNetManager>.Instance.smartFox.RemoveAllEventListeners();
		BQSingleton<BQNetManager>.Instance.StopPing();

		// Set before LoadScene, so this holds the requested name even while the old scene is still
		// active; the Is…Scene checks read the active scene instead.
		strCurSceneName = strName;
		BQSingleton<BQSoundManager>.Instance.StopAllSounds();
		SceneManager.LoadScene(strName);
	}

	public bool IsGameScene()
	{
		return (SceneManager.GetActiveScene().name == "Game") ? true : false;
	}

	public bool IsTnmtGameScene()
	{
		return (SceneManager.GetActiveScene().name == "TnmtGame") ? true : false;
	}

	public bool IsMainScene()
	{
		return (SceneManager.GetActiveScene().name == "Main") ? true : false;
	}

	public bool IsTutorialScene()
	{
		return (SceneManager.GetActiveScene().name == "Tutorial") ? true : false;
	}

	public bool IsTutorialGameScene()
	{
		return (SceneManager.GetActiveScene().name == "TutorialGame") ? true : false;
	}
}
