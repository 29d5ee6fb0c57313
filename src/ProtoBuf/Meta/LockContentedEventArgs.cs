namespace ProtoBuf.Meta
{
    /// <summary>
    /// Indicates that a delay occured when trying to obtain a lock.
    /// </summary>
    public delegate void LockContentedEventHandler(object sender, LockContentedEventArgs args);
}
