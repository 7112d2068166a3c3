/*
 * Reuses objects by keeping returned ones in a ConcurrentBag and calling the generator only when
 * the bag is empty. The bag has no size limit, and Return does not check where an item came from.
 */
using System;
using System.Collections.Concurrent;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender
{
    public class ObjectPool<T>
    {
        private readonly ConcurrentBag<T> _objects;
        private readonly Func<T> _objectGenerator;
        
        public ObjectPool(Func<T> objectGenerator)
        {
            _objectGenerator = objectGenerator ?? throw new ArgumentNullException("objectGenerator");
            _objects = new ConcurrentBag<T>();
        }

        public T Get() => _objects.TryTake(out T item) ? item : _objectGenerator();

        public void Return(T item) => _objects.Add(item);
    }
}
