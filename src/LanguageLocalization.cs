/*
 * Fills this object's UILabel with the localized string for Key, and fills its UISprite with a
 * sprite named by that string. The awake flag decides whether this happens in Awake or in Start.
 * Setting the key property applies a new key right away.
 */
using CYRINO.Dravalin;
using UnityEngine;

public class LanguageLocalization : MonoBehaviour
{
		
				public string Key;
				public bool awake = false;
				UILabel m_Label;
				UISprite m_Sprite;
				bool SpritePixel = true;

				public void Awake()
				{
					if(awake)
						Init();
				}
	
				// Use this for initialization
				void Start ()
				{
		if(!awake)
					Init();
				}

		void Init()
		{
			// An empty Key skips the update, leaving the text as authored.
			if (Key != "") {
							UpdateMsg (Key);
					}
		}

				public string key {

						// The new key is applied but not stored in Key.
						set {
				
								UpdateMsg (value);
						}
				}

				void UpdateMsg (string key)
				{
				
						m_Label = gameObject.GetComponent <UILabel> ();
						m_Sprite = gameObject.GetComponent <UISprite> ();
						if (m_Label!=null) {
								m_Label.text = LanguageConfManager.Instance.GetLanguageStrByKey (key);
						}
						if (m_Sprite != null) {
								// For sprites, the localized string is the sprite name, and the
								// atlas is found from that name.
								string spriteName = LanguageConfManager.Instance.GetLanguageStrByKey (key);
								m_Sprite.spriteName = spriteName;
				m_Sprite.atlas = SVUIManager.Instance.GetAtlasForSpriteName(spriteName);
								if (SpritePixel)
										m_Sprite.MakePixelPerfect ();
									
						}
				}

}
