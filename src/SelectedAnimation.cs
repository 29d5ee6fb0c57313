/*
 * Pulses a focused menu button on TV. Awake inserts a child named Root. When the button is
 * activated, its direct children move under Root and Root's scale follows a looping curve; on
 * deactivation they move back. A static field tracks the one animated button, so activating
 * another one deactivates the previous.
 */
using System;
using System.Collections;

using UnityEngine;

public class SelectedAnimation : MonoBehaviour
{
	AnimationCurve curve;
	
	static string rootObjectName = "Root";
	
	GameObject rootGameObject;
	bool selected;
	float timer;
	
	static SelectedAnimation selectedAnimation;
	
	void Awake()
	{
		RectTransform normalChild = null;
		
		// With exactly one child, Root copies that child's anchored position; otherwise Root
		// stretches to fill the button.
		if (transform.childCount == 1)
		{
			normalChild = transform.GetChild(0).GetComponent<RectTransform>();
		}
		
		rootGameObject = new GameObject(rootObjectName);
		rootGameObject.transform.SetParent(transform, false);
		
		RectTransform rectTransform = rootGameObject.AddComponent<RectTransform>();
		
		if (normalChild != null)
		{
			rectTransform.anchoredPosition = normalChild.anchoredPosition;
		}
		else
		{
			rectTransform.anchorMax = Vector2.one;
			rectTransform.anchorMin = Vector2.zero;
			rectTransform.offsetMax = Vector2.zero;
			rectTransform.offsetMin = Vector2.zero;
		}
		
		// Loaded by resource name; if the asset is absent, curve stays unset.
		AndroidTvAnimationCurve androidTvAnimationCurve = Resources.Load<AndroidTvAnimationCurve>("Android TV Animation Curve");
		if (androidTvAnimationCurve != null)
		{
			curve = androidTvAnimationCurve.androidTvAnimationCurve;
		}
	}
	
	void Update ()
	{
		if (selected)
		{
			if (PlatformChecker.PlatformType == PlatformTypes.TV)
			{
				float time = Time.unscaledTime - timer;
				// Scale is 1 plus the curve value on x and y, so a value of 0.1 gives 1.1. The
				// timer restarts each second, so the curve loops over 0 to 1.
				Vector3 scale = Vector3.one + new Vector3(curve.Evaluate(time), curve.Evaluate(time), 1);
				scale.z = 1;
				rootGameObject.transform.localScale = scale;
				
				if (time >= 1)
				{
					timer = Time.unscaledTime;
				}
				
				if (selectedAnimation != this)
				{
					Deactivated();
				}
			}
		}
	}
	
	void SetParent(GameObject oldParent, GameObject newParent)
	{
		Transform blob = null;
		
		// GetComponentsInChildren returns the parent and all its descendants, so only direct
		// children other than Root are moved.
		foreach (Transform child in oldParent.GetComponentsInChildren<Transform>())
		{
			if (child.name.Equals(rootObjectName) || child.parent != oldParent.transform)
				continue;
			
			Vector3 scale = child.localScale;
			
			// SetParent keeps world scale, which changes local scale under a scaled Root;
			// restoring the saved value keeps each child's own scale.
			child.SetParent(newParent.transform);
			child.localScale = scale;
			
			if (child.name.Equals("Blob")) 
			{
				blob = child;
			}
		}
		
		if (blob != null)
		{
			// Moving Blob to last sibling makes the UI draw it after its siblings.
			blob.SetAsLastSibling();
		}
	}
	
	public void Activated()
	{
		StartCoroutine (Active());
	}  
	
	IEnumerator Active()
	{
		yield return null;
		
		if (selectedAnimation != null)
			selectedAnimation.Deactivated();
		
		selectedAnimation = this;
		
		SetParent(gameObject, rootGameObject);
		
		timer = Time.unscaledTime;
		
		selected = true;
	}    
	
	public void Deactivated ()
	{
		selected = false;
		
		rootGameObject.transform.localScale = Vector3.one;
		SetParent (rootGameObject, this.gameObject);

		selectedAnimation = null;
	}
}
