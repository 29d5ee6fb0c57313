namespace ProtoBuf
{
    /// <summary>
    /// How should lengths be encoded?
    /// </summary>
    public enum PrefixStyle
    {
        /// <summary>
        /// No length prefix is used; this must be treated carefully since there is no way to 
        /// detect the length without buffering all the data.
        /// </summary>
        None = 0,
        /// <summary>
        /// A base-128 var-int is used (this is the default protocol-buffers format)
        /// </summary>
        Base128 = 1,
        /// <summary>
        /// A fixed-length (little-endian) 32-bit unsigned integer is used
        /// </summary>
        Fixed32 = 2,
        /// <summary>
        /// A fixed-length (big-endian) 32-bit unsigned integer is used
        /// </summary>
        Fixed32BigEndian = 3
    }
}
