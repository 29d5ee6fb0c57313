/// <summary>
/// The channel the build is made for: the China channel has its own publisher plugin, ads,
/// sharing and look. The flag is set once at start, before the first scene.
/// </summary>
public class ChanceAdManager
{
	private static ChanceAdManager instance;

	public bool china = false;

	public static ChanceAdManager Instance
	{
		get
		{
			if (instance == null)
				instance = new ChanceAdManager();
			return instance;
		}
	}

	public bool IsChina()
	{
		return china;
	}
}
