/// <summary>
/// Auto-sync setting with explicit values, where Undecided at 0 is the default.
/// </summary>
public enum CloudSaveAutoSync
{
	Undecided = 0,
	Off = 1,
	On = 2
}
