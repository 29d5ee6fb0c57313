/*
 * Shows a local save and a remote save side by side and reports which one the player keeps. The
 * opener passes a Hashtable holding both SaveData objects and a callback under the three key
 * constants. OnOpened fills each SaveInfoGui with the star, character and try counts that
 * SaveHelper computes. Each button calls the callback with its Result and then closes the current
 * popup-layer panel.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ConflictPopup : MenuPanel
{
    public enum Result
    {
        Cancelled,
        KeepLocal,
        KeepRemote
    }

    [Serializable]
    public class SaveInfoGui
    {
        public Text starsText;
        public Text charactersText;
        public Text triesText;
    }

    public const string localSaveData = "localSave";
    public const string remoteSaveData = "remoteSave";
    public const string callbackData = "callback";

    /// <summary>
    /// Starts as an empty lambda, so a button press before OnOpened has assigned a callback calls
    /// nothing.
    /// </summary>
    System.Action<Result> callback = (a) => {};

    public SaveInfoGui localSaveInfo;
    public SaveInfoGui remoteSaveInfo;

    public override void OnOpened(Hashtable data)
    {
        base.OnOpened(data);
        SaveData localSave = (SaveData)data[localSaveData];
        SaveData remoteSave = (SaveData)data[remoteSaveData];
        callback = (Action<Result>)data[callbackData];

        SetupSaveInfo(localSaveInfo, localSave);
        SetupSaveInfo(remoteSaveInfo, remoteSave);
    }

    public override void OnWillClose()
    {
        base.OnWillClose();
        // OnWillClose runs synchronously when CloseCurrent starts, so after a button's result is
        // sent, later presses during the close animation reach only this empty lambda. This also
        // drops the reference to the caller's callback.
        callback = (a) => {};
    }

    public void ButtonKeepLocal()
    {
        callback(Result.KeepLocal);
        ClosePopup();
    }

    public void ButtonKeepRemote()
    {
        callback(Result.KeepRemote);
        ClosePopup();
    }

    public void ButtonCancel()
    {
        callback(Result.Cancelled);
        ClosePopup();
    }

    void ClosePopup()
    {
        MenuSystem.popupLayer.CloseCurrent();
    }

    void SetupSaveInfo(SaveInfoGui gui, SaveData saveData)
    {
        gui.starsText.text = SaveHelper.GetTotalCollectedStars(saveData).ToString();
        gui.charactersText.text = SaveHelper.GetCollectedCharactersCount(saveData).ToString();
        gui.triesText.text = SaveHelper.GetTotalTriesCount(saveData).ToString();
    }
}
