// The session's compression namespace: TCPConnectionAsync takes a compress flag and sends its
// frames uncompressed, so nothing in it is used yet.
namespace ME.Net.Compression
{
}
