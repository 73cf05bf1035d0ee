/*
 * Wraps a Queue<T> so each operation runs under one private lock, which makes every single call
 * atomic across threads. A sequence of calls, such as Count followed by Dequeue, is not atomic as
 * a whole, so BulkDequeue does its size check and its removals under one lock.
 */
using System.Collections.Generic;

namespace Zenvatec.EchoStream.Framework.Support {
    internal sealed class ThreadSafeQueue<T> {
        // Constructors
        public ThreadSafeQueue() { elements = new Queue<T>(); lockObject = new object(); }
        public ThreadSafeQueue(int capacity) { elements = new Queue<T>(capacity); lockObject = new object(); }   // Just a request, not guaranteed.

        // Properties
        public int Count { get { lock(lockObject) { return elements.Count; } } }

        // Methods
        public void Clear() { lock(lockObject) { elements.Clear(); } }
        public bool Contains(T element) { lock(lockObject) { return elements.Contains(element); } }
        /// <summary>
        /// Dequeue and Peek throw InvalidOperationException on an empty queue, as Queue&lt;T&gt;
        /// does.
        /// </summary>
        public T Dequeue() { lock(lockObject) { return elements.Dequeue(); } }
        public void Enqueue(T element) { lock(lockObject) { elements.Enqueue(element); } }
        public T[] BulkDequeue(int count) {
             lock(lockObject) {
                // Asking for more items than are queued returns all of them, and an empty queue
                // yields an empty array.
                if(count > elements.Count) { count = elements.Count; }
                T[] dequeued = new T[count];
                for(int index=0; index<count; index++) { dequeued[index] = this.elements.Dequeue(); }
                return dequeued;
            }
        }
        public void BulkEnqueue(T[] items) { lock(lockObject) { foreach(T item in items) { elements.Enqueue(item); } } }
        public T Peek() { lock(lockObject) { return elements.Peek(); } }
        public void TrimExcess() { lock(lockObject) { elements.TrimExcess(); } }

        // Member Variables
        private Queue<T> elements;
        private object lockObject;
    }
}
