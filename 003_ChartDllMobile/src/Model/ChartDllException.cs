/*
 * Declares a serializable exception type for the chart library, whose constructors pass a message,
 * an inner exception or serialized data to System.Exception.
 */
namespace ChartDll.Mobile.Model
{
    /// <summary>
    /// Exception به عنوان ChartDllException تعریف کلاس
    /// </summary>
    [System.Serializable]
    public class ChartDllException : System.Exception
    {
        public ChartDllException() { }
        public ChartDllException(string message) : base(message) { }
        public ChartDllException(string message, System.Exception inner) : base(message, inner) { }
        /// <summary>
        /// Rebuilds the exception from serialized data during deserialization.
        /// </summary>
        protected ChartDllException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
