/*
 * Drives one level tile: Initialize sets its colors, crack and glass state, pickup, checkpoint
 * marker and quality-based animator, then records its resting position. Revert destroys any
 * collected pickup, restores position and cylinder size, and runs Initialize again, so Initialize
 * must fully reset every visual it touches. Short coroutines animate horizontal moves, growth, a
 * landing dip, cracking, breaking and falling. DoPickup and ActivateCheckpoint react to the ball.
 * CompareTo sorts tiles by position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Tile : MonoBehaviour, System.IComparable
{
	public Image cylinderSprite;
	public Image[] colorableSprites;
	public ParticleSystem[] colorableParticles;
	public Image[] glowSprites;
	public Image crackSprite;
	public ParticleSystem crackParticle;
	public Image glassSprite;
	public ParticleSystem breakParticle;
	public CanvasGroup endShine;
	public GameObject[] onlyInEditor;
	public bool beautifySeparator = false;
	public Animator animator;
	[HideInInspector]
	public bool hiddenByBeautify = false;
	[HideInInspector]
	public TileData data;
	[HideInInspector]
	public Pickup pickup;
	[HideInInspector]
	public bool single = false; //whether there is a tile only on the odd or even level
	
	/// <summary>
	/// Recorded at the end of Initialize; MoveTo offsets from it and Revert restores it.
	/// </summary>
	private Vector3 originalLocalPosition;
	/// <summary>
	/// Overwritten by every SetCylinderSize call, so Revert restores the last size set there, not
	/// sizes changed by Grow or Boing.
	/// </summary>
	private Vector2 originalCylinderSize;
	/// <summary>
	/// The pickup handed over by DoPickup, kept only so Revert can destroy it.
	/// </summary>
	private Pickup pickedUpPickup;
	private Checkpoint checkpoint;

	/// <summary>
	/// Orders by position index, then height; for example index 2 at height 5 sorts before index 3
	/// at height 0, and equal index and height compare as 0. A non-Tile argument throws.
	/// </summary>
	public int CompareTo (object obj)
	{
		Tile tile = obj as Tile;
		if(tile == null)
		{
			throw new System.Exception("Hibás típus");
		}
		if(this.data.position.index < tile.data.position.index) 
		{
			return -1; //balra
		}
		else if (this.data.position.index == tile.data.position.index) 
		{
			if(this.data.position.height < tile.data.position.height)
			{
				return -1;
			}
			else if(this.data.position.height == tile.data.position.height)
			{
				return 0;
			}
			else
			{
				return 1;
			}
		}
		else
		{
			return 1; //jobbra
		}
	}

	/// <summary>
	/// Revert calls this again, so each state set here starts from scratch. Editor tiles are
	/// colored by the lane that their height falls in; in play every tile starts neutral.
	/// </summary>
	public void Initialize(bool isInEditor, int tilesInOneLane)
    {
		//Pickup
		if(data.pickupData != null)
		{
			InitPickup(isInEditor, data.pickupData);
		}

		/// Complex initialize variables to later use
		if (crackParticle != null)
			crackParticle.gameObject.SetActive(false);
		
		if(breakParticle != null)
			breakParticle.gameObject.SetActive(false);
		
		if(crackSprite != null)
			crackSprite.color = new Color(0, 0, 0, 0);
		
		if(glassSprite != null)
			glassSprite.color = new Color (glassSprite.color.r, glassSprite.color.g, glassSprite.color.b, 1);
		
		// Hides any glow left on by ActivateCheckpoint.
		Glow (false);

		/// Set color based on position
		if(isInEditor)
		{
			ColorType colorType = LaneCalculator.GetColorForHeight(data.position.height, tilesInOneLane);
			Colorize(Database.Instance.GetColor(colorType));
		}
		else
		{
			Colorize(Database.Instance.GetColor(ColorType.TileNeutral));
		}
		
		/// Activate/Deactivate certain renderers
		foreach (var go in onlyInEditor) 
		{
			go.SetActive(isInEditor);
		}

		if(crackSprite != null)
			crackSprite.color = new Color(1, 1, 1, 0);

			// The marker is created only when Database.Instance exists; InitCheckpoint replaces
			// any marker from an earlier call.
			if (data.type == TileType.Checkpoint && Database.Instance != null) {
				InitCheckpoint();
			}

			// Tile animation follows the current quality setting.
			if (animator != null && QualityManager.Instance != null)
				animator.enabled = QualityManager.Instance.GetQuality().animateTiles;

			// Taken after Revert has moved the tile back, so a Revert records the same resting
			// position again.
			originalLocalPosition = transform.localPosition;
	}

	/// <summary>
	/// Destroys any earlier marker so repeated Initialize calls leave exactly one, then places the
	/// new marker at the tile's center with unit scale as its last child.
	/// </summary>
	private void InitCheckpoint() {
		if (checkpoint != null) {
			GameObject.Destroy(checkpoint.gameObject);
		}
		
		checkpoint = GameObject.Instantiate(Database.Instance.checkpointPrefab);
		checkpoint.transform.SetParent(transform);
		checkpoint.transform.SetAsLastSibling();
		checkpoint.transform.localPosition = Vector3.zero;
		checkpoint.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Returns without placing a pickup when, outside the editor, the coin was already collected in
	/// the current normal stage or daily challenge, or the saved checkpoint lists this position as
	/// collected. An existing pickup object is reused instead of spawning a new one.
	/// </summary>
	private void InitPickup(bool isInEditor, PickupData pickupData)
	{
		//editor corruption protection
		if(!isInEditor && pickupData.type == PickupType.Coin)
		{
			if(GameController.Instance.IsNormalStage)
			{
				int packIndex = GameController.Instance.stageData.levelPackNumber;
				int levelIndex = GameController.Instance.stageData.levelNumber;
				
				if(SaveManager.Instance.IsCoinCollected(packIndex, levelIndex, data.position))
				{
					return;
				}
			}
			else if(GameController.Instance.IsDailyChallenge)
			{
				if(SaveManager.Instance.IsDailyCoinCollected(data.position))
				{
					return;
				}
			}
		}

		//checkpoint corruption protection
		if(!isInEditor
			&& GameController.Instance.SavedCheckpointAfterRestart != null
		    && GameController.Instance.SavedCheckpointAfterRestart.pointsCollected.Contains(data.position))
		{
			return;
		}
		
		if(pickup == null)
		{
			var prefab = Database.Instance.GetPickupPrefab(pickupData.type);
			pickup = Object.Instantiate(prefab);
		}
		
		pickup.transform.position = transform.position;
		// The position is set before parenting with worldPositionStays true, so the pickup keeps
		// the tile's world position.
		pickup.transform.SetParent(transform, true);
		pickup.data = pickupData;
		// Clears the flag so that a pickup placed again after Revert can be collected.
		pickup.data.isPickedUp = false;
	}

	/// <summary>
	/// Destroys the pickup collected earlier, puts position and cylinder back, then lets Initialize
	/// rebuild the pickup and visuals.
	/// </summary>
	public void Revert (bool isInEditor, int tilesInOneLane)
	{
		//destroy pickup
		if(pickedUpPickup != null)
		{
			GameObject.Destroy(pickedUpPickup.gameObject);
		}
		
		//reset position
		transform.localPosition = originalLocalPosition;
		
		//reset cylinder size
		if(cylinderSprite != null)
		{
			SetCylinderSize(originalCylinderSize);
		}
		
		//other initialization
		Initialize(isInEditor, tilesInOneLane);
	}
	
	public void SetCylinderSize(Vector2 size)
	{
		if(cylinderSprite != null)
		{
			cylinderSprite.rectTransform.sizeDelta = size;
			originalCylinderSize = size;
		}
	}
	
	/// <summary>
	/// StartCoroutine cannot run on an inactive GameObject, so the move is skipped then.
	/// </summary>
	public void MoveTo(float offset)
	{
		if(gameObject.activeInHierarchy)
		{
			StartCoroutine(MoveToCoroutine(offset));
		}		
	}
	
	/// <summary>
	/// Slides along x over 0.12 s from the current offset to the target, both measured from
	/// originalLocalPosition; for example going from 0 to 10, the tile sits at +5 halfway through.
	/// </summary>
	IEnumerator MoveToCoroutine(float offset)
	{
		float startTime = Time.time;
		float duration = 0.12f;
		var startOffset = transform.localPosition.x - originalLocalPosition.x;
		while (Time.time < startTime + duration) 
		{
			float t = Mathf.InverseLerp (startTime, startTime + duration, Time.time);
			if(t > 1f)
			{
				break;
			}
			var currentOffset = Mathf.Lerp(startOffset, offset, t);		
			transform.localPosition = originalLocalPosition + new Vector3(currentOffset, 0f, 0f);
			yield return null;
		}
		
		// Snaps to the exact target because the last frame inside the loop usually ends with t
		// below 1.
		transform.localPosition = originalLocalPosition + new Vector3(offset, 0f, 0f);
	}

	public void Crack()
	{
		//Change sprite into crack
		if(crackSprite != null)
			crackSprite.color = new Color(1, 1, 1, 1);

		//Show Crack particle
		if(crackParticle != null)
			crackParticle.gameObject.SetActive(true);
	}

	public void Break(float delay)
	{
		StartCoroutine(BreakAfter(delay));
	}

	/// <summary>
	/// After the delay shows the break particle, makes the glass fully transparent and hides the
	/// crack.
	/// </summary>
	IEnumerator BreakAfter(float delay)
	{
		yield return new WaitForSeconds(delay);

		//Show Break particle
		if(breakParticle != null)
			breakParticle.gameObject.SetActive(true);

		if(glassSprite != null)
			glassSprite.color = new Color (glassSprite.color.r, glassSprite.color.g, glassSprite.color.b, 0f);
		
		if(crackSprite != null)
			crackSprite.color = new Color (0, 0, 0, 0);
	}
	
	public void Grow(float offset)
	{
		if(gameObject.activeInHierarchy)
		{
			StartCoroutine(GrowCoroutine(offset));
		}
	}
	
	/// <summary>
	/// Raises the tile and lengthens the cylinder by the same amount over 0.12 s, starting from
	/// their values at call time, so calls add up: Grow(8) twice lifts the tile by 16. The local
	/// originalLocalPosition shadows the field, so Grow leaves the position that Revert restores
	/// unchanged.
	/// </summary>
	IEnumerator GrowCoroutine(float offset)
	{
		float startTime = Time.time;
		float duration = 0.12f;
		Vector3 originalLocalPosition = transform.localPosition;
		Vector2 originalSizeDelta = cylinderSprite != null ? cylinderSprite.rectTransform.sizeDelta : Vector2.zero;
		while (Time.time < startTime + duration) 
		{
			float t = Mathf.InverseLerp (startTime, startTime + duration, Time.time);
			if(t > 1f)
			{
				break;
			}
			var currentOffset = Mathf.Lerp(0, offset, t);		
			transform.localPosition = originalLocalPosition + new Vector3(0f, currentOffset, 0f);
			if(cylinderSprite != null)
			{
				cylinderSprite.rectTransform.sizeDelta = originalSizeDelta + new Vector2(0f, currentOffset);
			}
			yield return null;
		}
		
		transform.localPosition = originalLocalPosition + new Vector3(0f, offset, 0f);
		if(cylinderSprite != null)
		{
			cylinderSprite.rectTransform.sizeDelta = originalSizeDelta + new Vector2(0f, offset);
		}
	}


	public void Colorize(Color color)
	{
		foreach (var colorableSprite in colorableSprites) 
		{
			colorableSprite.color = color;
		}
		
		foreach (var colorableParticle in colorableParticles) 
		{
			// Only RGB changes; each particle system keeps its own start alpha.
			var goalColor = new Color(color.r, color.g, color.b, colorableParticle.startColor.a);
			colorableParticle.startColor = goalColor;
		}
	}

	public void Glow(bool visible)
	{
		Glow(visible, Color.white);
	}
	/// <summary>
	/// Shows or hides every glow sprite and gives each the same color.
	/// </summary>
	public void Glow(bool visible, Color color)
	{
		for (int i=0; i < glowSprites.Length; ++i)
		{
			glowSprites[i].gameObject.SetActive(visible);
			glowSprites[i].color = color;
		}
	}

	/// <summary>
	/// Moving tiles get no landing dip.
	/// </summary>
	public void Boing()
	{
		if(data.type == TileType.MovingFromLeft || data.type == TileType.MovingFromRight)
			return;

		if(gameObject.activeInHierarchy)
		{
			StartCoroutine(BoingCoroutine());
		}
	}

	/// <summary>
	/// Dips the tile 4 units for 0.07 s and raises it back; the cylinder shrinks by 4 as well
	/// unless the tile is single.
	/// </summary>
	IEnumerator BoingCoroutine()
	{
		transform.Translate(0,-4,0);
		if(!single)
			cylinderSprite.rectTransform.sizeDelta = cylinderSprite.rectTransform.sizeDelta + new Vector2(0,-4);
		yield return new WaitForSeconds(0.07f);
		transform.Translate(0,4,0);
		if(!single)
			cylinderSprite.rectTransform.sizeDelta = cylinderSprite.rectTransform.sizeDelta + new Vector2(0,4);
	}

	public void FallDown(float maxDelay)
	{
		StartCoroutine(FallDownCoroutine(maxDelay));
	}

	/// <summary>
	/// Waits a random time in [0, maxDelay], then drops the tile 750 units over 0.5 s with t*t
	/// easing; at t = 0.5 it has fallen 187.5.
	/// </summary>
	IEnumerator FallDownCoroutine(float maxDelay)
	{
		yield return new WaitForSeconds(Random.Range(0f, maxDelay));

		var offset = 750f;

		float startTime = Time.time;
		float duration =  .5f;
		Vector3 originalLocalPosition = transform.localPosition;
		while (Time.time < startTime + duration) 
		{
			float t = Mathf.InverseLerp (startTime, startTime + duration, Time.time);
			if(t > 1f)
			{
				break;
			}
			var currentOffset = Mathf.Lerp(0, offset, t*t);		
			transform.localPosition = originalLocalPosition - new Vector3(0f, currentOffset, 0f);
			yield return null;
		}
	}

	/// <summary>
	/// Moves the pickup into pickedUpPickup, so a second call does nothing until Initialize places
	/// a pickup again.
	/// </summary>
	public void DoPickup()
	{
		if(pickup != null)
		{
			pickup.DoPickup();
			pickedUpPickup = pickup;
			pickup = null;
		}
	}
        
	/// <summary>
	/// Colors the tile and its glow yellow and activates the checkpoint marker when one exists.
	/// </summary>
	public void ActivateCheckpoint() {
		Logger.Log("Checkpoint tile activated");
		Colorize(Color.yellow);
		Glow(true, Color.yellow);
		
		if (checkpoint != null) {
			checkpoint.Activate();
		}
	}
  }
