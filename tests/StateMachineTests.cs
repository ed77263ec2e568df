/*
 * Pins down the generic state machine's rules with a three-state door: first entry, allowed and
 * refused transitions, blocking, missing states and the enum rule for state names. It also checks
 * the unit state machine's initial entry. DoorState records each enter, leave and update call in
 * its own list, and DoorMachine exposes SetState. Each test drives transitions and then compares
 * the recorded calls. The constructor builds the machine and its three states on one game object
 * and calls Init before any test body runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The rules of the generic state machine (State.cs) that every screen's states rest on.</summary>
public class StateMachineTests : IDisposable
{
    public enum Door { Closed, Open, Locked }

    public class DoorState : State<Door>
    {
        public Door Name;
        public Door[] Allowed = new Door[0];
        public readonly List<string> Calls = new List<string>();
        public override Door StateName => Name;
        /// <summary>
        /// A transition is allowed only when the target is listed in Allowed; the empty default
        /// refuses every target.
        /// </summary>
        public override bool CanTransition(Door newState) => Array.IndexOf(Allowed, newState) >= 0;
        public override void EnterState(Door oldState) => Calls.Add("enter from " + oldState);
        public override void LeaveState(Door newState) => Calls.Add("leave to " + newState);
        public override void UpdateState() => Calls.Add("update");
        /// <summary>
        /// Exposes the protected SetBlocked so a test can block this state.
        /// </summary>
        public void Block(bool value) => SetBlocked(value);
    }

    public class DoorMachine : StateMachine<Door, DoorState>
    {
        public void Go(Door door) => SetState(door);
    }

    private readonly DoorMachine machine;
    private readonly DoorState closed, open, locked;

    public StateMachineTests()
    {
        EngineHost.Reset();
        var go = new GameObject("door");
        machine = go.AddComponent<DoorMachine>();
        // Closed may go to Open or Locked; Open and Locked may only return to Closed.
        closed = State(go, Door.Closed, Door.Open, Door.Locked);
        open = State(go, Door.Open, Door.Closed);
        locked = State(go, Door.Locked, Door.Closed);
        machine.Init(new[] { closed, open, locked });
    }

    public void Dispose() => EngineHost.Reset();

    private static DoorState State(GameObject go, Door name, params Door[] allowed)
    {
        var state = go.AddComponent<DoorState>();
        state.Name = name;
        state.Allowed = allowed;
        return state;
    }

    [Fact]
    public void FirstEntryComesFromTheZeroValueAndUpdatesRunOnlyAfterIt()
    {
        // With no state set yet, UpdateState must do nothing and leave CurrentState null.
        machine.UpdateState();
        Assert.Null(machine.CurrentState);

        machine.Go(Door.Locked);
        machine.UpdateState();

        Assert.Equal(Door.Locked, machine.CurrentStateName);
        // The first entry reports Closed as the old state, the enum's zero value, though the
        // machine was never in Closed.
        Assert.Equal(new[] { "enter from Closed", "update" }, locked.Calls);
    }

    [Fact]
    public void AllowedTransitionLeavesThenEntersWithBothNames()
    {
        machine.Go(Door.Closed);
        machine.Go(Door.Open);

        Assert.Equal(Door.Open, machine.CurrentStateName);
        // The left state is told the new name and the entered state the old name.
        Assert.Equal(new[] { "enter from Closed", "leave to Open" }, closed.Calls);
        Assert.Equal(new[] { "enter from Closed" }, open.Calls);
    }

    [Fact]
    public void RefusedTransitionChangesNothing()
    {
        machine.Go(Door.Open);
        // Open allows only Closed, so Locked is refused: Locked is never entered and Open is never
        // left.
        machine.Go(Door.Locked);

        Assert.Equal(Door.Open, machine.CurrentStateName);
        Assert.Empty(locked.Calls);
        Assert.Equal(new[] { "enter from Closed" }, open.Calls);
    }

    [Fact]
    public void BlockedStateCannotBeLeftUntilUnblocked()
    {
        machine.Go(Door.Closed);
        closed.Block(true);
        machine.Go(Door.Open);
        Assert.Equal(Door.Closed, machine.CurrentStateName);

        closed.Block(false);
        machine.Go(Door.Open);
        Assert.Equal(Door.Open, machine.CurrentStateName);
    }

    [Fact]
    public void MissingStatesAreReportedOnceAndCannotBeEntered()
    {
        var go = new GameObject("half door");
        var half = go.AddComponent<DoorMachine>();
        EngineHost.Log.Clear();

        // A null among the states makes Init log the message once. Closed still works, but Open
        // was never registered, so entering it throws KeyNotFoundException.
        half.Init(new[] { State(go, Door.Closed, Door.Open, Door.Locked), null });

        Assert.Single(EngineHost.Log.FindAll(l => l.Contains("Not all states defined")));
        half.Go(Door.Closed);
        Assert.Throws<KeyNotFoundException>(() => half.Go(Door.Open));
    }

    public class BadState : State<int>
    {
        public override int StateName => 0;
        public override bool CanTransition(int newState) => true;
    }

    [Fact]
    public void StateNamesMustBeAnEnum()
    {
        var go = new GameObject("bad");
        // The enum check runs when the generic type is initialised, so its error arrives wrapped.
        // The loop walks inner exceptions down to the TypeInitializationException, whose inner
        // message states the rule.
        Exception e = Record.Exception(() => go.AddComponent<BadState>());
        while (e != null && !(e is TypeInitializationException)) e = e.InnerException;
        Assert.Contains("must be an enum", e.InnerException.Message);
    }
    public class Stance : UnitState
    {
        public readonly List<string> Calls = new List<string>();
        public override void EnterState() => Calls.Add("enter");
        public override void ExitState() => Calls.Add("exit");
        public override void UpdateState() { }
    }

    [Fact]
    public void AUnitStateMachineEntersItsInitialStateBeforeItLeavesIt()
    {
        var go = new GameObject("unit");
        // The object starts inactive so initialState is set before Unity runs its activation
        // callbacks on SetActive(true).
        go.SetActive(false);
        Stance first = go.AddComponent<Stance>(), second = go.AddComponent<Stance>();
        var unitMachine = SceneBuilder.Set(go.AddComponent<UnitStateMachine>(), "initialState", first);
        go.SetActive(true);

        unitMachine.Transition(second);

        // The initial state is entered on activation, so the transition to second exits it after
        // that entry.
        Assert.Equal(new[] { "enter", "exit" }, first.Calls);
        Assert.Equal(new[] { "enter" }, second.Calls);
    }
}
