/*
 * Runs GenericPoolContainer through PooledItem, checking what GetObject hands out, what Dispose
 * puts back, and the counts in OnQueue and Statistics. Whether an item has a pool handler tells
 * pooled objects from those handed out past the maximum. Each test builds its own pool.
 */
using QuaraNo.Common.Example;
using QuaraNo.Common.Pool;
using Xunit;

namespace QuaraNo.Common.Tests
{
    /// <summary>
    /// Tests of GenericPoolContainer through the example's pooled type.
    /// </summary>
    public class GenericPoolContainerTests
    {
        [Fact]
        public void PoolWithMaximumReusesClearedObjectsAndCountsUnhandled()
        {
            GenericPoolContainer<PooledItem> pool = new GenericPoolContainer<PooledItem>(2);
            PooledItem first = pool.GetObject();
            first.Value = "data";
            first.Dispose();
            // A second Dispose of the same item is expected to leave the queue and Returned at
            // one.
            first.Dispose();
            Assert.Equal(1, pool.OnQueue);
            Assert.Equal(1, pool.Statistics.Returned);

            PooledItem again = pool.GetObject();
            Assert.Same(first, again);
            // The reused object is expected back with Value null, though it held data when
            // returned.
            Assert.Null(again.Value);
            Assert.True(again.HasPoolHandler);

            Assert.True(pool.GetObject().HasPoolHandler);
            // With maximum 2 and two objects out, the third is expected to lack a handler and
            // raise Unhandled to one.
            Assert.False(pool.GetObject().HasPoolHandler);
            Assert.Equal(1, pool.Statistics.Unhandled);
        }

        [Fact]
        public void UnboundedPoolReusesDisposedObjects()
        {
            GenericPoolContainer<PooledItem> pool = new GenericPoolContainer<PooledItem>();
            PooledItem first = pool.GetObject();
            first.Value = "data";
            first.Dispose();

            PooledItem again = pool.GetObject();
            Assert.Same(first, again);
            Assert.Null(again.Value);
            Assert.True(again.HasPoolHandler);
        }

        [Fact]
        public void PoolWithZeroMaximumHandsOutUnpooledObjects()
        {
            GenericPoolContainer<PooledItem> pool = new GenericPoolContainer<PooledItem>(0);
            PooledItem item = pool.GetObject();
            // A maximum of zero is expected to hand out only handlerless objects, so Dispose
            // queues nothing.
            Assert.False(item.HasPoolHandler);

            item.Dispose();
            Assert.Equal(0, pool.OnQueue);
        }

        [Fact]
        public void PreFilledPoolStartsEvenAndKeepsItsMaximum()
        {
            GenericPoolContainer<PooledItem> pool = new GenericPoolContainer<PooledItem>(2, 3);
            // Two is the pre-created count here, all waiting on the queue.
            Assert.Equal(2, pool.OnQueue);
            Assert.Equal(2, pool.Statistics.Created);
            Assert.Equal(0, pool.Statistics.Outside);
            Assert.Equal(0, pool.Statistics.Returned);

            Assert.True(pool.GetObject().HasPoolHandler);
            Assert.True(pool.GetObject().HasPoolHandler);
            Assert.True(pool.GetObject().HasPoolHandler);
            // Three out reaches the maximum of 3, so the fourth lacks a handler.
            Assert.False(pool.GetObject().HasPoolHandler);
            Assert.Equal(3, pool.Statistics.Outside);
            Assert.Equal(1, pool.Statistics.Unhandled);
        }

        [Fact]
        public void DisposeDetachesQueuedObjectsAndStopsReturns()
        {
            GenericPoolContainer<PooledItem> pool = new GenericPoolContainer<PooledItem>(2);
            PooledItem queued = pool.GetObject();
            PooledItem outside = pool.GetObject();
            queued.Dispose();

            pool.Dispose();
            // Pool Dispose is expected to detach queued objects; outside then has no queue to
            // refill.
            Assert.False(queued.HasPoolHandler);
            Assert.Equal(0, pool.OnQueue);

            outside.Dispose();
            Assert.Equal(0, pool.OnQueue);
        }
    }
}
