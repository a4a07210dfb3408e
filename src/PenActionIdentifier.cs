/// <summary>
/// Value-equality key describing one pen action at cell (x, y, z). Two identifiers are equal only
/// when all twelve fields match, including the valid Z range, the pen, the five face IDs and the
/// delete flag. The hash uses only x, y and z, so equal identifiers always hash alike, while
/// identifiers that differ only outside the coordinates share a hash but still compare unequal.
/// </summary>
public class PenActionIdentifier
{
    private int x;
    private int y;
    private int z;
    private int firstValidZ;
    private int lastValidZ;

    private Pen pen;

    private short frontCID;
    private short leftCID;
    private short topCID;
    private short rightCID;
    private short bottomCID;

    bool isDelete;

    public PenActionIdentifier(  int x, int y, int z, int firstValidZ, int lastValidZ,
                                    Pen pen, short frontCID, short leftCID, short topCID, short rightCID,
                                    short bottomCID, bool isDelete)
    {
        this.x = x;
        this.y = y;
        this.z = z;
        this.firstValidZ = firstValidZ;
        this.lastValidZ = lastValidZ;
        this.pen = pen;
        this.frontCID = frontCID;
        this.leftCID = leftCID;
        this.topCID = topCID;
        this.rightCID = rightCID;
        this.bottomCID = bottomCID;
        this.isDelete = isDelete;
    }

    public override bool Equals(object other)
    {
        // Null and other types fail the is test and return false, so EqualsCore never receives
        // null.
        if (!(other is PenActionIdentifier))
        {
            return false;
        }
        return this.EqualsCore((PenActionIdentifier)other);
    }

    public override int GetHashCode()
    {
        return System.HashCode.Combine(x, y, z);
    }

    private bool EqualsCore(PenActionIdentifier other)
    {
        // The pen is compared with the == operator, not with Equals.
        return x == other.x
               && y == other.y
               && z == other.z
               && firstValidZ == other.firstValidZ
               && lastValidZ == other.lastValidZ
               && pen == other.pen
               && frontCID == other.frontCID
               && leftCID == other.leftCID
               && topCID == other.topCID
               && rightCID == other.rightCID
               && bottomCID == other.bottomCID
               && isDelete == other.isDelete;

    }
}
