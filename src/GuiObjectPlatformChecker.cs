/*
 * Shows or hides a GUI object, which is activeObject or else this GameObject, on Awake and
 * whenever Check runs. A free-checkpoints precondition can force it on or off. Otherwise the
 * platform lists decide.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiObjectPlatformChecker : ConditionalObject {

	public List<EnabledPlatformTypes> enabledPlatformTypes;
	public List<EnabledPlatformTypes> disabledPlatformTypes;

	public enum PreConditionLogic
	{
		None,
		FreeCheckpointsGranted
	}

	public PreConditionLogic activatePreConditionLogic;
	public PreConditionLogic deactivatePreConditionLogic;
	public GameObject activeObject;
	[HideInInspector]public bool showGuiObject;


	void Awake()
	{
		Initialize();
	}

	void SetActive(bool active)
	{
		showGuiObject = active;

		if(activeObject != null)
		{
			activeObject.SetActive(active);
		}
		else
		{
			gameObject.SetActive(active);
		}
	}

	public override void Check()
	{
		Initialize();
	}

	public void Initialize()
	{
		// The activate precondition is tested first, so when both use FreeCheckpointsGranted and
		// checkpoints are granted, the object is shown.
		if(IsValidActivePrecondition())
		{
			SetActive(true);
		}
		else if(IsValidDeactivePrecondition())
		{
			SetActive(false);
		}
		else
		{
			// The assignment inside the condition stores each platform's validity and stops at the
			// first valid one, so the flag ends true if any listed platform is valid. With an
			// empty list, the previous value of showGuiObject is kept.
			foreach(var platformType in enabledPlatformTypes)
			{
				if(showGuiObject = EnabledPlatformType.ValidPlatform(platformType))
					break;
			}

			// Any valid disabled platform forces the flag false and ends the loop, which also ends
			// at once if the flag is already false. E.g. enabled {A valid} and disabled {B valid}
			// gives hidden.
			foreach(var platformType in disabledPlatformTypes)
			{
				if(!(showGuiObject = showGuiObject && !EnabledPlatformType.ValidPlatform(platformType)))
					break;
			}

			SetActive(showGuiObject);
		}
	}

	bool IsValidActivePrecondition()
	{
		if(activatePreConditionLogic == PreConditionLogic.FreeCheckpointsGranted)
			return SaveManager.Instance.IsFreeCheckpointsGranted();

		return false;
	}

	bool IsValidDeactivePrecondition()
	{
		if(deactivatePreConditionLogic == PreConditionLogic.FreeCheckpointsGranted)
			return SaveManager.Instance.IsFreeCheckpointsGranted();

		return false;
	}
}
