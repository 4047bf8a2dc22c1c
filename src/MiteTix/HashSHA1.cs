/*
 * Returns the SHA-1 digest of a string's UTF-8 bytes as hex. The 20-byte digest becomes 40
 * uppercase characters, two per byte via "X2".
 */
using UnityEngine;
using System.Security.Cryptography;
using System;
using System.Text;

namespace MiteTix
{
    public class HashSHA1 : IHash
    {
        public String GetHash(String value)
        {
            StringBuilder sb = new StringBuilder();

            HashAlgorithm hash = SHA1.Create();
            byte[] result = hash.ComputeHash(Encoding.UTF8.GetBytes(value));

            foreach (byte b in result)
                sb.Append(b.ToString("X2"));

            return sb.ToString();
        }
    }
}
