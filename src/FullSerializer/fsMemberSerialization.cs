/*
 * Declares three member serialization modes in the FullSerializer namespace: OptIn 0, OptOut 1 and
 * Default 2.
 */
namespace FullSerializer {
    public enum fsMemberSerialization {
        OptIn,

        OptOut,

        Default
    }
}
