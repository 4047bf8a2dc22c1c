/*
 * Declares string-to-string encryption: Encrypt takes plain text, Decrypt takes cipher text.
 */
namespace MiteTix
{
    public interface ICrypt
    {
        string Encrypt(string plainText);
        string Decrypt(string cipherText);
    }
}
