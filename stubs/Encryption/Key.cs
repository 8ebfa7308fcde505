// Stand-in for the maker's Encryption.Keys.Key, which can't be had: AES with a keySize-bit key
// derived from a constant kept here, a random IV carried in the token, and hex output so that a
// token survives a URL query. Its callers check what it decrypts (Encode.Decryption's sum).
using System;
using System.Security.Cryptography;
using System.Text;

namespace Encryption.Keys
{
    public class Key
    {
        private const string Secret = "GeoWcfLibrary stand-in key";

        public string Encryption(int keySize, string text)
        {
            using (Aes aes = CreateAes(keySize))
            {
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes(text);
                byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
                return ToHex(Concat(aes.IV, cipher));
            }
        }

        /// <summary>
        /// Returns "" for text that is not hex of an IV and whole AES blocks, or that does not decrypt.
        /// </summary>
        public string Decryption(int keySize, string text)
        {
            try
            {
                if (text.Length % 2 != 0) return "";
                byte[] token = FromHex(text);
                if (token.Length < 32) return "";

                using (Aes aes = CreateAes(keySize))
                {
                    byte[] iv = new byte[16];
                    Array.Copy(token, iv, 16);
                    aes.IV = iv;
                    byte[] plain = aes.CreateDecryptor().TransformFinalBlock(token, 16, token.Length - 16);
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
