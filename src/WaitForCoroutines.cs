/*
 * An enumerator a coroutine can yield to wait on several started coroutines in turn. Each MoveNext
 * hands Unity the next non-null Coroutine to wait for, skipping nulls, and ends once the list runs
 * out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaitForCoroutines : IEnumerator
{
    private readonly List<Coroutine> coroutines = new List<Coroutine>();
    private int index;
    private object current;

    public void Add(Coroutine coroutine)
    {
        coroutines.Add(coroutine);
    }

    public object Current
    {
        get { return current; }
    }

    public bool MoveNext()
    {
        while (index < coroutines.Count)
        {
            Coroutine coroutine = coroutines[index++];
            if (coroutine != null)
            {
                current = coroutine;
                return true;
            }
        }
        current = null;
        return false;
    }

    public void Reset()
    {
        // Rewinds to the first coroutine; Current keeps its last value until the next MoveNext.
        index = 0;
    }
}
