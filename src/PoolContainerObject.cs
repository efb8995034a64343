/*
 * Pooled objects hold a pool handler, report whether they have one, and clear their data.
 */
using System;

namespace QuaraNo.Common.Pool
{
    public interface PoolContainerObject<T> : IDisposable
    {
        void SetPoolHandler(ObjectPoolContainer<T> pool);

        bool HasPoolHandler { get; }

        void Clear();
    }
}
