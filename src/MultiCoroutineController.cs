/*
 * Runs several coroutines side by side as one enumerator. Each MoveNext steps every routine once,
 * and the enumerator finishes when all routines are done.
 */
using System.Collections;
using System.Collections.Generic;

public class MultiCoroutineController : IEnumerator
{
    /// <summary>
    /// One stack per routine. A yielded IEnumerator is pushed and run to completion before its
    /// parent resumes.
    /// </summary>
    private readonly List<Stack<IEnumerator>> routines = new List<Stack<IEnumerator>>();

    public MultiCoroutineController(IEnumerator[] routines)
    {
        foreach (IEnumerator routine in routines)
        {
            if (routine != null)
            {
                Stack<IEnumerator> stack = new Stack<IEnumerator>();
                stack.Push(routine);
                this.routines.Add(stack);
            }
        }
    }

    public object Current
    {
        get { return null; }
    }

    public bool MoveNext()
    {
        // Walks backwards so that RemoveAt does not skip the next routine.
        for (int i = routines.Count - 1; i >= 0; i--)
        {
            if (!Step(routines[i]))
            {
                routines.RemoveAt(i);
            }
        }
        return routines.Count > 0;
    }

    /// <summary>
    /// Advances until some enumerator yields a value that is not an enumerator, so a nested routine
    /// takes its first step in the same call. Returns false once the stack empties.
    /// </summary>
    static bool Step(Stack<IEnumerator> stack)
    {
        while (stack.Count > 0)
        {
            IEnumerator top = stack.Peek();
            if (!top.MoveNext())
            {
                stack.Pop();
                continue;
            }
            IEnumerator nested = top.Current as IEnumerator;
            if (nested != null)
            {
                stack.Push(nested);
                continue;
            }
            return true;
        }
        return false;
    }

    public void Reset()
    {
    }
}
