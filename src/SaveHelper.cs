/*
 * Computes summary figures from a SaveData by walking every level of every pack listed in
 * Database.Instance, logging each result. GetSaveFreshness weights finished levels, owned
 * characters and tries into one score. SaveDatabase compares these scores to choose between the
 * external, internal and cloud copies of a save.
 */
using UnityEngine;

public class SaveHelper
{
	public SaveHelper()
	{
	}
	
	/// <summary>
	/// Example: 2 finished levels, 3 characters and 50 tries give 40000 + 21000 + 5500 = 66500. A
	/// single finished level outweighs two characters, and a character outweighs 63 tries.
	/// </summary>
	public static int GetSaveFreshness(SaveData save)
	{
		int freshness = 0;
		freshness += GetFinishedLevelsCount(save)*20000;
		freshness += GetCollectedCharactersCount(save)*7000;
		freshness += GetTotalTriesCount(save)*110;
		return freshness;
	}
	
	public static int GetTotalCollectedStars(SaveData save)
	{
		int stars = 0;
		for (int levelPack=0;levelPack < Database.Instance.levelPacks.Length;levelPack++)
		{
			for (int levelNumber=0;levelNumber < Database.Instance.levelPacks[levelPack].levelResources.Length;levelNumber++)
			{
				stars += GetCollectedStarsForLevel(save, levelPack, levelNumber);
			}
		}
		Logger.Log("GetTotalCollectedStars: "+stars);
		return stars;
	}
	
	/// <summary>
	/// Each threshold that is reached adds one star, giving 0 to 3. For example, with thresholds of
	/// 100, 200 and 300, a level with 250 points gets 2 stars.
	/// </summary>
	private static int GetCollectedStarsForLevel(SaveData saveData, int levelPack, int levelNumber)
	{
		int collectedPoints = saveData.GetProgressForLevel(levelPack, levelNumber).pointsCollected;
		
		int stars = 0;
		if (collectedPoints >= ConfigDatabase.Instance.pointsConfig.easyPoints)
			stars++;
		if (collectedPoints >= ConfigDatabase.Instance.pointsConfig.mediumPoints)
			stars++;
		if (collectedPoints >= ConfigDatabase.Instance.pointsConfig.hardPoints)
			stars++;
		
		return stars;
	}
	
	public static int GetCollectedCharactersCount(SaveData saveData)
	{	
		int count = saveData.OwnedCharacters.Count;
		Logger.Log("GetCollectedCharactersCount: "+count);
		
		return count;
	}
	
	/// <summary>
	/// Adds the daily challenge's total tries to the per-level tries.
	/// </summary>
	public static int GetTotalTriesCount(SaveData saveData)
	{
		int count = 0;
		for (int levelPack=0;levelPack < Database.Instance.levelPacks.Length;levelPack++)
		{
			for (int levelNumber=0;levelNumber < Database.Instance.levelPacks[levelPack].levelResources.Length;levelNumber++)
			{
				count += saveData.GetProgressForLevel(levelPack, levelNumber).tries;
			}
		}
		count += saveData.DailyChallenge.totalTries;
		Logger.Log("GetTotalTriesCount: "+count);
		
		return count;
	}
	
	/// <summary>
	/// Counts only levels whose progress has the finished flag set; points are not considered.
	/// </summary>
	public static int GetFinishedLevelsCount(SaveData saveData)
	{
		int amount = 0;
		
		for (int levelPack=0;levelPack < Database.Instance.levelPacks.Length;levelPack++)
		{
			for (int levelNumber=0;levelNumber < Database.Instance.levelPacks[levelPack].levelResources.Length;levelNumber++)
			{
				if (saveData.GetProgressForLevel(levelPack, levelNumber).finished)
					amount++;
			}
		}
		Logger.Log("GetFinishedLevelsCount: "+amount);
		return amount;
	}
	
	public static int GetDailyChallengePercent(SaveData saveData)
	{
		int percent = saveData.DailyChallenge.percent;
		Logger.Log("GetDailyChallengePercent: "+percent);
		return percent;
	}
	
	public static int GetCollectedCoins(SaveData saveData)
	{
		int coins = saveData.Player.coins;
		Logger.Log("GetCollectedCoins: "+coins);
		return coins;
	}
	
	public static int GetPurchasedSongsCount(SaveData saveData)
	{
		int count = saveData.OwnedMusicList.Count;
		Logger.Log("GetPurchasedSongsCount: "+count);
		return count;
	}
}
