/// <summary>
/// Declares an abstract class with no members; only subclasses can be created.
/// </summary>
public abstract class TransferSpeedMeterBase
{
}
