namespace ME.Net
{
	/// <summary>
	/// A packet that an IPacketizer pops from the stream.
	/// </summary>
	public class StreamPacket
	{
	}
}
