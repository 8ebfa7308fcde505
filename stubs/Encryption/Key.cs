// Stand-in for the maker's Encryption.Keys.Key, which can't be had: AES with a keySize-bit key
// derived from a constant kept here, a random IV carried in the token, an HMAC so that a token it
// did not make is refused, and hex output so that a token survives a URL query.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Encryption.Keys
{
    public class Key
    {
        private const string Secret = "GeoWcfLibrary stand-in key";
        private const int MacSize = 16;

        public string Encryption(int keySize, string text)
        {
            using (Aes aes = CreateAes(keySize))
            {
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes(text);
                byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
                byte[] body = Concat(aes.IV, cipher);
                return ToHex(Concat(body, Mac(keySize, body)));
            }
        }

        /// <summary>
        /// Returns "" for text that is not a token made by Encryption with the same keySize.
        /// </summary>
        public string Decryption(int keySize, string text)
        {
            try
            {
                if (text.Length % 2 != 0) return "";
                byte[] token = FromHex(text);
                int bodyLength = token.Length - MacSize;
                if (bodyLength < 32) return "";
                byte[] body = new byte[bodyLength];
                Array.Copy(token, body, bodyLength);
                byte[] mac = Mac(keySize, body);
                int diff = 0;
                for (int i = 0; i < MacSize; i++) diff |= mac[i] ^ token[bodyLength + i];
                if (diff != 0) return "";

                using (Aes aes = CreateAes(keySize))
                {
                    byte[] iv = new byte[16];
                    Array.Copy(body, iv, 16);
                    aes.IV = iv;
                    byte[] plain = aes.CreateDecryptor().TransformFinalBlock(body, 16, bodyLength - 16);
                    return Encoding.UTF8.GetString(plain);
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        private static Aes CreateAes(int keySize)
        {
            Aes aes = Aes.Create();
            aes.KeySize = keySize;
            aes.Key = Derive("aes", keySize / 8);
            return aes;
        }

        private static byte[] Mac(int keySize, byte[] body)
        {
            using (HMACSHA256 hmac = new HMACSHA256(Derive("mac" + keySize, 32)))
            {
                byte[] mac = new byte[MacSize];
                Array.Copy(hmac.ComputeHash(body), mac, MacSize);
                return mac;
            }
        }

        private static byte[] Derive(string purpose, int length)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] key = new byte[length];
                Array.Copy(sha.ComputeHash(Encoding.UTF8.GetBytes(purpose + ":" + Secret)), key, length);
                return key;
            }
        }

        private static byte[] Concat(byte[] a, byte[] b)
        {
            byte[] all = new byte[a.Length + b.Length];
            Array.Copy(a, all, a.Length);
            Array.Copy(b, 0, all, a.Length, b.Length);
            return all;
        }

        private static string ToHex(byte[] bytes)
        {
            StringBuilder sb = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes) sb.Append(b.ToString("x2"));
            return sb.ToString();
        }

        private static byte[] FromHex(string hex)
        {
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++) bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return bytes;
        }
    }
}
