/*
 * Builds a level's ice wall geometry and draws it. The constructor fills one wall grid and five
 * piece grids of CubeInfo, either from marker cubes on layer 53 of the level data or from a byte
 * map. It turns each grid into a BlockMatrix and creates a batched draw manager for the wall if it
 * has blocks and for each piece flagged visible. Markers on layer 50 give six target positions,
 * and layers 50 to 53 of the passed level array are cleared in place afterwards. Draw then renders
 * the wall and its visible pieces.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public class IceWallManager
{
    BlockMatrix bmIceWall = null;
    /// <summary>
    /// Set when at least one cube is found for that piece; it gates both the creation of the
    /// piece's draw manager and its drawing.
    /// </summary>
    public bool isIceWallPiece0Visible = false;
    public bool isIceWallPiece1Visible = false;
    public bool isIceWallPiece2Visible = false;
    public bool isIceWallPiece3Visible = false;
    public bool isIceWallPiece4Visible = false;
    BatchCubeDrawManage_InGame drawManager_IceWall = null;

    BatchCubeDrawManage_InGame drawManager_IceWallPiece0 = null;
    BatchCubeDrawManage_InGame drawManager_IceWallPiece1 = null;
    BatchCubeDrawManage_InGame drawManager_IceWallPiece2 = null;
    BatchCubeDrawManage_InGame drawManager_IceWallPiece3 = null;
    BatchCubeDrawManage_InGame drawManager_IceWallPiece4 = null;

    /// <summary>
    /// Marker IDs are consecutive, so subtracting a flag's distance from CID_ICE turns that marker
    /// into plain ice; for example, flag 2 is 4731, a distance of 4714.
    /// </summary>
    const short CID_ICE = 17;
    const short CID_ICE_FLAG0 = 4729;//0
    const short CID_ICE_FLAG1 = 4730;
    const short CID_ICE_FLAG2 = 4731;
    const short CID_ICE_FLAG3 = 4732;
    const short CID_ICE_FLAG4 = 4733;
    const short CID_ICE_FLAG5 = 4734;//5

    /// <summary>
    /// Only flags 0 to 4 name pieces; CID_ICE_FLAG5 is used only to find target5.
    /// </summary>
    short[] iceFlags = { CID_ICE_FLAG0, CID_ICE_FLAG1, CID_ICE_FLAG2, CID_ICE_FLAG3, CID_ICE_FLAG4 };
    /// <summary>
    /// 150 columns: the 100 level columns shifted right by 25, plus 25 mirrored columns on each
    /// side.
    /// </summary>
    CubeInfo[,,] ciIceWall = new CubeInfo[150, 200, 1];
    CubeInfo[][,,] ciIceWallPiece = new CubeInfo[5][,,];
    BlockMatrix[] bmIceWallPiece = new BlockMatrix[5];
    public bool isIceWallVisible = true;
    /// <summary>
    /// Grid coordinates (column, row, layer 50) of the marker with the matching flag. With several
    /// such markers, the last one in column-then-row scan order wins; with none, the vector stays
    /// zero.
    /// </summary>
    public Vector3 target0;
    public Vector3 target1;
    public Vector3 target2;
    public Vector3 target3;
    public Vector3 target4;
    public Vector3 target5;


    /// <summary>
    /// ci must span at least 100 by 200 cells and 54 layers, since layers 50 to 53 are read and
    /// then cleared.
    /// </summary>
    public IceWallManager(CubeInfo[,,] ci, Texture2D tex, byte[,] iceMap)
    {


        // Without a byte map the pieces cover only the 100 level columns; with one they match the
        // 150-column wall.
        if (iceMap == null)
        {
            ciIceWallPiece[0] = new CubeInfo[100, 200, 1];
            ciIceWallPiece[1] = new CubeInfo[100, 200, 1];
            ciIceWallPiece[2] = new CubeInfo[100, 200, 1];
            ciIceWallPiece[3] = new CubeInfo[100, 200, 1];
            ciIceWallPiece[4] = new CubeInfo[100, 200, 1];
        }
        else
        {
            ciIceWallPiece[0] = new CubeInfo[150, 200, 1];
            ciIceWallPiece[1] = new CubeInfo[150, 200, 1];
            ciIceWallPiece[2] = new CubeInfo[150, 200, 1];
            ciIceWallPiece[3] = new CubeInfo[150, 200, 1];
            ciIceWallPiece[4] = new CubeInfo[150, 200, 1];
        }

        // Only the first 100 level columns are scanned, and targets are collected in both
        // branches.
        for (int i = 0; i < 100; i++)
        {
            for (int j = 0; j < 200; j++)
            {
                bool isInTunnel = false;
                if (iceMap == null)
                {
                    for (int k = 0; k < 5; k++)
                    {
                        //layer 53 : special piece to detect if ice is needed
                        if (ci[i, j, 53].frontCID == iceFlags[k])
                        {
                            // A marker cube is copied into the piece whose flag it carries, and
                            // every other piece gets an empty cube at that cell, so each cell
                            // lands in at most one piece.
                            ciIceWallPiece[k][i, j, 0] = ci[i, j, 53];
                            //convert to ice piece
                            short diffFlagIce = (short)(iceFlags[k] - CID_ICE);
                            // Faces equal to -1 are empty and stay so; every other face shifts by
                            // the same distance as the front face.
                            if (ciIceWallPiece[k][i, j, 0].frontCID != -1)
                            {
                                ciIceWallPiece[k][i, j, 0].frontCID -= diffFlagIce;
                            }
                            if (ciIceWallPiece[k][i, j, 0].leftCID != -1)
                            {
                                ciIceWallPiece[k][i, j, 0].leftCID -= diffFlagIce;
                            }
                            if (ciIceWallPiece[k][i, j, 0].topCID != -1)
                            {
                                ciIceWallPiece[k][i, j, 0].topCID -= diffFlagIce;
                            }
                            if (ciIceWallPiece[k][i, j, 0].rightCID != -1)
                            {
                                ciIceWallPiece[k][i, j, 0].rightCID -= diffFlagIce;
                            }
                            if (ciIceWallPiece[k][i, j, 0].bottomCID != -1)
                            {
                                ciIceWallPiece[k][i, j, 0].bottomCID -= diffFlagIce;
                            }

                            if (k == 0)
                            {
                                isIceWallPiece0Visible = true;
                            }
                            if (k == 1)
                            {
                                isIceWallPiece1Visible = true;
                            }
                            if (k == 2)
                            {
                                isIceWallPiece2Visible = true;
                            }
                            if (k == 3)
                            {
                                isIceWallPiece3Visible = true;
                            }
                            if (k == 4)
                            {
                                isIceWallPiece4Visible = true;
                            }

                            // A cell taken by a piece is left empty in the main wall below, so the
                            // wall and pieces do not overlap.
                            isInTunnel = true;
                        }
                        else
                        {
                            ciIceWallPiece[k][i, j, 0] = new CubeInfo(-1);
                        }
                    }
                }


                //layer 50 : target zone
                if (ci[i, j, 50].frontCID == CID_ICE_FLAG0)
                {
                    target0 = new Vector3(i, j, 50);
                }
                //layer 50 : target zone
                if (ci[i, j, 50].frontCID == CID_ICE_FLAG1)
                {
                    target1 = new Vector3(i, j, 50);
                }
                //layer 50 : target zone
                if (ci[i, j, 50].frontCID == CID_ICE_FLAG2)
                {
                    target2 = new Vector3(i, j, 50);
                }
                //layer 50 : target zone
                if (ci[i, j, 50].frontCID == CID_ICE_FLAG3)
                {
                    target3 = new Vector3(i, j, 50);
                }
                //layer 50 : target zone
                if (ci[i, j, 50].frontCID == CID_ICE_FLAG4)
                {
                    target4 = new Vector3(i, j, 50);
                }
                //layer 50 : target zone
                if (ci[i, j, 50].frontCID == CID_ICE_FLAG5)
                {
                    target5 = new Vector3(i, j, 50);
                }

                if (iceMap == null)
                {
                    // Level column i becomes wall column i + 25, leaving room for the mirrored
                    // border on the left.
                    if (isInTunnel)
                        ciIceWall[i + 25, j, 0] = new CubeInfo(-1);
                    else
                        ciIceWall[i + 25, j, 0] = new CubeInfo(CID_ICE);
                }
            }
        }
        for (int i = 0; i < 100; i++)
        {
            for (int j = 0; j < 200; j++)
            {
                // The marker layers are cleared in the caller's array once read, so later users of
                // ci see empty cubes there.
                ci[i, j, 50] = new CubeInfo(-1);
                ci[i, j, 51] = new CubeInfo(-1);
                ci[i, j, 52] = new CubeInfo(-1);
                ci[i, j, 53] = new CubeInfo(-1);
            }
        }
        //setting one side same as other
        if (iceMap == null)
        {
            for (int j = 0; j < 200; j++)
            {
                for (int i = 0; i < 25; i++)
                {
                    // Columns 0 to 24 mirror wall columns 50 down to 26 about column 25; for
                    // example, i = 0 reads wall column 50 and piece column 25. highest keeps the
                    // largest ID among the wall and all pieces, so any filled cube beats the
                    // empties (-1), and only the front face is kept.
                    ciIceWall[i, j, 0].frontCID = BlockMatrix.flipCID_X(highest(ciIceWall[25 + (25 - i), j, 0].frontCID,
                        ciIceWallPiece[0][25 - i, j, 0].frontCID, ciIceWallPiece[1][25 - i, j, 0].frontCID, ciIceWallPiece[2][25 - i, j, 0].frontCID, ciIceWallPiece[3][25 - i, j, 0].frontCID, ciIceWallPiece[4][25 - i, j, 0].frontCID));
                    ciIceWall[i, j, 0].leftCID = -1;
                    ciIceWall[i, j, 0].topCID = -1;
                    ciIceWall[i, j, 0].rightCID = -1;
                    ciIceWall[i, j, 0].bottomCID = -1;

                }
                // i runs from 126 to 150 and writes column i - 1, so columns 125 to 149 mirror
                // wall columns 124 down to 100, which are level columns 99 to 75. For example, i =
                // 126 writes column 125 from wall column 124 and piece column 99.
                for (int i = 25 + 100 + 1; i <= 150; i++)
                {
                    ciIceWall[i - 1, j, 0].frontCID = BlockMatrix.flipCID_X(highest(ciIceWall[100 + 25 + (25 - (i - (100))), j, 0].frontCID,
                        ciIceWallPiece[0][100 - (i - 125), j, 0].frontCID, ciIceWallPiece[1][100 - (i - 125), j, 0].frontCID, ciIceWallPiece[2][100 - (i - 125), j, 0].frontCID, ciIceWallPiece[3][100 - (i - 125), j, 0].frontCID, ciIceWallPiece[4][100 - (i - 125), j, 0].frontCID));
                    ciIceWall[i - 1, j, 0].leftCID = -1;
                    ciIceWall[i - 1, j, 0].topCID = -1;
                    ciIceWall[i - 1, j, 0].rightCID = -1;
                    ciIceWall[i - 1, j, 0].bottomCID = -1;
                }
            }

        }
        if (iceMap != null)
        {
            for (int i = 0; i < 150; i++)
            {
                for (int j = 0; j < 200; j++)
                {
                    // Each byte names the part that owns the cell: 9 means the main wall and 0 to
                    // 4 a piece. Because v is used directly as an array index, any other value
                    // throws IndexOutOfRangeException.
                    byte v = iceMap[i, j];
                    // All six grids are reset first, so each cell holds ice in at most one of
                    // them.
                    ciIceWall[i, j, 0].setCubeID(-1);
                    ciIceWallPiece[0][i, j, 0].setCubeID(-1);
                    ciIceWallPiece[1][i, j, 0].setCubeID(-1);
                    ciIceWallPiece[2][i, j, 0].setCubeID(-1);
                    ciIceWallPiece[3][i, j, 0].setCubeID(-1);
                    ciIceWallPiece[4][i, j, 0].setCubeID(-1);
                    if (v == 9)
                    {
                        ciIceWall[i, j, 0].setCubeID(CID_ICE);
                    }
                    else
                    {
                        ciIceWallPiece[v][i, j, 0].setCubeID(CID_ICE);
                        if (v == 0)
                        {
                            isIceWallPiece0Visible = true;
                        }
                        if (v == 1)
                        {
                            isIceWallPiece1Visible = true;
                        }
                        if (v == 2)
                        {
                            isIceWallPiece2Visible = true;
                        }
                        if (v == 3)
                        {
                            isIceWallPiece3Visible = true;
                        }
                        if (v == 4)
                        {
                            isIceWallPiece4Visible = true;
                        }
                    }
                }
            }
        }

        // Every grid becomes a BlockMatrix even when empty; only the draw managers are skipped for
        // empty parts.
        bmIceWall = new BlockMatrix(ciIceWall, false, OptimizedCube.SETUPTYPE_GAMECUBE, BlockMatrix.FLAG_ICEWALL);

        bmIceWallPiece[0] = new BlockMatrix(ciIceWallPiece[0], false, OptimizedCube.SETUPTYPE_GAMECUBE, BlockMatrix.FLAG_ICEWALL);
        bmIceWallPiece[1] = new BlockMatrix(ciIceWallPiece[1], false, OptimizedCube.SETUPTYPE_GAMECUBE, BlockMatrix.FLAG_ICEWALL);
        bmIceWallPiece[2] = new BlockMatrix(ciIceWallPiece[2], false, OptimizedCube.SETUPTYPE_GAMECUBE, BlockMatrix.FLAG_ICEWALL);
        bmIceWallPiece[3] = new BlockMatrix(ciIceWallPiece[3], false, OptimizedCube.SETUPTYPE_GAMECUBE, BlockMatrix.FLAG_ICEWALL);
        bmIceWallPiece[4] = new BlockMatrix(ciIceWallPiece[4], false, OptimizedCube.SETUPTYPE_GAMECUBE, BlockMatrix.FLAG_ICEWALL);

        // The main wall's visibility comes from its block count, while each piece's comes from the
        // flags set while reading.
        isIceWallVisible = bmIceWall.lst.Count > 0;
        if (isIceWallVisible)
            drawManager_IceWall = new BatchCubeDrawManage_InGame(bmIceWall.lst, tex);

        if (isIceWallPiece0Visible)
            drawManager_IceWallPiece0 = new BatchCubeDrawManage_InGame(bmIceWallPiece[0].lst, tex);

        if (isIceWallPiece1Visible)
            drawManager_IceWallPiece1 = new BatchCubeDrawManage_InGame(bmIceWallPiece[1].lst, tex);

        if (isIceWallPiece2Visible)
            drawManager_IceWallPiece2 = new BatchCubeDrawManage_InGame(bmIceWallPiece[2].lst, tex);

        if (isIceWallPiece3Visible)
            drawManager_IceWallPiece3 = new BatchCubeDrawManage_InGame(bmIceWallPiece[3].lst, tex);

        if (isIceWallPiece4Visible)
            drawManager_IceWallPiece4 = new BatchCubeDrawManage_InGame(bmIceWallPiece[4].lst, tex);
    }

    /// <summary>
    /// Returns the largest of six cube IDs; with -1 meaning empty, any filled cell outranks the
    /// empties.
    /// </summary>
    short highest(short v1, short v2, short v3, short v4, short v5, short v6)
    {
        short o = v1;
        if (v2 > o)
            o = v2;
        if (v3 > o)
            o = v3;
        if (v4 > o)
            o = v4;
        if (v5 > o)
            o = v5;
        if (v6 > o)
            o = v6;

        return o;
    }

    public void Draw(GraphicsDevice device, BasicEffect cubeEffect, Matrix view, Matrix projection)
    {
        // Pieces are drawn only inside this check, so when the main wall is empty nothing is
        // drawn, even if pieces exist.
        if (isIceWallVisible)
        {
            drawManager_IceWall.Draw(device, cubeEffect, view, projection);
            if (isIceWallPiece0Visible)
                drawManager_IceWallPiece0.Draw(device, cubeEffect, view, projection);
            if (isIceWallPiece1Visible)
                drawManager_IceWallPiece1.Draw(device, cubeEffect, view, projection);
            if (isIceWallPiece2Visible)
                drawManager_IceWallPiece2.Draw(device, cubeEffect, view, projection);
            if (isIceWallPiece3Visible)
                drawManager_IceWallPiece3.Draw(device, cubeEffect, view, projection);
            if (isIceWallPiece4Visible)
                drawManager_IceWallPiece4.Draw(device, cubeEffect, view, projection);
        }
    }
}
