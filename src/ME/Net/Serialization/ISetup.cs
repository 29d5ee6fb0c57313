/*
 * Resolves packet serializers by Type or by 16-bit id, other serializers by Type, and serializes
 * objects.
 */
using ME.Net.Serialization;
using System;
using System.IO;

namespace ME.Net.Serialization
{
    public interface ISetup
    {
        IPacketSerializer GetCSPacket(Type type);
        IPacketSerializer GetSCPacket(UInt16 id);
        ISerializer Get(Type type);
        void Serialize(object obj, StreamWriter w);
    }
}
