namespace ValsaNex
{
    /// <summary>
    /// Marks a behaviour that SingletonMono may keep.
    /// </summary>
    public interface ISingleton
    {
    }
}
