using System;

namespace ReflectionStudio.Core.Events
{
    public static class Tracer
    {
        /// <summary>
        /// Writes the message and the exception to the error output.
        /// </summary>
        public static void Error(string message, Exception exception)
        {
            Console.Error.WriteLine(message);
            Console.Error.WriteLine(exception);
        }
    }
}
