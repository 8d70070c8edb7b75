/*
 * Declares an Exception subclass whose three constructors pass an optional message and inner
 * exception unchanged to the base Exception.
 */
using System;

namespace Teldanor.Tools.NMEA
{
    public class AisParserException : Exception
    {
        public AisParserException()
        {
        }

        public AisParserException(String message)
            : base(message)
        {
        }

        public AisParserException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
