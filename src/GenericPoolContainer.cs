/*
 * Hands out reusable T objects from a lock-guarded queue and takes them back once they are
 * cleared. GetObject tries the queue first and otherwise creates a new instance. A new object gets
 * this container as its pool handler only while the pool is unbounded or fewer than the maximum
 * are outside. Counters behind Statistics track objects created, outside, returned and left
 * without a handler. After Dispose, queued objects lose their handler, the queue is emptied, and
 * dequeue, creation and return all stop.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace QuaraNo.Common.Pool
{
    public class GenericPoolContainer<T> : IDisposable, ObjectPoolContainer<T> where T : PoolContainerObject<T>
    {
        public delegate void ReturnToPoolHandler(T t);

        /// <summary>
        /// Counts objects handed out with this container as handler and not yet returned;
        /// CreateNewObject compares it with the maximum to decide whether a new object gets a
        /// handler.
        /// </summary>
        private int _countOutside;
        /// <summary>
        /// Counts objects created while the outside count had reached the maximum, so they were
        /// given no handler; it is reported as Unhandled.
        /// </summary>
        private int _countOutsideNoHandler;
        private int _countReturned;

        private bool _Disposing;
        private bool _InfinitePool;
        private int _objectsCreated;
        private int _PoolMinimum = 10;
        private int _PoolMaximum = 100;
        private Queue<T> _pool;

        /// <summary>
        /// Unbounded pool: Init does no prefill, and every newly created object gets this container
        /// as handler.
        /// </summary>
        public GenericPoolContainer()
        {
            this._InfinitePool = true;
            this._PoolMaximum = 0;
            Init();
        }

        /// <summary>
        /// With Maximum 0, both bounds are zero, so GetObject bypasses the queue and returns
        /// handler-less objects.
        /// </summary>
        public GenericPoolContainer(int Maximum)
        {
            this._PoolMinimum = 0;
            this._PoolMaximum = Maximum;
            Init();
        }

        /// <summary>
        /// Init prefills Minimum objects only when both bounds are nonzero.
        /// </summary>
        public GenericPoolContainer(int Minimum, int Maximum)
        {
            this._PoolMinimum = Minimum;
            this._PoolMaximum = Maximum;
            Init();
        }

        public GenericPoolStatistics Statistics
        {
            get
            {
                return new GenericPoolStatistics() { Created = _objectsCreated, Outside = _countOutside, Returned = _countReturned, Unhandled = _countOutsideNoHandler };
            }
        }

        private void Init()
        {
            if (_InfinitePool == true)
            {
                _pool = new Queue<T>();
            }
            else
            {
                // The maximum is only the queue's starting capacity; Enqueue can still grow it
                // past that.
                _pool = new Queue<T>(_PoolMaximum);

                if (_PoolMinimum != 0 && _PoolMaximum != 0)
                {
                    for (int i = 0; i < _PoolMinimum; i++)
                    {
                        _pool.Enqueue(CreateNewObject(this));
                    }
                }
            }
        }

        public int OnQueue
        {
            get
            {
                return _pool.Count;
            }
        }

        public T GetObject()
        {
            // A pool with a zero minimum and maximum, such as new GenericPoolContainer<T>(0), never
            // takes from or adds to the queue here; each call builds a fresh object with no pool
            // handler.
            if (_PoolMinimum == 0 && _PoolMaximum == 0)
            {
                return CreateNewObject(null);
            }
            else
            {
                // See if an object exists on the pool
                T obj = GetFromPool();

                if (obj == null)
                {
                    obj = CreateNewObject(this);
                }

                // A null here means the container is disposing; only objects carrying a handler
                // count as outside.
                if (obj != null && obj.HasPoolHandler == true)
                {
                    Interlocked.Increment(ref _countOutside);
                }

                return obj;
            }
        }

        /// <summary>
        /// Retrieves an object out of the pool if it exists
        /// </summary>
        /// <returns>T object or null</returns>
        private T GetFromPool()
        {
            lock (_pool)
            {
                if (_Disposing == false && _pool.Count > 0)
                {
                    T obj = _pool.Dequeue();
                    // Reattaches this container as handler, so the object can be returned again.
                    obj.SetPoolHandler(this);
                    return obj;
                }
            }

            return default(T);
        }

        /// <summary>
        /// Creates a new Pool object
        /// </summary>
        /// <param name="poolHandler">Pool Handler</param>
        /// <returns>new T</returns>
        private T CreateNewObject(ObjectPoolContainer<T> poolHandler)
        {
            if (_Disposing == true)
            {
                return default(T);
            }

            // Requires T to have a public parameterless constructor.
            T obj = Activator.CreateInstance<T>();

            Interlocked.Increment(ref _objectsCreated);

            if (poolHandler != null)
            {
                if (_InfinitePool == true)
                {
                    obj.SetPoolHandler(poolHandler);
                }
                else if (this._PoolMaximum == 0 || _countOutside < this._PoolMaximum)
                {
                    obj.SetPoolHandler(poolHandler);
                }
                else
                {
                    Interlocked.Increment(ref _countOutsideNoHandler);
                }
            }

            return obj;
        }

        private void AddToQueue(T t)
        {
            lock (_pool)
            {
                // Only add a single copy of the object, and none once the pool is disposed
                if (_Disposing == false && !_pool.Contains(t))
                {
                    // The counters change only when the object is actually enqueued, so a repeated
                    // return is not counted twice.
                    Interlocked.Increment(ref _countReturned);
                    Interlocked.Decrement(ref _countOutside);
                    _pool.Enqueue(t);
                }
            }
        }

        public void ReturnToPool(T obj)
        {
            // The object is cleared before it is enqueued, so no caller can dequeue it while it
            // still holds old data.
            if (_Disposing == false)
            {
                // Recreate this object's finalizer
                GC.ReRegisterForFinalize(obj);
                // Clear any data stored in the object
                obj.Clear();
                // Add this object to the pool
                AddToQueue(obj);
            }
        }

        public void Dispose()
        {
            // The flag is set before the lock is taken, so pool calls see it and stop; objects
            // already outside keep their handler.
            _Disposing = true;

            lock (_pool)
            {
                foreach (T t in _pool)
                {
                    t.SetPoolHandler(null);
                }

                _pool.Clear();
            }
        }
    }
}
