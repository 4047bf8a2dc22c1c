using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// 3DES implementation of ICrypt
/// </summary>
/// 
namespace MiteTix
{
    /// <summary>
    /// Both methods must derive the key, mode and padding the same way, or Decrypt cannot read what
    /// Encrypt wrote. ECB uses no IV, so the same password and plaintext always give the same
    /// output.
    /// </summary>
    public class Crypt3DES : ICrypt
    {
        private ISecurityOptions options; // instance of "SecurityOptions" object


        /// <summary>
        /// constructor with one parameter, object that implement ISecurityOptions
        /// </summary>
        /// <param name="securityOptions">options with which to run algorithm TripleDES</param>
        public Crypt3DES(ISecurityOptions securityOptions)
        {
            options = securityOptions;
        }


        /// <summary>
        /// implement encrypt method of ICrypt interface
        /// </summary>
        /// <param name="plainText">information as string (usually json) to encrypt</param>
        /// <returns>advanced encrypted string</returns>
        public string Encrypt(string plainText )
        {
            byte[] encrypted;
            UTF8Encoding utf8Encoding = new UTF8Encoding();
            MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
            // MD5 always yields 16 bytes, a key length TripleDES accepts. The key is derived again
            // on every call from the current password.
            byte[]  key = hashmd5.ComputeHash(utf8Encoding.GetBytes(options.Password));

            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key    = key;
            tdes.Mode   = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;
            byte[] buffer = utf8Encoding.GetBytes(plainText);
            try
            {
                ICryptoTransform encryptor = tdes.CreateEncryptor();
                encrypted = encryptor.TransformFinalBlock(buffer, 0, buffer.Length);
            }
            finally
            {
                // Runs even when the transform throws, so the key material is cleared on both
                // paths.
                tdes.Clear();
                hashmd5.Clear();
            }
            // Output is padded to a multiple of 8 bytes. For example, 10 UTF-8 bytes pad to 16,
            // which become 24 Base64 characters.
            return Convert.ToBase64String(encrypted);
        }


        /// <summary>
        /// implement decrypt method of ICrypt interface
        /// </summary>
        /// <param name="cipherText">advanced encrypted string (read from ex. file) to decrypted</param>
        /// <returns>information as string</returns>
        public string Decrypt(string cipherText)
        {
            byte[] decrypted;
            UTF8Encoding utf8Encoding = new UTF8Encoding();
            MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
            byte[] key = hashmd5.ComputeHash(utf8Encoding.GetBytes(options.Password));

            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = key;
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;
            // This call is outside the try block, so input that is not Base64 throws
            // FormatException before any cleanup is set up.
            byte[] buffer = Convert.FromBase64String(cipherText);
            try
            {
                ICryptoTransform decryptor = tdes.CreateDecryptor();
                // A wrong password or damaged data usually fails the PKCS7 padding check here and
                // throws CryptographicException.
                decrypted = decryptor.TransformFinalBlock(buffer, 0, buffer.Length);
            }
            finally
            {
                tdes.Clear();
                hashmd5.Clear();
            }
            return utf8Encoding.GetString(decrypted);
        }
    }
}
