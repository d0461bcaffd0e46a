using System;
using System.Net;

namespace MeldaLin.Rest
{
    /// <summary>
    /// the result of a REST request
    /// </summary>
    /// <typeparam name="T">the type of the result object</typeparam>
    public class RestResult<T>
    {
        /// <summary>
        /// gets or sets the deserialized response
        /// </summary>
        public T ResultObject { get; set; }

        /// <summary>
        /// gets or sets the exception of a failed request
        /// </summary>
        public Exception Exception { get; set; }

        /// <summary>
        /// gets or sets the status code of the response, if known
        /// </summary>
        public HttpStatusCode? HttpStatusCode { get; set; }

        /// <summary>
        /// gets or sets the message the server sent with an error
        /// </summary>
        public string ServerMessage { get; set; }

        /// <summary>
        /// true when the request neither threw nor got an error status
        /// </summary>
        public bool IsSuccessfull
        {
            get { return Exception == null && (HttpStatusCode == null || (int)HttpStatusCode < 400); }
        }
    }
}
