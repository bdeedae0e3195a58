using System;

namespace MiriVan.Services
{
    /// <summary>
    /// Type decides how DEBUG.WriteLine handles Message and Location.
    /// </summary>
    public class DebugMessage
    {
        public string Location { get; set; }
        public string Message { get; set; }
        public string ExceptionStackTrace { get; set; }

        //Type (None, API Req, API Res, Exception)
        public DebugMessageType Type { get; set; }
    }
}
