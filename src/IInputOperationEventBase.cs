/*
 * Abstract subclass of IInputEventBase adding nothing; its constructor only chains to base.
 */
using UnityEngine;

public abstract class IInputOperationEventBase : IInputEventBase
{
    protected IInputOperationEventBase() : base()
    {
    }
}
