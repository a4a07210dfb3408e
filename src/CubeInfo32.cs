/// <summary>
/// Stores one integer ID for each of five faces of a cube cell: front, left, top, right and bottom.
/// The one-ID constructor and setCubeID write the same value to all five faces. existe is true when
/// any face ID is zero or more, so a cell counts as empty only when all five are negative.
/// </summary>
public struct CubeInfo32
{
    public int frontCID;
    public int leftCID;
    public int topCID;
    public int rightCID;
    public int bottomCID;

    public CubeInfo32(int cubeID)
	{
 	   frontCID = cubeID;
       leftCID = cubeID;
       topCID = cubeID;
       rightCID = cubeID;
       bottomCID = cubeID;
    }
    public CubeInfo32(int frontCID, int leftCID, int topCID, int rightCID, int bottomCID)
    {
        this.frontCID = frontCID;
        this.leftCID = leftCID;
        this.topCID = topCID;
        this.rightCID = rightCID;
        this.bottomCID = bottomCID;
    }

    public bool existe
    {
        get { return frontCID >= 0 || leftCID >= 0 || topCID >= 0 || rightCID >= 0 || bottomCID >= 0; }
    }

    public void setCubeID(int cubeID)
    {
        this.frontCID = cubeID;
        this.leftCID = cubeID;
        this.topCID = cubeID;
        this.rightCID = cubeID;
        this.bottomCID = cubeID;
    }
}
