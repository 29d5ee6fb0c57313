/*
 * Saves and loads text files for levels and level backups. GetPath chooses the project's Resources
 * folder or the persistent data folder, then appends the level or backup subfolder, and every file
 * ends in ".txt". Save creates missing folders, can refuse to overwrite, and can back up the old
 * content under a timestamped name before writing. Load reads resources through Resources.Load
 * while playing and from disk otherwise. Failures are logged and reported through return values
 * and two events.
 */
using UnityEngine;
using System.IO;
using System;

public class FileManager : MonoBehaviour {
    static string resourcesPath { get { return Application.dataPath + "/../Assets/Resources"; } }
    static string gamePath { get { return Application.persistentDataPath; } }
    static string levelPath = "LevelSaveFiles";
    static string levelBackupPath = "LevelSaveFiles/Backups";

    public enum DirectoryType {
        ResourcesDirectory,
        GameDirectory
    }

    public enum FileType {
        Level,
        LevelBackup
    }


    /// <summary>
    /// Both events start as empty lambdas, so invoking them with no subscriber does nothing.
    /// </summary>
    public static Action<string, string> ExistsFileNotOverrideEvent = (_saveFilePath, _content) => { }; 
    public static Action<string, string> FileNotExistsEvent = (_saveFilePath, _content) => { };


    /// <summary>
    /// Returns true only when the write succeeds. With overrideOldSave false an existing file is
    /// left alone, ExistsFileNotOverrideEvent fires and false is returned.
    /// </summary>
    public static bool Save(string fileName, string content, FileManager.DirectoryType directoryType, FileManager.FileType fileType = FileType.Level, bool overrideOldSave = true, bool createBackup = false) {
        string path = FileManager.GetPath(directoryType, fileType);
        string filePath = path + "/" + fileName + FileManager.GetExtersion(fileType);

        // Existence is checked before the folder is created, so a new folder always means a new
        // file.
        bool fileExists = File.Exists(filePath);

        if (!Directory.Exists(path)) {
            Directory.CreateDirectory(path);
        }

        //ak sa nema prekryvat a existuje suboro teda sa nebude ani ukladat
        if (fileExists && !overrideOldSave) {
            ExistsFileNotOverrideEvent.Invoke(filePath, content);
            return false;
        }

        if (fileExists) {
            if (overrideOldSave) {
                if (createBackup) {
                    // Saves the old content to the backup folder with a timestamp suffix of
                    // two-digit year, month, day, hour, minute and second. The nested call passes
                    // createBackup false, so it makes no backup of its own.
                    Save(fileName + DateTime.Now.ToString("_yy_MM_dd_H_mm_ss"), Load(fileName, directoryType, fileType), directoryType, FileManager.FileType.LevelBackup, true, false);
                }
            }
        }

        try {
            File.WriteAllText(filePath, content, System.Text.Encoding.UTF8);
        } 
        catch (Exception e) {
            Logger.LogException(e);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the file text, or null when it cannot be read.
    /// </summary>
    public static string Load(string fileName, FileManager.DirectoryType directoryType, FileManager.FileType fileType = FileManager.FileType.Level) {
        string path = FileManager.GetPath(directoryType, fileType) + "/" + fileName + FileManager.GetExtersion(fileType);

        string content = null;
        if (directoryType == FileManager.DirectoryType.ResourcesDirectory && Application.isPlaying) {
            // Resources.Load takes a path without extension under the file type's folder;
            // a missing asset fires FileNotExistsEvent with the full path and the file name.
            TextAsset txtAsset = (TextAsset)Resources.Load((fileType == FileType.LevelBackup ? levelBackupPath : levelPath) + "/" + fileName);
            if (txtAsset != null) {
                content = txtAsset.text;
            } else {
                FileManager.FileNotExistsEvent.Invoke(path, fileName);
            }
        } else {
            try {
                content = File.ReadAllText(path, System.Text.Encoding.UTF8);
            } catch (Exception e) {
                // Read errors are logged and content stays null.
                Logger.LogException(e);
            }
        }
        return content;
    }

    /// <summary>
    /// For example, GameDirectory with LevelBackup gives the persistent data path followed by
    /// "/LevelSaveFiles/Backups".
    /// </summary>
    public static string GetPath(FileManager.DirectoryType directoryType, FileManager.FileType file) {
        string path = null;
        switch (directoryType) {
            case DirectoryType.GameDirectory:
                path = FileManager.gamePath;
                break;
            case DirectoryType.ResourcesDirectory:
                path = FileManager.resourcesPath;
                break;
        }
        switch (file) {
            case FileManager.FileType.Level:
                path += "/" + FileManager.levelPath;
                break;
            case FileManager.FileType.LevelBackup:
                path += "/" + FileManager.levelBackupPath;
                break;
        }
        return path;
    }

    public static string GetExtersion(FileManager.FileType file) {
        return ".txt";
    }
}
