/*
 * Picks the UI language when the object wakes: the device language, with plain and Simplified
 * Chinese both mapped to Chinese. A saved locale pick overrides it. The object survives scene
 * loads.
 */
using CYRINO.Dravalin.ZLocalization;
using UnityEngine;

public class LanguageMgr : MonoBehaviour
{
	public static LanguageMgr Instance;
	
	public SystemLanguage CurLanguageType = SystemLanguage.Chinese;
	

	private void Awake ()
	{
		if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified) {
			CurLanguageType = SystemLanguage.Chinese;
		} else {
			CurLanguageType = Application.systemLanguage;
		}
		if (PlayerPrefs.HasKey (ZLocManager.PickedLocaleKey)) {
			// When the picked-locale key exists, the language comes from
			// ZLocManager.DefaultLocale.
			CurLanguageType = ZLocManager.LanguageOf (ZLocManager.DefaultLocale);
		}
		DontDestroyOnLoad (gameObject);
		Instance = this;
	}
	
	void OnDestroy(){
		Instance = null;
	}

}
