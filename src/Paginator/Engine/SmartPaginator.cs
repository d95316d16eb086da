/*
 * Serves fixed-size pages of records from a data service and caches them by page number. Each page
 * is built by opening a fresh enumerator and skipping PageSize times the page number in rows.
 * Callers go through GetPage, Prepare and SetPageCount. A single worker task takes queued requests
 * in order, builds the requested page, and after the first request also prefetches up to
 * _cacheSize pages on either side, then discards pages farther away. Page creation, row adding,
 * finalizing and disposal come in as delegates, so TPage is opaque here; ClearPages and Dispose
 * coordinate with the worker through _isClearing, Clear items and the shared monitor.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Melradex.Shared.SchematicsControls.Paginator.Interfaces;
using System;
using System.Linq;

namespace Melradex.Shared.SchematicsControls.Paginator.Engine
{
    /// <summary>
    /// Pages are built on one background task. GetPage queues a request, then waits on
    /// _fetchDoneSignal until that page number shows up in _storedPages or the request is done.
    /// </summary>
    public class SmartPaginator<TPage> : SmartPaginatorBase, ISmartPaginator<TPage>
    {
        /// <summary>
        /// Built pages by zero-based page number. The worker writes them, while GetPage waiters and
        /// PaginatorCache read them. A failed build stores default(TPage).
        /// </summary>
        private readonly ConcurrentDictionary<int,TPage> _storedPages = new ConcurrentDictionary<int, TPage>();
        /// <summary>
        /// Number of pages kept on each side of the last fetched page; it is also the prefetch
        /// radius.
        /// </summary>
        private readonly int _cacheSize;

        /// <summary>
        /// Fetch, PeekAndFetch and Clear requests for the worker, taken in the order they were
        /// added.
        /// </summary>
        private readonly BlockingCollection<FetchData> _fetchCollection = new BlockingCollection<FetchData>();
        /// <summary>
        /// Pulsed after every fetch and clear, waking every waiter. Waiters re-check their own
        /// condition in a loop under this lock.
        /// </summary>
        private readonly object _fetchDoneSignal = new object();

        private readonly Func<IList<MetaColumn>, TPage> _createPagedDataSet;
        private readonly Func<TPage, object, bool> _addRecordToPageFunc;
        private readonly Func<TPage,bool>  _disposePageDataSet;
        private readonly Func<TPage,bool> _finalizePageFunc;
        private readonly Task _fetchTask;
        /// <summary>
        /// Set by ClearPages while it waits; the skip, build and prefetch loops check it and stop
        /// early.
        /// </summary>
        private bool _isClearing;

        IPaginatorDataService _paginatorDataService;

        /// <summary>
        /// makeNewScopesTable creates an empty page from the columns, addRowToScopesTable appends
        /// one record, finalizePageFunc runs once a page is filled, and disposePageDataSet releases
        /// a dropped page. A pageSize of 0 becomes the base default of 50. The worker starts here,
        /// so requests can be queued at once.
        /// </summary>
        public SmartPaginator(int pageSize, int cacheSize, Func<IList<MetaColumn>, TPage> makeNewScopesTable, Func<TPage, object, bool> addRowToScopesTable, Func<TPage, bool> finalizePageFunc, Func<TPage, bool> disposePageDataSet, IPaginatorDataService paginatorDataService )
        {
            PageSize = pageSize;
            _cacheSize = cacheSize;
            _createPagedDataSet = makeNewScopesTable;
            _addRecordToPageFunc = addRowToScopesTable;
            _disposePageDataSet = disposePageDataSet;
            _paginatorDataService = paginatorDataService;
            _finalizePageFunc = finalizePageFunc;
            // isFirstTime starts true, so the first handled request skips neighbour prefetch.
            _fetchTask = Task.Run(() => Fetch(true));
            PaginatorVisibility = false;
        }

        private bool _disposed = false;
        /// <summary>
        /// ClearPages first has the worker cut its fetch short and dispose the pages. The flag is
        /// then set and a Clear item wakes the blocked worker, so its loop ends; once it has ended,
        /// a page it stored last is disposed on this thread.
        /// </summary>
        internal void Dispose(bool isDisposing)
        {
            if (_disposed)
                return;

            ClearPages();
            _disposed = true;
            _fetchCollection.TryAdd(new FetchData(0, FetchState.Clear));
            _fetchTask.Wait();
            ClearFetchThread();
            _fetchCollection.Dispose();
        }

        /// <summary>
        /// Waits without a timeout for the next request. A false take while the paginator is not
        /// disposed only wakes waiters.
        /// </summary>
        private void Fetch(bool isFirstTime)
        {
            while (!_disposed)
            {
                FetchData fetchPage;
                if (!_fetchCollection.TryTake(out fetchPage, -1) && !_disposed)
                {
                    SignalFetchDone();
                }
                else
                {
                    switch (fetchPage.FetchState)
                    {
                        // Disposes and drops every cached page, which releases ClearPages once the
                        // cache is empty.
                        case FetchState.Clear:
                            ClearFetchThread();
                            break;
                        default:
                            if (!_disposed)
                            {
                                FetchDataThread(fetchPage, ref isFirstTime);
                            }
                            break;

                    }
                }
            }
        }

        /// <summary>
        /// The requested page is stored and its request marked done before any prefetch, so GetPage
        /// can return without waiting for neighbours; the worker then pauses 100 ms before
        /// prefetching.
        /// </summary>
        private void FetchDataThread(FetchData fetchPage, ref bool isFirstTime)
        {
            GetDataFromServer(fetchPage.FetchPage, fetchPage.FetchState == FetchState.PeekAndFetch);
            fetchPage.IsDone = true;

            // Pulsed even when no page was stored, so the waiting GetPage stops waiting.
            SignalFetchDone();
            Thread.Sleep(100);

            GetAndRemoveOtherPages(fetchPage, ref isFirstTime);
        }

        private void SignalFetchDone()
        {
            lock (_fetchDoneSignal)
                Monitor.PulseAll(_fetchDoneSignal);
        }

        /// <summary>
        /// Runs on the worker for each Clear item, and on the disposing thread once the worker has
        /// ended; the pulse makes ClearPages re-check the cache count.
        /// </summary>
        private void ClearFetchThread()
        {
            foreach (var storedPage in _storedPages)
            {
                _disposePageDataSet(storedPage.Value);
            }

            _storedPages.Clear();

            SignalFetchDone();
        }
        
        /// <summary>
        /// With a cache size of 2 and page 5 requested, this prefetches 6, 4, 7 and 3 in that
        /// order, then drops pages more than 2 away. The first request only clears isFirstTime but
        /// still trims the cache.
        /// </summary>
        private void GetAndRemoveOtherPages(FetchData fetchPage, ref bool isFirstTime)
        {
            if (_isClearing)
                return;

            if (!isFirstTime)
            {
                for (int i = 1; i <= _cacheSize; i++)
                {
                    GetNonCurrentPage(fetchPage.FetchPage + i);
                    GetNonCurrentPage(fetchPage.FetchPage - i);
                }
            }
            else
                isFirstTime = false;

            ClearOutOfScopeStorage(fetchPage.FetchPage);
        }

        /// <summary>
        /// Negative neighbours are skipped. Each neighbour pulses the signal, so a caller waiting
        /// for that page wakes once it is stored.
        /// </summary>
        private void GetNonCurrentPage(int fetchPage)
        {
            if (_isClearing)
                return;

            if (fetchPage >= 0)
                GetDataFromServer(fetchPage, false);

            SignalFetchDone();
        }


        /// <summary>
        /// Keeps pages within _cacheSize of fetchPage: with fetchPage 5 and cache 2, pages 3 to 7
        /// stay and 2 and 8 are removed. ConcurrentDictionary allows removal while it is being
        /// enumerated.
        /// </summary>
        private void ClearOutOfScopeStorage(int fetchPage)
        {
            foreach (var storedPage in _storedPages.Where(stored => fetchPage > (stored.Key + _cacheSize) || fetchPage < (stored.Key - _cacheSize)))
            {
                TPage removed;
                if (_storedPages.TryRemove(storedPage.Key, out removed))
                { 
                    if (_disposePageDataSet != null)
                        _disposePageDataSet(removed);
                }
            }
        }

        /// <summary>
        /// Does nothing for a page already cached. Otherwise it skips PageSize times page rows on a
        /// fresh enumerator and builds the page: with PageSize 50, page 3 skips 150 rows and reads
        /// rows 151 to 200. If the data ends first or a clear interrupts, nothing is stored.
        /// </summary>
        private void GetDataFromServer(int page, bool peeking)
        {
            if (_storedPages.ContainsKey(page))
                return;

            using (var enumerator = _paginatorDataService.MakePaginatorDataEnumerator())
            {
                if (SkipDataRows(enumerator, PageSize * page))
                {
                    TPage pagedDataSet = default(TPage);

                    try
                    {
                        if (peeking)
                            pagedDataSet = MakePeekAndPage(page, enumerator);
                        else

                            pagedDataSet = MakePage(enumerator);
                    }
                    catch (Exception ex)
                    {
                        // The error is kept in LastException, and default(TPage) is still stored
                        // below, so waiters find the key and get default.
                        LastException = ex;
                    }
                    
                    // A peek build may already have stored its partial page under this key; the
                    // check keeps that entry instead of adding again.
                    if (!_storedPages.ContainsKey(page))
                        _storedPages.TryAdd(page, pagedDataSet);
                }
                // Cancel runs whether or not a page was built, before the using block disposes the
                // enumerator.
                enumerator.Cancel();
            }
        }

        /// <summary>
        /// After the row at index PageSize/20 is added, the unfinished page is stored and waiters
        /// are woken, so the caller gets it while this thread keeps filling it. With PageSize 100
        /// that happens after 6 rows (index 5); below 20 rows per page, it happens after the first
        /// row.
        /// </summary>
        private TPage MakePeekAndPage(int pageNum, IPaginatorDataEnumerator enumerator)
        {
            var pagedDataSet =_createPagedDataSet(enumerator.Schema.Columns.ToList());
            int fetchrate = PageSize/20;
            for (int i = 0; i < PageSize; i++)
            {
                if(_isClearing)
                    break;

                if (!enumerator.MoveNext()) 
                    break;
                _addRecordToPageFunc(pagedDataSet,enumerator.CurrentRecord);

                if (i == fetchrate)
                {
                    _storedPages.TryAdd(pageNum, pagedDataSet);
                    SignalFetchDone();
                    Thread.Sleep(100);
                }
            }

            _finalizePageFunc(pagedDataSet);

            return pagedDataSet;
        }

        /// <summary>
        /// Moves to the first record before creating the page so the schema is read. An enumerator
        /// error is thrown for GetDataFromServer to record, and a missing schema gives an empty
        /// column list.
        /// </summary>
        private TPage MakePage(IPaginatorDataEnumerator enumerator)
        {
            var hasRecord = enumerator.MoveNext();

            if(enumerator.LastException != null)
                throw enumerator.LastException;

            TPage pagedDataSet;
            if (enumerator.Schema != null && enumerator.Schema.Columns != null)
                pagedDataSet = _createPagedDataSet(enumerator.Schema.Columns.ToList());
            else
                pagedDataSet = _createPagedDataSet(new List<MetaColumn>());


            // An empty result still yields a finalized page, with columns but no rows.
            if (!hasRecord)
            {
                _finalizePageFunc(pagedDataSet);
                return pagedDataSet;
            }

            _addRecordToPageFunc(pagedDataSet,enumerator.CurrentRecord);

            MakeRestOfPageAccordingToPagingMode(enumerator, pagedDataSet);

            _finalizePageFunc(pagedDataSet);
            return pagedDataSet;
        }

        private void MakeRestOfPageAccordingToPagingMode(IPaginatorDataEnumerator enumerator, TPage pagedDataSet)
        {
            AddPagedRecordsToPage(enumerator, pagedDataSet);
        }

        private void AddNonPagedRecordsToPage(IPaginatorDataEnumerator enumerator, TPage pagedDataSet)
        {
            while (enumerator.MoveNext())
            {
                _addRecordToPageFunc(pagedDataSet, enumerator.CurrentRecord);
                if (_isClearing)
                    break;
            }
        }

        /// <summary>
        /// Starts at 1 because MakePage already added the first record, so a page holds at most
        /// PageSize rows.
        /// </summary>
        private void AddPagedRecordsToPage(IPaginatorDataEnumerator enumerator, TPage pagedDataSet)
        {
            for (int i = 1; i < PageSize; i++)
            {
                if(_isClearing)
                    break;

                if (!enumerator.MoveNext())
                    break;

                _addRecordToPageFunc(pagedDataSet,enumerator.CurrentRecord);
            }
        }

        /// <summary>
        /// Returns false if the data ends before the page start or a clear begins, so a page past
        /// the end is never stored. Zero rows (page 0) returns true at once.
        /// </summary>
        private bool SkipDataRows(IPaginatorDataEnumerator enumerator, int rows)
        {
            for (int i = 0; i < rows; i++)
            {
                if(_isClearing)
                    return false;

                if (!enumerator.MoveNext())
                    return false;
            }
            return true;
        }


        /// <summary>
        /// A view of the cached page values in no guaranteed order.
        /// </summary>
        public IEnumerable<TPage> PaginatorCache
        {
            get { return _storedPages.Values; }
        }

        /// <summary>
        /// Counts rows on a pool thread; the awaiting caller resumes once PageCount and RowCount
        /// are set.
        /// </summary>
        public async Task SetPageCount()
        {
            await Task.Run(() => SetPagingMode());
        }
      
        /// <summary>
        /// Empties the cache first and blocks until the worker has cleared it. With isSetPages the
        /// counts are reset, so GetPage stops bounding page numbers. The returned task recounts
        /// rows only when setPageCount is true, and any failure here returns null instead of a
        /// task.
        /// </summary>
        public Task Prepare(bool setPageCount, bool isSetPages)
        {
            try
            {
                LastException = null;
                ClearPages();

                if (isSetPages)
                {
                    IsSetPages = false;
                    PageCount = 0;
                    RowCount = 0;
                }

                return Task.Run(() =>
                {
                    if (setPageCount)
                        SetPagingMode();
                });
            }
            catch (Exception)
            {
                return null;
            }
            
        }

        /// <summary>
        /// Non-peek fetch; any exception becomes default(TPage).
        /// </summary>
        public TPage GetPage(int pageNum)
        {
            try
            {
                return GetPage(pageNum, false);
            }
            catch (Exception)
            {
                return default(TPage);
            }
        }

        /// <summary>
        /// Blocks the calling thread until the worker stores the page, or has handled the request
        /// without storing it (past the end, or cut short by a clear): that returns default, as do
        /// negative numbers. The upper bound is checked only once the row count is known.
        /// </summary>
        public TPage GetPage(int pageNum, bool peek)
        {
            try
            {
                if (pageNum < 0) return default(TPage);

                if (IsSetPages && pageNum >= PageCount) return default(TPage);

                // Waiting on the page number means that a page already cached, or stored by
                // another request, also releases this caller.
                var fetchData = new FetchData(pageNum, peek ? FetchState.PeekAndFetch : FetchState.Fetch);
                _fetchCollection.TryAdd(fetchData);
                lock (_fetchDoneSignal)
                    while (!_storedPages.ContainsKey(pageNum) && !fetchData.IsDone && !_disposed)
                        Monitor.Wait(_fetchDoneSignal);

                // If the request finished without storing the page, the indexer throws
                // KeyNotFoundException and the catch returns default. CurrentPage changes only on
                // success.
                var dataSet = _storedPages[pageNum];
                CurrentPage = pageNum;
                return dataSet;
            }
            catch (Exception)
            {
                return default(TPage);
            }
            

        }

        /// <summary>
        /// Lowers IsSetPages during the count, which turns off GetPage's upper bound, and raises it
        /// afterwards. A failed count leaves it false and records LastException.
        /// </summary>
        private void SetPagingMode()
        {
            try
            {
                if (IsSetPages)
                {
                    IsSetPages = false;
                }

                CalculateRowCount();
                IsSetPages = true;

            }
            catch (Exception ex)
            {
                LastException = ex;
            }
        }

        /// <summary>
        /// Counts by reading the whole data set once on a fresh enumerator.
        /// </summary>
        private void CalculateRowCount()
        {
            int rowCount = 0;
            using (var enumerator = _paginatorDataService.MakePaginatorDataEnumerator())
                while (enumerator.MoveNext())
                    rowCount++;
            
            SetRowAndPageCount(rowCount);
        }

        /// <summary>
        /// Rounds up: 230 rows at 50 per page gives 4 full pages and a remainder of 30, so 5 pages.
        /// 0 rows gives 0 pages.
        /// </summary>
        private void SetRowAndPageCount(int rowCount)
        {
            var remain = rowCount % PageSize;
            var pagesCount = rowCount / PageSize + (remain>0 ? 1 :0);
            
            PageCount = pagesCount;
            RowCount = rowCount;
        }

        /// <summary>
        /// Raises _isClearing so the worker abandons any build in progress, queues a Clear item,
        /// then blocks until the cache is empty. If the cache is already empty it returns at once,
        /// possibly before the worker handles the Clear item.
        /// </summary>
        private void ClearPages()
        {
            _isClearing = true;

            _fetchCollection.TryAdd(new FetchData(0, FetchState.Clear));

            // Loops because fetches also pulse the signal.
            lock (_fetchDoneSignal)
                while (_storedPages.Count != 0)
                {
                    Monitor.Wait(_fetchDoneSignal);
                }

            _isClearing = false;
        }

        /// <summary>
        /// Recounts rows synchronously, then yields each page in order. Each one blocks until it is
        /// built, and a failed page yields default.
        /// </summary>
        public IEnumerator<TPage> GetEnumerator()
        {
            SetPagingMode();
            for (int i = 0; i < PageCount; i++)
            {
                yield return GetPage(i,false);
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
