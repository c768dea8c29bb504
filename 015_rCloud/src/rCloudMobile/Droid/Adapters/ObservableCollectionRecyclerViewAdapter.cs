/*
 * Base for RecyclerView adapters whose rows mirror an ObservableCollection. It subscribes to the
 * collection's change events and turns each change into the matching RecyclerView notifications,
 * so derived adapters only supply view holders and binding. SetItems swaps the collection and
 * moves the subscription, and Dispose removes it.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace rCloudMobile.Droid.Adapters
{
    /// <summary>
    /// RecyclerView.Adapter that can easily bind to ObservableCollection.
    /// Need to derive from this class and implement and create View.
    /// </summary>
    public abstract class ObservableCollectionRecyclerViewAdapter<T> : RecyclerView.Adapter
    {
        protected ObservableCollection<T> _items;
        #region Constructors

        /// <summary>
        /// Used when the runtime wraps an existing Java peer; no collection is attached, so _items
        /// stays null.
        /// </summary>
        public ObservableCollectionRecyclerViewAdapter(IntPtr javaRef, JniHandleOwnership transfer)
            : base(javaRef, transfer)
        {
        }

        public ObservableCollectionRecyclerViewAdapter(Context c, ObservableCollection<T> items)
        {
            _items = items;
            // The subscription lasts until SetItems or Dispose removes it. Removing with a freshly
            // created delegate works because delegates compare equal by target and method.
            _items.CollectionChanged +=
                new NotifyCollectionChangedEventHandler(ItemCollectionChanged);
        }
        #endregion

        public void SetItems(ObservableCollection<T> items)
        {
            _items.CollectionChanged -=
                new NotifyCollectionChangedEventHandler(ItemCollectionChanged);
            _items = items;
            // A null collection leaves the adapter unsubscribed and sends no data-set notice.
            if (_items != null)
            {
                _items.CollectionChanged +=
                    new NotifyCollectionChangedEventHandler(ItemCollectionChanged);
                NotifyDataSetChanged();
            }
        }


        private void ItemCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ItemsChanged(e);
        }
        
        protected virtual void ItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Added items are announced one index at a time: adding 2 items at index 3
                    // notifies index 3, then index 4.
                    for (int i = 0; i < e.NewItems.Count; i++)
                    {
                        NotifyItemInserted(e.NewStartingIndex + i);
                    }
                    break;
                // A move is reported as removal of the old range followed by insertion starting at
                // the new index.
                case NotifyCollectionChangedAction.Move:
                    var removedItems = _items.Skip(e.OldStartingIndex).Take(e.OldItems.Count).ToList();
                    for (int i = 0; i < e.OldItems.Count; i++)
                    {
                        // Every removal uses the same start index because each removal shifts the
                        // later rows up. Removing 3 rows from index 2 notifies index 2 three
                        // times.
                        NotifyItemRemoved(e.OldStartingIndex);
                    }
                    for (int i = 0; i < removedItems.Count; i++)
                    {
                        NotifyItemInserted(e.NewStartingIndex + i);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    for (int i = 0; i < e.OldItems.Count; i++)
                    {
                        NotifyItemRemoved(e.OldStartingIndex);
                    }
                    break;
                // A replace is reported as removals at the old index and then insertions at the
                // new one, not as item-changed notices.
                case NotifyCollectionChangedAction.Replace:
                    for (int i = 0; i < e.OldItems.Count; i++)
                    {
                        NotifyItemRemoved(e.OldStartingIndex);
                    }
                    for (int i = 0; i < e.NewItems.Count; i++)
                    {
                        NotifyItemInserted(e.NewStartingIndex + i);
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    NotifyDataSetChanged();
                    break;
            }
        }



        public override int ItemCount
        {
            // The count is read under a lock on the collection object, so the read is serialized
            // with any other code that locks the same collection.
            get { lock (_items) { return _items.Count; } }
        }

        protected override void Dispose(bool disposing)
        {
            // The null check covers adapters built through the Java-peer constructor and adapters
            // given a null collection in SetItems.
            if (_items != null)
            {
                _items.CollectionChanged -=
                    new NotifyCollectionChangedEventHandler(ItemCollectionChanged);
            }

            base.Dispose(disposing);
        }
    }
}
