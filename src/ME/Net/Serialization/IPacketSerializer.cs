/*
 * Adds a 16-bit packet id plus received-message and print hooks to ISerializer.
 */
using System;
using System.IO;

namespace ME.Net.Serialization
{
    public interface IPacketSerializer : ISerializer
    {
        UInt16 id { get; }
        void OnMessageReceived(object inst);
        void OnMessagePrint(object inst, TextWriter writer);
    }
}
