/// <summary>
/// The eight directions on the level grid (Up is +z, Right is +x) and their horizontal and vertical parts.
/// </summary>
public class Direction8
{
    public enum Direction { Up, Down, Left, Right, UpRight, UpLeft, DownRight, DownLeft }

    // Both: a diagonal direction, made of a horizontal and a vertical part
    public enum Axis { Horizontal, Vertical, Both }

    private static Direction[] directions = (Direction[])System.Enum.GetValues(typeof(Direction));

    public static Direction[] GetDirections()
    {
        return directions;
    }

    public static Axis GetAxis(Direction dir)
    {
        switch (dir)
        {
            case Direction.Left:
            case Direction.Right:
                return Axis.Horizontal;
            case Direction.Up:
            case Direction.Down:
                return Axis.Vertical;
            default:
                return Axis.Both;
        }
    }

    // The part of dir along axis: GetComponent(UpRight, Horizontal) is Right.
    public static Direction GetComponent(Direction dir, Axis axis)
    {
        if (axis == Axis.Horizontal)
        {
            switch (dir)
            {
                case Direction.UpRight:
                case Direction.DownRight:
                    return Direction.Right;
                case Direction.UpLeft:
                case Direction.DownLeft:
                    return Direction.Left;
            }
        }
        else if (axis == Axis.Vertical)
        {
            switch (dir)
            {
                case Direction.UpRight:
                case Direction.UpLeft:
                    return Direction.Up;
                case Direction.DownRight:
                case Direction.DownLeft:
                    return Direction.Down;
            }
        }
        return dir;
    }
}
