/// <summary>
/// What an AI reads of a unit's fighting rules.
/// </summary>
public interface IGiveAIInfo
{
    bool CanParry();
    bool CanBeParried();
}
