using System;
using System.Collections.Generic;

/// <summary>
/// Event bus keyed by message name (see Constant): listeners of a name are called in the order they
/// were added, with no argument or with one of the type they were added with.
/// </summary>
public static class Messenger
{
    private static Dictionary<string, Delegate> _eventTable = new Dictionary<string, Delegate>();

    public static void AddListener( string eventType, Action handler )
    {
        Add( eventType, handler );
    }

    public static void AddListener<T>( string eventType, Action<T> handler )
    {
        Add( eventType, handler );
    }

    public static void RemoveListener( string eventType, Action handler )
    {
        Remove( eventType, handler );
    }

    public static void RemoveListener<T>( string eventType, Action<T> handler )
    {
        Remove( eventType, handler );
    }

    public static void Broadcast( string eventType )
    {
        Delegate d;
        if( _eventTable.TryGetValue( eventType, out d ) )
        {
            ( d as Action )?.Invoke();
        }
    }

    public static void Broadcast<T>( string eventType, T arg )
    {
        Delegate d;
        if( _eventTable.TryGetValue( eventType, out d ) )
        {
            ( d as Action<T> )?.Invoke( arg );
        }
    }

    /// <summary>
    /// Drops every listener.
    /// </summary>
    public static void Cleanup()
    {
        _eventTable.Clear();
    }

    private static void Add( string eventType, Delegate handler )
    {
        Delegate d;
        _eventTable.TryGetValue( eventType, out d );
        _eventTable[eventType] = Delegate.Combine( d, handler );
    }

    private static void Remove( string eventType, Delegate handler )
    {
        Delegate d;
        if( !_eventTable.TryGetValue( eventType, out d ) )
            return;

        d = Delegate.Remove( d, handler );
        if( d == null )
            _eventTable.Remove( eventType );
        else
            _eventTable[eventType] = d;
    }
}
