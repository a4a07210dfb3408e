/// <summary>
/// Identifies a paint action by a grid position, a face number and five short ids. Two instances
/// are equal only when all nine fields match, and hashing agrees with that equality, so it can
/// serve as a dictionary or set key.
/// </summary>
public class PaintActionIdentifier
{
    private int x;
    private int y;
    private int z;
    private int faceID;

    private short cidFront;
    private short cidLeft;
    private short cidTop;
    private short cidRight;
    private short cidBottom;

    public PaintActionIdentifier(int x, int y, int z, int faceID,
        short cidFront, short cidLeft, short cidTop, short cidRight, short cidBottom)
    {
        this.x = x;
        this.y = y;
        this.z = z;
        this.faceID = faceID;
        this.cidFront = cidFront;
        this.cidLeft = cidLeft;
        this.cidTop = cidTop;
        this.cidRight = cidRight;
        this.cidBottom = cidBottom;
    }

    public override bool Equals(object other)
    {
        // Rejects null and every other type before the cast, so EqualsCore never receives null.
        if (!(other is PaintActionIdentifier))
        {
            return false;
        }

        return EqualsCore((PaintActionIdentifier)other);
    }

    public override int GetHashCode()
    {
        // Hashes only the coordinates. Equal instances share x, y and z, so they always hash
        // alike. Instances at one position that differ only in face or ids share a hash bucket.
        return System.HashCode.Combine(x, y, z);
    }

    private bool EqualsCore(PaintActionIdentifier other)
    {
        return
            this.x == other.x &&
            this.y == other.y &&
            this.z == other.z &&
            this.faceID == other.faceID &&
            this.cidFront == other.cidFront &&
            this.cidLeft == other.cidLeft &&
            this.cidTop == other.cidTop &&
            this.cidRight == other.cidRight &&
            this.cidBottom == other.cidBottom;
    }
}
