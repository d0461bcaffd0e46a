using System;

namespace MeldaLin.Data
{
    /// <summary>
    /// Thrown when a file should be shared while no account is selected.
    /// </summary>
    public class NoAccountSelectedException : Exception
    {
    }
}
