/*
 * Builds one shared prototype-data dictionary when loading, and exposes currency settings as
 * static lookups. Load fills the dictionary either from downloaded files or from bundled text
 * assets. Each source is deserialized and merged key by key, so a later source overwrites an
 * earlier one with the same key. Awake runs base setup and then an editor-data override, logging
 * any exception instead of letting it escape. OnDestroy empties and drops the dictionary and the
 * search caches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

public class GameProtoDatabase : SVProtoDatabase
{
	// CALLBACKS ////////////////////////////////////////////////////////////////

	#region Callbacks

	private void Awake()
	{
		base.Awake();

		// engine refaktoring k3295: specific override
		try {
			ProtoEditorData.getInstance().GameRunCallOverride();
		} catch (Exception exc) {
			LtLog.Error(exc.Message);
			LtLog.Error(exc.StackTrace);
		}
	}

	#endregion // Callbacks

	// PUBLIC API ///////////////////////////////////////////////////////////////

	#region PublicAPI

	public static string GetHardCostCurrencyName()
	{
		return (string) GetSetting("HardCostCurrency");
	}

	public static string GetSoftCostCurrencyName()
	{
		return (string) GetSetting("SoftCostCurrency");
	}

	public static string GetSpecialCostCurrencyName()
	{
		return (string) GetSetting("SpecialCostCurrency");
	}


	public static string[] GetSpecialCostCurrencyNames()
	{
		char[] sep = {';'};
		string nm = (string) GetSetting("SpecialCostCurrencyNames");
		// Splitting on ';' turns "A;B" into ["A","B"]; an empty setting yields one empty entry,
		// and doubled separators give empty entries.
		return nm.Split(sep);
	}

	public static bool IsSpecialCurrency(string currency)
	{
		string [] spCs = GetSpecialCostCurrencyNames();
		// This is a linear, case-sensitive ordinal comparison that is re-split on every call.
		for (int ii = 0; ii < spCs.Length; ii++)
		{
			if (currency == spCs[ii]) return true;
		}

		return false;
	}

	#endregion // PublicAPI

	// PRIVATE API //////////////////////////////////////////////////////////////

	#region PrivateAPI

	protected override void Load()
	{
		_protoDB = new ProtoDatabase();
		// _datas and _protoDB.datas refer to the same dictionary instance, so LoadBytes fills
		// both.
		_datas = _protoDB.datas = new Dictionary<string, ProtoData>();

		_cachedSearches = new Dictionary<Type, IDictionary>();
		_cachedSOSearches = new Dictionary<Type, IDictionary>();
		
		// Downloaded databases take full precedence; bundled assets are read only when no download
		// paths exist.
		if (SVAssetManager.DownloadedProtoDBPaths.Count > 0)
		{
			foreach(string path in SVAssetManager.DownloadedProtoDBPaths)
			{
				byte[] bytes = File.ReadAllBytes(path);
				LoadBytes(path, SVBlobIO.doDecode(bytes));
			}
		}
		else
		{
			LoadAsset("ProtoDB/ProtoDB");
			// Probes Event001 to Event998 in order and stops at the first missing one; if Event003
			// is absent, Event004 is never tried even if it exists.
			for (int i = 1; i < 999; ++i)
			{
				if (!LoadAsset(string.Format("ProtoDB/Event{0:D3}", i)))
					break;
			}
		}
		// Runs only after every source has been merged.
		GameExperimentOverrideManager.Initialize();
	}

	private bool LoadAsset(string assetName)
	{
		TextAsset asset = SVAssetManager.Load<TextAsset>(assetName);
		// A missing asset returns false, which is what ends the event probing loop.
		if (asset == null)
			return false;

		LoadBytes(assetName, asset.bytes);
		return true;
	}

	private void LoadBytes(string filename, byte[] fileBytes)
	{
		MemoryStream stream = new MemoryStream(fileBytes);
		var serializer2 = new SVProtoSerializer2();
		var database = serializer2.Deserialize(stream, null, typeof(ProtoDatabase)) as ProtoDatabase;
		foreach (var data in database.datas)
		{
			// Uses indexer assignment, not Add, so duplicate keys do not throw and the last file
			// loaded wins.
			_datas[data.Key] = data.Value;
		}
	}
	
	private void OnDestroy()
	{
		_protoDB.datas.Clear();
		_datas.Clear();
		_cachedSearches.Clear();
		_cachedSOSearches.Clear();
		_cachedSearches = null;
		_cachedSOSearches = null;
		_datas = null;
		_protoDB = null;
	}

	private void OnApplicationQuit()
	{
	}

	#endregion // PrivateAPI
}
