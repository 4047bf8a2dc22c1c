/*
 * Plain read-write holder for the password, salt, hash name, IV text, iteration count and key size
 * in bits; nothing here is validated.
 */
using System;

namespace MiteTix
{
    public class SecurityOptions : ISecurityOptions
    {
        public String Password { get; set; }

        public String Salt { get; set; }

        public String Algorithm { get; set; }

        public String Vector { get; set; }

        public Int32 Iterations { get; set; }

        public Int32 KeySize { get; set; }
    }
}
