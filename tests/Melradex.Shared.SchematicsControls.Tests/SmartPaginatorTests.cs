/*
 * Tests SmartPaginator's paging, counting, caching, threading, failure and disposal. Each
 * paginator is built from delegates that make a MockScopesTable, copy each record into it as a new
 * row, and report every table they dispose into a shared bag. The default data service gives 10000
 * records whose Value is their position, so page n of size 50 holds n*50 to n*50+49. Anything that
 * finishes on another thread is bounded by a 20-second wait, so a hang fails the test instead of
 * blocking the run.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Melradex.Shared.SchematicsControls.Paginator.Engine;
using Melradex.Shared.SchematicsControls.Paginator.Interfaces;
using Melradex.Shared.SchematicsControls.Paginator.Mock;
using Xunit;

namespace Melradex.Shared.SchematicsControls.Tests
{
    public class SmartPaginatorTests
    {
        /// <summary>
        /// Filled from the dispose delegate; a concurrent bag because eviction and disposal are
        /// awaited by polling from the test thread.
        /// </summary>
        private readonly ConcurrentBag<MockScopesTable> _disposed = new ConcurrentBag<MockScopesTable>();

        private SmartPaginator<MockScopesTable> MakePaginator(int pageSize, int cacheSize, IPaginatorDataService service = null)
        {
            return new SmartPaginator<MockScopesTable>(pageSize, cacheSize,
                columns => new MockScopesTable(),
                (table, record) =>
                {
                    var row = (MockScopesRow)record;
                    // Copies the record into a new row rather than adding it, so a page's rows are
                    // not shared with the data service.
                    table.Rows.Add(new MockScopesRow { ColumnName = row.ColumnName, Value = row.Value });
                    return true;
                },
                table => true,
                table => { _disposed.Add(table); return true; },
                service ?? new PaginatorDataService());
        }

        private static int[] Values(MockScopesTable page)
        {
            // Turns a page back into record positions, e.g. page 3 of size 50 gives 150 to 199.
            return page.Select(row => int.Parse(row.Value)).ToArray();
        }

        [Fact]
        public async Task GetPageGivesThePagesRowsAndSetPageCountCountsThem()
        {
            using (var paginator = MakePaginator(50, 2))
            {
                await paginator.Prepare(false, true);

                Assert.Equal(Enumerable.Range(150, 50), Values(paginator.GetPage(3)));

                await paginator.SetPageCount();
                // 10000 rows at 50 per page make 200 pages.
                Assert.Equal(10000, paginator.RowCount);
                Assert.Equal(200, paginator.PageCount);
                Assert.True(paginator.IsSetPages);
            }
        }

        [Fact]
        public async Task PagesOutsideTheBoundsAreNull()
        {
            using (var paginator = MakePaginator(50, 0))
            {
                Assert.Null(paginator.GetPage(-1));
                // Before the rows are counted, a page past the end is found missing, not waited for.
                var pastTheEnd = Task.Run(() => paginator.GetPage(250));
                Assert.Same(pastTheEnd, await Task.WhenAny(pastTheEnd, Task.Delay(TimeSpan.FromSeconds(20))));
                Assert.Null(await pastTheEnd);

                await paginator.SetPageCount();
                // Once counted, pages run 0 to 199, so 200 is past the end and gives null.
                Assert.Null(paginator.GetPage(200));
                Assert.Equal(Enumerable.Range(9950, 50), Values(paginator.GetPage(199)));
            }
        }

        [Fact]
        public void PageSizeZeroIsTakenAsFifty()
        {
            using (var paginator = MakePaginator(0, 0))
            {
                // With the size forced to 50, page 1 starts at row 50.
                Assert.Equal(50, paginator.PageSize);
                Assert.Equal(Enumerable.Range(50, 50), Values(paginator.GetPage(1)));
            }
        }

        [Fact]
        public void TheCacheKeepsTheNeighboursAndDisposesFarPages()
        {
            using (var paginator = MakePaginator(50, 2))
            {
                var first = paginator.GetPage(0);
                // Fetching one page caches just that page.
                Assert.Single(paginator.PaginatorCache);

                paginator.GetPage(3);

                // A page's first value divided by 50 gives its index (150 / 50 = 3); a cache size
                // of 2 around page 3 keeps pages 1 to 5, and page 0, now outside, is disposed.
                Wait.Until(() => paginator.PaginatorCache.Select(page => Values(page)[0] / 50).OrderBy(n => n)
                    .SequenceEqual(new[] { 1, 2, 3, 4, 5 }) && _disposed.Contains(first));
            }
        }

        [Fact]
        public void ThreadsWaitingAtOnceAllGetTheirPages()
        {
            using (var paginator = MakePaginator(50, 0))
            {
                var pages = new MockScopesTable[4];
                var threads = Enumerable.Range(0, pages.Length)
                    .Select(i => new Thread(() => pages[i] = paginator.GetPage(i)) { IsBackground = true }).ToList();
                threads.ForEach(thread => thread.Start());

                Assert.True(threads.All(thread => thread.Join(TimeSpan.FromSeconds(20))));
                // Joined in order, the pages must give rows 0 to 199, so each thread got its own
                // page.
                Assert.Equal(Enumerable.Range(0, 200), pages.SelectMany(Values));
            }
        }

        [Fact]
        public void APeekedPageHoldsPageSizeRows()
        {
            using (var paginator = MakePaginator(50, 0))
            {
                // Passing true returns the page at once, before it is filled.
                var peeked = paginator.GetPage(7, true);
                // The worker handles one request at a time, so the peeked page is full once a
                // later request is answered.
                paginator.GetPage(0);

                // Page 7 of size 50 holds rows 350 to 399.
                Assert.Equal(Enumerable.Range(350, 50), Values(peeked));
            }
        }

        [Fact]
        public async Task DisposingWhileAPageFillsStopsTheFillAndDisposesThePage()
        {
            var paginator = MakePaginator(50, 0);
            var peeked = paginator.GetPage(1, true);

            // Run on a task with a time limit so a Dispose that blocks on the filling page fails
            // the test.
            var disposing = Task.Run(() => paginator.Dispose());
            Assert.Same(disposing, await Task.WhenAny(disposing, Task.Delay(TimeSpan.FromSeconds(20))));
            // Nothing is filled or stored once Dispose has returned.
            var rows = peeked.Rows.Count;
            Thread.Sleep(500);
            // The row count is unchanged half a second later, so filling stopped.
            Assert.Equal(rows, peeked.Rows.Count);
            Assert.Empty(paginator.PaginatorCache);
            // The half-filled page is handed to the dispose delegate.
            Assert.Contains(peeked, _disposed);
        }

        [Fact]
        public void AFailingEnumeratorGivesANullPageAndLastException()
        {
            using (var paginator = MakePaginator(50, 0, new FailingDataService()))
            {
                Assert.Null(paginator.GetPage(0));
                // The enumerator's failure surfaces on the paginator as its LastException.
                Assert.IsType<IOException>(paginator.LastException);
            }
        }

        [Fact]
        public void EnumeratingGivesEveryPageInOrder()
        {
            using (var paginator = MakePaginator(2500, 0))
            {
                var pages = paginator.ToList();

                // 10000 rows at 2500 per page make four pages, given in order.
                Assert.Equal(4, pages.Count);
                Assert.Equal(Enumerable.Range(0, 10000), pages.SelectMany(Values));
            }
        }

        [Fact]
        public async Task PrepareEmptiesTheCacheAndResetsTheCounts()
        {
            using (var paginator = MakePaginator(50, 1))
            {
                await paginator.SetPageCount();
                var page = paginator.GetPage(0);

                await paginator.Prepare(false, true);

                // Prepare disposes the cached page and clears the counts that SetPageCount set.
                Assert.Empty(paginator.PaginatorCache);
                Assert.Contains(page, _disposed);
                Assert.False(paginator.IsSetPages);
                Assert.Equal(0, paginator.PageCount);
            }
        }

        /// <summary>
        /// Both factory methods give a failing enumerator, so the paginator fails whichever one it
        /// calls.
        /// </summary>
        private class FailingDataService : IPaginatorDataService
        {
            public IPaginatorDataEnumerator MakePaginatorDataEnumerator()
            {
                return new FailingEnumerator();
            }

            public IPaginatorDataEnumerator MakeTemporarySessionPaginatorDataEnumerator()
            {
                return new FailingEnumerator();
            }
        }

        private class FailingEnumerator : IPaginatorDataEnumerator
        {
            public Exception LastException { get; set; }

            public Schema Schema
            {
                get { return null; }
            }

            public object CurrentRecord { get; set; }

            public object Current
            {
                get { return CurrentRecord; }
            }

            public bool MoveNext()
            {
                // Reports the failure through LastException and ends enumeration at once, instead
                // of throwing.
                LastException = new IOException("connection lost");
                return false;
            }

            public void Reset()
            {
            }

            public void Cancel()
            {
            }

            public void Dispose()
            {
            }
        }
    }
}
