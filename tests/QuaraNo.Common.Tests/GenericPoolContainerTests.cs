using QuaraNo.Common.Pool;
using Xunit;

namespace QuaraNo.Common.Tests
{
    /// <summary>
    /// A pooled type for the tests: it keeps its handler and hands itself back on Dispose.
    /// </summary>
    public class TestItem : PoolContainerObject<TestItem>
    {
        private ObjectPoolContainer<TestItem> _handler;

        public string Value { get; set; }

        public bool HasPoolHandler
        {
            get
            {
                return _handler != null;
            }
        }

        public void SetPoolHandler(ObjectPoolContainer<TestItem> pool)
        {
            _handler = pool;
        }

        public void Clear()
        {
            Value = null;
        }

        public void Dispose()
        {
            if (_handler != null)
            {
                _handler.ReturnToPool(this);
            }
        }
    }

    /// <summary>
    /// Tests of GenericPoolContainer through a caller's pooled type.
    /// </summary>
    public class GenericPoolContainerTests
    {
        [Fact]
        public void PoolWithMaximumReusesClearedObjectsAndCountsUnhandled()
        {
            GenericPoolContainer<TestItem> pool = new GenericPoolContainer<TestItem>(2);
            TestItem first = pool.GetObject();
            first.Value = "data";
            first.Dispose();
            first.Dispose();
            Assert.Equal(1, pool.OnQueue);
            Assert.Equal(1, pool.Statistics.Returned);

            TestItem again = pool.GetObject();
            Assert.Same(first, again);
            Assert.Null(again.Value);
            Assert.True(again.HasPoolHandler);

            Assert.True(pool.GetObject().HasPoolHandler);
            Assert.False(pool.GetObject().HasPoolHandler);
            Assert.Equal(1, pool.Statistics.Unhandled);
        }

        [Fact]
        public void UnboundedPoolReusesDisposedObjects()
        {
            GenericPoolContainer<TestItem> pool = new GenericPoolContainer<TestItem>();
            TestItem first = pool.GetObject();
            first.Value = "data";
            first.Dispose();

            TestItem again = pool.GetObject();
            Assert.Same(first, again);
            Assert.Null(again.Value);
            Assert.True(again.HasPoolHandler);
        }

        [Fact]
        public void PoolWithZeroMaximumHandsOutUnpooledObjects()
        {
            GenericPoolContainer<TestItem> pool = new GenericPoolContainer<TestItem>(0);
            TestItem item = pool.GetObject();
            Assert.False(item.HasPoolHandler);

            item.Dispose();
            Assert.Equal(0, pool.OnQueue);
        }

        [Fact]
        public void PreFilledPoolStartsEvenAndKeepsItsMaximum()
        {
            GenericPoolContainer<TestItem> pool = new GenericPoolContainer<TestItem>(2, 3);
            Assert.Equal(2, pool.OnQueue);
            Assert.Equal(2, pool.Statistics.Created);
            Assert.Equal(0, pool.Statistics.Outside);
            Assert.Equal(0, pool.Statistics.Returned);

            Assert.True(pool.GetObject().HasPoolHandler);
            Assert.True(pool.GetObject().HasPoolHandler);
            Assert.True(pool.GetObject().HasPoolHandler);
            Assert.False(pool.GetObject().HasPoolHandler);
            Assert.Equal(3, pool.Statistics.Outside);
            Assert.Equal(1, pool.Statistics.Unhandled);
        }

        [Fact]
        public void DisposeDetachesQueuedObjectsAndStopsReturns()
        {
            GenericPoolContainer<TestItem> pool = new GenericPoolContainer<TestItem>(2);
            TestItem queued = pool.GetObject();
            TestItem outside = pool.GetObject();
            queued.Dispose();

            pool.Dispose();
            Assert.False(queued.HasPoolHandler);
            Assert.Equal(0, pool.OnQueue);

            outside.Dispose();
            Assert.Equal(0, pool.OnQueue);
        }
    }
}
