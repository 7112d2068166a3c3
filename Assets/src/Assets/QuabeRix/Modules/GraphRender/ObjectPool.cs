/*
 * Hands out items from a concurrent bag and calls the generator only when the bag is empty;
 * returned items are kept as they are, without limit.
 */
using System;
using System.Collections.Concurrent;

namespace Assets.QuabeRix.Modules.GraphRender
{
    public class ObjectPool<T>
    {
        private readonly ConcurrentBag<T> _objects;
        private readonly Func<T> _objectGenerator;

        public ObjectPool(Func<T> objectGenerator)
        {
            // A null generator is rejected here, before any Get.
            _objectGenerator = objectGenerator ?? throw new ArgumentNullException(nameof(objectGenerator));
            _objects = new ConcurrentBag<T>();
        }

        public T Get() => _objects.TryTake(out T item) ? item : _objectGenerator();

        public void Return(T item) => _objects.Add(item);
    }
}
