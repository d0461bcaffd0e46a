namespace MeldaLin.Data
{
    /// <summary>
    /// Connection of the GalneLor Universal Client.
    /// </summary>
    public class DowClientAccount
    {
        public string Name { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }
    }
}
