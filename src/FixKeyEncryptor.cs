/*
 * Turns text into Base64 ciphertext and back with Rijndael (AES) under the fixed Key and IV at the
 * bottom of the class. The public string methods convert between UTF-8 text and bytes. The private
 * byte overloads build a fresh RijndaelManaged for each call and pass its encryptor or decryptor
 * to Trans, which pushes the whole buffer through a CryptoStream. Any exception along the way is
 * logged and turned into a null return value, so callers must expect null rather than a throw.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public static class FixKeyEncryptor
{
    /// <summary>
    /// Example: "abc" becomes 3 UTF-8 bytes, which encrypt to one padded 16-byte block and then to
    /// 24 Base64 characters.
    /// </summary>
    public static String Encrypt(String unencrypted)
    {
        string baseString64 = null;

        try
        {
            byte[] forencryption = Encoding.UTF8.GetBytes(unencrypted);


            byte[] bytearray;
            bytearray = Encrypt(forencryption);

            baseString64 = Convert.ToBase64String(bytearray);
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
        return baseString64;
    }

    /// <summary>
    /// The RijndaelManaged instance is disposed as soon as Trans returns, so each call works with
    /// its own algorithm object.
    /// </summary>
    private static byte[] Encrypt(byte[] buffer)
    {
        try
        {
            using (RijndaelManaged symmetricKey = new RijndaelManaged())
            {
                return Trans(buffer, symmetricKey.CreateEncryptor(Key, IV));
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
        return null;
    }

    /// <summary>
    /// Reverses Encrypt in the opposite order: Base64 to ciphertext, decrypt, then UTF-8. It only
    /// recovers text that was encrypted with the same Key and IV.
    /// </summary>
    public static string Decrypt(string encrypted)
    {
        string decrypted = null;
        try
        {
            byte[] bytearray;
            bytearray = Convert.FromBase64String(encrypted);
            byte[] decryptedBytes;
            decryptedBytes = Decrypt(bytearray);        

            decrypted = Encoding.UTF8.GetString(decryptedBytes);
            
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }

        return decrypted;
    }

    private static byte[] Decrypt(byte[] buffer)
    {
        try
        {
            using (RijndaelManaged symmetricKey = new RijndaelManaged())
            {
                return Trans(buffer, symmetricKey.CreateDecryptor(Key, IV));
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
        return null;
    }

    /// <summary>
    /// The CryptoStream is disposed before ToArray is called, because closing it writes the final
    /// padded block into outStream; reading earlier would lose that block.
    /// </summary>
    private static byte[] Trans(byte[] buffer, ICryptoTransform transform)
    {
        using (MemoryStream outStream = new MemoryStream())
        {
            using (CryptoStream inStream = new CryptoStream(outStream, transform, CryptoStreamMode.Write))
            {
                inStream.Write(buffer, 0, buffer.Length);
            }
            return outStream.ToArray();
        }
    }

     // placeholder key material
     private static byte[] Key = 
	  new byte[] { 
		0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 
		0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 
		};
     /// <summary>
     /// The 16 bytes match the default 128-bit Rijndael block size, and the 32-byte Key selects a
     /// 256-bit key.
     /// </summary>
     private static byte[] IV = 
	  new byte[] { 
		0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 
		};
}
