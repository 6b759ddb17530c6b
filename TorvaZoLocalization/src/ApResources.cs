namespace Brain_O.Localization
{
    /// <summary>
    /// The class behind ApResources.resx: its full name is the name the resources are embedded
    /// under, so new ResourceManager(typeof(ApResources)) finds them.
    /// </summary>
    public class ApResources
    {
    }
}
