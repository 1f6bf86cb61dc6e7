using UnityEngine;

public class FontManager : MonoBehaviour {
	
	public TextAsset Asset_Font;
	
	public UIFont baseFont;
	
	//predefined text that can be used forever so don't have to worry about them being unloaded...  
	//Note: be very careful to not add too much stuff here, if you do, the general font texture will be too huge
	public static string chineseTxt = null;
	
	// Use this for initialization
	void Start () 
	{
		PreLoadGeneralText ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	private void PreLoadGeneralText()
	{
		// chineseTxt is static, so the preload runs once even if several instances start.
		if( chineseTxt == null  &&  Asset_Font != null ) 
		{
			chineseTxt = Asset_Font.ToString();
			// Adds every preset character to the dynamic font texture up front.
			baseFont.dynamicFont.RequestCharactersInTexture(chineseTxt);
			Texture fontTexture = baseFont.material.mainTexture;
		}
	}
}
