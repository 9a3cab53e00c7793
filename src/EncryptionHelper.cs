/*
 * Encrypts and decrypts strings with Rijndael in CBC mode, using a key and IV built by repeating
 * the ASCII bytes of the two constructor strings. Encrypt turns UTF-8 text into Base64 ciphertext
 * and Decrypt reverses it, so both sides need the same device id and secret. Empty or null input
 * gives an empty string either way.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class EncryptionHelper
{
    private byte[] _initialVector;
    private byte[] _keyBytes;

    public EncryptionHelper(string localDeviceId, string secret)
    {
        // 16 bytes matches Rijndael's default 128-bit block and 32 bytes selects a 256-bit key.
        _initialVector = new byte[16];
        _keyBytes = new byte[32];

        byte[] localIdBytes = Encoding.ASCII.GetBytes(localDeviceId);
        for (int i = 0; i < _initialVector.Length; ++i)
        {
            // Cycles the id bytes to fill the IV, for example "abc" gives a,b,c,a,b,c and so on;
            // an empty id makes the modulo divide by zero.
            _initialVector[i] = localIdBytes[i % localIdBytes.Length];
        }

        byte[] secretBytes = Encoding.ASCII.GetBytes(secret);
        for (int i = 0; i < _keyBytes.Length; ++i)
        {
            // Same cycling for the key; an empty secret also fails on the modulo.
            _keyBytes[i] = secretBytes[i % secretBytes.Length];
        }
    }

    public string Encrypt(string PlainText)
    {
        if (string.IsNullOrEmpty(PlainText))
        {
            return string.Empty;
        }

        byte[] original = Encoding.UTF8.GetBytes(PlainText);
        RijndaelManaged ciperer = new RijndaelManaged() { Mode = CipherMode.CBC };
        byte[] cipherData = null;
        using (ICryptoTransform encryptor = ciperer.CreateEncryptor(_keyBytes, _initialVector))
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                {
                    cs.Write(original, 0, original.Length);
                    // FlushFinalBlock writes the padded last block and must come before ToArray,
                    // or the final block is missing; with the default PKCS7 padding, 5 bytes of
                    // text become 16 bytes of cipher, or 24 Base64 characters.
                    cs.FlushFinalBlock();
                    cipherData = ms.ToArray();
                }
            }
        }
        ciperer.Clear();

        return Convert.ToBase64String(cipherData);
    }

    public string Decrypt(string CipherText)
    {
        if (string.IsNullOrEmpty(CipherText))
        {
            return string.Empty;
        }

        // Input that is not valid Base64 throws a FormatException here.
        byte[] cipherData = Convert.FromBase64String(CipherText);
        RijndaelManaged ciperer = new RijndaelManaged() { Mode = CipherMode.CBC };

        // Padding makes ciphertext at least as long as the plaintext, so this buffer is always
        // large enough.
        byte[] original = new byte[cipherData.Length]; // no real idea how long it'll end up, so allocate largest

        int byteCount = 0;

        // decrypt text
        using (ICryptoTransform decryptor = ciperer.CreateDecryptor(_keyBytes, _initialVector))
        {
            using (MemoryStream ms = new MemoryStream(cipherData))
            {
                using (CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                {
                    // Reads until the buffer is full or the stream ends without throwing at the
                    // end; the count is the plaintext length after padding is removed.
                    byteCount = cs.ReadAtLeast(original, original.Length, false);
                    ms.Close();
                    cs.Close();
                }
            }
        }
        ciperer.Clear();

        // return string from the bytes just read
        return Encoding.UTF8.GetString(original, 0, byteCount);
    }
}
