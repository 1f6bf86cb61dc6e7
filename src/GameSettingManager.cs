/*
 * Keeps a static pointer to the most recently awakened instance and a dictionary of ProtoSetting
 * entries. The dictionary is re-fetched from the proto database on game-load and on added-entity
 * notifications. Static getters parse string settings as floats, and OnDestroy unsubscribes and
 * drops the dictionary.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class GameSettingManager : MonoBehaviour
{
	public static GameSettingManager instance;
	public Dictionary<string, ProtoSetting> allSettingDic;

	// Callbacks/MonoBehaviour methods

	void Awake()
	{
		instance = this;
		
		SVEngineNotifications.GameDidLoad += GameDidLoad ;

		SVEntityChunkManager.LoadAddedEntitiesComplete += OnEntitiesLoaded;
	}

	void GameDidLoad ()
	{
		allSettingDic = SVProtoDatabase.GetDataByType<ProtoSetting>(true);
	}

	void OnEntitiesLoaded()
	{
		allSettingDic = SVProtoDatabase.GetDataByType<ProtoSetting>(true);
	}

	void Start ()
	{
	}

	/*
	 * 	Método que recupta o Setting desejado na planilha;
	 * */

	private float cameraPinchSpeed;

	public ProtoSetting Get(string key)
	{
		// Throws if the key is absent, and fails if neither load notification has fired yet.
		return allSettingDic[key];
	}

	public static float GetOthSize(MarketLevel marketLevel)
	{
		// The key is the enum member's name, and the invariant culture parses "1.5" as 1.5f on any
		// device locale.
		return Convert.ToSingle(instance.allSettingDic[marketLevel.ToString()].stringValue, System.Globalization.CultureInfo.InvariantCulture);
	}

	public static float GetCameraPinchSpeed
	{
		get
		{
			// Zero serves as the "not read yet" marker, so a setting whose value is 0 is parsed
			// again on every access.
			if (instance.cameraPinchSpeed == 0f)
			{
				instance.cameraPinchSpeed = Convert.ToSingle(instance.allSettingDic["Market_Camera_PinchSpeed"].stringValue, System.Globalization.CultureInfo.InvariantCulture);
			}
			return instance.cameraPinchSpeed;
		}
	}

	private void OnDestroy()
	{
		SVEntityChunkManager.LoadAddedEntitiesComplete -= OnEntitiesLoaded;
		SVEngineNotifications.GameDidLoad -= GameDidLoad;
		
		if( this != null && allSettingDic != null ) {
			allSettingDic.Clear ();
			allSettingDic = null;
		}
	}
}
