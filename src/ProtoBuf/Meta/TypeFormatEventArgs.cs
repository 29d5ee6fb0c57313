namespace ProtoBuf.Meta
{
    /// <summary>
    /// Event-signature for type-formatting callbacks. Implementations may report back if handled, and can
    /// provide formatted strings instead of ToString.
	/// </summary>
    public delegate void TypeFormatEventHandler(object sender, TypeFormatEventArgs args);
}
