/// <summary>
/// Rectangle en coordonnées float (collisions du monde en cubes).
/// </summary>
public struct RectangleF
{
    public float X;
    public float Y;
    public float Width;
    public float Height;

    public static readonly RectangleF Empty = new RectangleF(0, 0, 0, 0);

    public RectangleF(float x, float y, float width, float height)
    {
        X = x;
        Y = y;
        Width = width;
        Height = height;
    }

    public float Left { get { return X; } }
    public float Right { get { return X + Width; } }
    public float Top { get { return Y; } }
    public float Bottom { get { return Y + Height; } }

    public bool Intersects(RectangleF other)
    {
        return other.Left < Right && Left < other.Right &&
               other.Top < Bottom && Top < other.Bottom;
    }

    /// <summary>
    /// Vrai si les deux rectangles se touchent ; intersection reçoit alors la partie commune.
    /// </summary>
    public static bool Intersection(RectangleF a, RectangleF b, out RectangleF intersection)
    {
        if (!a.Intersects(b))
        {
            intersection = Empty;
            return false;
        }

        float left = System.Math.Max(a.Left, b.Left);
        float top = System.Math.Max(a.Top, b.Top);
        intersection = new RectangleF(left, top,
                                      System.Math.Min(a.Right, b.Right) - left,
                                      System.Math.Min(a.Bottom, b.Bottom) - top);
        return true;
    }

    /// <summary>
    /// Le même rectangle, en miroir par rapport à x = 0.
    /// </summary>
    public RectangleF OriginFlipX()
    {
        return new RectangleF(-Right, Y, Width, Height);
    }
}
