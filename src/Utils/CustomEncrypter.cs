/*
 * Extension methods that turn a string into Base64 AES ciphertext and back, with a fixed key and
 * IV taken as the ASCII bytes of two embedded strings. The public pair wraps the private stream
 * helpers and never throws: on any failure each returns its input unchanged. A value that Encrypt
 * could not encrypt therefore comes back unchanged from Decrypt, because text that is not Base64
 * fails to decode and is returned as is.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Swan.IPCAS.Server.Core.Utils;

public static class CustomEncrypter
{
    /// <summary>
    /// Both strings are used for both directions, so changing either makes all existing ciphertext
    /// unreadable.
    /// </summary>
    private static readonly string sKey = "AES_KEY_16_CHARS";
    private static readonly string sIV = "AES_IV__16_CHARS";

    public static string Encrypt(this string source)
    {
        try
        {
            byte[] bKey = System.Text.Encoding.ASCII.GetBytes(sKey);
            byte[] bIV = System.Text.Encoding.ASCII.GetBytes(sIV);

            // A null or empty source makes the helper throw ArgumentNullException, and the catch
            // returns source itself.
            byte[] encrypted = EncryptStringToBytes_Aes(source, bKey, bIV);
            return Convert.ToBase64String(encrypted);
        }
        catch
        {
            return source;
        }
    }

    public static string Decrypt(this string base64)
    {
        try
        {
            byte[] bKey = System.Text.Encoding.ASCII.GetBytes(sKey);
            byte[] bIV = System.Text.Encoding.ASCII.GetBytes(sIV);
            // Invalid Base64, a mismatched key or corrupt padding all throw and end in the catch.
            var bytes = Convert.FromBase64String(base64);

            return DecryptStringFromBytes_Aes(bytes, bKey, bIV);
        }
        catch
        {
            return base64;
        }
    }

    static byte[] EncryptStringToBytes_Aes(string plainText, byte[] Key, byte[] IV)
    {
        if (plainText == null || plainText.Length <= 0)
            throw new ArgumentNullException("plainText");
        if (Key == null || Key.Length <= 0)
            throw new ArgumentNullException("Key");
        if (IV == null || IV.Length <= 0)
            throw new ArgumentNullException("IV");
        byte[] encrypted;

        using (Aes aesAlg = Aes.Create())
        {
            aesAlg.Key = Key;
            aesAlg.IV = IV;

            ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

            using (MemoryStream msEncrypt = new MemoryStream())
            {
                using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                {
                    // Disposing the writer also disposes the CryptoStream, which writes the final
                    // padded block; msEncrypt is read only after that, or the last block would be
                    // missing.
                    using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                    {
                        swEncrypt.Write(plainText);
                    }
                    encrypted = msEncrypt.ToArray();
                }
            }
        }
        return encrypted;
    }

    static string DecryptStringFromBytes_Aes(byte[] cipherText, byte[] Key, byte[] IV)
    {
        if (cipherText == null || cipherText.Length <= 0)
            throw new ArgumentNullException("cipherText");
        if (Key == null || Key.Length <= 0)
            throw new ArgumentNullException("Key");
        if (IV == null || IV.Length <= 0)
            throw new ArgumentNullException("IV");

        string plaintext = null;

        using (Aes aesAlg = Aes.Create())
        {
            aesAlg.Key = Key;
            aesAlg.IV = IV;

            ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

            using (MemoryStream msDecrypt = new MemoryStream(cipherText))
            {
                using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                {
                    using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                    {
                        // StreamReader reads UTF-8 by default, matching the StreamWriter's default
                        // encoding during encryption, so non-ASCII text round-trips.
                        plaintext = srDecrypt.ReadToEnd();
                    }
                }
            }
        }

        return plaintext;
    }
}
