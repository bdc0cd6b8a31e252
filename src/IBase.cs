namespace Valravia.PELNELIX.MVCExtensions
{
    /// <summary>
    /// IBase interface
    /// </summary>
    public interface IBase : System.IDisposable
    {

        /// <summary>
        /// UserIdentify
        /// </summary>
        string UserIdentify { get; set; }
    }
}
