/*
 * Adapts a Google Play player record to PlayerData. Id and name come straight from the record, and
 * the profile picture is fetched from its high-resolution avatar URL through DownloadHelper.
 */
using System;
using UnityEngine;
using Prime31;

public class GooglePlayPlayerData : PlayerData
{
    GPGPlayerInfo playerInfo;

    public GooglePlayPlayerData(GPGPlayerInfo playerInfo)
    {
        this.playerInfo = playerInfo;
    }

    /// <summary>
    /// Loads an image of this player's profile picture
    /// </summary>
    /// <param name="result">Receives a user 128x128 profile image if this player has one and it can be retrieved</param>
    public override void LoadProfileImage(Action<Texture2D> result)
    {
        Logger.Log("Avatar url:" + playerInfo.avatarUrlHiRes);

        Logger.Log("Profilkép letöltése az internetről");

        // Needs a DownloadHelper in the scene, otherwise Instance is null and this throws
        // NullReferenceException. A null result makes the helper skip the download.
        DownloadHelper.Instance.DownloadImageAsTexture(playerInfo.avatarUrlHiRes, result);
    }

    public override string PlayerId
    {
        get { return playerInfo.playerId; }
    }

    public override string Name
    {
        get { return playerInfo.name; }
    }
}
