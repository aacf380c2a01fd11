/*
 * Applies downloaded asset bundles to the main screen. When the background renderer has no sprite
 * at Awake, the two main UI bundles are loaded from the AB folder under the persistent data path,
 * and every asset in them is instantiated under its own name. LoadMyAssets then gathers all loaded
 * Sprite objects into a name map and assigns them to the background, night layer, dialog box,
 * choice buttons and linked images. LoadSoundPack, LoadMainChar and LoadFlower load further
 * bundles when called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;


public class MainUiABLoader : MonoBehaviour {
	public bool isWork = false;
	public SpriteRenderer bgSprite;
	public SpriteRenderer nightSprite;
	public Image baseBoardImage;

	public Button[] choiceButton;

	public DialogueManager dialogueManager;

	public Text debugtext;
	public Image[] linkABImage;

	/// <summary>
	/// Runs parallel to linkABImage: image i gets the sprite named linkSpriteName[i], so this array
	/// needs at least as many entries.
	/// </summary>
	public string[] linkSpriteName ;


	public Image[] linkABImage_2;

	public string[] linkSpriteName_2;


	void Awake () {
		Debug.Log("................................................................................................. AB Load" );
		//強制載入一次
		if(bgSprite.sprite == null)
		{
			// Starts true here, and LoadAll sets it back to false when a bundle file cannot be
			// opened.
			isWork = true;
			LoadAll("myomamori_main_ui");
			LoadAll("myomamori_main_ui_2");
			Debug.Log("=== End AB Awake Load" );
			LoadMyAssets();
		}


	}

	private void LoadMyAssets()
	{

		Debug.Log( Application.streamingAssetsPath );

		string pathBase = Application.streamingAssetsPath;
		pathBase = Path.Combine(Application.persistentDataPath, "AB");

		string path = Path.Combine(pathBase, "myomamori_main_ui");


		debugtext.text = path;
		if( !File.Exists( path ) )
		{
			Debug.Log( path + " not found." );
			return ;
		}



		UnityEngine.Object[] assets = UnityEngine.Object.FindObjectsOfType(typeof (Sprite));
		Dictionary<string, Sprite> dic = new Dictionary<string, Sprite>();

		foreach( UnityEngine.Object iter in assets )
		{
			Sprite spriteGo = (Sprite)iter;
			// A later sprite with the same name replaces an earlier one; each lookup below throws
			// KeyNotFoundException if its name was not loaded.
			dic[iter.name] = spriteGo;
		}

		bgSprite.sprite = dic[ "main_bg_01_default_1024"] ;
		nightSprite.sprite = dic[ "main_bg_night_1024"] ;
		baseBoardImage.sprite = dic["main_dialog_box"] ;

		Sprite choiceSpriteNormal = dic["choice_bg_line_2-3"];
		Sprite choiceSpriteSelect = dic["choice_bg_line_2-3_selected"];

		for(int i=0 ; i< choiceButton.Length ; i++ )
		{
			choiceButton[i].GetComponent<Image>().sprite = choiceSpriteNormal;
			SpriteState st = new SpriteState();
			// SpriteState is a struct, so the pressed sprite only takes effect once the changed
			// copy is assigned back.
			st = choiceButton[i].spriteState;
			st.pressedSprite = choiceSpriteSelect;
			choiceButton[i].spriteState = st;
		}




		for(int i=0 ; i < linkABImage.Length ; i++ )
		{
			linkABImage[i].sprite  = dic[ linkSpriteName[i] ];
		}

		for(int i=0; i < linkABImage_2.Length ; i++ )
		{
			linkABImage_2[i].sprite = dic[ linkSpriteName_2[i] ];
		}
		//=== sound
		path = Path.Combine(pathBase, "main_char_sound");
		debugtext.text = path;
		if( !File.Exists( path ) )
		{
			Debug.Log( path + " not found." );
			return ;
		}

	}


	private void LoadAll( string abName)
	{
		string pathBase = Application.streamingAssetsPath;
		pathBase = Path.Combine(Application.persistentDataPath, "AB");

		string path = Path.Combine(pathBase, abName);

		AssetBundle bundle = AssetBundle.LoadFromFile(path);
		// A bundle not downloaded yet leaves the callers to the resources path.
		if (bundle == null) { isWork = false; return; }
		int i = 0;
		foreach (UnityEngine.Object asset in bundle.LoadAllAssets())
		{
			// Instantiate adds a (Clone) suffix to the copy's name; restoring the asset name lets
			// LoadMyAssets find the copy by name.
			UnityEngine.Object go = Instantiate(asset);
			go.name = asset.name;
			i++;
		}

		// Unload(false) frees the bundle but keeps the objects already created from it.
		bundle.Unload(false);
	}

	public void LoadSoundPack()
	{
		
		string pathBase = Application.streamingAssetsPath;
		pathBase = Path.Combine(Application.persistentDataPath, "AB");
		Debug.Log("basePath = " + pathBase);

		string path = Path.Combine(pathBase, "main_char_sound");
		AssetBundle bundle = AssetBundle.LoadFromFile(path);

		if (bundle == null) {
			// Without the bundle file, the sound pack comes from Resources instead.
			dialogueManager.soundPack = Resources.Load<SoundPack>("Sounds/Char Sound/Editor Sound Pack");
			return;
		}

		UnityEngine.Object asset = bundle.LoadAsset("Sound Pack");
		// The cast expects the Sound Pack asset to be a GameObject prefab; parenting the clone
		// under this object means it is destroyed along with this object.
		GameObject clone = (GameObject)Instantiate(asset);


		clone.transform.SetParent( this.transform);
		dialogueManager.soundPack = clone.GetComponent<SoundPack>() ;

		bundle.Unload(false);
	}

	public void LoadMainChar()
	{
		LoadAll("myomamori_main_char");
	}

	public void LoadFlower()
	{
		LoadAll("myomamori_flower");
	}


}
