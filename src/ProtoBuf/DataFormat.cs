namespace ProtoBuf
{
    /// <summary>
    /// Indicates the encoding used to represent an instance of the given type.
    /// </summary>
    public enum DataFormat
    {
        /// <summary>
        /// The standard encoding for the member's type.
        /// </summary>
        Default,
        /// <summary>
        /// "zig-zag" variable-length encoding, used by sint32, sint64 etc; more efficient than Default for negative numbers.
        /// </summary>
        ZigZag,
        /// <summary>
        /// Two's-complement variable-length encoding, used by int32 etc.
        /// </summary>
        TwosComplement,
        /// <summary>
        /// Fixed-length encoding, used by fixed32, float etc.
        /// </summary>
        FixedSize,
        /// <summary>
        /// Group-delimited encoding for sub-messages (no length prefix).
        /// </summary>
        Group
    }
}
