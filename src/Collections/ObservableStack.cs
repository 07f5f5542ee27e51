/*
 * Stack that raises change notifications so bound views can follow it. Clear, Pop, Push and TryPop
 * hide the base methods with new. Each calls the base first, then raises CollectionChanged and
 * afterwards PropertyChanged for Count. Because these methods hide rather than override, calls
 * made through a plain Stack<T> reference reach the base methods and raise no events.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Miravia.Application.Collections
{
    public class ObservableStack<T> : Stack<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        public ObservableStack()
        {
        }

        public ObservableStack(IEnumerable<T> collection) : base(collection)
        {
        }

        public ObservableStack(int capacity) : base(capacity)
        {
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        public new void Clear()
        {
            base.Clear();
            // Reset carries no items, so listeners must reread the whole stack.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
        }

        public new T Pop()
        {
            // On an empty stack the base throws here, before any event is raised.
            var popped = base.Pop();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, popped));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            return popped;
        }

        public new void Push(T item)
        {
            base.Push(item);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
        }

        public new bool TryPop(out T result)
        {
            var success = base.TryPop(out result);
            // A failed TryPop leaves the stack unchanged, so nothing is raised.
            if (success)
            {
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, result));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            }
            return success;
        }

        /// <summary>
        /// With no handlers attached the null-conditional invoke does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected void OnCollectionChanged(NotifyCollectionChangedEventArgs e) =>
            CollectionChanged?.Invoke(this, e);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected void OnPropertyChanged(PropertyChangedEventArgs e) =>
            PropertyChanged?.Invoke(this, e);
    }
}
