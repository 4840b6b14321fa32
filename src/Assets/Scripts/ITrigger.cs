/// <summary>
/// Something that acts when Trigger is called, with no arguments.
/// </summary>
public interface ITrigger
{
    void Trigger();
}
