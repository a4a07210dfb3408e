/*
 * Turns a pen's block items into a dense bool grid shifted by the minimum coordinates. For every
 * cell it records, for five faces, either cubeID or -1, and a face gets cubeID when the cell is
 * occupied and the neighbour on that side is empty or outside the grid. A sixth slot keeps cubeID
 * for cells with at least one such face. GenererListeCubeOptimize then emits one OptimizedCube per
 * marked cell, at its original coordinates times scaling plus an offset. No face is recorded for
 * the k + 1 neighbour.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

public class OptimizedPenMatrix
{
    public short[, , ,] OptimizedMatrix;

    public int decalX = 0;
    public int decalY = 0;
    public int decalZ = 0;

    public const int IDX_DRAW_FRONT = 0;
    public const int IDX_DRAW_LEFT = 1;
    public const int IDX_DRAW_TOP = 2;
    public const int IDX_DRAW_RIGHT = 3;
    public const int IDX_DRAW_BOTTOM = 4;
    public const int IDX_GENERER = 5;

    private bool[, ,] m;
    private CUBE_SETUP setup;

    public OptimizedPenMatrix(Pen pen, CUBE_SETUP setup, short cubeID)
	{
        this.setup = setup;
        int minX = int.MaxValue;
        int maxX = int.MinValue;
        int minY = int.MaxValue;
        int maxY = int.MinValue;
        int minZ = int.MaxValue;
        int maxZ = int.MinValue;

        // With no items the bounds stay at int.MaxValue and int.MinValue and the size arithmetic
        // overflows. In an unchecked context each dimension comes out as 2 with no cell set, so no
        // cubes are produced.
        foreach (var item in pen.PenBlockItems())
        {
            if (item.x < minX) minX = item.x;
            if (item.y < minY) minY = item.y;
            if (item.z < minZ) minZ = item.z;

            if (item.x > maxX) maxX = item.x;
            if (item.y > maxY) maxY = item.y;
            if (item.z > maxZ) maxZ = item.z;
        }

        decalX = minX;
        decalY = minY;
        decalZ = minZ;

        m = new bool[1 + (maxX - decalX), 1 + (maxY - decalY), 1 + (maxZ - decalZ)];
        OptimizedMatrix = new short[m.GetUpperBound(0) + 1, m.GetUpperBound(1) + 1, m.GetUpperBound(2) + 1, 6];

        foreach (var item in pen.PenBlockItems())
        {
            m[item.x - decalX, item.y - decalY, item.z - decalZ] = true;
        }

        for (int i = 0; i <= m.GetUpperBound(0); i++)
        {
            for (int j = 0; j <= m.GetUpperBound(1); j++)
            {
                for (int k = 0; k <= m.GetUpperBound(2); k++)
                {
                    // Neighbour offsets are: front k − 1, left i − 1, top j + 1, right i + 1,
                    // bottom j − 1. With cells at (0,0,0) and (1,0,0), the first cell's RIGHT is
                    // -1 and its LEFT is cubeID.
                    OptimizedMatrix[i, j, k, IDX_DRAW_FRONT] = getOptimizedCubeID(i, j, k, i, j, k - 1, cubeID);
                    OptimizedMatrix[i, j, k, IDX_DRAW_LEFT] = getOptimizedCubeID(i, j, k, i - 1, j, k, cubeID);
                    OptimizedMatrix[i, j, k, IDX_DRAW_TOP] = getOptimizedCubeID(i, j, k, i, j + 1, k, cubeID);
                    OptimizedMatrix[i, j, k, IDX_DRAW_RIGHT] = getOptimizedCubeID(i, j, k, i + 1, j, k, cubeID);
                    OptimizedMatrix[i, j, k, IDX_DRAW_BOTTOM] = getOptimizedCubeID(i, j, k, i, j - 1, k, cubeID);

                    if (OptimizedMatrix[i, j, k, IDX_DRAW_FRONT] != -1 ||
                        OptimizedMatrix[i, j, k, IDX_DRAW_LEFT] != -1 ||
                        OptimizedMatrix[i, j, k, IDX_DRAW_TOP] != -1 ||
                        OptimizedMatrix[i, j, k, IDX_DRAW_RIGHT] != -1 ||
                        OptimizedMatrix[i, j, k, IDX_DRAW_BOTTOM] != -1)
                    {
                        OptimizedMatrix[i, j, k, IDX_GENERER] = cubeID;
                    }
                    else
                    {
                        OptimizedMatrix[i, j, k, IDX_GENERER] = -1;
                    }
                }
            }
        }
	}

    /// <summary>
    /// Iterates with k outermost and i innermost, so cubes come out ordered by z, then y, then x.
    /// The decal values are added back, so positions use the pen's own coordinates. At scaling 1/6,
    /// index i = 2 with decalX = −1 lands at x = 1/6 before the offset is added.
    /// </summary>
    public List<OptimizedCube> GenererListeCubeOptimize(CUBE_SETUP setup, Vector3 scaling, Vector3 position)
    {
        List<OptimizedCube> lstOptimizedCubes = new List<OptimizedCube>();
        Vector3 localScaleHalfSize = new Vector3(1 / 2f, 1 / 2f, 1 / 2f) * scaling;
        Vector3 scalePositionInPixel;
        for (int k = 0; k <= OptimizedMatrix.GetUpperBound(2); k++)
        {
            for (int j = 0; j <= OptimizedMatrix.GetUpperBound(1); j++)
            {
                for (int i = 0; i <= OptimizedMatrix.GetUpperBound(0); i++)
                {
                    if (OptimizedMatrix[i, j, k, IDX_GENERER] != -1)
                    {
                        scalePositionInPixel = new Vector3(i, j, k) + new Vector3(decalX, decalY, decalZ);

                        lstOptimizedCubes.Add(new OptimizedCube(setup, localScaleHalfSize, scalePositionInPixel * scaling + position,
                            OptimizedMatrix[i, j, k, IDX_DRAW_FRONT],
                            OptimizedMatrix[i, j, k, IDX_DRAW_LEFT],
                            OptimizedMatrix[i, j, k, IDX_DRAW_TOP],
                            OptimizedMatrix[i, j, k, IDX_DRAW_RIGHT],
                            OptimizedMatrix[i, j, k, IDX_DRAW_BOTTOM]));

                    }
                }
            }
        }
        return lstOptimizedCubes;
    }

    /// <summary>
    /// Returns -1 for an empty cell even if its neighbour exists.
    /// </summary>
    private short getOptimizedCubeID(int x, int y, int z, int adjX, int adjY, int adjZ, short cubeID)
    {
        if (m[x, y, z])
        {
            if (!contientCube(adjX, adjY, adjZ))
                return cubeID;
        }
        return -1;
    }

    /// <summary>
    /// Coordinates outside the grid count as empty, which makes every boundary face of the pen
    /// exposed.
    /// </summary>
    private bool contientCube(int x, int y, int z)
    {
        if (x < 0 ||
            y < 0 ||
            z < 0 ||
            x > m.GetUpperBound(0) ||
            y > m.GetUpperBound(1) ||
            z > m.GetUpperBound(2) ||
            m[x, y, z] == false)
            return false;
        return true;
    }

}
