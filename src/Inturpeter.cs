/*
 * Converts an input into an output and broadcasts it. Subclasses supply Inturpet and call
 * PlayEvents, which raises OnInturpeted for every output and then calls the handler registered for
 * that exact output key. SwipeInturpeter reports the end direction only once the recognizer's
 * state is Ended; earlier states return Any without raising anything.
 */
using DigitalRubyShared;
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class Inturpeter<Input, Output>
{

    public event Action<Output> OnInturpeted;
    
    public abstract Output Inturpet(Input input);

    protected void PlayEvents(Output output)
    {
        if (OnInturpeted != null)
            OnInturpeted(output);

        if (events.ContainsKey(output) && events[output] != null)
        {
            events[output]();
        }
    }

    private Dictionary<Output, Action> events = new Dictionary<Output, Action>();

    public void AddEvent(Output key, Action method)
    {
        // The first handler for a key creates the entry, and later ones are chained onto it.
        if (!events.ContainsKey(key))
        {
            events.Add(key, method);
        }
        else
        {
            events[key] += method;
        }
    }

    public void RemoveEvents(Output key, Action method)
    {
        if (!events.ContainsKey(key))
            return;

        // Removing the last handler leaves the key mapped to null, which PlayEvents skips.
        events[key] -= method;
    }
}

public abstract class TouchInturpeter<Input, Output> : Inturpeter<Input, Output>
    where Input : GestureRecognizer
{
}
    
public class SwipeInturpeter : TouchInturpeter<SwipeGestureRecognizer, SwipeGestureRecognizerDirection>
{
    public override SwipeGestureRecognizerDirection Inturpet(SwipeGestureRecognizer input)
    {
        var swipe = SwipeGestureRecognizerDirection.Any;
        if (input.State != GestureRecognizerState.Ended)
            return SwipeGestureRecognizerDirection.Any;

        swipe = input.EndDirection;
        PlayEvents(swipe);

        return swipe;
    }
}
