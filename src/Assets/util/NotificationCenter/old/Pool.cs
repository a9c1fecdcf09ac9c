/*
 * Keeps a static stack of reusable instances for each type T. Instantiate pops a recycled instance
 * or creates a new one, and Destroy disposes an instance and pushes it back. The stack is created
 * on first use, and each closed type T has its own stack.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Pool<T> : IDisposable where T : IDisposable, new()
{
    public static T Instantiate()
    {
        if (_Pool.Count > 0)
        {
            return _Pool.Pop();
        }

        return new T();
    }

    public static void Destroy(T pooled)
    {
        // Skipping instances already in the pool stops the same object from being pushed twice and
        // handed out to two callers.
        if (_Pool.Contains(pooled))
        {
            return;
        }
        
        pooled.Dispose();

        _Pool.Push(pooled);
    }

    private static Stack<T> _pool;

    private static Stack<T> _Pool
    {
        get
        {
            if (_pool == null)
            {
                _pool = new Stack<T>();
            }
            return _pool;
        }
    }
	
	public virtual void Dispose()
	{
    }
}
