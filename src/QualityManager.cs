/*
 * Keeps low and high presets, saves the chosen settings through SaveManager and then notifies
 * onQualityChanged subscribers. GetQuality returns the saved settings, or the high preset if none
 * are saved.
 */
using UnityEngine;
using System;

public class QualityManager : MonoBehaviour {

	public QualitySettingsData lowPreset;
	public QualitySettingsData highPreset;

	public Action<QualitySettingsData> onQualityChanged;

	// singleton
	private static QualityManager instance;

	public static QualityManager Instance
	{
		get
		{
			if (object.ReferenceEquals(instance, null))
				instance = FindObjectOfType<QualityManager>();
			return instance;
		}
	}

	/// <summary>
	/// Starts with an empty handler so invoking onQualityChanged with no subscribers does not throw
	/// a NullReferenceException.
	/// </summary>
	public QualityManager() {
		this.onQualityChanged = delegate(QualitySettingsData a) { };
	}

	void Awake () {
		instance = this;
	}

	public QualitySettingsData GetQuality() {
		QualitySettingsData qualitySettings = SaveManager.Instance.GetQualitySettings();
		if(qualitySettings == null)
			qualitySettings = GetDefaultQuality();
		return qualitySettings;
	}

	public void SetQuality(QualityPreset preset) {
		// A preset other than Low or High matches no case and changes nothing.
		switch(preset) {
			case QualityPreset.Low:
				SetQuality(lowPreset);
				break;
			case QualityPreset.High:
				SetQuality(highPreset);
				break;
		}
	}

	public void SetQuality(QualitySettingsData settings) {
		// Saves before notifying, so a listener that calls GetQuality already sees the new
		// settings.
		SaveManager.Instance.SetQualitySettings(settings);
		onQualityChanged(settings);
	}

	private QualitySettingsData GetDefaultQuality() {
		return highPreset;
	}
}
