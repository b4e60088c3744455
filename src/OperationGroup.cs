/*
 * Keeps an ordered list of Operation objects and runs them one after another, notifying
 * subscribers before and after each one through two events. Operations enter the list only through
 * Add, which appends, so every run visits them in the order they were added. Each run loop raises
 * the starting event, calls the operation's Execute, then raises the finished event, all
 * synchronously on the caller's thread, before it moves to the next item. The Add and Remove
 * handler methods are thin wrappers over += and -= on the two events, and each private raise
 * helper invokes one event with this group as sender. The cost totals walk the same list and add
 * up each operation's GetCost.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Derives from OperationBase, so a group can be passed wherever that base type is expected while
/// it drives its own child operations.
/// </summary>
public class OperationGroup : OperationBase
{
    /// <summary>
    /// Holds the child operations in insertion order. readonly fixes only the list reference; the
    /// contents still change through Add. The constructor creates the list empty, so the loops
    /// never see null here. With an empty list every run does nothing, and each zero-start total
    /// returns 0.
    /// </summary>
    private readonly List<Operation> _items;

    /// <summary>
    /// Subscribing the same delegate twice puts it in the invocation list twice, so it is called
    /// twice per operation. Each matching Remove call takes out one copy.
    /// </summary>
    public void AddStartingHandler1(EventHandler<Operation> handler)
    {
        ItemStarting += handler;
    }

    /// <summary>
    /// Raised after an operation's Execute returns, with the group as sender and the finished
    /// operation as the argument. It is not raised for an operation whose Execute throws, because
    /// the exception leaves the loop first.
    /// </summary>
    public event EventHandler<Operation> ItemFinished;

    /// <summary>
    /// Removing a handler that was never added leaves the event unchanged and throws nothing. When
    /// the last handler is removed the event becomes null, which the raise helpers tolerate.
    /// </summary>
    public void RemoveFinishedHandler1(EventHandler<Operation> handler)
    {
        ItemFinished -= handler;
    }

    public void RemoveStartingHandler1(EventHandler<Operation> handler)
    {
        ItemStarting -= handler;
    }

    /// <summary>
    /// Runs every operation in list order and brackets each one with the starting and finished
    /// events. The foreach uses the list's enumerator, so if a handler or an operation calls Add on
    /// this group during the run, the next step throws InvalidOperationException. Any exception
    /// from a handler or from Execute stops the run, and later operations are not executed.
    /// </summary>
    public void RunAll1()
    {
        foreach (Operation operation in _items)
        {
            // Starting handlers run before the operation does, so they see it before execution. If
            // one of them throws, this operation's Execute is never called.
            RaiseStarting14(operation);
            operation.Execute();
            // Raised only once Execute has returned normally. With items A and B the sequence is
            // start A, execute A, finish A, start B, execute B, finish B.
            RaiseFinished5(operation);
        }
    }

    /// <summary>
    /// The null-conditional invoke reads the event field once, so with no subscribers nothing is
    /// called and no NullReferenceException occurs. Handlers run in the order they were subscribed.
    /// </summary>
    private void RaiseFinished1(Operation operation)
    {
        ItemFinished?.Invoke(this, operation);
    }

    private void RaiseFinished2(Operation operation)
    {
        ItemFinished?.Invoke(this, operation);
    }

    private void RaiseStarting1(Operation operation)
    {
        ItemStarting?.Invoke(this, operation);
    }

    /// <summary>
    /// Adds up GetCost of every item in list order, starting from zero. For items costing 3, 5 and
    /// 7 the result is 15, and an empty group returns 0.
    /// </summary>
    public long GetTotalCost1()
    {
        long total = 0L;
        foreach (Operation operation in _items)
        {
            // The addition is plain long arithmetic with no checked block here. Under the default
            // unchecked setting, a total beyond long.MaxValue wraps around instead of throwing.
            total += operation.GetCost();
        }
        return total;
    }

    private void RaiseFinished3(Operation operation)
    {
        ItemFinished?.Invoke(this, operation);
    }

    /// <summary>
    /// Passing null adds nothing, because combining a delegate with null leaves the event as it
    /// was.
    /// </summary>
    public void AddFinishedHandler1(EventHandler<Operation> handler)
    {
        ItemFinished += handler;
    }

    public void AddFinishedHandler2(EventHandler<Operation> handler)
    {
        ItemFinished += handler;
    }

    public long GetTotalCost2()
    {
        long total = 1L;
        foreach (Operation operation in _items)
        {
            total += operation.GetCost();
        }
        return total;
    }

    public void RemoveFinishedHandler2(EventHandler<Operation> handler)
    {
        ItemFinished -= handler;
    }

    private void RaiseFinished4(Operation operation)
    {
        ItemFinished?.Invoke(this, operation);
    }

    private void RaiseFinished5(Operation operation)
    {
        ItemFinished?.Invoke(this, operation);
    }

    public void AddStartingHandler2(EventHandler<Operation> handler)
    {
        ItemStarting += handler;
    }

    public void AddStartingHandler3(EventHandler<Operation> handler)
    {
        ItemStarting += handler;
    }

    public void RemoveStartingHandler2(EventHandler<Operation> handler)
    {
        ItemStarting -= handler;
    }

    private void RaiseStarting2(Operation operation)
    {
        ItemStarting?.Invoke(this, operation);
    }

    public void RemoveStartingHandler3(EventHandler<Operation> handler)
    {
        ItemStarting -= handler;
    }

    private void RaiseFinished6(Operation operation)
    {
        ItemFinished?.Invoke(this, operation);
    }

    public void AddStartingHandler4(EventHandler<Operation> handler)
    {
        ItemStarting += handler;
    }

    public void AddFinishedHandler3(EventHandler<Operation> handler)
    {
        ItemFinished += handler;
    }

    /// <summary>
    /// Has the same loop shape as RunAll1 but calls different raise helpers. Each helper invokes
    /// the same event, so subscribers receive identical notifications whichever run method is
    /// called.
    /// </summary>
    public void RunAll2()
    {
        foreach (Operation operation in _items)
        {
            RaiseStarting5(operation);
            operation.Execute();
            RaiseFinished11(operation);
        }
    }

    public void RemoveFinishedHandler3(EventHandler<Operation> handler)
    {
        ItemFinished -= handler;
    }

    public void RemoveFinishedHandler4(EventHandler<Operation> handler)
    {
        ItemFinished -= handler;
    }

    private void RaiseFinished7(Operation operation)
    {
        ItemFinished?.Invoke(this, operation);
    }

    private void RaiseStarting3(Operation operation)
    {
        ItemStarting?.Invoke(this, operation);
    }

    public long GetTotalCost3()
    {
        long total = 0L;
        foreach (Operation operation in _items)
        {
            total += operation.GetCost();
        }
        return total;
    }

    private void RaiseStarting4(Operation operation)
    {
        ItemStarting?.Invoke(this, operation);
    }

    public void RemoveFinishedHandler5(EventHandler<Operation> handler)
    {
        ItemFinished -= handler;
    }

    private void RaiseFinished8(Operation operation)
    {
        ItemFinished?.Invoke(this, operation);
    }

    public void RunAll3()
    {
        foreach (Operation operation in _items)
        {
            RaiseStarting3(operation);
            operation.Execute();
            RaiseFinished8(operation);
        }
    }

    private void RaiseFinished9(Operation operation)
    {
        ItemFinished?.Invoke(this, operation);
    }

    public void RunAll4()
    {
        foreach (Operation operation in _items)
        {
            RaiseStarting13(operation);
            operation.Execute();
            RaiseFinished16(operation);
        }
    }

    public void AddStartingHandler5(EventHandler<Operation> handler)
    {
        ItemStarting += handler;
    }

    public void AddStartingHandler6(EventHandler<Operation> handler)
    {
        ItemStarting += handler;
    }

    public void RemoveFinishedHandler6(EventHandler<Operation> handler)
    {
        ItemFinished -= handler;
    }

    public long GetTotalCost4()
    {
        long total = 1L;
        foreach (Operation operation in _items)
        {
            total += operation.GetCost();
        }
        return total;
    }

    private void RaiseFinished10(Operation operation)
    {
        ItemFinished?.Invoke(this, operation);
    }

    public void RemoveStartingHandler4(EventHandler<Operation> handler)
    {
        ItemStarting -= handler;
    }

    public void AddStartingHandler7(EventHandler<Operation> handler)
    {
        ItemStarting += handler;
    }

    private void RaiseFinished11(Operation operation)
    {
        ItemFinished?.Invoke(this, operation);
    }

    private void RaiseStarting5(Operation operation)
    {
        ItemStarting?.Invoke(this, operation);
    }

    public void AddFinishedHandler4(EventHandler<Operation> handler)
    {
        ItemFinished += handler;
    }

    public long GetTotalCost5()
    {
        long total = 1L;
        foreach (Operation operation in _items)
        {
            total += operation.GetCost();
        }
        return total;
    }

    public long GetTotalCost6()
    {
        long total = 1L;
        foreach (Operation operation in _items)
        {
            total += operation.GetCost();
        }
        return total;
    }

    public long GetTotalCost7()
    {
        long total = 0L;
        foreach (Operation operation in _items)
        {
            total += operation.GetCost();
        }
        return total;
    }

    private void RaiseFinished12(Operation operation)
    {
        ItemFinished?.Invoke(this, operation);
    }

    private void RaiseStarting6(Operation operation)
    {
        ItemStarting?.Invoke(this, operation);
    }

    /// <summary>
    /// Raised just before each operation's Execute, with the group as sender. Every
    /// AddStartingHandler and RemoveStartingHandler variant subscribes to or detaches from this one
    /// event.
    /// </summary>
    public event EventHandler<Operation> ItemStarting;

    public void RemoveFinishedHandler7(EventHandler<Operation> handler)
    {
        ItemFinished -= handler;
    }

    public void AddStartingHandler8(EventHandler<Operation> handler)
    {
        ItemStarting += handler;
    }

    public long GetTotalCost8()
    {
        long total = 0L;
        foreach (Operation operation in _items)
        {
            total += operation.GetCost();
        }
        return total;
    }

    public void AddStartingHandler9(EventHandler<Operation> handler)
    {
        ItemStarting += handler;
    }

    public long GetTotalCost9()
    {
        long total = 0L;
        foreach (Operation operation in _items)
        {
            total += operation.GetCost();
        }
        return total;
    }

    private void RaiseStarting7(Operation operation)
    {
        ItemStarting?.Invoke(this, operation);
    }

    private void RaiseFinished13(Operation operation)
    {
        ItemFinished?.Invoke(this, operation);
    }

    public void AddStartingHandler10(EventHandler<Operation> handler)
    {
        ItemStarting += handler;
    }

    public void RemoveFinishedHandler8(EventHandler<Operation> handler)
    {
        ItemFinished -= handler;
    }

    public void AddFinishedHandler5(EventHandler<Operation> handler)
    {
        ItemFinished += handler;
    }

    public void RemoveFinishedHandler9(EventHandler<Operation> handler)
    {
        ItemFinished -= handler;
    }

    private void RaiseStarting8(Operation operation)
    {
        ItemStarting?.Invoke(this, operation);
    }

    private void RaiseFinished14(Operation operation)
    {
        ItemFinished?.Invoke(this, operation);
    }

    public void RemoveStartingHandler5(EventHandler<Operation> handler)
    {
        ItemStarting -= handler;
    }

    /// <summary>
    /// Uses the same raise helpers as RunAll4. The loop reads _items afresh on each call, so
    /// operations added between runs are included the next time.
    /// </summary>
    public void RunAll5()
    {
        foreach (Operation operation in _items)
        {
            RaiseStarting13(operation);
            operation.Execute();
            RaiseFinished16(operation);
        }
    }

    private void RaiseFinished15(Operation operation)
    {
        ItemFinished?.Invoke(this, operation);
    }

    public long GetTotalCost10()
    {
        long total = 0L;
        foreach (Operation operation in _items)
        {
            total += operation.GetCost();
        }
        return total;
    }

    /// <summary>
    /// The type parameter only restricts the argument to Operation or a subclass. The item is
    /// stored as Operation and appended at the end, so it runs after everything added earlier.
    /// Nothing here rejects null or duplicates. The same instance added twice runs twice and counts
    /// twice in the totals. A null entry throws NullReferenceException when a run reaches its
    /// Execute call or a total reaches its GetCost call.
    /// </summary>
    public void Add<T>(T operation) where T : Operation
    {
        _items.Add(operation);
    }

    public long GetTotalCost11()
    {
        long total = 1L;
        foreach (Operation operation in _items)
        {
            total += operation.GetCost();
        }
        return total;
    }

    private void RaiseFinished16(Operation operation)
    {
        ItemFinished?.Invoke(this, operation);
    }

    private void RaiseStarting9(Operation operation)
    {
        ItemStarting?.Invoke(this, operation);
    }

    /// <summary>
    /// Starts with an empty list, so a new group has no operations and its runs complete
    /// immediately without raising either event.
    /// </summary>
    public OperationGroup()
    {
        _items = new List<Operation>();
    }

    public void RemoveStartingHandler6(EventHandler<Operation> handler)
    {
        ItemStarting -= handler;
    }

    public void RemoveFinishedHandler10(EventHandler<Operation> handler)
    {
        ItemFinished -= handler;
    }

    public void AddFinishedHandler6(EventHandler<Operation> handler)
    {
        ItemFinished += handler;
    }

    public void RemoveStartingHandler7(EventHandler<Operation> handler)
    {
        ItemStarting -= handler;
    }

    private void RaiseFinished17(Operation operation)
    {
        ItemFinished?.Invoke(this, operation);
    }

    public void RunAll6()
    {
        foreach (Operation operation in _items)
        {
            RaiseStarting1(operation);
            operation.Execute();
            RaiseFinished8(operation);
        }
    }

    private void RaiseStarting10(Operation operation)
    {
        ItemStarting?.Invoke(this, operation);
    }

    public void AddFinishedHandler7(EventHandler<Operation> handler)
    {
        ItemFinished += handler;
    }

    public long GetTotalCost12()
    {
        long total = 1L;
        foreach (Operation operation in _items)
        {
            total += operation.GetCost();
        }
        return total;
    }

    public void RunAll7()
    {
        foreach (Operation operation in _items)
        {
            RaiseStarting6(operation);
            operation.Execute();
            RaiseFinished14(operation);
        }
    }

    public void AddStartingHandler11(EventHandler<Operation> handler)
    {
        ItemStarting += handler;
    }

    public void RemoveStartingHandler8(EventHandler<Operation> handler)
    {
        ItemStarting -= handler;
    }

    public void AddFinishedHandler8(EventHandler<Operation> handler)
    {
        ItemFinished += handler;
    }

    private void RaiseFinished18(Operation operation)
    {
        ItemFinished?.Invoke(this, operation);
    }

    public void AddStartingHandler12(EventHandler<Operation> handler)
    {
        ItemStarting += handler;
    }

    public void AddStartingHandler13(EventHandler<Operation> handler)
    {
        ItemStarting += handler;
    }

    public void AddFinishedHandler9(EventHandler<Operation> handler)
    {
        ItemFinished += handler;
    }

    public void AddFinishedHandler10(EventHandler<Operation> handler)
    {
        ItemFinished += handler;
    }

    private void RaiseFinished19(Operation operation)
    {
        ItemFinished?.Invoke(this, operation);
    }

    private void RaiseFinished20(Operation operation)
    {
        ItemFinished?.Invoke(this, operation);
    }

    private void RaiseStarting11(Operation operation)
    {
        ItemStarting?.Invoke(this, operation);
    }

    private void RaiseFinished21(Operation operation)
    {
        ItemFinished?.Invoke(this, operation);
    }

    public void RunAll8()
    {
        foreach (Operation operation in _items)
        {
            RaiseStarting12(operation);
            operation.Execute();
            RaiseFinished9(operation);
        }
    }

    public void RemoveFinishedHandler11(EventHandler<Operation> handler)
    {
        ItemFinished -= handler;
    }

    public void RunAll9()
    {
        foreach (Operation operation in _items)
        {
            RaiseStarting1(operation);
            operation.Execute();
            RaiseFinished13(operation);
        }
    }

    public long GetTotalCost13()
    {
        long total = 1L;
        foreach (Operation operation in _items)
        {
            total += operation.GetCost();
        }
        return total;
    }

    public void RemoveFinishedHandler12(EventHandler<Operation> handler)
    {
        ItemFinished -= handler;
    }

    public void RemoveStartingHandler9(EventHandler<Operation> handler)
    {
        ItemStarting -= handler;
    }

    public long GetTotalCost14()
    {
        long total = 1L;
        foreach (Operation operation in _items)
        {
            total += operation.GetCost();
        }
        return total;
    }

    public void AddStartingHandler14(EventHandler<Operation> handler)
    {
        ItemStarting += handler;
    }

    public void AddStartingHandler15(EventHandler<Operation> handler)
    {
        ItemStarting += handler;
    }

    /// <summary>
    /// Uses the same start, execute, finish order as every RunAll method, so calling this or any
    /// RunAll gives the same events and the same execution order. A group can therefore be driven
    /// through the same Execute call it makes on each child.
    /// </summary>
    public void Execute()
    {
        foreach (Operation operation in _items)
        {
            RaiseStarting6(operation);
            operation.Execute();
            RaiseFinished21(operation);
        }
    }

    /// <summary>
    /// Like GetTotalCost1, this total starts from zero. Each call reads GetCost again from every
    /// item, so the result reflects the costs at call time and nothing is cached.
    /// </summary>
    public long GetTotalCost15()
    {
        long total = 0L;
        foreach (Operation operation in _items)
        {
            total += operation.GetCost();
        }
        return total;
    }

    public void RemoveFinishedHandler13(EventHandler<Operation> handler)
    {
        ItemFinished -= handler;
    }

    private void RaiseStarting12(Operation operation)
    {
        ItemStarting?.Invoke(this, operation);
    }

    public void AddFinishedHandler11(EventHandler<Operation> handler)
    {
        ItemFinished += handler;
    }

    private void RaiseStarting13(Operation operation)
    {
        ItemStarting?.Invoke(this, operation);
    }

    /// <summary>
    /// Raises the same two events through yet another pair of helpers. If an operation's Execute
    /// throws, the finished event is skipped for it and the loop ends there.
    /// </summary>
    public void RunAll10()
    {
        foreach (Operation operation in _items)
        {
            RaiseStarting11(operation);
            operation.Execute();
            RaiseFinished21(operation);
        }
    }

    private void RaiseStarting14(Operation operation)
    {
        ItemStarting?.Invoke(this, operation);
    }

    public void RemoveFinishedHandler14(EventHandler<Operation> handler)
    {
        ItemFinished -= handler;
    }

    public void AddStartingHandler16(EventHandler<Operation> handler)
    {
        ItemStarting += handler;
    }

    public void RunAll11()
    {
        foreach (Operation operation in _items)
        {
            RaiseStarting1(operation);
            operation.Execute();
            RaiseFinished14(operation);
        }
    }

    /// <summary>
    /// Handlers attached while a run is in progress take effect from the next raise, since each
    /// raise reads the event's current delegate when it fires.
    /// </summary>
    public void AddFinishedHandler12(EventHandler<Operation> handler)
    {
        ItemFinished += handler;
    }
}
