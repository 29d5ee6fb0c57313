/*
 * Shows a short-lived point label over each coin pickup. Initialize subscribes to GameController's
 * pickup event, and each pickup starts a coroutine. The coroutine waits two frames, reads the
 * points from PlayStats and spawns a coloured label at the tile.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class FloatingNumberController : MonoBehaviour
{
	public FloatingNumber floatingNumberPrefab;	
		
	/// <summary>
	/// Must be called once GameController.Instance is available; calling it twice subscribes twice
	/// and spawns two labels per coin.
	/// </summary>
	public void Initialize ()
	{
		GameController.Instance.onPickup += OnPickup;
	}
	
	private void OnPickup (TileData tileData)
	{
		StartCoroutine (OnPickupCoroutine (tileData));
	}
	
	IEnumerator OnPickupCoroutine (TileData tileData)
	{
		// needed, because playStats are updated on OnPickup + 1 and - 1
		yield return null;
		yield return null;
		
		// show floating string only on coins, not on stars
		if (tileData.pickupData.type == PickupType.Coin)
		{
			Int32 points = GameController.Instance.PlayStats.NumberOfPointsCollected;
			Tile tile = GameController.Instance.levelController.level.GetTile(tileData.position);
			SpawnFloatingNumber(tile.transform.position, points);
		}
	}
	
	void SpawnFloatingNumber (Vector3 position, Int32 points)
	{
		// Shifts the label by half a tile in x and y, in this controller's local space.
		float x = position.x + ConfigDatabase.Instance.levelConfig.tileWidth / 2;
		float y = position.y + ConfigDatabase.Instance.levelConfig.tileHeight / 2;
		
		FloatingNumber floatingNumber = Instantiate(floatingNumberPrefab);
		floatingNumber.transform.SetParent(transform);
		floatingNumber.transform.localPosition = new Vector3(x, y, 0);
		floatingNumber.transform.localScale = Vector3.one;
		
		Color color = Database.Instance.GetColor(ColorType.FloatingNumberNormal);
		// Star colour is used when the value equals any of the configured easy, medium or hard
		// point amounts.
		if (points == ConfigDatabase.Instance.pointsConfig.easyPoints || 
		    points == ConfigDatabase.Instance.pointsConfig.mediumPoints ||
		    points == ConfigDatabase.Instance.pointsConfig.hardPoints)
		{
			color = Database.Instance.GetColor(ColorType.FloatingNumberStar);
		}
		
		floatingNumber.Initialize(points, color);
		
		Destroy(floatingNumber.gameObject, 1.5f);
	}	
}
