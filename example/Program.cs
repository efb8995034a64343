using System;
using System.Collections.Generic;
using QuaraNo.Common.Pool;

namespace QuaraNo.Common.Example
{
    /// <summary>
    /// A pooled type as a library caller writes it: it keeps its handler and hands itself back on Dispose.
    /// </summary>
    public class PooledItem : PoolContainerObject<PooledItem>
    {
        private ObjectPoolContainer<PooledItem> _handler;

        public string Value { get; set; }

        public bool HasPoolHandler
        {
            get
            {
                return _handler != null;
            }
        }

        public void SetPoolHandler(ObjectPoolContainer<PooledItem> pool)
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
    /// Takes objects from a pool with a minimum of 2 and a maximum of 3, returns them and reuses one.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            GenericPoolContainer<PooledItem> pool = new GenericPoolContainer<PooledItem>(2, 3);
            List<PooledItem> items = new List<PooledItem>();

            for (int i = 0; i < 4; i++)
            {
                PooledItem item = pool.GetObject();
                item.Value = "value " + i;
                items.Add(item);
            }

            foreach (PooledItem item in items)
            {
                item.Dispose();
            }

            PooledItem again = pool.GetObject();
            Console.WriteLine("Reused an earlier object: " + items.Contains(again));
            Console.WriteLine("Value cleared: " + (again.Value == null));
            Console.WriteLine("OnQueue: " + pool.OnQueue);

            GenericPoolStatistics statistics = pool.Statistics;
            Console.WriteLine("Created: " + statistics.Created);
            Console.WriteLine("Outside: " + statistics.Outside);
            Console.WriteLine("Returned: " + statistics.Returned);
            Console.WriteLine("Unhandled: " + statistics.Unhandled);

            pool.Dispose();
        }
    }
}
