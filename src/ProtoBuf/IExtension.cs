/*
 * Stream-based extension storage: appends are paired Begin/End calls with a commit flag, and
 * queries are paired the same way.
 */
namespace ProtoBuf
{
    using System.IO;

    public interface IExtension
    {
        Stream BeginAppend();
        void EndAppend(Stream stream, bool commit);
        Stream BeginQuery();
        void EndQuery(Stream stream);
        int GetLength();
    }
}
