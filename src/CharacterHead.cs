#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;
using System.IO;
using System;

public class CharacterHead : MonoBehaviour
{
	public const string FILE_NAME = "image.jpg"; 

	public UITexture textrue_uploadIcon_cur;
	public UISprite sprite_curOk;
	public Transform plusPanel;
	public UITexture textrue_uploadIcon_new;
	public UISprite sprite_uploadOk;
	public Transform nonePanel;
	public UnityEngine.GameObject bgPanel;

	private UnityEngine.GameObject _parent;
	private int _iconType;
	private Icon _icon;
	private GameRegister component;
	private int which;

	public static Action UpdatePlayerHead = null;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void Setup(UnityEngine.GameObject parent, int type, Icon icon)
	{
		_parent = parent;
		_iconType = type;
		_icon = icon;
		component = _parent.GetComponent<GameRegister>();
		bgPanel.SetActive(!SVBootstrap.Instance.ToStartGame);
		StartCoroutine(IconManager.LoadTexture(textrue_uploadIcon_cur, "icon.jpg", plusPanel.gameObject));
		StartCoroutine(IconManager.LoadTexture(textrue_uploadIcon_new, FILE_NAME, nonePanel.gameObject));
		checkWhichOk(0);
	}

	private void checkWhichOk(int which)
	{
		this.which = which;
        sprite_curOk.gameObject.SetActive(_iconType == GameRegister.ICON_TYPE_UPLOAD && which == 0);
        sprite_uploadOk.gameObject.SetActive( _iconType == GameRegister.ICON_TYPE_UPLOAD && which == 1);
	}

	private void changeIconType(int which)
	{
		_iconType = GameRegister.ICON_TYPE_UPLOAD;
		checkWhichOk(which);
		component.setIconType(_iconType);
		IconManager.uploadTexture = which == 0 ? textrue_uploadIcon_cur.mainTexture as Texture2D : textrue_uploadIcon_new.mainTexture as Texture2D;
		component.setUploadIcon();
		component.updateIcon(false);
	}

	 private void messgae(string str)
	 {
		StartCoroutine (IconManager.LoadTexture (textrue_uploadIcon_new, str, nonePanel.gameObject, delegate {
			OnSelectUpload ();
		}));
		
	 }

	private void OnTakeSave()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
	    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("TakePhoto", new object[] { gameObject.name, "takeSave" });
	}

	private void OnTakePhoto()
	{

		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
	    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("TakePhoto", new object[] { gameObject.name, "takePhoto" });
	}

	private void OnSelectCur()
	{
        if (!textrue_uploadIcon_cur.gameObject.activeSelf)
        {
            return;
        }
		changeIconType(0);
	}

	private void OnSelectUpload()
	{
        if (!textrue_uploadIcon_new.gameObject.activeSelf)
        {
            return;
        }
		changeIconType(1);
	}

	 private void OnClose()
	 {
			String fileName_xx = Application.persistentDataPath + "/Heads/image.jpg";
			if (File.Exists(fileName_xx) && which == 1)
			{
				File.Copy(fileName_xx, Application.persistentDataPath + "/Heads/icon.jpg", true);
			}
			if (UpdatePlayerHead != null) UpdatePlayerHead();
			if (SVBootstrap.Instance.ToStartGame)
			{
				SVUIManager.Instance.CloseDialog(gameObject, false);
			}
			else
			{
				UnityEngine.Object.Destroy(gameObject);
			}

	    }
}
