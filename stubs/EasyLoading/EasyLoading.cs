// Stand-in for the loading-screen asset's script: changes scene after a one-frame loading screen, and keeps its canvas (with what hangs under it) across scenes.
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EasyLoading : MonoBehaviour
{
	static EasyLoading instance;
	bool loading;

	public static EasyLoading Instance
	{
		get
		{
			if (instance == null) instance = FindObjectOfType<EasyLoading>();
			if (instance == null) instance = new GameObject("EasyLoading").AddComponent<EasyLoading>();
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(transform.root.gameObject);
	}

	public bool IsLoading() { return loading; }

	// A change asked for while one is under way is dropped.
	public void ChangeScene(string sceneName)
	{
		if (loading) return;
		loading = true;
		StartCoroutine(Load(sceneName));
	}

	IEnumerator Load(string sceneName)
	{
		yield return null;
		SceneManager.LoadScene(sceneName);
		yield return null;
		loading = false;
	}
}
