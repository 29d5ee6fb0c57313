/*
 * Defines the cloud-save contract and the value types that pass through it. Callers check
 * IsCloudSaveSupported, and IsSaveUiSupported before ShowSaveUi, then call Save or Load. Each
 * implementation reports back by invoking the supplied callback with a SaveResult or LoadResult. A
 * CloudSaveData carries the payload bytes plus id, name, description and timestamp.
 * EditorCloudSave answers every request with a failure.
 */
using System;

/// <summary>
/// Base class to handle cloud storage
/// </summary>
public abstract class CloudSave
{
    /// <summary>
    /// Perform any house cleaning necessary to set up the service, called prior to any other calls
    /// </summary>
    public virtual void Initialize()
    {
    }

    /// <summary>
    /// Outcome of a Save. The error defaults to the empty string, so it carries text only when an
    /// implementation passes one, as EditorCloudSave does on failure.
    /// </summary>
    public class SaveResult
    {
        public bool success;
        public string error;

        public SaveResult(bool success, string error = "")
        {
            this.success = success;
            this.error = error;
        }
    }

    /// <summary>
    /// Outcome of a Load. Unlike SaveResult, it has no success field of its own.
    /// </summary>
    public class LoadResult
    {
        public CloudSaveData data;
        public string error;

        public LoadResult(CloudSaveData data, string error = "")
        {
            this.data = data;
            this.error = error;
        }

        /// <summary>
        /// Success depends only on data being non-null. A result carrying both data and an error
        /// string still counts as success, and a null data with an empty error counts as failure.
        /// </summary>
        public bool Success
        {
            get { return data != null; }
        }
    }

    /// <summary>
    /// Checks to see if the save game UI is supported on this platform
    /// </summary>
    /// <returns>True if we can show the save game UI</returns>
    public abstract bool IsSaveUiSupported();

    /// <summary>
    /// Displays the save game UI.  Will crash if the platform doesn't support it.
    /// </summary>
    public abstract void ShowSaveUi();

    /// <summary>
    /// Checks to see if cloud save is supported on this platform
    /// </summary>
    /// <returns>True if cloud save is supported, false if it is not</returns>
    public abstract bool IsCloudSaveSupported();

    /// <summary>
    /// Save a file to the cloud
    /// </summary>
    /// <param name="id">A unique identifier for this save, if one already exists on the cloud, it will be over-written</param>
    /// <param name="data">The data to save</param>
    /// <param name="result">Called when the process is finished with the result of the operation</param>
    public abstract void Save(string id, CloudSaveData data, Action<SaveResult> result);

    /// <summary>
    /// Load a file from the cloud
    /// </summary>
    /// <param name="id">Unique identifier of the save to load from the cloud</param>
    /// <param name="result">CloudSaveData object from the cloud.  Null if it does not exists</param>
    public abstract void Load(string id, Action<LoadResult> result);
}

/// <summary>
/// Data object to hold data
/// </summary>
public class CloudSaveData
{
    /// <summary>
    /// Data to save to the cloud
    /// </summary>
    public byte[] data;

    /// <summary>
    /// A unique identifier for this file.  Only used on platforms that support multiple saves via the cloud
    /// </summary>
    public string id;

    /// <summary>
    /// A name to display to the user.  Optional.
    /// </summary>
    public string name;

    /// <summary>
    /// Optional description to save to the cloud
    /// </summary>
    public string description;

    /// <summary>
    /// Timestamp of last time this data was modified.  Set by the cloud storage provider, you can set it to 0.
    /// On some platforms this will update the timestamp to whatever the system tells it.
    /// </summary>
    public double lastModifiedTimestamp;

    public CloudSaveData()
    {
    }

    /// <summary>
    /// True only when the byte payload is null. A zero-length array counts as not empty, and id,
    /// name and the other fields play no part.
    /// </summary>
    public bool IsEmpty
    {
        get { return data == null; }
    }
}
