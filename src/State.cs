/*
 * Abstract state base: subclasses handle SM_EVENTS via Trigger; state starts at STATES.Null.
 */
using GarbeRio.GameEngine;

public abstract class State
{
    public bool asyncLoadingRequired = false;

    public abstract void Trigger(SM_EVENTS eventType);

    public STATES state = STATES.Null;
}
