/*
 * Loads the role table from a TextAsset into static lookups and shows player and friend head
 * images in the UI. A friend's custom head is cached as a JPEG named by friend id and upload id
 * under persistentDataPath/Heads. LoadFriHead downloads the file with WWW only when it is missing.
 * DownLoadIconFromServer then deletes other cached versions for that friend and returns the path.
 * Uploading the player's own head and downloading a head synchronously both use blocking
 * HttpWebRequest calls. The dialog helpers read lock state from Icon.IsLock and the first-run flag
 * that allEntityLoaded sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using CYRINO.Dravalin;
using UnityEngine;

public class IconManager : MonoBehaviour
{
	public static event System.Action OnHeadIconChanged;
	
	/// <summary>
	/// File name under the Heads folder that UpLoadIconToServer sends.
	/// </summary>
	public const string UploadName = "icon.jpg";

	public TextAsset Asset_Icon;
	public SVDialog replaceRolePrefab;
	public SVDialog registerDialogPrefab;

	/// <summary>
	/// Filled by readIcon in Start. Until then these lists are null, so static lookups made before
	/// Start throw.
	/// </summary>
	public static Dictionary<int,Icon> allIconList = null;
	public static List<Icon> maleIconList = null;
	public static List<Icon> femaleIconList = null;

	public static Texture2D uploadTexture = null;
	public static IconManager Instance;

	public List<AnimationClip> clips;
	public  SVDialog new_registerDialogPrefab;
	/// <summary>
	/// Selects which register dialog prefab OpenRegisterDialog opens.
	/// </summary>
	private bool  new_Charac= true;

	private void Start ()
	{
		Instance = this;
		
		// Unsubscribed in OnDestroy so a destroyed manager is not called back.
		SVEntityChunkManager.LoadAddedEntitiesComplete += allEntityLoaded;

		// Created up front because the head loaders and DownLoadIconFromServer read and write this
		// folder without checking that it exists.
		string dirPath = Application.persistentDataPath + "/Heads/";
		if (!Directory.Exists (dirPath)) {
			Directory.CreateDirectory (dirPath);
		}
				
		readIcon ();

	}

	private void OnDestroy(){

		SVEntityChunkManager.LoadAddedEntitiesComplete -= allEntityLoaded;
	}

	private void Update ()
	{
	}

	private void readIcon ()
	{
		// The collections are reset before the null check, so a missing asset leaves empty
		// collections rather than null ones.
		allIconList = new Dictionary<int, Icon> ();
		maleIconList = new List<Icon>();
		femaleIconList = new List<Icon>();
		
		if (Asset_Icon == null) {
			return;
		}

		XMLParser xmlParser = new XMLParser (); 
		XMLNode rootNode = xmlParser.Parse (Asset_Icon.text);
		XMLNodeList nodeList = rootNode.GetNodeList ("RegisterIcons>0>RegisterIcon");
		for (int i = 0; i < nodeList.Count; ++i) {
			XMLNode node = nodeList [i] as XMLNode;
			Icon icon = Icon.Load (node);
			// Dictionary.Add throws ArgumentException on a duplicate id, so ids in the asset must
			// be unique.
			allIconList.Add (icon.id, icon);
			
			if(icon.id == 0) continue; // 占位
			// Sex 0 goes to the male list and every other value goes to the female list.
			if(icon.sex == 0) maleIconList.Add(icon);
			else femaleIconList.Add(icon);
		}
	}

	public static Icon getIconById (int id)
	{
		Icon icon = null;
		// Returns null for an unknown id.
		allIconList.TryGetValue (id, out icon);
		return icon;
	}

	public static void setUploadTexture (UITexture sTexture, Texture2D newTexture, GameObject nonePanel)
	{
		sTexture.gameObject.SetActive (true);
		sTexture.mainTexture = newTexture;
		if(nonePanel) nonePanel.SetActive (false);
		// Kept in a static field so the chosen image stays available after the UI that showed it
		// is gone.
		uploadTexture = newTexture;
	}

	public static IEnumerator LoadTexture (UITexture texture, string name, GameObject nonePanel, Action callback = null)
	{
		string path = string.Empty;
		path = "file://" + Application.persistentDataPath + "/Heads/" + name;
		WWW www = new WWW(path);
		yield return  www;
		// callback runs only on success. On failure the placeholder panel is shown instead.
		if (www.isDone && www.error == null) {
			setUploadTexture(texture, www.texture, nonePanel);
			if(callback != null) callback();
		} else {
			texture.gameObject.SetActive (false);
			if(nonePanel) nonePanel.SetActive (true);
		}
	}

	public static IEnumerator LoadFriTexture (UITexture texture, string path)
	{
		// Unlike LoadTexture, path is absolute and uploadTexture is left unchanged.
		path = "file://" + path;
		WWW www = new WWW(path);
		yield return  www;
		if (www.isDone && www.error == null) {
			texture.gameObject.SetActive (true);
			texture.mainTexture = www.texture;
		} else {
			texture.gameObject.SetActive (false);
		}
	}

	// Where a friend's uploaded head is kept on the device, and where the files server keeps it.
	private static string HeadPath (string fid, string uploadid)
	{
		return Application.persistentDataPath + "/Heads/" + fid + "_" + uploadid + ".jpg";
	}

	private static string HeadUrl (string fid)
	{
		return "http://files.example/bearfarm/uploads/" + fid + ".jpg";
	}

	/// <summary>
	/// The file is saved before DownLoadIconFromServer is called, so that method finds it and
	/// returns its path instead of starting a blocking download. If WWW reports an error, the
	/// texture is hidden and nothing is written.
	/// </summary>
	private IEnumerator LoadFriHead (UITexture texture, string fid, string uploadid)
	{
		string legalfid = HeadPath (fid, uploadid);
		if (!File.Exists (legalfid)) {
			WWW www = new WWW (HeadUrl (fid));
			yield return www;
			if (www.error != null) {
				texture.gameObject.SetActive (false);
				yield break;
			}
			File.WriteAllBytes (legalfid, www.bytes);
		}
		yield return StartCoroutine (LoadFriTexture (texture, DownLoadIconFromServer (fid, uploadid)));
	}
  
	public void PopulateFriendHead (FriendInfo friInfo, UISprite spriteIcon, UITexture textureIcon, GameObject normalFrame = null, GameObject vipFrame = null)
	{   
		int iconType = friInfo.faceType;
		
		// faceType 0 means a built-in sprite; any other value means an uploaded image loaded into
		// the texture.
		spriteIcon.gameObject.SetActive (iconType == 0);
		textureIcon.gameObject.SetActive (!(iconType == 0));
		
		int vip = friInfo.vip;
		if (normalFrame != null){
			// A vip level of 1 or more shows the vip frame; anything lower shows the normal frame.
			normalFrame.SetActive(vip < 1);
		}
			
		if (vipFrame != null){
			vipFrame.SetActive(vip >= 1);						
		}
		if (iconType == 0) {//头像确实放在素材里面
			Icon icon = friInfo._icon;
			// A null Icon leaves the sprite as it was, although the sprite has already been made
			// visible.
			if (icon != null) { 
				spriteIcon.atlas  = SVAssetManager.Load<UIAtlas> (icon.iconatlas);
				spriteIcon.spriteName = icon.iconname;
				spriteIcon.MakePixelPerfect ();
			}
		} else {
			StartCoroutine (LoadFriHead (textureIcon, friInfo.id, friInfo.faceName));
		}
	}
	/// <summary>
	/// Same sprite assignment, but it does not change visibility and does not call
	/// MakePixelPerfect.
	/// </summary>
	public void PopulateFriendHead (Icon icon, UISprite spriteIcon)
	{   
		if (icon != null) { 
			spriteIcon.atlas  = SVAssetManager.Load<UIAtlas> (icon.iconatlas);
			spriteIcon.spriteName = icon.iconname;
		}
	}

	public static byte[] HexStringToByteArray (string s)
	{
		if (s == null) {
			return null;
		}
		// Spaces are removed first, so output from ByteArrayToHexString parses back. For example,
		// "0a ff " becomes "0aff", which gives {0x0A, 0xFF}.
		s = s.Replace (" ", string.Empty);
		// Empty text and these marker strings return null, just like null input.
		if (s == string.Empty || s == "null" || s == "Null" || s == "sampleuser") {
			return null;
		}
		// Each pair of hex digits becomes one byte, so the text must hold an even number of digits
		// once spaces are removed.
		byte[] buffer = new byte[s.Length / 2];
		for (int i = 0; i < s.Length; i += 2) {
			buffer [i / 2] = System.Convert.ToByte (s.Substring (i, 2), 16);
		}
		return buffer;
	}

	public static string ByteArrayToHexString (byte[] data)
	{
		StringBuilder sb = new StringBuilder (data.Length * 3);
		foreach (byte b in data) {
			// Each byte is written as two lowercase hex digits followed by a space. {0x0A, 0xFF}
			// gives "0a ff ", with a trailing space.
			sb.Append (System.Convert.ToString (b, 16).PadLeft (2, '0').PadRight (3, ' '));
		}
		return sb.ToString ();
	}

	public static void UpLoadIconToServer ()
	{
		string address = PlayerPrefs.GetString ("LtAddressKey", string.Empty);
		int isCustomIcon = PlayerPrefs.GetInt ("LtIconType", 0);
		// Does nothing unless an address is stored and the saved icon type is the upload type.
		if (address.Equals (string.Empty) || isCustomIcon != GameRegister.ICON_TYPE_UPLOAD) {
			return;
		}	                                                   
		string uploadurl = "http://files.example/bearfarm/sendfile.php";
		string filepath = Application.persistentDataPath + "/Heads/" + UploadName;
		// The server copy is named by the stored address, not by UploadName.
		string filename = address + ".jpg";

		string returnString = uploadfile (uploadurl, filepath, filename);
		string status = string.Empty;
		if (returnString != null && !returnString.Equals (string.Empty)) {
			Dictionary<string, object> dataDict = (Dictionary<string, object>)CYRINO.Dravalin.ZMiniJSON.Json.Deserialize (returnString);
			status = dataDict.GetOrDefault ("status", status);
			// Only a status of "1" in the JSON reply counts as success, and then the stored upload
			// counter goes up by one.
			if (status.Equals ("1")) {
				PlayerPrefs.SetInt ("LtUpLoadId", PlayerPrefs.GetInt ("LtUpLoadId", 0) + 1);
				PlayerPrefs.Save ();
			}
		}
	}

	public static string DownLoadIconFromServer (string fid, string uploadid)
	{
		// Lists every cached head for this friend. The one matching the current upload id is
		// returned; the rest are deleted while the list is walked.
		string[] tempkds = Directory.GetFiles (Application.persistentDataPath + "/Heads/", fid + "_*.jpg", SearchOption.AllDirectories);
		string legalfid = HeadPath (fid, uploadid);
		foreach (string tempkd in tempkds) {
			if (tempkd.Equals (legalfid)) {
				return tempkd;
			} else {
				File.Delete (tempkd);
			}
		}
		string remoteurl = HeadUrl (fid);
		// Nothing matched, so the head is fetched synchronously and saved under the current upload
		// id.
		return Downloadfile (remoteurl, legalfid);
	}

	private static string uploadfile (string url, string path, string fileName)
	{
		HttpWebRequest httpweb = WebRequest.Create (url) as HttpWebRequest;
		CookieContainer cookieaa = new CookieContainer ();
		httpweb.CookieContainer = cookieaa;
		httpweb.AllowAutoRedirect = true;
		httpweb.Method = "POST";

		// The boundary comes from the current tick count in hex, so it changes on every call.
		string boundary = DateTime.Now.Ticks.ToString ("X");
		httpweb.ContentType = "multipart/form-data;charset=utf-8;boundary=" + boundary;
		byte[] beginBoundary = Encoding.UTF8.GetBytes ("\r\n--" + boundary + "\r\n");
		byte[] endBoundary = Encoding.UTF8.GetBytes ("\r\n--" + boundary + "--\r\n");
		// Header of the single form part, named "file", which carries the upload file name.
		StringBuilder sb = new StringBuilder (string.Format ("Content-Disposition:form-data;name=\"file\";filename=\"{0}\"\r\nContent-Type:application/octet-stream\r\n\r\n", fileName));
		byte[] fileInfo = Encoding.UTF8.GetBytes (sb.ToString ());
		var fileStream = new FileStream (path, FileMode.Open, FileAccess.Read);
		byte[] bytes = new byte[fileStream.Length];
		fileStream.Read (bytes, 0, bytes.Length);
		fileStream.Close ();

		// The body is written in multipart order: opening boundary, part header, file bytes,
		// closing boundary.
		Stream stream = httpweb.GetRequestStream ();
		stream.Write (beginBoundary, 0, beginBoundary.Length);
		stream.Write (fileInfo, 0, fileInfo.Length);
		stream.Write (bytes, 0, bytes.Length);
		stream.Write (endBoundary, 0, endBoundary.Length);
		stream.Close ();

		HttpWebResponse httpres = httpweb.GetResponse () as HttpWebResponse;
		Stream st = httpres.GetResponseStream ();
		StreamReader reader = new StreamReader (st, Encoding.UTF8);
		// Returns the raw response body, which UpLoadIconToServer parses as JSON.
		string obj = reader.ReadToEnd ();
		return obj;
	}

	public static string Downloadfile (string url, string path)
	{
		HttpWebRequest httpweb = WebRequest.Create (url) as HttpWebRequest;
		HttpWebResponse httpres = httpweb.GetResponse () as HttpWebResponse;
		Stream stream = httpres.GetResponseStream ();
		// FileMode.Create overwrites any existing file. The response is copied in 1024-byte chunks
		// until Read returns 0.
		Stream file = new FileStream (path, FileMode.Create);
		byte[] bytes = new byte[1024];
		int read = stream.Read (bytes, 0, bytes.Length);
		while (read > 0) {
			file.Write (bytes, 0, read);
			read = stream.Read (bytes, 0, bytes.Length);
		}
		file.Close ();
		stream.Close ();
		return path;
	}

	public bool OpenReplaceDialog (int openPos)
	{
		List<Icon> lockRoleList = getLockRoleList ();
		// When no role is locked, no dialog opens and false is returned.
		if (lockRoleList.Count == 0) {
			return false;
		}
		SVUIManager.Instance.OpenDialog (replaceRolePrefab).GetComponent<ReplaceRoleDialog> ().Setup (lockRoleList, openPos);
		return true;
	}

	public void OpenRegisterDialog (int openPos, bool forceOpen = false)
	{
		// Skipped entirely while a GameRegister instance already exists.
		if (GameRegister.Instance == null) {
			try {
					if (!new_Charac) {
						SVUIManager.Instance.OpenDialog (registerDialogPrefab);
					} else {
					    ProtoQuest quest = SVQuestManager.Instance.GetQuest ("FTUE_SuitGuid");
						// The new dialog opens if the first-run flag is still 0, if the quest has
						// left NotStarted, or if forceOpen is true. allEntityLoaded sets the flag
						// to 1.
						if (PlayerPrefs.GetInt ("SVBootstrapFirstTime", 0) == 0 || quest.runtimeState != ProtoQuestState.NotStarted || forceOpen) {	
							if (MarketHud.Instance != null) 
								MarketHudTween.RaiseTween (HUDTweenType.disperse);
							SVUIManager.Instance.OpenDialog (new_registerDialogPrefab);
						}
					}
				} catch (System.Exception ex) {
					// Any exception while opening is logged, and execution continues to the
					// OpenPos step.
					Debug.Log ("open jeuse jiemian OpenRegisterDialog yichang " + ex.Message);
				}
			

			// GameRegister.Instance is read again after the open call. OpenPos is set only if an
			// instance exists by then.
			if (GameRegister.Instance != null) {
				GameRegister.Instance.OpenPos = openPos;
			}

		}
	}

	private List<Icon> getLockRoleList ()
	{
		List<Icon> lockRoleList = new List<Icon> ();
		int localGender = PlayerPrefs.GetInt ("LtSex", 0);
		// LtSex 0 selects the male list. Any other value selects the female list, where the sex
		// check below also drops entries whose sex differs from the stored value.
		List<Icon> temp = localGender == 0 ? maleIconList : femaleIconList;
		foreach (Icon icon in temp) {
			if (icon.sex == localGender && icon.IsLock) {
				lockRoleList.Add (icon);
			}
		}
		return lockRoleList;
	}

	public GameObject loadFromDefault (string oldpath)
	{
		GameObject temp = SVAssetManager.Load<GameObject> (oldpath);

		// Fallback when the path does not load: the substrings are swapped and the load is tried
		// once more. For example, "x_panda_y" becomes "x_jichu_y". A null result is still
		// possible.
		if (temp == null) {
			string newName = oldpath;			
			newName = oldpath.Replace ("panda", "jichu");
			newName = newName.Replace ("feixing", "jichu");
			temp =SVAssetManager.Load<GameObject> (newName);
		}
		return temp;
	}

	private void allEntityLoaded ()
	{
		// Marks the first run as done once entities load, except in visit mode. This flag feeds
		// the OpenRegisterDialog check.
		if (!SVGameManager.VisitMode && PlayerPrefs.GetInt ("SVBootstrapFirstTime", 0) == 0) {
			PlayerPrefs.SetInt ("SVBootstrapFirstTime", 1);
		}
	}

	public static void UpdatePlayerIcon (UISprite spriteIcon, UITexture TextureIcon, bool pixelPerfect = true)
	{
		// A null spriteIcon makes the whole call do nothing. Otherwise TextureIcon must not be
		// null.
		if (spriteIcon != null) { 
			int iconType = PlayerPrefs.GetInt ("LtIconType", 0);
			spriteIcon.gameObject.SetActive (iconType == 0);
			// For an uploaded icon, only visibility changes here; no texture is loaded.
			TextureIcon.gameObject.SetActive (!(iconType == 0));
			if (iconType == 0) { 
				// 14 is used when no icon id has been saved.
				int iconId = PlayerPrefs.GetInt ("LtIconId", 14);
				
				MarketIconManager.SetUserIcon (iconId, spriteIcon);
			}
		}
	}
}
