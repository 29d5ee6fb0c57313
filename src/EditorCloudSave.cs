using System;

public class EditorCloudSave : CloudSave
{
	/// <summary>
	/// No-op save for editor purposes
	/// </summary>
	public EditorCloudSave() : base()
    {
    }

    public override bool IsSaveUiSupported()
    {
        return false;
    }

    public override void ShowSaveUi()
    {
    }

    public override void Save(string id, CloudSaveData data, Action<SaveResult> result)
    {
        // A null callback is allowed; the request is then dropped without any result being
        // produced.
        if (result != null)
        {
            result(new SaveResult(false, "Platform not supported."));
        }
    }

    public override void Load(string id, Action<LoadResult> result)
    {
        if (result != null)
        {
            result(new LoadResult(null, "Platform not supported."));
        }
    }

    public override bool IsCloudSaveSupported()
    {
        return false;
    }
}
