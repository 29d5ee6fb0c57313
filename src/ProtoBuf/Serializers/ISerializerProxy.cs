/*
 * Exposes one read-only IProtoSerializer through the Serializer property.
 */
namespace ProtoBuf.Serializers
{
    /// <summary>
    /// Describes a provider of serializer instances
    /// </summary>
    internal interface ISerializerProxy
    {
        IProtoSerializer Serializer { get; }
    }
}
