/*
 * Handler delegate receiving an object, a session id and a TCPConnectionAsync.
 */
namespace Project.Net
{
    public delegate void PacketObjectHandler(object inst,int sessionID, TCPConnectionAsync tcp);
}
