/*
 * Base for an action owned by an FSMState<T>: subclasses override the two coroutines run before
 * and after a state switch, whose default bodies yield once and finish.
 */
using System.Collections;

public class FSMAction<T>
{
    public FSMState<T> ownerState;
    public bool Canceled { get; private set; }
    public bool isRunning_Before = false;
    public bool isRunning_After = false;

    public int targetId = 0;

    public virtual IEnumerator OnSwithBefore()
    {
        yield return null;
    }

    public virtual IEnumerator OnSwithAfter()
    {
        yield return null;
    }
}
