namespace ProtoBuf
{
    /// <summary>
    /// Indicates which fields should be automatically treated as serializable members of the type in question.
    /// </summary>
    public enum ImplicitFields
    {
        /// <summary>
        /// Treat none of the fields as serializable unless they are *explicitly* [ProtoBuf.ProtoMember].
        /// </summary>
        None,
        /// <summary>
        /// Treat all public fields as serializable.
        /// </summary>
        AllPublic,
        /// <summary>
        /// Treat all public and non-public fields as serializable.
        /// </summary>
        AllFields
    }
}
