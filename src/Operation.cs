/// <summary>
/// One step that an OperationGroup runs, with the cost it adds to the group's total.
/// </summary>
public interface Operation
{
    void Execute();

    long GetCost();
}
