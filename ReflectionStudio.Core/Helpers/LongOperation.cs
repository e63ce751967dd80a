using System;
using System.Windows;
using System.Windows.Input;
using ReflectionStudio.Core.Events;

namespace ReflectionStudio.Core.Helpers
{
    /// <summary>
    /// Shows a wait cursor over the control and its message in the status while a using block runs.
    /// </summary>
    public class LongOperation : IDisposable
    {
        private readonly FrameworkElement control;
        private readonly Cursor cursor;

        public LongOperation(FrameworkElement control, string message)
        {
            this.control = control;
            cursor = control.Cursor;
            control.Cursor = Cursors.Wait;
            EventDispatcher.Instance.RaiseStatus(message);
        }

        public void Dispose()
        {
            control.Cursor = cursor;
            EventDispatcher.Instance.RaiseStatus("", StatusEventType.Reset);
        }
    }
}
