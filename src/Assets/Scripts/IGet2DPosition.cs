/// <summary>
/// Something with a position on the ground plane.
/// </summary>
public interface IGet2DPosition
{
}
