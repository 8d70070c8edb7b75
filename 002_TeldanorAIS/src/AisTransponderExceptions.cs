/*
 * Defines two serializable exceptions for transponder errors: a general one derived from
 * ApplicationException, and a more specific one derived from it, so a catch of the general type
 * also catches the specific one. Each constructor only forwards its arguments to the matching base
 * constructor.
 */
using System;
using System.Runtime.Serialization;

namespace Teldanor.AIS
{
    [Serializable()]
    public class AisTransponderException : System.ApplicationException
    {
        public AisTransponderException() : base() { }
        public AisTransponderException(string message) : base(message) { }
        public AisTransponderException(string message, System.Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Deserialization calls this protected constructor to rebuild the exception from the
        /// stored SerializationInfo.
        /// </summary>
        protected AisTransponderException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// Adds no members, so it differs from its base only in its type.
    /// </summary>
    [Serializable()]
    public class AisNoTransponderException : AisTransponderException
    {
        public AisNoTransponderException() : base() { }
        public AisNoTransponderException(string message) : base(message) { }
        public AisNoTransponderException(string message, System.Exception innerException) : base(message, innerException) { }

        protected AisNoTransponderException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
