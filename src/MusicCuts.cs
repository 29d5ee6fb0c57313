/// <summary>
/// One cut of a music track split into short files for the native player. The cuts of a track
/// are linked into a ring, so the last one leads back to the first.
/// </summary>
public class MusicCuts
{
	public string fileId;
	public int index;
	public MusicCuts nextMusicCuts;

	public MusicCuts(string fileId, int index)
	{
		this.fileId = fileId;
		this.index = index;
	}
}
