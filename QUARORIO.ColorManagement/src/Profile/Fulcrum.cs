namespace QUARORIO.ColorManagement.Profile
{
    /// <summary>
    /// A grid point of a profile or curve table
    /// </summary>
    public class Fulcrum
    {
    }
}
