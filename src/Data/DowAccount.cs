namespace MeldaLin.Data
{
    /// <summary>
    /// GalneLor account of the addin, stored in the registry or imported from the Universal Client.
    /// </summary>
    public class DowAccount
    {
        /// <summary>
        /// Name shown in the ribbon dropdown
        /// </summary>
        public string Name { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Password that protects the links of files shared with this account; none when empty.
        /// </summary>
        public string UploadPassword { get; set; }

        /// <summary>
        /// True for accounts taken from the Universal Client, which are not stored in the registry.
        /// </summary>
        public bool IsImported { get; set; }
    }
}
