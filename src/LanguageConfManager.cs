/*
 * Loads localized strings from an XML TextAsset into LanguageConfList during Start. It then
 * registers GetLanguageStrByKey with SVPlugin.GetLanguageValue, and removes it again in OnDestroy.
 * Lookups pick a column from LanguageMgr.Instance.CurLanguageType, so LanguageMgr must exist
 * first. readText parses an alternative line format, "key = zh | en | ja | ko", into the same
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanguageConfManager : MonoBehaviour
{		
		
	public static LanguageConfManager Instance;

	public TextAsset Language_Conf_Text;
	
	public List<LanguageConf> LanguageConfList = new List<LanguageConf> ();


	void Awake ()
	{
		// Set in Awake so other components can reach Instance before this component's Start runs,
		// although the list stays empty until Start.
		Instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		readTextXml ();
		SVPlugin.GetLanguageValue += new SVPlugin.GetLanguageValueHandle (LanguageConfManager.Instance.GetLanguageStrByKey);
	}
	
	void OnDestroy ()
	{
		// A new delegate built from the same instance and method compares equal, so this removes
		// the one added in Start.
		SVPlugin.GetLanguageValue -= new SVPlugin.GetLanguageValueHandle (LanguageConfManager.Instance.GetLanguageStrByKey);
	}
	private void readTextXml() {
		XMLParser xmlParser = new XMLParser(); 
		XMLNode rootNode = xmlParser.Parse(Language_Conf_Text.text);
		// Each LanguageConf element under the first ArrayOfLanguageConf becomes one entry. Nothing
		// stops a key from appearing more than once.
		XMLNodeList nodeList = rootNode.GetNodeList("ArrayOfLanguageConf>0>LanguageConf");
		for (int i = 0; i < nodeList.Count; ++i) {
			XMLNode node = nodeList[i] as XMLNode;			
			LanguageConf Conf = LanguageConf.Load(node);
			LanguageConfList.Add(Conf);
		}
	}
	private void readText() {
				
		if (Language_Conf_Text == null) {
			return;
		}
		
		string[] lines = Language_Conf_Text.text.Split ('\n');
		
		foreach (string line in lines) {
			// The '\r' is trimmed so files with CRLF line endings parse. Lines without '=' are
			// skipped.
			string[] keyValue = line.TrimEnd ('\r').Split ('=');
			if (keyValue != null && keyValue.Length > 1) {
				LanguageConf msg = new LanguageConf ();
				msg.key = keyValue [0].Trim ();
				string[] valueArray = keyValue [1].Split ('|');
				// At least three '|' fields are required; the fourth, Korean, is optional and
				// defaults to empty.
				if (valueArray!=null&&valueArray.Length>=3) {
					msg.chineseStr = valueArray [0].Trim ();
					msg.englishStr = valueArray [1].Trim ();
					msg.japaneseStr = valueArray [2].Trim ();
					if (valueArray.Length >= 4) {
						msg.koreanStr = valueArray [3].Trim ();
					} else {
						msg.koreanStr = string.Empty;
					}
					LanguageConfList.Add (msg);
				} else {
					LtLog.Error("read Text Error："+msg.key);
				}			

			}
		}
		
	}
	/// <summary>
	/// Scans the whole list, so when a key repeats, the last entry wins. An unknown key returns an
	/// empty string.
	/// </summary>
	public string GetLanguageStrByKey (string key)
	{				
		 
		string LanguageStr = string.Empty;
		
		SystemLanguage CurrenLanguageType = LanguageMgr.Instance.CurLanguageType;
		if (CurrenLanguageType == SystemLanguage.Chinese) {
			foreach (LanguageConf LanguageKV in LanguageConfList) {
				if (LanguageKV.key == key)
					LanguageStr = LanguageKV.chineseStr;
			}
		} else if (CurrenLanguageType == SystemLanguage.ChineseTraditional) {
			foreach (LanguageConf LanguageKV in LanguageConfList) {
				if (LanguageKV.key == key)
					LanguageStr = LanguageKV.chineseTraditionalStr;
			}
		} else if (CurrenLanguageType == SystemLanguage.Japanese) {
			foreach (LanguageConf LanguageKV in LanguageConfList) {
				if (LanguageKV.key == key)
					LanguageStr = LanguageKV.japaneseStr;
			}
		} else if (CurrenLanguageType == SystemLanguage.Korean) {
			foreach (LanguageConf LanguageKV in LanguageConfList) {
				if (LanguageKV.key == key)
					LanguageStr = LanguageKV.koreanStr;
			}
		} else {
			foreach (LanguageConf LanguageKV in LanguageConfList) {
				if (LanguageKV.key == key)
					LanguageStr = LanguageKV.englishStr;
			}
		}
		return LanguageStr;
	}
	
	/// <summary>
	/// Like GetLanguageStrByKey, but for a given language. This method has no ChineseTraditional
	/// case, so that language gets englishStr here.
	/// </summary>
	public string GetStrByLanguage (string key, SystemLanguage language)
	{
		string LanguageStr = string.Empty;
		if (language == SystemLanguage.Chinese) {
			foreach (LanguageConf LanguageKV in LanguageConfList) {
				if (LanguageKV.key == key)
					LanguageStr = LanguageKV.chineseStr;
			}
		} else if (language == SystemLanguage.Japanese) {
			foreach (LanguageConf LanguageKV in LanguageConfList) {
				if (LanguageKV.key == key)
					LanguageStr = LanguageKV.japaneseStr;
			}
		} else if (language == SystemLanguage.Korean) {
			foreach (LanguageConf LanguageKV in LanguageConfList) {
				if (LanguageKV.key == key)
					LanguageStr = LanguageKV.koreanStr;
			}
		} else {
			foreach (LanguageConf LanguageKV in LanguageConfList) {
				if (LanguageKV.key == key)
					LanguageStr = LanguageKV.englishStr;
			}
		}
		return LanguageStr;
		
	}


}

public class LanguageConf
{
	
	public string key = string.Empty;
	public string chineseStr = string.Empty;
	public string chineseTraditionalStr = string.Empty;
	public string englishStr = string.Empty;
	public string japaneseStr = string.Empty;
	public string koreanStr = string.Empty;		

		
		/// <summary>
		/// Each field takes the _text of the first child element with that name. A missing element
		/// leaves the field as an empty string.
		/// </summary>
		internal static LanguageConf Load (XMLNode node)
		{
				LanguageConf result = new LanguageConf ();
		
				XMLNodeList nodeList = node.GetNodeList ("key");
		
				if (nodeList != null && nodeList.Count > 0) {
						result.key = (nodeList [0] as XMLNode).GetValue ("_text");
				}
		
				nodeList = node.GetNodeList ("chineseStr");
				
				if (nodeList != null && nodeList.Count > 0) {
						result.chineseStr = (nodeList [0] as XMLNode).GetValue ("_text");
				}
		
		nodeList = node.GetNodeList ("chineseTraditionalStr");
		
		if (nodeList != null && nodeList.Count > 0) {
			result.chineseTraditionalStr = (nodeList [0] as XMLNode).GetValue ("_text");
		}
				nodeList = node.GetNodeList ("englishStr");
				
				if (nodeList != null && nodeList.Count > 0) {
						result.englishStr = (nodeList [0] as XMLNode).GetValue ("_text");
				}
				
				nodeList = node.GetNodeList ("japaneseStr");
				
				if (nodeList != null && nodeList.Count > 0) {
						result.japaneseStr = (nodeList [0] as XMLNode).GetValue ("_text");
				}
				
				nodeList = node.GetNodeList ("koreanStr");
				
				if (nodeList != null && nodeList.Count > 0) {
						result.koreanStr = (nodeList [0] as XMLNode).GetValue ("_text");
				}
				return result;
		}
}
