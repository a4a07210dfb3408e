/*
 * Converts a model's block list into a dense grid sized to its bounding box, storing for each cell
 * five face IDs and a flag saying whether a cube is generated there. A face keeps the model's ID
 * only if no block touches it on that side; otherwise it becomes -1, and a block with no visible
 * face gets no cube. CalculerOmbres can then rewrite visible face IDs through
 * BlockMatrix.CalculerCID_AvecOmbre, and it has to run before GenererListeCubeOptimize for the
 * list to carry the shaded IDs. GenererListeCubeOptimize turns each flagged cell into an
 * OptimizedCube placed back at model coordinates, scaled and moved.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public class OptimizedModelMatrix
{
    /// <summary>
    /// These are the fourth index of OptimizedMatrix: slots 0 to 4 hold face IDs and slot 5 holds
    /// the generate flag.
    /// </summary>
    public const int IDX_DRAW_FRONT = 0;
    public const int IDX_DRAW_LEFT = 1;
    public const int IDX_DRAW_TOP = 2;
    public const int IDX_DRAW_RIGHT = 3;
    public const int IDX_DRAW_BOTTOM = 4;
    public const int IDX_GENERER = 5;

    /// <summary>
    /// Indexed [x, y, z, slot] with x, y, z relative to the decal offsets. A -1 in a face slot
    /// means the face isn't drawn, and a -1 in slot 5 means no cube.
    /// </summary>
    public short[, , ,] OptimizedMatrix;
    /// <summary>
    /// Smallest block coordinate on each axis; grid index equals model coordinate minus decal. For
    /// example, blocks at x from -3 to 4 give decalX = -3, a width of 8, and x = 0 at index 3.
    /// </summary>
    public int decalX, decalY, decalZ;
    /// <summary>
    /// Occupancy of the raw model blocks, read only during construction through getOptimizedCubeID
    /// and contientCube.
    /// </summary>
    private bool[, ,] m;
    private CUBE_SETUP setup;

    public OptimizedModelMatrix(Model model)
    {
        //determiner
        int minX, maxX, minY, maxY, minZ, maxZ;
        // Bounds start at the extreme int values so the first block sets both min and max on each
        // axis.
        minX = Int32.MaxValue;
        maxX = Int32.MinValue;
        minY = Int32.MaxValue;
        maxY = Int32.MinValue;
        minZ = Int32.MaxValue;
        maxZ = Int32.MinValue;

        foreach (Model.ModelBlockItem item in model.ModelBlockItems())
        {
            if (item.x < minX)
                minX = item.x;
            if (item.y < minY)
                minY = item.y;
            if (item.z < minZ)
                minZ = item.z;

            if (item.x > maxX)
                maxX = item.x;
            if (item.y > maxY)
                maxY = item.y;
            if (item.z > maxZ)
                maxZ = item.z;
        }
        //ajuster decal
        decalX = minX;
        decalY = minY;
        decalZ = minZ;

        //init m
        m = new bool[1 + (maxX - decalX), 1 + (maxY - decalY), 1 + (maxZ - decalZ)];
        OptimizedMatrix = new short[m.GetUpperBound(0) + 1, m.GetUpperBound(1) + 1, m.GetUpperBound(2) + 1, 6];
        //generer matrice piece
        foreach (Model.ModelBlockItem item in model.ModelBlockItems())
        {
            m[item.x - decalX, item.y - decalY, item.z - decalZ] = true;
        }
        //2e loop pour generer info du bloc optimisé
        //le faire a la mano
        for (int i = 0; i <= m.GetUpperBound(0); i++)
            for (int j = 0; j <= m.GetUpperBound(1); j++)
                for (int k = 0; k <= m.GetUpperBound(2); k++)
                {
                    // Every slot starts at -1, so grid cells with no block count as empty in
                    // containsSquareAtPos and are skipped by GenererListeCubeOptimize.
                    OptimizedMatrix[i, j, k, IDX_DRAW_FRONT] = -1;
                    OptimizedMatrix[i, j, k, IDX_DRAW_LEFT] = -1;
                    OptimizedMatrix[i, j, k, IDX_DRAW_TOP] = -1;
                    OptimizedMatrix[i, j, k, IDX_DRAW_RIGHT] = -1;
                    OptimizedMatrix[i, j, k, IDX_DRAW_BOTTOM] = -1;
                    OptimizedMatrix[i, j, k, IDX_GENERER] = -1;
                }

        foreach (Model.ModelBlockItem item in model.ModelBlockItems())
        {
            int X = item.x - decalX;
            int Y = item.y - decalY;
            int Z = item.z - decalZ;

            // Each face looks at one neighbour: front z - 1, left x - 1, top y + 1, right x + 1,
            // bottom y - 1; no face toward z + 1 is stored. With blocks at (0,0,0) and (1,0,0),
            // the first loses its right face and the second loses its left face.
            OptimizedMatrix[X, Y, Z, IDX_DRAW_FRONT] = getOptimizedCubeID(X, Y, Z, X, Y, Z - 1, item.frontCID);
            OptimizedMatrix[X, Y, Z, IDX_DRAW_LEFT] = getOptimizedCubeID(X, Y, Z, X - 1, Y, Z, item.leftCID);
            OptimizedMatrix[X, Y, Z, IDX_DRAW_TOP] = getOptimizedCubeID(X, Y, Z, X, Y + 1, Z, item.topCID);
            OptimizedMatrix[X, Y, Z, IDX_DRAW_RIGHT] = getOptimizedCubeID(X, Y, Z, X + 1, Y, Z, item.rightCID);
            OptimizedMatrix[X, Y, Z, IDX_DRAW_BOTTOM] = getOptimizedCubeID(X, Y, Z, X, Y - 1, Z, item.bottomCID);

            // A block hidden on all five checked sides gets -1 here, so it yields no cube, and
            // containsSquareAtPos treats it as empty when shading its neighbours.
            if (OptimizedMatrix[X, Y, Z, IDX_DRAW_FRONT] != -1
                || OptimizedMatrix[X, Y, Z, IDX_DRAW_LEFT] != -1
                || OptimizedMatrix[X, Y, Z, IDX_DRAW_TOP] != -1
                || OptimizedMatrix[X, Y, Z, IDX_DRAW_RIGHT] != -1
                || OptimizedMatrix[X, Y, Z, IDX_DRAW_BOTTOM] != -1)
            {
                OptimizedMatrix[X, Y, Z, IDX_GENERER] = 1; //valeur def au hasard, x!=-1
            }
            else
            {
                OptimizedMatrix[X, Y, Z, IDX_GENERER] = -1;
            }
        }

    }

    //calcule les ombres dans la matrice 
    public void CalculerOmbres()
    {
        //pour chaque bloc genere
        for (int x = 0; x <= OptimizedMatrix.GetUpperBound(0); x++)
        {
            for (int y = 0; y <= OptimizedMatrix.GetUpperBound(1); y++)
            {
                for (int z = 0; z <= OptimizedMatrix.GetUpperBound(2); z++)
                {
                    // Each visible face is shaded from the eight cells around the one it faces,
                    // all in the plane one step out on its side. For the front face, that is the z
                    // - 1 plane around (x, y), and the centre cell is not passed in.
                    if (OptimizedMatrix[x, y, z, IDX_DRAW_FRONT] != -1)
                    {
                        //obtenir les blocks qui sont pres
                        bool frontCor = containsSquareAtPos(x + 1, y, z - 1);
                        bool frontTop = containsSquareAtPos(x, y + 1, z - 1);
                        bool frontLeft = containsSquareAtPos(x - 1, y, z - 1);
                        bool frontBottom = containsSquareAtPos(x, y - 1, z - 1);

                        bool frontCorBottom = containsSquareAtPos(x + 1, y - 1, z - 1);
                        bool frontCorTop = containsSquareAtPos(x + 1, y + 1, z - 1);

                        bool frontLeftTop = containsSquareAtPos(x - 1, y + 1, z - 1);
                        bool frontLeftBottom = containsSquareAtPos(x - 1, y - 1, z - 1);

                        // The unshaded ID is replaced in place, so a second call to CalculerOmbres
                        // would feed already shaded IDs back in. Slot 5 is never written here, so
                        // the neighbour tests don't depend on visiting order.
                        OptimizedMatrix[x, y, z, IDX_DRAW_FRONT] = BlockMatrix.CalculerCID_AvecOmbre(OptimizedMatrix[x, y, z, IDX_DRAW_FRONT],
                            frontCor,
                            frontTop,
                            frontLeft,
                            frontBottom,
                            frontCorBottom,
                            frontCorTop,
                            frontLeftTop,
                            frontLeftBottom);
                    }
                    // The right face uses the x + 1 plane, where Cor and Left step along z + 1 and
                    // z - 1, and Top and Bottom step along y.
                    if (OptimizedMatrix[x, y, z, IDX_DRAW_RIGHT] != -1)
                    {
                        bool rightCor = containsSquareAtPos(x + 1, y, z + 1);
                        bool rightTop = containsSquareAtPos(x + 1, y + 1, z);
                        bool rightLeft = containsSquareAtPos(x + 1, y, z - 1);
                        bool rightBottom = containsSquareAtPos(x + 1, y - 1, z);

                        bool rightCorBottom = containsSquareAtPos(x + 1, y - 1, z + 1);
                        bool rightCorTop = containsSquareAtPos(x + 1, y + 1, z + 1);
                        bool rightLeftTop = containsSquareAtPos(x + 1, y + 1, z - 1);
                        bool rightLeftBottom = containsSquareAtPos(x + 1, y - 1, z - 1);

                        OptimizedMatrix[x, y, z, IDX_DRAW_RIGHT] = BlockMatrix.CalculerCID_AvecOmbre(OptimizedMatrix[x, y, z, IDX_DRAW_RIGHT],
                            rightCor,
                            rightTop,
                            rightLeft,
                            rightBottom,
                            rightCorBottom,
                            rightCorTop,
                            rightLeftTop,
                            rightLeftBottom);
                    }
                    // The top face uses the y + 1 plane, with Cor and Left along x, and Top and
                    // Bottom at z + 1 and z - 1.
                    if (OptimizedMatrix[x, y, z, IDX_DRAW_TOP] != -1)
                    {
                        bool topCor = containsSquareAtPos(x + 1, y + 1, z);
                        bool topTop = containsSquareAtPos(x, y + 1, z + 1);
                        bool topLeft = containsSquareAtPos(x - 1, y + 1, z);
                        bool topBottom = containsSquareAtPos(x, y + 1, z - 1);

                        bool topCorBottom = containsSquareAtPos(x + 1, y + 1, z - 1);
                        bool topCorTop = containsSquareAtPos(x + 1, y + 1, z + 1);
                        bool topLeftTop = containsSquareAtPos(x - 1, y + 1, z + 1);
                        bool topLeftBottom = containsSquareAtPos(x - 1, y + 1, z - 1);

                        OptimizedMatrix[x, y, z, IDX_DRAW_TOP] = BlockMatrix.CalculerCID_AvecOmbre(OptimizedMatrix[x, y, z, IDX_DRAW_TOP],
                            topCor,
                            topTop,
                            topLeft,
                            topBottom,
                            topCorBottom,
                            topCorTop,
                            topLeftTop,
                            topLeftBottom);
                    }
                    // The left face uses the x - 1 plane, mirroring the right face: Cor is z - 1
                    // and Left is z + 1.
                    if (OptimizedMatrix[x, y, z, IDX_DRAW_LEFT] != -1)
                    {
                        bool leftCor = containsSquareAtPos(x - 1, y, z - 1);
                        bool leftTop = containsSquareAtPos(x - 1, y + 1, z);
                        bool leftLeft = containsSquareAtPos(x - 1, y, z + 1);
                        bool leftBottom = containsSquareAtPos(x - 1, y - 1, z);

                        bool leftCorBottom = containsSquareAtPos(x - 1, y - 1, z - 1);
                        bool leftCorTop = containsSquareAtPos(x - 1, y + 1, z - 1);
                        bool leftLeftTop = containsSquareAtPos(x - 1, y + 1, z + 1);
                        bool leftLeftBottom = containsSquareAtPos(x - 1, y - 1, z + 1);

                        OptimizedMatrix[x, y, z, IDX_DRAW_LEFT] = BlockMatrix.CalculerCID_AvecOmbre(OptimizedMatrix[x, y, z, IDX_DRAW_LEFT],
                            leftCor,
                            leftTop,
                            leftLeft,
                            leftBottom,
                            leftCorBottom,
                            leftCorTop,
                            leftLeftTop,
                            leftLeftBottom);
                    }
                    // The bottom face uses the y - 1 plane, with Top at z - 1 and Bottom at z + 1,
                    // the reverse of the top face.
                    if (OptimizedMatrix[x, y, z, IDX_DRAW_BOTTOM] != -1)
                    {
                        bool bottomCor = containsSquareAtPos(x + 1, y - 1, z);
                        bool bottomTop = containsSquareAtPos(x, y - 1, z - 1);
                        bool bottomLeft = containsSquareAtPos(x - 1, y - 1, z);
                        bool bottomBottom = containsSquareAtPos(x, y - 1, z + 1);

                        bool bottomCorBottom = containsSquareAtPos(x + 1, y - 1, z + 1);
                        bool bottomCorTop = containsSquareAtPos(x + 1, y - 1, z - 1);
                        bool bottomLeftTop = containsSquareAtPos(x - 1, y - 1, z - 1);
                        bool bottomLeftBottom = containsSquareAtPos(x - 1, y - 1, z + 1);

                        OptimizedMatrix[x, y, z, IDX_DRAW_BOTTOM] = BlockMatrix.CalculerCID_AvecOmbre(OptimizedMatrix[x, y, z, IDX_DRAW_BOTTOM],
                            bottomCor,
                            bottomTop,
                            bottomLeft,
                            bottomBottom,
                            bottomCorBottom,
                            bottomCorTop,
                            bottomLeftTop,
                            bottomLeftBottom);
                    }
                }
            }
        }
    }

    //x,y,z dans la matrice = position visuelle
    private bool containsSquareAtPos(int x, int y, int z)
    {

        // Cells outside the grid count as empty, so faces on the bounding box edge are shaded as
        // if open on that side. Inside the grid, the generate flag is tested rather than the raw
        // occupancy in m.
        if (x < 0 || x > OptimizedMatrix.GetUpperBound(0) ||
            y < 0 || y > OptimizedMatrix.GetUpperBound(1) ||
            z < 0 || z > OptimizedMatrix.GetUpperBound(2))
            return false;

        return OptimizedMatrix[x, y, z, IDX_GENERER] != -1;

    }

    public List<OptimizedCube> GenererListeCubeOptimize(CUBE_SETUP setup, Vector3 scaling, Vector3 position)
    {
        List<OptimizedCube> ret = new List<OptimizedCube>();
        // Half of one scaled cell, the same for every cube; scaling (2, 2, 2) gives (1, 1, 1).
        Vector3 MiddlePosCube = new Vector3(0.5f, 0.5f, 0.5f) * scaling;

        // Cubes are added with x varying fastest, then y, then z.
        for (int z = 0; z <= OptimizedMatrix.GetUpperBound(2); z++)
            for (int y = 0; y <= OptimizedMatrix.GetUpperBound(1); y++)
                for (int x = 0; x <= OptimizedMatrix.GetUpperBound(0); x++)
                {
                    if (OptimizedMatrix[x, y, z, IDX_GENERER] != -1)
                    {
                        // Index (3, 0, 0) with decalX -3 gives model x 0; with scaling 2 and
                        // position (10, 0, 0), the cube lands at x 10.
                        Vector3 cubePosOptimizedMatrix = new Vector3(x, y, z) + new Vector3(decalX, decalY, decalZ);
                        Vector3 cubePos = cubePosOptimizedMatrix * scaling + position;

                        // Hidden faces are passed as -1 alongside the visible IDs.
                        OptimizedCube opc = new OptimizedCube(setup, MiddlePosCube, cubePos,
                            OptimizedMatrix[x, y, z, IDX_DRAW_FRONT],
                            OptimizedMatrix[x, y, z, IDX_DRAW_LEFT],
                            OptimizedMatrix[x, y, z, IDX_DRAW_TOP],
                            OptimizedMatrix[x, y, z, IDX_DRAW_RIGHT],
                            OptimizedMatrix[x, y, z, IDX_DRAW_BOTTOM]);

                        ret.Add(opc);
                    }
                }

        return ret;
    }

    /// <summary>
    /// Returns -1 both for a cell holding no block and for a face blocked by a neighbour; otherwise
    /// it returns the model's ID for that face unchanged.
    /// </summary>
    private short getOptimizedCubeID(int x, int y, int z, int adjX, int adjY, int adjZ, short cubeID)
    {
        if (!m[x, y, z])
            return -1;

        if (contientCube(adjX, adjY, adjZ))
            return -1;
        else
            return cubeID;

    }

    /// <summary>
    /// Neighbours outside the grid count as empty, so an outward face on the bounding box edge
    /// keeps its ID.
    /// </summary>
    private bool contientCube(int x, int y, int z)
    {
        return x >= 0 && x <= m.GetUpperBound(0) &&
            y >= 0 && y <= m.GetUpperBound(1) &&
            z >= 0 && z <= m.GetUpperBound(2) &&
            m[x, y, z];
    }
}
