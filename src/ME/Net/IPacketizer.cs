/*
 * Contract for splitting incoming bytes into packets, drained by Pop, plus socket lifecycle
 * states.
 */
namespace ME.Net{
    public interface IPacketizer
    {
        void Clear();
        int InputBytes(byte[] inData,int inDataOffset,int inDataLenAll);
        StreamPacket Pop();
    }
    public enum SocketState
    {
        Closing,
        Closed,
        Connecting,
        Connected,
        Running,
    }
}
