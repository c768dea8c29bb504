/*
 * Wraps a RecyclerView adapter as a Java Runnable whose Run call refreshes the whole list, so the
 * refresh can be passed to any API that takes a Runnable.
 */
using System;

using AndroidX.RecyclerView.Widget;
using Java.Lang;

namespace rCloudMobile.Droid
{
    public class RunnableAdapterDataSetChangedHelper : Java.Lang.Object, IRunnable
    {
        RecyclerView.Adapter adapter;

        public RunnableAdapterDataSetChangedHelper(RecyclerView.Adapter adapter)
        {
            this.adapter = adapter;
        }

        public void Run() => adapter.NotifyDataSetChanged();
    }
}
