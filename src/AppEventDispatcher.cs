/*
 * Typed event bus. AppEvent carries a type and zero, one or two payload values. AppEventDispatcher
 * keeps one combined delegate per AppEventType. Listeners are added and removed by delegate
 * combination. DispatchEvent looks up the delegate for the event's type and invokes it only when
 * it is a listener for exactly that event class. Dispose empties and releases the table.
 */
using System;
using System.Collections.Generic;

public class AppEvent
{
    public AppEventType Type { get; protected set; }

    public AppEvent(AppEventType type)
    {
        Type = type;
    }
}

public class AppEvent<T> : AppEvent
{
    public T Data { get; protected set; }

    public AppEvent(AppEventType type, T data = default(T)) : base(type)
    {
        Data = data;
    }
}

public class AppEvent<T1, T2> : AppEvent
{
    public T1 First { get; protected set; }
    public T2 Second { get; protected set; }

    public AppEvent(AppEventType type, T1 first = default(T1), T2 second = default(T2)) : base(type)
    {
        First = first;
        Second = second;
    }
}

public class AppEventDispatcher : IDisposable
{
    protected Dictionary<AppEventType, Delegate> eventListeners;
    private bool disposed;

    public AppEventDispatcher()
    {
        eventListeners = new Dictionary<AppEventType, Delegate>();
    }
    ~AppEventDispatcher()
    {
        Dispose(false);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// False is the finalizer path. Both paths drop the table, but only an explicit Dispose clears
    /// it first.
    /// </summary>
    public void Dispose(bool disposing)
    {
        if (disposed) { return; }
        if (disposing)
        {
            RemoveAllListeners();
        }
        eventListeners = null;
        disposed = true;
    }

    public void AddEventListener<TEvent>(AppEventType type, AppEventListener<TEvent> listener) where TEvent : AppEvent
    {
        Delegate eventListener;
        if (eventListeners.TryGetValue(type, out eventListener))
        {
            // The stored delegate is cast to the caller's listener type. If the same AppEventType
            // was registered with a different event class, this cast throws InvalidCastException.
            eventListeners[type] = (AppEventListener<TEvent>)eventListener + listener;
        }
        else
        {
            eventListeners[type] = listener;
        }
    }

    public void RemoveEventListener<TEvent>(AppEventType type, AppEventListener<TEvent> listener = null) where TEvent : AppEvent
    {
        Delegate eventListener;
        if (eventListeners.TryGetValue(type, out eventListener))
        {
            // With no listener given, the whole entry for the type is removed.
            if (listener == null)
            {
                eventListeners[type] = (AppEventListener<TEvent>)eventListener - (AppEventListener<TEvent>)eventListener;
                eventListeners.Remove(type);
            }
            else
            {
                // Removing the last listener stores null under the type and keeps the key.
                // Dispatch then finds null and skips it.
                eventListeners[type] = (AppEventListener<TEvent>)eventListener - listener;
            }
        }
    }

    public void RemoveAllListeners()
    {
        eventListeners.Clear();
    }

    public void DispatchEvent<TEvent>(TEvent evt) where TEvent : AppEvent
    {
        AppEventType type = evt.Type;
        Delegate eventListener;

        if (eventListeners.TryGetValue(type, out eventListener))
        {
            // The as-cast drops mismatches silently. For example, AppEvent<int> dispatched where
            // listeners were added for AppEvent<string> reaches none.
            AppEventListener<TEvent> callback = eventListener as AppEventListener<TEvent>;
            if (callback != null)
            {
                callback(evt);
            }
        }
    }

    public void DispatchEvent(AppEventType type)
    {
        // Reaches only listeners registered with TEvent = AppEvent.
        DispatchEvent(new AppEvent(type));
    }

    public void DispatchEventWith<T>(AppEventType type, T data)
    {
        DispatchEvent(new AppEvent<T>(type, data));
    }

    public void DispatchEventWith<T1, T2>(AppEventType type, T1 first, T2 second)
    {
        DispatchEvent(new AppEvent<T1, T2>(type, first, second));
    }
}
