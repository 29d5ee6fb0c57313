/*
 * Imports an ISetup and writes or reads objects via StreamWriter and StreamReader.
 */
using System.IO;

namespace ME.Net.Serialization
{
    public interface ISerializer
    {
        void Import(ISetup setup);
        void Serialize (object obj, StreamWriter stream);
        object Deserialize(StreamReader stream);
    }
}
