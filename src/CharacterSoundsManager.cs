using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks the sound of a character's ball action. Every character reveals itself with the blob
/// reveal sound at its own pitch, bounces on springs with the big jump, jumps over with one of the
/// twelve jump-over sounds (the zodiac animals with their own Jump sound) and jumps up with one of
/// the four three-sound jump-up groups, stepped through in the requested play mode.
/// </summary>
public class CharacterSoundsManager : MonoBehaviour
{
	/// <summary>Pitch value that means "leave the pitch as it is".</summary>
	private const float noPitch = 4f;

	private static readonly SoundType[][] jumpUpGroups =
	{
		new SoundType[] { SoundType.JumpUpA01, SoundType.JumpUpA02, SoundType.JumpUpA03 },
		new SoundType[] { SoundType.JumpUpB01, SoundType.JumpUpB02, SoundType.JumpUpB03 },
		new SoundType[] { SoundType.JumpUpC01, SoundType.JumpUpC02, SoundType.JumpUpC03 },
		new SoundType[] { SoundType.JumpUpD01, SoundType.JumpUpD02, SoundType.JumpUpD03 }
	};

	private Dictionary<SoundType[], int> steps = new Dictionary<SoundType[], int>();

	public SoundType? GetSoundType(CharacterId character, BallAction action, out float pitch, SoundPlayMode mode)
	{
		pitch = noPitch;
		switch (action.action)
		{
		case BallActionType.Reveal:
			pitch = GetRevealPitch(character);
			return SoundType.Game_Blob_Reveal_01;
		case BallActionType.JumpForward:
			return GetJumpOverSound(character);
		case BallActionType.JumpUp:
			return Step(jumpUpGroups[(int)character % jumpUpGroups.Length], mode);
		case BallActionType.SpringNext:
		case BallActionType.SpringNow:
			return SoundType.Game_BigJump_01;
		default:
			return null;
		}
	}

	public IEnumerable<SoundType> GetAllSoundForCharacter(CharacterId character)
	{
		List<SoundType> sounds = new List<SoundType> { SoundType.Game_Blob_Reveal_01, GetJumpOverSound(character), SoundType.Game_BigJump_01 };
		sounds.AddRange(jumpUpGroups[(int)character % jumpUpGroups.Length]);
		return sounds;
	}

	private float GetRevealPitch(CharacterId character)
	{
		return character == CharacterId.Blob ? noPitch : 0.8f + ((int)character % 9) * 0.1f;
	}

	private SoundType GetJumpOverSound(CharacterId character)
	{
		SoundType animal;
		if (Enum.TryParse<SoundType>("Jump" + character, out animal))
		{
			return animal;
		}
		return SoundType.JumpOver01 + (int)character % 12;
	}

	private SoundType Step(SoundType[] sounds, SoundPlayMode mode)
	{
		int step;
		steps.TryGetValue(sounds, out step);
		steps[sounds] = step + 1;
		switch (mode)
		{
		case SoundPlayMode.Random:
			return sounds[UnityEngine.Random.Range(0, sounds.Length)];
		case SoundPlayMode.PingPong:
			int period = Mathf.Max(1, 2 * sounds.Length - 2);
			int index = step % period;
			return sounds[index < sounds.Length ? index : period - index];
		default:
			return sounds[step % sounds.Length];
		}
	}
}
