/*
 * Holds two unrelated reversible transforms. Encode and Decode only convert between text and the
 * Base64 of its UTF-8 bytes, while AesEncrypt and AesDecrypt apply AES with the shared static key
 * and IV and carry the ciphertext as Base64. The Base64 pair returns null on null or undecodable
 * input; the AES pair throws on null or empty input and lets decryption errors propagate.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Swan.IPCAS.Server.Core.Utils;

public class PasswordEncoder
{
    public static string Encode(string src)
    {
        try
        {
            if (src == null) return null;
            // Example: "abc" encodes to "YWJj"; this is an encoding, not encryption.
            return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(src));
        }
        catch
        {
            return null;
        }
    }

    public static string Decode(string src)
    {
        try
        {
            if (src == null) return null;
            // Invalid Base64 throws FormatException and becomes null, so null here means either
            // null input or undecodable text.
            return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(src));
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// 对称加密Key
    /// </summary>
    public static byte[] key = Convert.FromBase64String("PlaceholderAesKeyReplaceWithRealBase64Key00=");

    /// <summary>
    /// 对称加密IV
    /// </summary>
    public static byte[] IV = Convert.FromBase64String("PlaceholderIvReplaceMA==");

    /// <summary>
    /// 对称加密
    /// </summary>
    /// <param name="plainText"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentNullException"></exception>
    public static string AesEncrypt(string plainText)
    {
        if (plainText == null || plainText.Length <= 0)
            throw new ArgumentNullException("plainText");
        byte[] encrypted;

        using (Aes aesAlg = Aes.Create())
        {
            // key and IV are public mutable fields read at call time; a change applies to both
            // directions and makes earlier ciphertext unreadable, and lengths that are not valid
            // AES sizes make these assignments throw.
            aesAlg.Key = key;
            aesAlg.IV = IV;

            ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

            using (MemoryStream msEncrypt = new MemoryStream())
            {
                using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                {
                    using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                    {
                        // Closing the writer flushes the final padded block through the
                        // CryptoStream before ToArray reads the buffer.
                        swEncrypt.Write(plainText);
                    }
                    encrypted = msEncrypt.ToArray();
                }
            }
        }

        return Convert.ToBase64String(encrypted);
    }

    /// <summary>
    /// 对称加密解密
    /// </summary>
    /// <param name="cipherText"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentNullException"></exception>
    public static string AesDecrypt(string cipherText)
    {
        if (string.IsNullOrEmpty(cipherText))
            throw new ArgumentNullException("cipherText");
        string plaintext = null;

        using (Aes aesAlg = Aes.Create())
        {
            aesAlg.Key = key;
            aesAlg.IV = IV;

            ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

            // Non-Base64 input throws FormatException and a wrong key or corrupt data throws
            // CryptographicException; neither is caught here.
            using (MemoryStream msDecrypt = new MemoryStream(Convert.FromBase64String(cipherText)))
            {
                using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                {
                    using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                    {
                        plaintext = srDecrypt.ReadToEnd();
                    }
                }
            }
        }

        return plaintext;
    }
}
