// Stand-in for the Svelto.Tasks asset's SerialTaskCollection: runs its enumerator tasks one after another.
using System.Collections;
using System.Collections.Generic;

namespace Svelto.Tasks
{
    public class SerialTaskCollection : IEnumerable
    {
        private readonly List<IEnumerator> _tasks = new List<IEnumerator>();

        public void Add(IEnumerator task)
        {
            _tasks.Add(task);
        }

        public IEnumerator GetEnumerator()
        {
            foreach (var task in _tasks)
                yield return task;
        }
    }
}
