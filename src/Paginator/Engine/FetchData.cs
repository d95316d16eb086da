namespace Melradex.Shared.SchematicsControls.Paginator.Engine
{
    /// <summary>
    /// One request to the paginator's worker: the page and what to do with it.
    /// </summary>
    internal class FetchData
    {
        public FetchData(int fetchPage, FetchState fetchState)
        {
            FetchPage = fetchPage;
            FetchState = fetchState;
        }

        public int FetchPage { get; }

        public FetchState FetchState { get; }

        /// <summary>
        /// Set by the worker once it has handled the request, whether or not a page was stored.
        /// </summary>
        public bool IsDone { get; set; }
    }
}
