/// <summary>
/// Something that pushes and is pushed by others through its CollisionAgent.
/// </summary>
public interface IHaveCollisionAgent
{
    CollisionAgent GetCollisionAgent();
}
