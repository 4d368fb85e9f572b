/*
 * Hashes a fixed key string with SHA-256 to form an AES key, generates a random IV, and opens an
 * encrypting CryptoStream over a memory stream.
 */
using UnityEngine;
using System.Text;
using System.Security.Cryptography;

public class EncryptString
{
    string m_strKey = "KEY_HERE";

    public void Encrypt(string str)
    {
      
        Aes aes = Aes.Create();
        byte[] inputByteArray = Encoding.UTF8.GetBytes(str);
        using (SHA256 sha = SHA256.Create())
        {
            // SHA-256 yields 32 bytes, so AES runs with a 256-bit key.
            aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(m_strKey));
        }
        aes.GenerateIV();
        CryptoStream cs = new CryptoStream(new System.IO.MemoryStream(), aes.CreateEncryptor(), CryptoStreamMode.Write);
    }

}
