/*
 * Flag marking binary message data as unstructured or structured.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisBinaryDataFlag : byte
    {
        UnstructuredBinaryData = 0,
        StructuredBinaryData = 1
    }
}
