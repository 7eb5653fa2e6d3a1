/*
 * Wraps an enumerator so that a running coroutine can be halted from outside. After Stop, or once
 * the wrapped routine ends, MoveNext returns false and isStop stays true. Current is forwarded,
 * and Reset does nothing.
 */
using System.Collections;

public class CoroutineController : IEnumerator
{
    private readonly IEnumerator routine;

    public bool isStop { get; private set; }

    public CoroutineController(IEnumerator routine)
    {
        this.routine = routine;
    }

    public object Current
    {
        get { return routine.Current; }
    }

    public bool MoveNext()
    {
        if (isStop)
        {
            return false;
        }
        if (!routine.MoveNext())
        {
            isStop = true;
        }
        return !isStop;
    }

    public void Reset()
    {
    }

    public void Stop()
    {
        isStop = true;
    }
}
