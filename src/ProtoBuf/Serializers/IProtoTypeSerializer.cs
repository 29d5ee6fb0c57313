/*
 * Adds per-CallbackType hook queries and invocation, with a SerializationContext, to
 * IProtoSerializer, plus reader-driven instance creation.
 */
using ProtoBuf.Meta;

namespace ProtoBuf.Serializers
{
    /// <summary>
    /// Describes a serializer for a whole type, with instance creation and callbacks
    /// </summary>
    internal interface IProtoTypeSerializer : IProtoSerializer
    {
        bool HasCallbacks(TypeModel.CallbackType callbackType);
        bool CanCreateInstance();
        /// <summary>
        /// Takes the ProtoReader so an instance can be built mid-read.
        /// </summary>
        object CreateInstance(ProtoReader source);
        void Callback(object value, TypeModel.CallbackType callbackType, SerializationContext context);
    }
}
