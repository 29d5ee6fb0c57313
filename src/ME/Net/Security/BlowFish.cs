using System.Security.Cryptography;

namespace ME.Net.Security
{
	/// <summary>
	/// The session's Blowfish cipher settings: the key it is named by and the 8-byte IV exchanged
	/// with the server (TCPConnectionAsync.GetIV / SetupKey).
	/// </summary>
	public class BlowFish
	{
		public string keyName;

		public byte[] IV { get; set; }

		public BlowFish(string keyName)
		{
			this.keyName = keyName;
			IV = new byte[8];
		}

		public void SetRandomIV()
		{
			IV = RandomNumberGenerator.GetBytes(8);
		}
	}
}
