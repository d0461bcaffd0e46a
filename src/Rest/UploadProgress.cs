namespace MeldaLin.Rest
{
    /// <summary>
    /// progress of an upload
    /// </summary>
    public class UploadProgress
    {
        /// <summary>
        /// gets or sets the number of bytes of the request body sent so far
        /// </summary>
        public long TransferredBytes { get; set; }
    }
}
