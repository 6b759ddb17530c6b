namespace Brain_O.Localization.Dependency
{
    /// <summary>
    /// Interface for platform specific locale support
    /// </summary>
    public interface ILocale
    {
        /// <summary>
        /// Gets locale information for the current user
        /// </summary>
        /// <returns>Current locale name</returns>
        string GetCurrent();
    }
}
