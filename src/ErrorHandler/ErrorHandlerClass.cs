using System.Diagnostics;

namespace ErrorHandler
{
    /// <summary>
    /// Records an application's error messages through the trace listeners of the calling
    /// program.
    /// </summary>
    public class ErrorHandlerClass
    {
        public void GetErrorMessage(string vMessage, string vApplication)
        {
            Trace.WriteLine(vMessage, vApplication);
        }
    }
}
