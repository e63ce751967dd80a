using System;

namespace ReflectionStudio.Core.Events
{
    public enum StatusEventType
    {
        /// <summary>A status message.</summary>
        Information,
        /// <summary>The status starts anew, as at the start or end of an operation.</summary>
        Reset
    }

    /// <summary>
    /// Raises status messages to whoever listens, such as the host shell's status bar.
    /// </summary>
    public class EventDispatcher
    {
        public static readonly EventDispatcher Instance = new EventDispatcher();

        public event Action<string, StatusEventType> OnStatusChange;

        public void RaiseStatus(string message)
        {
            RaiseStatus(message, StatusEventType.Information);
        }

        public void RaiseStatus(string message, StatusEventType type)
        {
            OnStatusChange?.Invoke(message, type);
        }
    }
}
