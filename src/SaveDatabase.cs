/*
 * Keeps the game's SaveData as encrypted JSON in internal storage, with a backup file, and syncs
 * it with a cloud save. Awake prepares the paths, moves Kindle saves from external storage to
 * internal, and writes an empty save if none exists. The SaveData getter loads the data lazily and
 * caches it. Save hands a snapshot to a background thread that writes it at most once per second,
 * and OnDestroy flushes any pending change. saveLock guards the shared fields and file reads
 * across the main thread and the worker thread.
 */
using UnityEngine;
using System.IO;
using System;
using System.Threading;
using System.Security.Cryptography;


public class SaveDatabase : MonoBehaviour 
{
	/// <summary>
	/// Used as the file name in both the internal and external directories, and also as the
	/// PlayerPrefs key that Load checks.
	/// </summary>
	public const string saveFileName = "saveData";
	public const string backupFileName = "saveData_backup";
	
	private string saveFile;
	private string backupSaveFile;
	private string internalStoragePath;
	private string externalStoragePath;
	private string persistentDataPath;
	
	private FullSerializer.fsSerializer serializer;
	
	/// <summary>
	/// Cached result of the SaveData getter; null means the next access loads from storage.
	/// </summary>
	private SaveData saveData = null;
	
	/// <summary>
	/// Created by the first Save call and kept for the component's lifetime.
	/// </summary>
	private Thread saveThread = null;
	
	/// <summary>
	/// Object built by new SaveData(...) at Save time; the worker serializes this one, not
	/// saveData.
	/// </summary>
	private volatile SaveData save;
	private volatile bool saveNeeded = false;
	private volatile bool destroyed = false;
	/// <summary>
	/// Monitor locks are re-entrant, so LoadContentFromFile can lock again while Load or the getter
	/// already holds this lock.
	/// </summary>
	private volatile System.Object saveLock = new object();
	
	/// <summary>
	/// The serializer must exist before CreateEmptySaveOnDisk serializes, and the paths must be set
	/// before migration or the existence check.
	/// </summary>
	private void Awake() 
	{
		Logger.Log ("-- SaveDatabase Awake --");
		
		serializer = new FullSerializer.fsSerializer();
	
		SetupStoragePaths();
		
		// Migration runs before the existence check, so a save moved in from external storage
		// counts as found.
		if (PlatformChecker.PlatformType == PlatformTypes.Kindle)
			CopyFromExternalToInternalIfNeeded();
		
		if (!File.Exists(this.saveFile))
		{
			Logger.Log("Save file not found, creating empty save.");
			CreateEmptySaveOnDisk();
		}
	}

	private void SetupStoragePaths()
	{
		internalStoragePath = AndroidStorage.GetInternalStoragePath();
		Logger.Log("Internal path:"+internalStoragePath);
		externalStoragePath = AndroidStorage.GetExternalStoragePath();
		Logger.Log("External path:"+externalStoragePath);
		persistentDataPath = Application.persistentDataPath;
		Logger.Log("Unity path:"+persistentDataPath);
		
		this.saveFile = Path.Combine(this.internalStoragePath, saveFileName);
		this.backupSaveFile = Path.Combine(this.internalStoragePath, backupFileName);
	}
	
	private void CopyFromExternalToInternalIfNeeded()
	{
		string sdCardSaveFile = Path.Combine(this.externalStoragePath, SaveDatabase.saveFileName);
		string internalSaveFile = Path.Combine(this.internalStoragePath, SaveDatabase.saveFileName);
		string sdCardBackupSaveFile = Path.Combine(this.externalStoragePath, SaveDatabase.backupFileName);
		string internalBackupSaveFile = Path.Combine(this.internalStoragePath, SaveDatabase.backupFileName);
		
		Logger.Log("Save file is probably external");
		try
		{
			// Skipped when both paths are the same string, because MoveSaveIfNeeded deletes the
			// source afterwards and would remove the only copy.
			if (File.Exists(sdCardSaveFile) && sdCardSaveFile != internalSaveFile)
			{
				MoveSaveIfNeeded(sdCardSaveFile, internalSaveFile);
			}
			
			if (File.Exists(sdCardBackupSaveFile) && sdCardBackupSaveFile != internalBackupSaveFile)
			{
				MoveSaveIfNeeded(sdCardBackupSaveFile, internalBackupSaveFile);
			}
		}
		catch (Exception e)
		{
			Logger.LogException(e);
		}
	}
	
	/// <summary>
	/// The external copy replaces the internal one only when its freshness is strictly higher. For
	/// example, external 60000 against internal 75000 keeps the internal file. The external file is
	/// deleted in both cases, but only if no read or parse threw first.
	/// </summary>
	private void MoveSaveIfNeeded(string externalFile, string internalFile)
	{
		Logger.Log("Moving save from "+externalFile+" to "+internalFile);
		string externalData = LoadContentFromFile(externalFile);
		Logger.Log("content: " + externalData);
		SaveData save = Deserialize(externalData);
		if (File.Exists(internalFile))
		{
			Logger.Log(internalFile+" already exists");
			string internalData = LoadContentFromFile(internalFile);
			SaveData internalSave = Deserialize(internalData);
			
			if (SaveHelper.GetSaveFreshness(save) > SaveHelper.GetSaveFreshness(internalSave))
			{
				SaveContentToFile(internalFile, externalData);
			}
		}
		else
		{
			Logger.Log(internalFile+" does not exists");
			SaveContentToFile(internalFile, externalData);
		}
		
		File.Delete(externalFile);
	}

	public SaveData SaveData
	{
		get
		{
			// The lock keeps the main thread and the worker from both loading and replacing
			// saveData.
			lock (saveLock)
			{
				if (saveData == null)
				{
					saveData = Load();
				}
			}
			return saveData;
		}
	}
	
	/// <summary>
	/// A PlayerPrefs entry under saveFileName takes priority, and the files are not read then.
	/// Otherwise the main file is read, and if that throws the backup is read; if the backup also
	/// throws, the exception leaves Load.
	/// </summary>
	public SaveData Load()
	{
		SaveData save = CreateEmptySave();
		string json = PlayerPrefs.GetString(saveFileName, "nodata");
		if (json != "nodata")
		{
			save = SaveConverter.Load();
		}
		else if (json == "nodata")
		{
			try
			{
				lock (saveLock)
				{
					string content = LoadContentFromFile(saveFile);
					save = Deserialize(content);
				}
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				lock (saveLock)
				{
					string content = LoadContentFromFile(backupSaveFile);
					save = Deserialize(content);
				}
			}
		}
		return save;
	}
	
	
	public void Save()
	{
		Logger.Log ("local it is.");
		Save(SaveData);
	}
	
	/// <summary>
	/// Only the first call creates the worker; every call then sets the snapshot, the cache and the
	/// flag under the lock. The caller's object becomes the cached saveData.
	/// </summary>
	public void Save(SaveData save)
	{ 
		int freshness = SaveHelper.GetSaveFreshness(save);
		Logger.Log("SaveDatabase.Save() "+freshness);
		
		if (saveThread == null)
		{
			this.save = new SaveData(save);
			saveNeeded = true;
			saveThread = new Thread(SaveOnOtherThread);
			saveThread.Start();
		}
		
		lock (saveLock)
		{
			this.save = new SaveData(save);
			saveData = save;
			saveNeeded = true;
		}
	}
	
	/// <summary>
	/// Polling once a second means several Save calls within that second produce one write of the
	/// latest snapshot. The loop ends on the first check after destroyed is set.
	/// </summary>
	private void SaveOnOtherThread()
	{
		while (!destroyed)
		{
			WritePendingSave();
			Thread.Sleep(1000);
		}
	}

	// Writes the latest save if one is waiting; one that cannot be serialized is dropped and the
	// thread goes on with the next change, one that cannot be written is tried again.
	private void WritePendingSave()
	{
		lock (saveLock)
		{
			if (saveNeeded)
			{
				saveNeeded = false;
				
				string content = string.Empty;
				try
				{
					content = Serialize(save);
					SaveContentToFile(saveFile, content);
				}
				catch (Exception e)
				{
					Logger.LogException(e);
					saveNeeded = content != string.Empty;
				}
				
				if (content == string.Empty)
					return;
				
				// Content reaches this point even when the main write threw, because only empty
				// content returns early. The backup is overwritten only with text that parses back
				// into a SaveData.
				try
				{
					Deserialize(content);
					SaveContentToFile(backupSaveFile, content);
				}
				catch (Exception e)
				{
					Logger.LogException(e);
				}
			}
		}
	}

	// The last change is written before the next scene's database reads the file.
	void OnDestroy()
	{
		// Setting destroyed first stops the worker loop. Taking the lock inside WritePendingSave
		// waits for any write already in progress on the worker.
		destroyed = true;
		WritePendingSave();
	}
	
	/// <summary>
	/// syncResult receives true when the cloud copy was adopted or the local upload succeeded. It
	/// receives false when the cloud load fails, the local save cannot be exported, or the upload
	/// fails.
	/// </summary>
	public void Syncronize(Action<bool> syncResult)
	{
		Logger.Log("Syncronize Start");
		
		//Cloud save
		Logger.Log ("CloudSave.Load;");
		PluginManager.Instance.CloudSave.Load("save", delegate(CloudSave.LoadResult loadResult) 
            {
                Logger.Log("CloudSave loadresult: " + loadResult.Success + " " + loadResult.error);
                if (loadResult.Success)
                {
                    // Unreadable cloud data counts as an empty save with freshness 0, so the local
                    // save is uploaded over it.
                    SaveData cloudSave = ImportFromByteArray(loadResult.data.data);
                    if (cloudSave == null)
                        cloudSave = SaveData.CreateEmpty();

                    bool copyFromCloud = false;
                    Logger.Log("--- Determining cloud save freshness ---");
                    int cloudFreshness = SaveHelper.GetSaveFreshness(cloudSave);
                    Logger.Log("Cloud save freshness: " + cloudFreshness);

                    Logger.Log("--- Determining local save freshness ---");
                    int localFreshness = SaveHelper.GetSaveFreshness(this.SaveData);
                    Logger.Log("Local save Freshness: " + localFreshness);

                    if (cloudSave != null)
                    {
                        // Ties favour the local save, which is then uploaded.
                        if (cloudFreshness > localFreshness)
                        {
                            copyFromCloud = true;
                        }
                    }
                    Logger.Log("Cloud overwrites local: " + copyFromCloud);
                    
                    if (copyFromCloud)
                    {
                        Logger.Log("Cloud it is.");
                        // Makes the cloud save the cached data and queues it for the worker to
                        // write to disk.
                        Save(cloudSave);
                        if (syncResult != null)
                            syncResult(true);
                    }
                    else //upload to cloud
                    {
                        byte[] localSaveBytes = ExportToByteArray(this.SaveData);
                        if (localSaveBytes != null) //local to cloud
                        {
                            CloudSaveData data = new CloudSaveData();
                            data.id = "save";
                            data.name = "Save Data";
                            data.description = "Save Data";
                            data.lastModifiedTimestamp = System.DateTime.Now.Ticks;
                            data.data = localSaveBytes;
                            Logger.Log("CloudSave.Save");
                            PluginManager.Instance.CloudSave.Save("save", data, delegate(CloudSave.SaveResult saveResult) 
                            {
                                Logger.Log("CloudSave Saveresult: " + saveResult.success + " " + saveResult.error);
                                    
                                if (syncResult != null)
                                    syncResult(saveResult.success);
                            }
                            );
                        }
                        else
                        {
                            if (syncResult != null)
                                syncResult(false);
                        }
                    }
                }
                else
                {
                    if (syncResult != null)
                        syncResult(false);
                }
			}
        );
	}
	
	/// <summary>
	/// Returns null on failure; Syncronize checks for that before uploading.
	/// </summary>
	private byte[] ExportToByteArray(SaveData save)
	{
		try
		{
			string backupContent = Serialize(save);
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(backupContent);
			return bytes;
		}
		catch (Exception e)
		{
			Logger.LogError("Exception in ExportToByteArray");
			Logger.LogException(e);
			return null;
		}
	}
	private SaveData ImportFromByteArray(byte[] byteArray)
	{
		try
		{
			string content = System.Text.Encoding.UTF8.GetString(byteArray);
			SaveData save = Deserialize(content);
			return save;
		}
		catch (Exception e)
		{
			Logger.LogError("Exception in ImportFromByteArray");
			Logger.LogException(e);
			return null;
		}
	}

	/// <summary>
	/// Both the parse result and the deserialize result go through AssertSuccess. The catch blocks
	/// in Load, MoveSaveIfNeeded and WritePendingSave handle a failed result.
	/// </summary>
	private SaveData Deserialize(string content)
	{
		FullSerializer.fsData data;
		FullSerializer.fsResult r = FullSerializer.fsJsonParser.Parse(content, out data);
		r.AssertSuccess();
		
		SaveData save = null;
		r = serializer.TryDeserialize (data, ref save);
		r.AssertSuccess();
		return save;
	}
	
	private string Serialize(SaveData save)
	{
		FullSerializer.fsData serializedData;
		serializer.TrySerialize(save, out serializedData).AssertSuccess();
		return FullSerializer.fsJsonPrinter.CompressedJson(serializedData);
	}
	
	/// <summary>
	/// The file holds Encrypt's Base64 text. A failed decryption yields null here, because
	/// FixKeyEncryptor logs the error and returns null instead of throwing.
	/// </summary>
	private String LoadContentFromFile(String saveFile)
	{
		string content = null;
		string decrypted = null;
		lock (saveLock)
		{
			content = File.ReadAllText(saveFile, System.Text.Encoding.UTF8);
			decrypted = FixKeyEncryptor.Decrypt(content);
		}
		return decrypted;
	}
	private void SaveContentToFile(String saveFile, String content)
	{
		string encrypted = FixKeyEncryptor.Encrypt(content);
		File.WriteAllText(saveFile, encrypted, System.Text.Encoding.UTF8);
	}	
	
	/// <summary>
	/// Only the main file is reset; the backup file is left as it was.
	/// </summary>
	public void CreateEmptySaveOnDisk()
	{
		// a change still waiting to be written would bring the old progress back
		lock (saveLock) saveNeeded = false;
		
		// save new save to disk
		SaveData save = CreateEmptySave();
		string json = Serialize(save);
		SaveContentToFile(saveFile, json);
		
		saveData = null; // force save to be loaded on next call of SaveData getter
	}
	
	public SaveData CreateEmptySave()
	{
		Logger.Log("CreateEmptySave");
		SaveData save = SaveData.CreateEmpty();
		return save;
	}
}
