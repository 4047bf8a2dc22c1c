/*
 * Declares read-write text and integer options, such as password, salt and key size.
 */
using System;

namespace MiteTix
{
    public interface ISecurityOptions
    {
        String Password { get; set; }
        String Salt { get; set; }
        String Algorithm { get; set; }
        String Vector { get; set; }
        Int32 Iterations { get; set; }
        Int32 KeySize { get; set; }
    }
}
