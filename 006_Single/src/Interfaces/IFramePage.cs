namespace Single.Interfaces
{
    /// <summary>
    /// A page's view model that the tab can ask to reload.
    /// </summary>
    public interface IFramePage
    {
        void Reload();
    }
}
