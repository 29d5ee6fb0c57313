/*
 * Serializable set of quality toggles, all true by default, plus the preset they came from.
 */
using FullSerializer;

/// <summary>
/// Settings data class to be serialized and deserializd.
/// </summary>
[System.Serializable]
[FullSerializer.fsObject]
public class QualitySettingsData {
	
	public QualityPreset preset;

	public bool showBackground = true;
	public bool showBackgroundParticles = true;
	public bool showBlobParticles = true;
	public bool animatePickups = true;
	public bool animateTiles = true;
	public bool animateGui = true;
	public bool animatedDroplets = true;

	/// <summary>
	/// Inits the <see cref="QualitySettingsData"/> class with default settings
	/// </summary>
	public QualitySettingsData () {
	}

	/// <summary>
	/// Copies field by field; a null source yields the defaults (preset at its enum zero value,
	/// every toggle true). A newly added field must also be copied here, or copies keep its
	/// default.
	/// </summary>
	public QualitySettingsData(QualitySettingsData other) {
		if(other == null)
			other = new QualitySettingsData();

		this.preset = other.preset;
		this.showBackground = other.showBackground;
		this.showBackgroundParticles = other.showBackgroundParticles;
		this.showBlobParticles = other.showBlobParticles;
		this.animatePickups = other.animatePickups;
		this.animateTiles = other.animateTiles;
		this.animateGui = other.animateGui;
		this.animatedDroplets = other.animatedDroplets;
	}
}
