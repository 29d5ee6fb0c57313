/*
 * Turns a DailyChallengeData into one long LevelData grid. A seeded System.Random drives every
 * choice, so the same seed always yields the same level. Build starts with a 5-row warmup, then
 * repeatedly picks a difficulty pool by weight, picks a saved section from it and appends it until
 * the tile target is met. It then appends a 5-row end strip and thins the coins. The draws happen
 * in a fixed order, so reordering them changes every generated level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DailyChallengeBuilder : MonoBehaviour
{
	/// <summary>
	/// Records which saved section was appended and the row indices reported for it in the merged
	/// grid.
	/// </summary>
	public class GeneratedSection
	{
		public int fromIndex;
		public int toIndex;
		public string name;
		
		public GeneratedSection (int fromIndex, int toIndex, string name)
		{
			this.fromIndex = fromIndex;
			this.toIndex = toIndex;
			this.name = name;
		}
	}
	
	System.Random random;
	public List<GeneratedSection> generatedSections = new List<GeneratedSection>();
	
	static DailyChallengeBuilder instance;
	public static DailyChallengeBuilder Instance
	{
		get
		{
			if( ReferenceEquals( instance, null ) )
			{
				instance = FindObjectOfType<DailyChallengeBuilder>();
			}
			
			return instance;
		}
	}
	
	void Awake ()
	{
		instance = this;
	}
	
	public LevelData Build (DailyChallengeData data)
	{
		random = new System.Random(data.seed);
		generatedSections.Clear();
		
		LevelData levelData = CreateWarmup(5);
		
		int tilesCount = 0;
		while (tilesCount < data.numberOfTiles)
		{
			string[] sections = GetNextDifficultySections(data.easyWeight, data.mediumWeight, data.hardWeight);
			
			string sectionName = GetRandomSection(sections);
			LevelData nextLevelData = LevelData.CreateFromSave(sectionName);
			// Each section's first row is dropped when appended, so it adds its length minus one.
			// The loop can overshoot numberOfTiles by up to one section.
			tilesCount += nextLevelData.tiles.GetLength(0) - 1;
			
			// fromIndex is the merged length before appending, where the section's rows begin;
			// toIndex adds the section's full length to that.
			generatedSections.Add(new GeneratedSection(levelData.tiles.GetLength(0), levelData.tiles.GetLength(0) + nextLevelData.tiles.GetLength(0), sectionName));
			
			levelData = AppendLevelData(levelData, nextLevelData);
		}
		
		levelData = AppendLevelData(levelData, CreateEnd(5), true);
		
		ReduceCoins(levelData, data.numberOfCoins);
		
		Logger.Log ("Daily challange built, number of segments: " + generatedSections.Count + ", number of tiles: " + tilesCount);
		
		return levelData;
	}
	
	void ReduceCoins (LevelData currentData, int coins)
	{
		List<Position> allCoinPositions = new List<Position>();
		for (int i = 0; i < currentData.tiles.GetLength(0); i++)
		{
			for (int j = 0; j < currentData.tiles.GetLength(1); j++)
			{
				if (currentData.tiles[i, j].pickupData != null && currentData.tiles[i, j].pickupData.type == PickupType.Coin)
				{
					allCoinPositions.Add(new Position(i, j));
				}
			}
		}
		
		Logger.Log ("Reducing " + allCoinPositions.Count + " coins to " + coins);
		
		if (coins < allCoinPositions.Count)
		{
			// The shuffle uses the seeded generator, so the same coins go each time the day is
			// built. With 12 coins and a target of 8, the first 4 shuffled positions lose their
			// pickup; a target at or above the count removes nothing.
			ListShuffler.Shuffle<Position>(allCoinPositions, random);
			for (int i = 0; i < allCoinPositions.Count - coins; ++i)
			{
				currentData.tiles[allCoinPositions[i].index, allCoinPositions[i].height].pickupData = null;
			}
		}
	}
	
	string[] GetNextDifficultySections (float easyWeight, float mediumWeight, float hardWeight)
	{
		// Turns the weights into cumulative thresholds. Easy 2, medium 1, hard 1 gives sum 4, then
		// easy 0.5, medium 0.75 and hard 1, so f below 0.5 picks easy, below 0.75 medium,
		// otherwise hard.
		float sum = easyWeight + mediumWeight + hardWeight;
		easyWeight /= sum;
		mediumWeight = easyWeight + mediumWeight / sum;
		hardWeight = 1;
		
		float f = RandomFloatRange.Next( random, 0f, 1f );
		if (0 <= f && f < easyWeight)
		{
			return SectionDatabase.Instance.easySections;
		}
		else if (easyWeight <= f && f < mediumWeight)
		{
			return SectionDatabase.Instance.mediumSections;
		}
		else if (mediumWeight <= f && f <= hardWeight)
		{
			return SectionDatabase.Instance.hardSections;
		}
		
		Logger.LogError("ASSERT: random value is out of bounds");
		return SectionDatabase.Instance.easySections;
	}
	
	LevelData CreateWarmup (int lenght)
	{
		LevelData levelData = new LevelData ();
		// Column 0 holds Empty tiles with the extra flag set and column 1 holds Basic tiles; row 0
		// of column 1 then becomes the Start tile.
		levelData.tiles = new TileData[lenght, 2];
		
		for (int i = 0; i < lenght; ++i)
		{
			levelData.tiles[i, 0] = new TileData (i, 0, TileType.Empty, true);
			levelData.tiles[i, 1] = new TileData (i, 1, TileType.Basic);
		}
		
		levelData.tiles[0, 1] = new TileData (0, 1, TileType.Start);
		
		return levelData;
	}
	
	LevelData CreateEnd (int lenght)
	{
		LevelData levelData = new LevelData ();
		levelData.tiles = new TileData[lenght, 2];
		
		for (int i = 0; i < lenght; ++i)
		{
			levelData.tiles[i, 0] = new TileData (i, 0, TileType.Empty, true);
			levelData.tiles[i, 1] = new TileData (i, 1, TileType.Basic);
		}
		
		levelData.tiles[lenght - 1, 1] = new TileData (lenght - 1, 1, TileType.End);
		
		return levelData;
	}
	
	string GetRandomSection (string[] array)
	{
		return array[random.Next(0, array.Length)];
	}
	
	/// <summary>
	/// Joins two grids along the row axis, overlapping by one: all of current is kept, appendum's
	/// row 0 is skipped, and the shorter height is padded with Empty tiles. For lengths 5 and 8 the
	/// result has 12 rows, and result row 5 takes appendum row 1.
	/// </summary>
	LevelData AppendLevelData (LevelData current, LevelData appendum, bool withEnd = false)
	{
		int currentLenght = current.tiles.GetLength(0);
		int currentHeight = current.tiles.GetLength(1);
		int appendumLenght = appendum.tiles.GetLength(0);
		int appendumHeight = appendum.tiles.GetLength(1);
		
		TileData[,] tilesArray = new TileData[currentLenght + appendumLenght - 1, Mathf.Max(currentHeight, appendumHeight)];
		
		for (int i = 0; i < tilesArray.GetLength (0); ++i)
		{
			for (int j = 0; j < tilesArray.GetLength (1); ++j)
			{
				if (i < currentLenght)
				{
					if (j >= currentHeight)
					{
						tilesArray[i, j] = new TileData (i, j, TileType.Empty, true);
					}
					else
					{
						tilesArray[i, j] = current.tiles[i, j];
					}
				}
				else
				{
					if (j >= appendumHeight)
					{
						tilesArray[i, j] = new TileData (i, j, TileType.Empty, true);
					}
					else
					{
						tilesArray[i, j] = appendum.tiles[i - currentLenght + 1, j];
					}
				}
				
				tilesArray[i, j].position = new Position (i, j);
				
				// Intermediate joins turn End tiles into Basic, so only the closing strip's End
				// survives in the finished level.
				if (!withEnd && tilesArray[i, j].type == TileType.End)
				{
					tilesArray[i, j].type = TileType.Basic;
				}
			}
		}
		
		LevelData result = new LevelData ();
		result.tiles = tilesArray;
		
		return result;
	}
}
