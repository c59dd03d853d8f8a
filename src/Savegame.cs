/*
 * Persists every registered ISavedata object into one RC4-encrypted file. Classes register with
 * AddClass under a unique saveId. Load decrypts the file, splits it into id/data pairs and hands
 * each class its string; when no file exists, it gives each class '\0' and an empty string
 * instead. Save refuses to run until Load has run, gathers each class's string, writes the version
 * character plus the ciphertext to temp.sv, then swaps that file in for the savegame.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;
using System.Text;

public class SavegameData
{
	public int		id;
	public string	data;
	public SavegameData(int _id, string _data)
	{
		id		= _id;
		data	= _data;
	}
}


public class Savegame : MonoBehaviour {
	
	public static char			dataVersion		= '1';

	public 		string			savegameName	= string.Empty;
	public 		string			savegameKey		= string.Empty;
	
	public 	static	bool		loaded			{get; protected set;}
	
	public static Savegame instance;
	
	/// <summary>
	/// Created lazily in AddClass, so registration works even before this component's Awake.
	/// </summary>
	private static List<ISavedata>		saveClasses;
	
	private static List<SavegameData>	savedata;
	
	private void Awake()
	{
		instance	= this;
		
		savedata	= new List<SavegameData>();
		
		// The file actually used is the configured name plus "_free".
		instance.savegameName += "_free";
	
		loaded = false;
	}
	
	private void Start()
	{
	}
	
	private void Update()
	{	
	}
	
	public static void Load()
	{
		Debug.Log("LOAD!!!");

		savedata = new List<SavegameData>();

		// New Savegame
		if( !File.Exists(Game.GetPath(instance.savegameName)) )
		{
			for( int i = 0; i < saveClasses.Count; ++i )
			{
				saveClasses[i].SetSaveData('\0', string.Empty);
			}
		}
		// load from File
		else
		{
			RC4Engine rc4 = new RC4Engine(instance.savegameKey);

			// read encyrpted text
			string			strCrypted;
			using( StreamReader read = new StreamReader(Game.GetPath(instance.savegameName), Encoding.Unicode) )
			{
				strCrypted	= read.ReadToEnd();
			}

			// Drops the version character that Save writes unencrypted in front of the ciphertext.
			rc4.CryptedText = strCrypted.Remove(0, 1);

			rc4.Decrypt();
			
			// devide data into save entries
			string[] arLines = rc4.InClearText.Split('\n');

			// Lines alternate id and data, and the trailing newline from Save leaves one extra
			// empty element that the halving discards: two entries give five elements, and 5 >> 1
			// = 2. Data strings must not contain '\n'.
			int numSaves = arLines.Length >> 1;
			for( int i = 0; i < numSaves; ++i )
			{
				savedata.Add(new SavegameData(Convert.ToInt32(arLines[(i << 1)]), arLines[(i << 1) + 1]));
			}
			
			// Every class is handed the current dataVersion, not the character read from the file.
			instance.DistributeSaveData();
		}
		
		loaded = true;
	}
	
	public static void Save()
	{
		if( !loaded )
		{
			Debug.Log("NO SAVE, CAUSE NOT LOADED!!!");
			return;
		}
		
		// Backup & Replace Savegame
	
		Debug.Log("SAVE!!!");

		// 1. Save File in temp.sv (incl. Current Version)
		FileInfo filTemp = new FileInfo(Game.GetPath("temp.sv"));
		RC4Engine rc4 = new RC4Engine(instance.savegameKey);

		if( filTemp.Exists )
		{
			filTemp.Delete();
		}		
		
		// Encoding.Unicode matches the reader in Load.
		using(StreamWriter	w = new StreamWriter(Game.GetPath("temp.sv"), false, Encoding.Unicode) )
		{			
			// Version
			w.Write(dataVersion);
			// Data
			instance.CollectSaveData();

			string strDatas = string.Empty;
			foreach( SavegameData data in savedata )
			{
				// struct -> string (id, then data)
				strDatas += data.id.ToString() + "\n" + data.data + "\n";
			}
			
			// Encrypted Data
			rc4.InClearText = strDatas;
			rc4.Encrypt();

			w.Write(rc4.CryptedText);
		}
		
		// 4. Replace savegame
		FileInfo filSave = new FileInfo(Game.GetPath(instance.savegameName));
		// The old save is deleted first because File.Move throws if the destination exists.
		if( filSave.Exists )
		{
			filSave.Delete();
		}
		
		File.Move(Game.GetPath("temp.sv"), Game.GetPath(instance.savegameName));
	}
	
	public static void AddClass(ISavedata _classInstance)
	{
		if( saveClasses == null )
		{
			saveClasses = new List<ISavedata>();
		}

		// known error: just one class of each sort (EVER)
		foreach( ISavedata savedatum in saveClasses )
		{
			if( savedatum.saveId == _classInstance.saveId )
			{
				Debug.LogError("Savegame: id of " + _classInstance.ToString() + " is identical to " + savedatum.ToString());
				return;
			}
		}

		saveClasses.Add(_classInstance);
	}
	
	private void CollectSaveData()
	{
		foreach(ISavedata sdclass in saveClasses)
		{
			// Upserts each class's string into savedata by id.
			SetSaveData(sdclass.saveId, sdclass.GetSaveData());
		}
	}
	
	private void DistributeSaveData()
	{
		foreach(ISavedata sdclass in saveClasses)
		{
			sdclass.SetSaveData(dataVersion, GetSaveData(sdclass.saveId));
		}
	}
	
	private void SetSaveData(int _id, string _data)
	{
		foreach( SavegameData data in savedata )
		{
			if( data.id == _id )
			{
				data.data = _data;
				return;
			}
		}
		
		savedata.Add(new SavegameData (_id, _data));
	}
	
	private string GetSaveData(int _id)
	{
		foreach( SavegameData data in savedata )
		{
			if( data.id == _id )
			{
				return data.data;
			}
		}

		Debug.LogError("No SaveData found for " + _id);
		// An unknown id yields an empty string, which Progress and Tutorial treat as having no
		// data.
		return string.Empty;
	}
	
	/// <summary>
	/// Loads only on the first call, and returns true exactly when that load happened.
	/// </summary>
	public static bool StartGame()
	{
		if( !loaded )
		{
			Load();
			
			return true;
		}
		else
		{
			return false;
		}
	}
}	
