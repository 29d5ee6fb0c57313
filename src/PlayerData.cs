using UnityEngine;
using System;

/// <summary>
/// Holds data about a player
/// </summary>
public abstract class PlayerData
{
	/// <summary>
	/// Platform ID for this user
	/// </summary>
	public abstract string PlayerId { get; }

	/// <summary>
	/// The name of this player
	/// </summary>
	public abstract string Name { get; }

	/// <summary>
	/// Loads an image of this player's profile picture
	/// </summary>
	/// <param name="result">Receives a user 128x128 profile image if this player has one and it can be retrieved</param>
	public abstract void LoadProfileImage(Action<Texture2D> result);
}
