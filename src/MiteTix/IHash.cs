/*
 * Declares a single method that maps a string value to a hash string.
 */
using System;

namespace MiteTix
{
    public interface IHash
    {
        String GetHash(String value);
    }
}
