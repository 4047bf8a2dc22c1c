/*
 * Encrypts strings to Base64 and back with Rijndael in CBC mode, using a key derived from the
 * password and salt held in SecurityOptions. Encrypt and Decrypt rebuild the same key and IV from
 * the same options on every call, so text only round-trips between instances built with identical
 * settings.
 */
using UnityEngine;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System;

namespace MiteTix
{
    public class CryptAES : ICrypt
    {
        ISecurityOptions options;

        public CryptAES()
        {
            options = new SecurityOptions
            {
                Password = "YOUR_PASSWORD",
                Salt = "YOUR_SALT",
                Algorithm = "SHA1",
                Iterations = 2,
                Vector = "YOUR_16_CHAR_IV_",
                KeySize = 256,
            };
        }

        /// <summary>
        /// Encrypts the plain text.
        /// </summary>
        /// <returns>The encrypted text as Base64.</returns>
        /// <param name="plainText">Plain text.</param>
        public String Encrypt(String plainText)
        {
            if (plainText == null)
            {
                plainText = String.Empty;
            }

            // The IV is the ASCII bytes of Vector, so Vector must be exactly 16 characters to
            // match Rijndael's default 128-bit block.
            byte[] _iv = ASCIIEncoding.ASCII.GetBytes(options.Vector);
            byte[] _salt = ASCIIEncoding.ASCII.GetBytes(options.Salt);
            byte[] _plainTextBytes = UTF8Encoding.UTF8.GetBytes(plainText);

            // The password and salt are stretched with the configured hash and iteration count;
            // asking for KeySize / 8 bytes gives 256 / 8 = 32 bytes, a 256-bit key.
            PasswordDeriveBytes _pwd = new PasswordDeriveBytes(options.Password, _salt, options.Algorithm, options.Iterations);
            byte[] _encKey = _pwd.GetBytes(options.KeySize / 8);
            
            RijndaelManaged _algo = new RijndaelManaged();
            _algo.Mode = CipherMode.CBC;
            ICryptoTransform encryptor = _algo.CreateEncryptor(_encKey, _iv);
            MemoryStream memStream = new MemoryStream();
            CryptoStream cryptStream = new CryptoStream(memStream, encryptor, CryptoStreamMode.Write);
            cryptStream.Write(_plainTextBytes, 0, _plainTextBytes.Length);
            // FlushFinalBlock writes the padded last block, and without it that block would be
            // missing from the output. With the default PKCS7 padding, 5 UTF-8 bytes become 16
            // bytes of ciphertext and 16 bytes become 32, because a full block is added when the
            // input is already aligned.
            cryptStream.FlushFinalBlock();
            byte[] _encryptedBytes = memStream.ToArray();
            memStream.Close();
            cryptStream.Close();
            
            return Convert.ToBase64String(_encryptedBytes);
        }

        public String Decrypt(String cipherText)
        {
            byte[] _iv = ASCIIEncoding.ASCII.GetBytes(options.Vector);
            byte[] _salt = ASCIIEncoding.ASCII.GetBytes(options.Salt);
            // Throws FormatException when the input is not valid Base64.
            byte[] _cipherTextBytes = Convert.FromBase64String(cipherText);

            PasswordDeriveBytes _pwd = new PasswordDeriveBytes(options.Password, _salt, options.Algorithm, options.Iterations);
            byte[] _decKey = _pwd.GetBytes(options.KeySize / 8);

            RijndaelManaged _algo = new RijndaelManaged();
            _algo.Mode = CipherMode.CBC;
            ICryptoTransform decryptor = _algo.CreateDecryptor(_decKey, _iv);

            MemoryStream memStream = new MemoryStream(_cipherTextBytes);
            CryptoStream cryptStream = new CryptoStream(memStream, decryptor, CryptoStreamMode.Read);
            // Padding makes the ciphertext at least as long as the plaintext, so a buffer of the
            // ciphertext's length always fits the result; only the first _decryptedCount bytes are
            // then decoded.
            byte[] _plainTextBytes = new byte[_cipherTextBytes.Length];
            int _decryptedCount = cryptStream.Read(_plainTextBytes, 0, _plainTextBytes.Length);
            memStream.Close();
            cryptStream.Close();
            
            return UTF8Encoding.UTF8.GetString(_plainTextBytes, 0, _decryptedCount);
        }
    }
}
