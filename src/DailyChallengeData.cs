/// <summary>
/// Plain holder for one day's generation inputs: the seed, the easy, medium and hard weights used
/// to pick section pools, the tile target, the coin count left after thinning, and the chosen
/// difficulty.
/// </summary>
public class DailyChallengeData
{
	public int seed;
	public float easyWeight;
	public float mediumWeight;
	public float hardWeight;
	
	public int numberOfTiles;
	public int numberOfCoins;
	
	public DailyChallengeDifficulty difficulty;
	
	public DailyChallengeData (int seed, float easyWeight, float mediumWeight, float hardWeight, int numberOfTiles, int numberOfCoins, DailyChallengeDifficulty difficulty)
	{
		this.seed = seed;
		this.easyWeight = easyWeight;
		this.mediumWeight = mediumWeight;
		this.hardWeight = hardWeight;
		this.numberOfTiles = numberOfTiles;
		this.numberOfCoins = numberOfCoins;
		this.difficulty = difficulty;
	}
}
