/*
 * Adjusts this GameObject's label sizing, sprite scale and position once at start-up for English,
 * Japanese or Korean. Each language has its own toggles and parameter sets filled in the
 * inspector. Start runs every enabled adjustment, and each one re-checks
 * LanguageMgr.Instance.CurLanguageType, so only the adjustments for the active language change
 * anything. All of them act on this GameObject's own UILabel, UISprite and transform.
 */
using UnityEngine;

public class LocalizeFit : MonoBehaviour {
	[CNName("是否英文字适配",false)]
	public bool isLabelFit = false;
	[CNName("英文字参数",false)]
	public LabelFitParam US_lblParam;
	[CNName("英文位置适配",false)]
	public bool isPosUSFit = false;
	[CNName("英文位置参数",false)]
	public Vector3 US_Pos;
	
	[CNName("是否英文图片适配",false)]
	public bool isSpriteFit = false;
	[CNName("英文图片参数",false)]
	public SpriteFitParam US_SpriteParam;
	[Space(30)]
	[CNName("是否日文字适配",false)]
	public bool isLabelJpnFit = false;
	[CNName("日文字参数",false)]
	public LabelFitParam JPN_lblParam;
	[CNName("日文位置适配",false)]
	public bool isPosJPNFit = false;
	[CNName("日文位置参数",false)]
	public Vector3 JPN_Pos;
	[CNName("是否日文图片适配",false)]
	public bool isSpriteJpnFit = false;
	[CNName("日文图片参数",false)]
	public SpriteFitParam JPN_SpriteParam;
	[Space(30)]
	[CNName("是否韩文字适配",false)]
	public bool isLabelKorFit = false;
	[CNName("韩文字参数",false)]
	public LabelFitParam Kor_lblParam;
	[CNName("韩文位置适配",false)]
	public bool isPosKORFit = false;
	[CNName("韩文位置参数",false)]
	public Vector3 KOR_Pos;
	[CNName("是否韩文图片适配",false)]
	public bool isSpriteKorFit = false;
	[CNName("韩文图片参数",false)]
	public SpriteFitParam Kor_SpriteParam;
	/// <summary>
	/// Within each language the sprite step runs before the position step. Both write the same
	/// transform's localPosition, so when both are enabled the position step's value is the one
	/// that stays.
	/// </summary>
	void Start () {
		if (isLabelFit) {//英文字
			lblUsFit();
		}
		if(isSpriteFit){//英文图
			spriteUsFit();
		}
		if(isPosUSFit){//英文位置
			posUsFit();
		}
		if(isLabelJpnFit){
			lblJpnFit ();
		}
		if(isSpriteJpnFit){
			spriteJpnFit();
		}
		if(isPosJPNFit){
			posJpnFit();
		}
		if(isLabelKorFit){
			lblKorFit ();
		}
		if(isSpriteKorFit){
			spriteKorFit();
		}
		if(isPosKORFit){
			posKorFit();
		}
	}
	/// <summary>
	/// With an SVLabelFit present, the English limits are written only when English is active, but
	/// refresh runs for any language. Without an SVLabelFit, FontSize becomes a uniform x/y scale
	/// factor, so a FontSize of 2 doubles the label's size.
	/// </summary>
	void lblUsFit(){
		
		UILabel lbl = this.gameObject.GetComponent<UILabel>();
		if (lbl != null) {
			SVLabelFit lblFit = lbl.GetComponent<SVLabelFit>();
			if (lblFit != null) {
				if (LanguageMgr.Instance.CurLanguageType == SystemLanguage.English) 
				{
					lblFit.MaxWidth = US_lblParam.Width;
					lblFit.MaxHeight = US_lblParam.Heigth;
					lblFit.DesiredFontSize = US_lblParam.FontSize;
				}
				lblFit.refresh();
			}
			else {
				if (LanguageMgr.Instance.CurLanguageType == SystemLanguage.English) {
					lbl.transform.localScale = new Vector3 (US_lblParam.FontSize, US_lblParam.FontSize, 1);
				}
			}
		}
	}
	
	/// <summary>
	/// Scale is multiplied rather than assigned: a localScale of (1,1,1) with scale 1.5 becomes
	/// (1.5,1.5,1.5), and each further call compounds it. The position is absolute.
	/// </summary>
	void spriteUsFit(){
		UISprite spr = this.gameObject.GetComponent<UISprite> ();
		if (spr != null && LanguageMgr.Instance.CurLanguageType == SystemLanguage.English) {
			spr.transform.localScale *= US_SpriteParam.scale;
			spr.transform.localPosition = US_SpriteParam.position;
		}
	}
	
	void posUsFit(){
		if(LanguageMgr.Instance.CurLanguageType == SystemLanguage.English)
		{
			this.transform.localPosition = US_Pos;
		}
	}
	/// <summary>
	/// Same flow as lblUsFit, but keyed to Japanese and the JPN_ parameters.
	/// </summary>
	void lblJpnFit(){
		
		UILabel lbl = this.gameObject.GetComponent<UILabel>();
		if (lbl != null) {
			SVLabelFit lblFit = lbl.GetComponent<SVLabelFit>();
			if (lblFit != null) {
				if (LanguageMgr.Instance.CurLanguageType == SystemLanguage.Japanese) 
				{
					lblFit.MaxWidth = JPN_lblParam.Width;
					lblFit.MaxHeight = JPN_lblParam.Heigth;
					lblFit.DesiredFontSize = JPN_lblParam.FontSize;
				}
				lblFit.refresh();
			}
			else {
				if (LanguageMgr.Instance.CurLanguageType == SystemLanguage.Japanese) {
					lbl.transform.localScale = new Vector3 (JPN_lblParam.FontSize, JPN_lblParam.FontSize, 1);
				}
			}
		}
	}
	
	void spriteJpnFit(){
		UISprite spr = this.gameObject.GetComponent<UISprite> ();
		if (spr != null && LanguageMgr.Instance.CurLanguageType == SystemLanguage.Japanese) {
			spr.transform.localScale *= JPN_SpriteParam.scale;
			spr.transform.localPosition = JPN_SpriteParam.position;
		}
	}
	
	void posJpnFit(){
		if(LanguageMgr.Instance.CurLanguageType == SystemLanguage.Japanese)
		{
			this.transform.localPosition = JPN_Pos;
		}
	}
	/// <summary>
	/// Same flow as lblUsFit, but keyed to Korean and the Kor_ parameters.
	/// </summary>
	void lblKorFit(){
		
		UILabel lbl = this.gameObject.GetComponent<UILabel>();
		if (lbl != null) {
			SVLabelFit lblFit = lbl.GetComponent<SVLabelFit>();
			if (lblFit != null) {
				if (LanguageMgr.Instance.CurLanguageType == SystemLanguage.Korean) 
				{
					lblFit.MaxWidth = Kor_lblParam.Width;
					lblFit.MaxHeight = Kor_lblParam.Heigth;
					lblFit.DesiredFontSize = Kor_lblParam.FontSize;
				}
				lblFit.refresh();
			}
			else {
				if (LanguageMgr.Instance.CurLanguageType == SystemLanguage.Korean) {
					lbl.transform.localScale = new Vector3 (Kor_lblParam.FontSize, Kor_lblParam.FontSize, 1);
				}
			}
		}
	}
	
	void spriteKorFit(){
		UISprite spr = this.gameObject.GetComponent<UISprite> ();
		if (spr != null && LanguageMgr.Instance.CurLanguageType == SystemLanguage.Korean) {
			spr.transform.localScale *= Kor_SpriteParam.scale;
			spr.transform.localPosition = Kor_SpriteParam.position;
		}
	}
	
	void posKorFit(){
		if(LanguageMgr.Instance.CurLanguageType == SystemLanguage.Korean)
		{
			this.transform.localPosition = KOR_Pos;
		}
	}
}
/// <summary>
/// Serializable so Unity stores it on the component. Width and Heigth become SVLabelFit's maximum
/// size, and FontSize is either its desired font size or the fallback scale factor.
/// </summary>
[System.Serializable]
public class LabelFitParam{
	public int Width;
	public int Heigth;
	public int FontSize;
}
/// <summary>
/// scale multiplies the sprite's current localScale, and position replaces its localPosition.
/// </summary>
[System.Serializable]
public class SpriteFitParam{
	public float scale;
	public Vector3 position;
}
