/*
 * Contract for a pool that hands out objects and takes them back.
 */
namespace QuaraNo.Common.Pool
{
    public interface ObjectPoolContainer<T>
    {
        T GetObject();

        void ReturnToPool(T t);
    }
}
