/*
 * Holds an editable 3D grid of cubes, each with one CID per face, and turns it into lists of
 * OptimizedCube objects for drawing. calculateOptimizedMatrix and optimizeMatrixPart derive
 * optMatrix from matrix: a face keeps its CID only when no neighbour covers it, and a cell with no
 * visible face is marked as not drawn. The list builders then walk optMatrix inside the z window
 * minZ..maxZ. They fill either the single list lst or, in sectored mode, one list per 20-cell
 * Sector. Shading lives in the CIDs themselves: CalculerCID_AvecOmbre rewrites the hundreds of a
 * CID from the pattern of neighbouring cubes. The editing methods change matrix, bring optMatrix
 * up to date over the touched box grown by one cell, then rebuild lst or the affected sectors, so
 * optMatrix must be current before any list is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

/// <summary>
/// matrix is the source of truth; optMatrix, lst, sectors and cubeIdxOf are derived from it and
/// must be refreshed after matrix changes, which the public editing methods do themselves.
/// </summary>
public class BlockMatrix
{
    /// <summary>
    /// Base CIDs, compared against a face CID taken modulo 100 so that shading stored in the
    /// hundreds does not hide them; CID_LAVE is the one tested when mirrored cubes are built.
    /// </summary>
    public const short CID_JAUNE = 3;
    public const short CID_GRIS = 4;
    public const short CID_LAVE = 8;
    public const short CID_EAU = 9;

    /// <summary>
    /// Indexes into the last dimension of optMatrix: 0 to 4 hold the visible CID of each face or -1
    /// when hidden, and IDX_GENERER holds 0 when the cell has at least one visible face and -1
    /// otherwise.
    /// </summary>
    public const int IDX_DRAW_FRONT = 0;
    public const int IDX_DRAW_LEFT = 1;
    public const int IDX_DRAW_TOP = 2;
    public const int IDX_DRAW_RIGHT = 3;
    public const int IDX_DRAW_BOTTOM = 4;
    public const int IDX_GENERER = 5;

    /// <summary>
    /// First z layer counted as past the action: the list builders store in CubeCountBeforeAction
    /// how many cubes were emitted before reaching it.
    /// </summary>
    public const int ACTION_Z = 5;

    /// <summary>
    /// Constructor modes: PART1OF2 and PART2OF2 keep the lower or upper half of the x range,
    /// ICEWALL, ICEWALLPIECE and GALLERY set position offsets (ICEWALL and GALLERY also bake
    /// shading into the grid), and SECTORED switches to per-sector lists.
    /// </summary>
    public const int FLAG_NORMAL = 0;
    public const int FLAG_ICEWALL = 1;
    public const int FLAG_ICEWALLPIECE = 2;
    public const int FLAG_GALLERY = 3;
    public const int FLAG_SECTORED = 4;
    public const int FLAG_PART1OF2 = 5;
    public const int FLAG_PART2OF2 = 6;
    
    /// <summary>
    /// Source grid indexed [x, y, z]; containsSquareAtPos and the optimizers treat a cell as
    /// present only when its existe is true, and every edit writes here first.
    /// </summary>
    public CubeInfo[, ,] matrix;   // les cordonnées sont ceux de la matrice, pas du wall
    /// <summary>
    /// Derived per-cell data sized like matrix, with a fourth dimension of 6 indexed by the IDX_
    /// constants.
    /// </summary>
    public short[, , ,] optMatrix; // les cordonnées sont ceux de la matrice, pas du wall
    /// <summary>
    /// Position in lst of each cell's cube, or -1 for none; read and shifted only by the
    /// incremental path updateMatrixPos, findIDXForCubePos and decalerIDX.
    /// </summary>
    private int[, ,] cubeIdxOf;
    /// <summary>
    /// Number of cubes emitted before the first layer at or past ACTION_Z; assigned only while it
    /// is still 0.
    /// </summary>
    public int CubeCountBeforeAction = 0;
    /// <summary>
    /// Cubes of the whole z window when not sectored; replaced as a whole by
    /// GenererListeCubeOptimize.
    /// </summary>
    public List<OptimizedCube> lst;
    /// <summary>
    /// Inclusive z window drawn by the list builders; minZ starts at 0, maxZ at the grid's z upper
    /// bound, and ChangeZBorders resets both.
    /// </summary>
    private int minZ, maxZ;
    /// <summary>
    /// Index into OptimizedCube.SETUP used for non-mirrored cubes.
    /// </summary>
    private int setupType;
    /// <summary>
    /// When true, cubes are kept in sectors[...].lst and the constructor does not build lst.
    /// </summary>
    private bool m_sectored = false;
    /// <summary>
    /// Blocks of up to 20 cells per axis, built by initSectors and refilled by refreshSector.
    /// </summary>
    public Sector[, ,] sectors;
    /// <summary>
    /// Added to the position of each non-mirrored cube; mirrored cubes do not use them. zOffSet
    /// defaults to 1, and some flags and setOffSet replace these values.
    /// </summary>
    private float xOffSet = 0;
    private float yOffSet = 0;
    private float zOffSet = 1;

    /// <summary>
    /// Bumped by each edit and copied into a refreshed sector's lastUpdateKey, so comparing the two
    /// values shows which sectors were rebuilt during the latest edit.
    /// </summary>
    public int CurrentUpdateID = 0;

    /// <summary>
    /// Builds the grid from matrix, optionally cut to half its width, sets offsets and mode from
    /// flag, then derives optMatrix and either lst or the sectors; generateMirrored only affects
    /// the non-sectored list, since the sectored path here passes false.
    /// </summary>
    public BlockMatrix(CubeInfo[, ,] matrix, bool generateMirrored, int setupType, int flag)
    {
        // Taken from the input before any split; splitting changes only the x size, so this z
        // bound stays valid for the kept grid.
        this.maxZ = matrix.GetUpperBound(2);

        if (flag == FLAG_PART1OF2)
        {
            // The lower half keeps width/2 columns in integer division: for 101 columns (upper
            // bound 100), x 0..49, that is 50 columns.
            CubeInfo[, ,] temp = new CubeInfo[(matrix.GetUpperBound(0) + 1) / 2, matrix.GetUpperBound(1) + 1, matrix.GetUpperBound(2) + 1];

            for (int x = 0; x <= temp.GetUpperBound(0); x++)
            {
                for (int y = 0; y <= temp.GetUpperBound(1); y++)
                {
                    for (int z = 0; z <= temp.GetUpperBound(2); z++)
                    {
                        temp[x, y, z] = matrix[x, y, z];
                    }
                }
            }

            matrix = temp;
        }
        else if (flag == FLAG_PART2OF2)
        {
            // The upper half keeps the remainder, so the two halves cover every column: for 101
            // columns, 51 columns copied from source x 50..100.
            CubeInfo[, ,] temp = new CubeInfo[matrix.GetUpperBound(0) + 1 - ((matrix.GetUpperBound(0) + 1) / 2), matrix.GetUpperBound(1) + 1, matrix.GetUpperBound(2) + 1];

            for (int x = 0; x <= temp.GetUpperBound(0); x++)
            {
                for (int y = 0; y <= temp.GetUpperBound(1); y++)
                {
                    for (int z = 0; z <= temp.GetUpperBound(2); z++)
                    {
                        temp[x, y, z] = matrix[x + ((matrix.GetUpperBound(0) + 1) / 2), y, z];
                    }
                }
            }

            matrix = temp;
        }

        this.setupType = setupType;

        // These offsets only shift cube positions; ICEWALL and GALLERY also get their shading
        // baked in further below.
        if (flag == FLAG_ICEWALL)
        {
            xOffSet = -(25f);
            zOffSet = 49;
        }
        if (flag == FLAG_GALLERY)
        {
            zOffSet = 41f;
            xOffSet = -(25f);
        }
        else if (flag == FLAG_ICEWALLPIECE)
        {
            zOffSet = 49;
        }
        else if (flag == FLAG_SECTORED)
        {
            // A sectored grid is otherwise handled as a normal one, so flag is reset after the
            // mode is recorded.
            m_sectored = true;
            flag = FLAG_NORMAL;
        }

        // Keeps maxZ within the grid's z range.
        if (maxZ > matrix.GetUpperBound(2))
        {
            maxZ = matrix.GetUpperBound(2);
        }

        if (matrix == null)
        {
            this.matrix = genererDefaultBlockMatrix().matrix;
        }

        this.matrix = matrix;
        // calculerMatrixPourSauvegarde reads only matrix, so it can run here before optMatrix
        // exists; it writes shaded CIDs into a new grid that replaces this.matrix.
        if (flag == FLAG_ICEWALL || flag == FLAG_GALLERY)
        {
            this.matrix = calculerMatrixPourSauvegarde(false);  
        }

        // optMatrix must exist before refreshOmbrage and the list builders, which all read it.
        this.optMatrix = this.calculateOptimizedMatrix();

        // Sectored: build the sector grid, then shade and fill every sector over the whole matrix;
        // otherwise build the single list.
        if (m_sectored)
        {
            initSectors();
            this.refreshSectorRange(0, 0, 0, matrix.GetUpperBound(0), matrix.GetUpperBound(1), matrix.GetUpperBound(2), false);
        }
        else
        {
            this.lst = GenererListeCubeOptimize(generateMirrored);
        }

    }

    /// <summary>
    /// Moves every cell one step up in y. Rows are copied from the top down so each source row is
    /// read before it is overwritten; the top row's content is lost and row 0 keeps its content, so
    /// it ends up in both rows 0 and 1. optMatrix and the lists are not updated here.
    /// </summary>
    private void hack_decalerVersLeHaut()
    {
        for (int y = matrix.GetUpperBound(1); y >= 1; y--)
        {
            for (int x = 0; x <= matrix.GetUpperBound(0); x++)
            {
                for (int z = 0; z <= matrix.GetUpperBound(2); z++)
                {
                    matrix[x, y, z] = matrix[x, y - 1, z];
                }
            }
        }
    }

    /// <summary>
    /// Splits the grid into sectors of 20 cells per axis; the count per axis is upperBound / 20 +
    /// 1, so an x upper bound of 99 gives 5 sectors and one of 100 gives 6, the last covering only
    /// x 100.
    /// </summary>
    private void initSectors()
    {
        int nbr_sect_x = matrix.GetUpperBound(0) / 20 + 1;
        int nbr_sect_y = matrix.GetUpperBound(1) / 20 + 1;
        int nbr_sect_z = matrix.GetUpperBound(2) / 20 + 1;
        sectors = new Sector[nbr_sect_x, nbr_sect_y, nbr_sect_z];
        
        // Sector ids follow the x, then y, then z nesting below, with z changing fastest.
        int idx = 0;
        for (int x = 0; x < nbr_sect_x; x++)
        {
            for (int y = 0; y < nbr_sect_y; y++)
            {
                for (int z = 0; z < nbr_sect_z; z++)
                {
                    int minX = x * 20;
                    int minY = y * 20;
                    int minZ = z * 20;
                    int maxX = minX + 20 - 1;
                    int maxY = minY + 20 - 1;
                    int maxZ = minZ + 20 - 1;

                    // The last sector on each axis is clipped to the grid's upper bound.
                    if (maxX > matrix.GetUpperBound(0)) maxX = matrix.GetUpperBound(0);
                    if (maxY > matrix.GetUpperBound(1)) maxY = matrix.GetUpperBound(1);
                    if (maxZ > matrix.GetUpperBound(2)) maxZ = matrix.GetUpperBound(2);

                    sectors[x, y, z] = new Sector(idx, minX, minY, minZ, maxX, maxY, maxZ);
                    idx++;
                }
            }
        }
    }

    /// <summary>
    /// Replaces the three offsets; cubes already in lst or in the sectors keep their positions
    /// until they are rebuilt.
    /// </summary>
    public void setOffSet(float xOff, float yOff, float zOff)
    {
        xOffSet = xOff;
        yOffSet = yOff;
        zOffSet = zOff;
    }


    /// <summary>
    /// Shading is recomputed over the cell box first, since the sector lists copy face CIDs from
    /// optMatrix; then each sector the box touches is rebuilt. Cell bounds become sector bounds by
    /// dividing by 20: x 38..41 gives sectors 1 and 2.
    /// </summary>
    private void refreshSectorRange(int minX, int minY, int minZ, int maxX, int maxY, int maxZ, bool generateMirrored)
    {
        this.refreshOmbrage(minX, minY, minZ, maxX, maxY, maxZ);

        int minSecX = minX / 20;
        int minSecY = minY / 20;
        int minSecZ = minZ / 20;
        int maxSecX = maxX / 20;
        int maxSecY = maxY / 20;
        int maxSecZ = maxZ / 20;

        for (int sectX = minSecX; sectX <= maxSecX; sectX++)
        {
            for (int sectY = minSecY; sectY <= maxSecY; sectY++)
            {
                for (int sectZ = minSecZ; sectZ <= maxSecZ; sectZ++)
                {
                    this.refreshSector(sectX, sectY, sectZ, generateMirrored);
                }
            }
        }
    }


    /// <summary>
    /// Shades each visible face in the box in place: for a face whose optMatrix CID is not -1 it
    /// checks the eight cells around the neighbour on that face's side, rewrites the CID in matrix
    /// through CalculerCID_AvecOmbre and copies it into optMatrix. Hidden faces are skipped. The
    /// box must lie inside the grid, while neighbour tests outside it count as empty.
    /// </summary>
    public void refreshOmbrage(int minX, int minY, int minZ, int maxX, int maxY, int maxZ)
    {
        for (int x = minX; x <= maxX; x++)
        {
            for (int y = minY; y <= maxY; y++)
            {
                for (int z = minZ; z <= maxZ; z++)
                {
                    // cubes du cote devant
                    if (this.optMatrix[x, y, z, IDX_DRAW_FRONT] != -1)
                    {
                        // Front faces sample the layer z - 1; the order in which the eight flags
                        // are passed maps them onto the texture's left, top, right and bottom
                        // edges, so swapping arguments rotates the shadow.
                        bool bottom = containsSquareAtPos(x + 1, y, z - 1);
                        bool left = containsSquareAtPos(x, y + 1, z - 1);
                        bool right = containsSquareAtPos(x - 1, y, z - 1);
                        bool top = containsSquareAtPos(x, y - 1, z - 1);
                        bool bottomCorner = containsSquareAtPos(x + 1, y - 1, z - 1);
                        bool leftCorner = containsSquareAtPos(x + 1, y + 1, z - 1);
                        bool rightCorner = containsSquareAtPos(x - 1, y + 1, z - 1);
                        bool topCorner = containsSquareAtPos(x - 1, y - 1, z - 1);

                        // modifie la map, utilise frontCID, pas optimisedCID
                        matrix[x, y, z].frontCID = CalculerCID_AvecOmbre(matrix[x, y, z].frontCID, bottom, left, right, top,
                                                                         bottomCorner, leftCorner, rightCorner, topCorner);
                        // met a jours le optimisedCID
                        this.optMatrix[x, y, z, IDX_DRAW_FRONT] = matrix[x, y, z].frontCID;
                    }
                    
                    // cubes du cote droit
                    if (this.optMatrix[x, y, z, IDX_DRAW_RIGHT] != -1)
                    {
                        // Right faces sample cells at x + 1, spread over y and z around the face.
                        bool bottom = containsSquareAtPos(x + 1, y, z + 1);
                        bool left = containsSquareAtPos(x + 1, y + 1, z);
                        bool front = containsSquareAtPos(x + 1, y, z - 1);
                        bool right = containsSquareAtPos(x + 1, y - 1, z);
                        bool top = containsSquareAtPos(x + 1, y - 1, z + 1);
                        bool bottomCorner = containsSquareAtPos(x + 1, y + 1, z + 1);
                        bool frontCorner = containsSquareAtPos(x + 1, y + 1, z - 1);
                        bool rearCorner = containsSquareAtPos(x + 1, y - 1, z - 1);

                        // modifie la map, utilise frontCID, pas optimisedCID
                        matrix[x, y, z].rightCID = CalculerCID_AvecOmbre(matrix[x, y, z].rightCID, bottom, left, front, right,
                                                                         top, bottomCorner, frontCorner, rearCorner);
                        // met a jours le optimisedCID
                        this.optMatrix[x, y, z, IDX_DRAW_RIGHT] = matrix[x, y, z].rightCID;
                    }
                    
                    // cubes du cote haut
                    if (this.optMatrix[x, y, z, IDX_DRAW_TOP] != -1)
                    {
                        // Top faces sample cells at y + 1, spread over x and z around the face.
                        bool left = containsSquareAtPos(x + 1, y + 1, z);
                        bool bottom = containsSquareAtPos(x, y + 1, z + 1);
                        bool right = containsSquareAtPos(x - 1, y + 1, z);
                        bool front = containsSquareAtPos(x, y + 1, z - 1);
                        bool rearCorner = containsSquareAtPos(x + 1, y + 1, z - 1);
                        bool bottomCorner = containsSquareAtPos(x + 1, y + 1, z + 1);
                        bool rightCorner = containsSquareAtPos(x - 1, y + 1, z + 1);
                        bool leftCorner = containsSquareAtPos(x - 1, y + 1, z - 1);

                        // modifie la map, utilise frontCID, pas optimisedCID
                        matrix[x, y, z].topCID = CalculerCID_AvecOmbre(matrix[x, y, z].topCID, left, bottom, right, front,
                                                                       rearCorner, bottomCorner, rightCorner, leftCorner);
                        // met a jours le optimisedCID
                        this.optMatrix[x, y, z, IDX_DRAW_TOP] = matrix[x, y, z].topCID;
                    }
                    
                    // cubes du cote gauche
                    if (this.optMatrix[x, y, z, IDX_DRAW_LEFT] != -1)
                    {
                        // Left faces sample cells at x - 1, spread over y and z around the face.
                        bool front = containsSquareAtPos(x - 1, y, z - 1);
                        bool top = containsSquareAtPos(x - 1, y + 1, z);
                        bool rear = containsSquareAtPos(x - 1, y, z + 1);
                        bool bottom = containsSquareAtPos(x - 1, y - 1, z);
                        bool bottomCorner = containsSquareAtPos(x - 1, y - 1, z - 1);
                        bool frontCorner = containsSquareAtPos(x - 1, y + 1, z - 1);
                        bool rearCorner = containsSquareAtPos(x - 1, y + 1, z + 1);
                        bool topCorner = containsSquareAtPos(x - 1, y - 1, z + 1);

                        // modifie la map, utilise frontCID, pas optimisedCID
                        matrix[x, y, z].leftCID = CalculerCID_AvecOmbre(matrix[x, y, z].leftCID, front, top, rear, bottom,
                                                                        bottomCorner, frontCorner, rearCorner, topCorner);
                        // met a jours le optimisedCID
                        this.optMatrix[x, y, z, IDX_DRAW_LEFT] = matrix[x, y, z].leftCID;
                    }
                    
                    // cubes du cote bas
                    if (this.optMatrix[x, y, z, IDX_DRAW_BOTTOM] != -1)
                    {
                        // Bottom faces sample cells at y - 1, spread over x and z around the face.
                        bool right = containsSquareAtPos(x + 1, y - 1, z);
                        bool front = containsSquareAtPos(x, y - 1, z - 1);
                        bool left = containsSquareAtPos(x - 1, y - 1, z);
                        bool rear = containsSquareAtPos(x, y - 1, z + 1);
                        bool rearCorner = containsSquareAtPos(x + 1, y - 1, z + 1);
                        bool rightCorner = containsSquareAtPos(x + 1, y - 1, z - 1);
                        bool leftCorner = containsSquareAtPos(x - 1, y - 1, z - 1);
                        bool frontCorner = containsSquareAtPos(x - 1, y - 1, z + 1);

                        // modifie la map, utilise frontCID, pas optimisedCID
                        matrix[x, y, z].bottomCID = CalculerCID_AvecOmbre(matrix[x, y, z].bottomCID, right, front, left, rear,
                                                                          rearCorner, rightCorner, leftCorner, frontCorner);
                        // met a jours le optimisedCID
                        this.optMatrix[x, y, z, IDX_DRAW_BOTTOM] = matrix[x, y, z].bottomCID;
                    }
                }
            }
        }
    }


    // parcours toute la map, calcul les ombres et recalcule le "optimisedCID"
    // partie 1, calcul l'ombre projeté
    public CubeInfo[, ,] calculerMatrixPourSauvegarde(bool recalculerOptMatrixEtLstOptCube)
    {
        // Returns a shaded copy of the whole grid and makes it the current matrix. Every neighbour
        // test reads the old matrix while results go to temp, so the shading does not depend on
        // loop order. Unlike refreshOmbrage, it shades each face that has a CID, visible or not,
        // and keeps -1 faces at -1. Only the five CIDs of each new element are written. With true
        // it also rebuilds optMatrix and lst; otherwise the caller must do so.
        CubeInfo[, ,] temp = new CubeInfo[matrix.GetUpperBound(0) + 1, matrix.GetUpperBound(1) + 1, matrix.GetUpperBound(2) + 1];

        for (int x = 0; x <= matrix.GetUpperBound(0); x++)
        {
            for (int y = 0; y <= matrix.GetUpperBound(1); y++)
            {
                for (int z = 0; z <= matrix.GetUpperBound(2); z++)
                {
                    if (matrix[x, y, z].frontCID == -1)
                    {
                        temp[x, y, z].frontCID = -1;
                    }
                    else
                    {
                        bool bottom = containsSquareAtPos(x + 1, y, z - 1);
                        bool left = containsSquareAtPos(x, y + 1, z - 1);
                        bool right = containsSquareAtPos(x - 1, y, z - 1);
                        bool top = containsSquareAtPos(x, y - 1, z - 1);
                        bool bottomCorner = containsSquareAtPos(x + 1, y - 1, z - 1);
                        bool leftCorner = containsSquareAtPos(x + 1, y + 1, z - 1);
                        bool rightCorner = containsSquareAtPos(x - 1, y + 1, z - 1);
                        bool topCorner = containsSquareAtPos(x - 1, y - 1, z - 1);

                        temp[x, y, z].frontCID = CalculerCID_AvecOmbre(matrix[x, y, z].frontCID, bottom, left, right, top,
                                                                       bottomCorner, leftCorner, rightCorner, topCorner);
                    }

                    if (matrix[x, y, z].rightCID == -1)
                    {
                        temp[x, y, z].rightCID = -1;
                    }
                    else
                    {
                        bool bottom = containsSquareAtPos(x + 1, y, z + 1);
                        bool left = containsSquareAtPos(x + 1, y + 1, z);
                        bool front = containsSquareAtPos(x + 1, y, z - 1);
                        bool right = containsSquareAtPos(x + 1, y - 1, z);
                        bool top = containsSquareAtPos(x + 1, y - 1, z + 1);
                        bool bottomCorner = containsSquareAtPos(x + 1, y + 1, z + 1);
                        bool frontCorner = containsSquareAtPos(x + 1, y + 1, z - 1);
                        bool rearCorner = containsSquareAtPos(x + 1, y - 1, z - 1);

                        temp[x, y, z].rightCID = CalculerCID_AvecOmbre(matrix[x, y, z].rightCID, bottom, left, front, right,
                                                                       top, bottomCorner, frontCorner, rearCorner);
                    }

                    if (matrix[x, y, z].topCID == -1)
                    {
                        temp[x, y, z].topCID = -1;
                    }
                    else
                    {
                        bool left = containsSquareAtPos(x + 1, y + 1, z);
                        bool bottom = containsSquareAtPos(x, y + 1, z + 1);
                        bool right = containsSquareAtPos(x - 1, y + 1, z);
                        bool front = containsSquareAtPos(x, y + 1, z - 1);
                        bool rearCorner = containsSquareAtPos(x + 1, y + 1, z - 1);
                        bool bottomCorner = containsSquareAtPos(x + 1, y + 1, z + 1);
                        bool rightCorner = containsSquareAtPos(x - 1, y + 1, z + 1);
                        bool leftCorner = containsSquareAtPos(x - 1, y + 1, z - 1);

                        temp[x, y, z].topCID = CalculerCID_AvecOmbre(matrix[x, y, z].topCID, left, bottom, right, front,
                                                                     rearCorner, bottomCorner, rightCorner, leftCorner);
                    }

                    if (matrix[x, y, z].leftCID == -1)
                    {
                        temp[x, y, z].leftCID = -1;
                    }
                    else
                    {
                        bool front = containsSquareAtPos(x - 1, y, z - 1);
                        bool top = containsSquareAtPos(x - 1, y + 1, z);
                        bool rear = containsSquareAtPos(x - 1, y, z + 1);
                        bool bottom = containsSquareAtPos(x - 1, y - 1, z);
                        bool bottomCorner = containsSquareAtPos(x - 1, y - 1, z - 1);
                        bool frontCorner = containsSquareAtPos(x - 1, y + 1, z - 1);
                        bool rearCorner = containsSquareAtPos(x - 1, y + 1, z + 1);
                        bool topCorner = containsSquareAtPos(x - 1, y - 1, z + 1);

                        temp[x, y, z].leftCID = CalculerCID_AvecOmbre(matrix[x, y, z].leftCID, front, top, rear, bottom,
                                                                      bottomCorner, frontCorner, rearCorner, topCorner);
                    }

                    if (matrix[x, y, z].bottomCID == -1)
                    {
                        temp[x, y, z].bottomCID = -1;
                    }
                    else
                    {
                        bool right = containsSquareAtPos(x + 1, y - 1, z);
                        bool front = containsSquareAtPos(x, y - 1, z - 1);
                        bool left = containsSquareAtPos(x - 1, y - 1, z);
                        bool rear = containsSquareAtPos(x, y - 1, z + 1);
                        bool rearCorner = containsSquareAtPos(x + 1, y - 1, z + 1);
                        bool rightCorner = containsSquareAtPos(x + 1, y - 1, z - 1);
                        bool leftCorner = containsSquareAtPos(x - 1, y - 1, z - 1);
                        bool frontCorner = containsSquareAtPos(x - 1, y - 1, z + 1);

                        temp[x, y, z].bottomCID = CalculerCID_AvecOmbre(matrix[x, y, z].bottomCID, right, front, left, rear,
                                                                        rearCorner, rightCorner, leftCorner, frontCorner);
                    }
                }
            }
        }

        matrix = temp;

        if (recalculerOptMatrixEtLstOptCube)
        {
            optMatrix = calculateOptimizedMatrix();
            lst = GenererListeCubeOptimize(false);
        }

        return temp;
    }

    // partie 2, calcule le cubeCID en ajoutant les ombres
    public static short CalculerCID_AvecOmbre(short cid, bool ligneG, bool ligneH, bool ligneD, bool ligneB,
                                              bool coinG, bool coinH, bool coinD, bool coinB)
    {
        // -1 marks an absent face and passes through unchanged.
        if (cid == -1)
        {
            return -1;
        }
        // Values at or above modConst.IDXSPECIALOFFSET are returned as they are, so only CIDs
        // below that offset receive shading.
        if (cid >= modConst.IDXSPECIALOFFSET)
        {
            return cid; // déjà un ombrage
        }

        // One TypeOmbre is picked from the eight flags: edge flags are tested first, from all four
        // down to one, and corners are consulted only in the cases below. With no edge set, the
        // corners alone choose the shape. The result keeps the base CID in the units and tens and
        // puts the shading in the hundreds, cid % 100 + 100 * (int)ombrage: a base 3 with an
        // ombrage of value 4 gives 403, and shading 403 again starts from 3 instead of stacking.
        EditorData.TypeOmbre ombrage = EditorData.TypeOmbre.Aucune;

        if (ligneG && ligneH && ligneD && ligneB)
            ombrage = EditorData.TypeOmbre.Tous;

        else if (ligneG && ligneH && ligneD)
            ombrage = EditorData.TypeOmbre.GaucheHautDroite;

        else if (ligneH && ligneD && ligneB)
            ombrage = EditorData.TypeOmbre.HautDroiteBas;

        else if (ligneD && ligneB && ligneG)
            ombrage = EditorData.TypeOmbre.DroiteBasGauche;

        else if (ligneB && ligneG && ligneH)
            ombrage = EditorData.TypeOmbre.BasGaucheHaut;
        else if (ligneG && ligneH)
        {
            // With edges G and H set, only corner B is tested; the other corners do not change the
            // result in this case.
            if (coinB)
                ombrage = EditorData.TypeOmbre.CoinBas_LigneGaucheHaut;
            else
                ombrage = EditorData.TypeOmbre.GaucheHaut;
        }
        else if (ligneH && ligneD)
        {
            if (coinG)
                ombrage = EditorData.TypeOmbre.CoinGauche_LigneHautDroite;
            else
                ombrage = EditorData.TypeOmbre.HautDroite;
        }
        else if (ligneD && ligneB)
        {
            if (coinH)
                ombrage = EditorData.TypeOmbre.CoinHaut_LigneDroiteBas;
            else
                ombrage = EditorData.TypeOmbre.DroiteBas;
        }
        else if (ligneB && ligneG)
        {
            if (coinD)
                ombrage = EditorData.TypeOmbre.CoinDroite_LigneBasGauche;
            else
                ombrage = EditorData.TypeOmbre.BasGauche;
        }
        else if (ligneG && ligneD)
            ombrage = EditorData.TypeOmbre.GaucheDroite;

        else if (ligneH && ligneB)
            ombrage = EditorData.TypeOmbre.HautBas;

        else if (ligneG)
        {
            // With edge G alone, only corners D and B are considered, alone or together.
            if (coinD && coinB)
                ombrage = EditorData.TypeOmbre.CoinDroiteBas_LigneGauche;
            else if (coinD)
                ombrage = EditorData.TypeOmbre.CoinDroite_LigneGauche;
            else if (coinB)
                ombrage = EditorData.TypeOmbre.CoinBas_LigneGauche;
            else
                ombrage = EditorData.TypeOmbre.Gauche;
        }
        else if (ligneH)
        {
            if (coinB && coinG)
                ombrage = EditorData.TypeOmbre.CoinBasGauche_LigneHaut;
            else if (coinB)
                ombrage = EditorData.TypeOmbre.CoinBas_LigneHaut;
            else if (coinG)
                ombrage = EditorData.TypeOmbre.CoinGauche_LigneHaut;
            else
                ombrage = EditorData.TypeOmbre.Haut;
        }
        else if (ligneD)
        {
            if (coinG && coinH)
                ombrage = EditorData.TypeOmbre.CoinGaucheHaut_LigneDroite;
            else if (coinG)
                ombrage = EditorData.TypeOmbre.CoinGauche_LigneDroite;
            else if (coinH)
                ombrage = EditorData.TypeOmbre.CoinHaut_LigneDroite;
            else
                ombrage = EditorData.TypeOmbre.Droite;
        }
        else if (ligneB)
        {
            if (coinH && coinD)
                ombrage = EditorData.TypeOmbre.CoinHautDroite_LigneBas;
            else if (coinH)
                ombrage = EditorData.TypeOmbre.CoinHaut_LigneBas;
            else if (coinD)
                ombrage = EditorData.TypeOmbre.CoinDroite_LigneBas;
            else
                ombrage = EditorData.TypeOmbre.Bas;
        }

        else if (coinG && coinH && coinD && coinB)
            ombrage = EditorData.TypeOmbre.CoinTous;

        else if (coinG && coinH && coinD)
            ombrage = EditorData.TypeOmbre.CoinGaucheHautDroite;

        else if (coinH && coinD && coinB)
            ombrage = EditorData.TypeOmbre.CoinHautDroiteBas;

        else if (coinD && coinB && coinG)
            ombrage = EditorData.TypeOmbre.CoinDroiteBasGauche;

        else if (coinB && coinG && coinH)
            ombrage = EditorData.TypeOmbre.CoinBasGaucheHaut;

        else if (coinG && coinH)
            ombrage = EditorData.TypeOmbre.CoinGaucheHaut;

        else if (coinH && coinD)
            ombrage = EditorData.TypeOmbre.CoinHautDroite;

        else if (coinD && coinB)
            ombrage = EditorData.TypeOmbre.CoinDroiteBas;

        else if (coinB && coinG)
            ombrage = EditorData.TypeOmbre.CoinBasGauche;

        else if (coinG && coinD)
            ombrage = EditorData.TypeOmbre.CoinGaucheDroite;

        else if (coinH && coinB)
            ombrage = EditorData.TypeOmbre.CoinHautBas;

        else if (coinG)
            ombrage = EditorData.TypeOmbre.CoinGauche;

        else if (coinH)
            ombrage = EditorData.TypeOmbre.CoinHaut;

        else if (coinD)
            ombrage = EditorData.TypeOmbre.CoinDroite;

        else if (coinB)
            ombrage = EditorData.TypeOmbre.CoinBas;

        // shift le cubeCID en fonction du code d'ombre.
        // donc l'ombre se calcule en fonction du CID de base du block
        // ou l'ombre est enregistré.
        return (short)((cid % 100) + (100 * (int)ombrage));
    }

    /// <summary>
    /// Returns a new grid of the same size filled from the input; each index lies within the
    /// input's bounds, so every cell is taken from it.
    /// </summary>
    private CubeInfo[, ,] padNewSpaceWithEmpty(CubeInfo[, ,] matrix)
    {
        CubeInfo[, ,] res = new CubeInfo[matrix.GetUpperBound(0) + 1, matrix.GetUpperBound(1) + 1, matrix.GetUpperBound(2) + 1];

        //remet le contenu précedent de la map dans le tableau vide
        for (int x = 0; x < matrix.GetUpperBound(0) + 1; x++)
        {
            for (int y = 0; y < matrix.GetUpperBound(1) + 1; y++)
            {
                for (int z = 0; z < matrix.GetUpperBound(2) + 1; z++)
                {
                    if (x <= matrix.GetUpperBound(0) && y <= matrix.GetUpperBound(1) && z <= matrix.GetUpperBound(2))
                    {
                        res[x, y, z] = matrix[x, y, z];
                    }
                    // commence le reste de la map avec les pixels mis a vide.
                    else
                    {
                        res[x, y, z] = new CubeInfo(-1);
                    }
                }
            }
        }

        return res;
    }

    /// <summary>
    /// Clears the layers minZ..maxZ (inclusive) and refills rows y 0..5 in them with a cube made of
    /// the five given face CIDs, leaving the rest empty; other layers are untouched. The parameters
    /// shadow the fields minZ and maxZ, which stay unchanged.
    /// </summary>
    public void DeleteAllAndSetBorders(int minZ, int maxZ, short frontCID, short leftCID, short topCID, short rightCID, short bottomCID)
    {
        for (int x = 0; x <= matrix.GetUpperBound(0); x++)
        {
            for (int y = 0; y <= matrix.GetUpperBound(1); y++)
            {
                for (int z = minZ; z <= maxZ; z++)
                {
                    if (y <= 5)
                    {
                        matrix[x, y, z] = new CubeInfo(frontCID, leftCID, topCID, rightCID, bottomCID);
                    }
                    else
                    {
                        matrix[x, y, z] = new CubeInfo(-1);
                    }
                }
            }
        }
        // optMatrix is rebuilt over the whole grid before lst, which reads it.
        this.optMatrix = this.calculateOptimizedMatrix();
        this.lst = GenererListeCubeOptimize(false);
    }


    /// <summary>
    /// Shifts layers 0..maxZ along z by decal without touching optMatrix or the lists. A positive
    /// decal moves content to higher z, walking z downward so each source layer is read before
    /// being overwritten, and empties the layers below decal: with decal 2, layer 5 takes layer 3
    /// and layers 0 and 1 become empty.
    /// </summary>
    void hack_decalerFront2Blocks(int maxZ, int decal)
    {
        if (decal > 0)
        {
            for (int z = maxZ; z >= 0; z--)
            {
                for (int x = 0; x < matrix.GetUpperBound(0) + 1; x++)
                {
                    for (int y = 0; y < matrix.GetUpperBound(1) + 1; y++)
                    {
                        if (z >= decal)
                        {
                            matrix[x, y, z] = matrix[x, y, z - decal];
                        }
                        else
                        {
                            matrix[x, y, z] = new CubeInfo(-1);
                        }
                    }
                }
            }
        }
        else
        {
            // A negative decal moves content to lower z, walking upward; z - decal then reads z +
            // |decal|. With maxZ 10 and decal -2, layers 0..8 take layers 2..10 and layers 9 and
            // 10 are emptied.
            for (int z = 0; z <= maxZ; z++)
            {
                for (int x = 0; x < matrix.GetUpperBound(0) + 1; x++)
                {
                    for (int y = 0; y < matrix.GetUpperBound(1) + 1; y++)
                    {
                        if (z <= maxZ + decal)
                        {
                            matrix[x, y, z] = matrix[x, y, z - decal];
                        }
                        else
                        {
                            matrix[x, y, z] = new CubeInfo(-1);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Overwrites the floor row y = 0 and the side columns x = 0 and x = upper bound, in every
    /// layer, with a cube made from cubeID; other cells keep their content and the derived data is
    /// not rebuilt.
    /// </summary>
    void hack_setBordersToBlockIdx(short cubeID)
    {
        for (int x = 0; x < matrix.GetUpperBound(0) + 1; x++)
        {
            for (int y = 0; y < matrix.GetUpperBound(1) + 1; y++)
            {
                for (int z = 0; z < matrix.GetUpperBound(2) + 1; z++)
                {
                    if (y == 0
                        || x == 0
                        || x == matrix.GetUpperBound(0))
                    {
                        matrix[x, y, z] = new CubeInfo(cubeID);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds a 100 by 200 by 50 grid with a floor at y = 0 and walls at x = 0 and x = 99, all made
    /// with CubeInfo(5) and everything else empty, as a normal unmirrored matrix using setup 0.
    /// </summary>
    public static BlockMatrix genererDefaultBlockMatrix()
    {
        CubeInfo[, ,] mat = new CubeInfo[100, 200, 50];

        for (int x = 0; x < mat.GetUpperBound(0) + 1; x++)
        {
            for (int y = 0; y < mat.GetUpperBound(1) + 1; y++)
            {
                for (int z = 0; z < mat.GetUpperBound(2) + 1; z++)
                {
                    if (y == 0
                        || x == 0
                        || x == mat.GetUpperBound(0))
                    {
                        mat[x, y, z] = new CubeInfo(5);
                    }
                    else
                    {
                        mat[x, y, z] = new CubeInfo(-1);
                    }
                }
            }
        }

        return new BlockMatrix(mat, false, 0, FLAG_NORMAL);
    }


    /// <summary>
    /// Rebuilds one sector's cube list from optMatrix in z, then y, then x order, limited to layers
    /// inside minZ..maxZ; the new list replaces s.lst only at the end. The selection rules match
    /// GenererListeCubeOptimize, so both paths emit the same cubes for the same cells.
    /// </summary>
    public void refreshSector(int sectX, int sectY, int sectZ, bool generateMirrored)
    {
        List<OptimizedCube> newCubeList = new List<OptimizedCube>();
        Sector s = sectors[sectX, sectY, sectZ];

        s.lastUpdateKey = this.CurrentUpdateID;

        Vector3 sizePastille = new Vector3(0.5f, 0.5f, 0.5f);

        for (int z = s.minZ; z <= s.maxZ; z++)
        {
            // Layers outside the z window produce nothing, even when the sector spans them.
            if (z >= this.minZ && z <= this.maxZ)
            {
                // Here the count is taken from this sector's own list.
                if (CubeCountBeforeAction == 0 && z >= ACTION_Z)
                    CubeCountBeforeAction = newCubeList.Count;


                for (int y = s.minY; y <= s.maxY; y++)
                { 
                    for (int x = s.minX; x <= s.maxX; x++)
                    {
                        short cubeFrontCID = optMatrix[x, y, z, IDX_DRAW_FRONT];
                        // On the lowest drawn layer the raw front CID is used, because optMatrix
                        // hides a front face whenever a cube sits at z - 1 while layers below minZ
                        // are not drawn; this keeps the cut face visible.
                        if (z == minZ) cubeFrontCID = matrix[x, y, z].frontCID;
                        // A cell is emitted when it has a visible face, or when it lies on layer
                        // minZ with a front CID even if all its faces are covered.
                        if (optMatrix[x, y, z, IDX_GENERER] != -1
                            || (cubeFrontCID != -1 && z == this.minZ))
                        {
                            newCubeList.Add(new OptimizedCube(
                                                OptimizedCube.SETUP[this.setupType],
                                                sizePastille,
                                                new Vector3((x + xOffSet), y + yOffSet, (z + zOffSet)),
                                                cubeFrontCID,
                                                optMatrix[x, y, z, IDX_DRAW_LEFT],
                                                optMatrix[x, y, z, IDX_DRAW_TOP],
                                                optMatrix[x, y, z, IDX_DRAW_RIGHT],
                                                optMatrix[x, y, z, IDX_DRAW_BOTTOM]));

                            // The mirror copy uses the GAMECUBE setup, ignores the offsets, swaps
                            // the left and right faces and maps each face through flipCID_X.
                            if (generateMirrored)
                            {
                                short newFront = cubeFrontCID;
                                short newLeft = optMatrix[x, y, z, IDX_DRAW_LEFT];
                                short newTop = optMatrix[x, y, z, IDX_DRAW_TOP];
                                short newRight = optMatrix[x, y, z, IDX_DRAW_RIGHT];
                                short newBottom = optMatrix[x, y, z, IDX_DRAW_BOTTOM];

                                // teste si c'est un bloc de lave, on remplace ses faces par le CID 0.
                                if (z < 12 && newFront % 100 == CID_LAVE && newFront < modConst.IDXSPECIALOFFSET) newFront = 0;
                                // On layers below 12, unshaded lava faces (CID % 100 equal to
                                // CID_LAVE and below the special offset) become CID 0 in the
                                // mirror copy only; the original cube keeps them.
                                if (z < 12 && newLeft % 100 == CID_LAVE && newLeft < modConst.IDXSPECIALOFFSET) newLeft = 0;
                                if (z < 12 && newTop % 100 == CID_LAVE && newTop < modConst.IDXSPECIALOFFSET) newTop = 0;
                                if (z < 12 && newRight % 100 == CID_LAVE && newRight < modConst.IDXSPECIALOFFSET) newRight = 0;
                                if (z < 12 && newBottom % 100 == CID_LAVE && newBottom < modConst.IDXSPECIALOFFSET) newBottom = 0;

                                // Cells in the lower half of x are reflected around x = 0, the
                                // others around the upper bound: with an upper bound of 99, 99 / 2
                                // is 49, so x 10 goes to -10 and x 60 to -60 + 198 = 138.
                                if (x < this.optMatrix.GetUpperBound(0) / 2)
                                {
                                    newCubeList.Add(new OptimizedCube(
                                                OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GAMECUBE],
                                                sizePastille,
                                                new Vector3(-x, y, z),
                                                flipCID_X(newFront),
                                                flipCID_X(newRight), //flipper_x_ombrage du cube right
                                                flipCID_X(newTop), //flipper_x_ombrage du cube top
                                                flipCID_X(newLeft), //flipper_x_ombrage du cube left
                                                flipCID_X(newBottom) //flipper_x_ombrage du cube bottom
                                                ));
                                }
                                else
                                {
                                    newCubeList.Add(new OptimizedCube(
                                                OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GAMECUBE],
                                                sizePastille,
                                                new Vector3(-x + (2 * this.optMatrix.GetUpperBound(0)), y, z),
                                                flipCID_X(newFront),
                                                flipCID_X(newRight), //flipper_x_ombrage du cube right
                                                flipCID_X(newTop), //flipper_x_ombrage du cube top
                                                flipCID_X(newLeft), //flipper_x_ombrage du cube left
                                                flipCID_X(newBottom) //flipper_x_ombrage du cube bottom
                                                ));
                                }
                            }
                        }
                    }
                }
            }
        }

        s.lst = newCubeList;
    }


    /// <summary>
    /// Builds the full cube list for the z window in z, then y, then x order, with the same
    /// selection, lowest-layer and mirroring rules as refreshSector; positions add the offsets.
    /// When minZ is above maxZ the list is empty.
    /// </summary>
    private List<OptimizedCube> GenererListeCubeOptimize(bool generateMirrored)
    {
        List<OptimizedCube> lst = new List<OptimizedCube>();

        Vector3 sizePastille = new Vector3(0.5f, 0.5f, 0.5f);

        for (int z = minZ; z <= maxZ; z++)
        {
            // Assigned only while 0, so the first pass that reaches a layer at or past ACTION_Z
            // after emitting cubes fixes the value, and later rebuilds keep it.
            if (CubeCountBeforeAction == 0 && z >= ACTION_Z)
                    CubeCountBeforeAction = lst.Count;

            for (int y = 0; y <= this.optMatrix.GetUpperBound(1); y++)
            {
                for (int x = 0; x <= this.optMatrix.GetUpperBound(0); x++)
                {
                    short cubeFrontCID = this.optMatrix[x, y, z, IDX_DRAW_FRONT];
                    if (z == minZ) cubeFrontCID = this.matrix[x, y, z].frontCID;
                    if (this.optMatrix[x, y, z, IDX_GENERER] != -1
                        || (cubeFrontCID != -1 && z == this.minZ))
                    {
                        lst.Add(new OptimizedCube(
                                            OptimizedCube.SETUP[this.setupType],
                                            sizePastille,
                                            new Vector3((x + xOffSet), (y + yOffSet), (z + zOffSet)),
                                            cubeFrontCID,
                                            this.optMatrix[x, y, z, IDX_DRAW_LEFT],
                                            this.optMatrix[x, y, z, IDX_DRAW_TOP],
                                            this.optMatrix[x, y, z, IDX_DRAW_RIGHT],
                                            this.optMatrix[x, y, z, IDX_DRAW_BOTTOM]));

                        // Only the constructor can request mirrored cubes; every later rebuild in
                        // this class passes false.
                        if (generateMirrored)
                        {
                            short newFront = cubeFrontCID;
                            short newLeft = this.optMatrix[x, y, z, IDX_DRAW_LEFT];
                            short newTop = this.optMatrix[x, y, z, IDX_DRAW_TOP];
                            short newRight = this.optMatrix[x, y, z, IDX_DRAW_RIGHT];
                            short newBottom = this.optMatrix[x, y, z, IDX_DRAW_BOTTOM];

                            // teste si c'est un bloc de lave, on remplace ses faces par le CID 0.
                            if (z < 12 && newFront % 100 == CID_LAVE && newFront < modConst.IDXSPECIALOFFSET) newFront = 0;
                            if (z < 12 && newLeft % 100 == CID_LAVE && newLeft < modConst.IDXSPECIALOFFSET) newLeft = 0;
                            if (z < 12 && newTop % 100 == CID_LAVE && newTop < modConst.IDXSPECIALOFFSET) newTop = 0;
                            if (z < 12 && newRight % 100 == CID_LAVE && newRight < modConst.IDXSPECIALOFFSET) newRight = 0;
                            if (z < 12 && newBottom % 100 == CID_LAVE && newBottom < modConst.IDXSPECIALOFFSET) newBottom = 0;
                        
                            if (x < this.optMatrix.GetUpperBound(0) / 2)
                            {
                                lst.Add(new OptimizedCube(
                                                    OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GAMECUBE],
                                                    sizePastille,
                                                    new Vector3(-x, y, z),
                                                    flipCID_X(newFront),
                                                    flipCID_X(newRight), //flipper_x_ombrage du cube right
                                                    flipCID_X(newTop), //flipper_x_ombrage du cube top
                                                    flipCID_X(newLeft), //flipper_x_ombrage du cube left
                                                    flipCID_X(newBottom) //flipper_x_ombrage du cube bottom
                                                    ));
                            }
                            else
                            {
                                lst.Add(new OptimizedCube(
                                                   OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GAMECUBE],
                                                   sizePastille,
                                                   new Vector3(-x + (2 * this.optMatrix.GetUpperBound(0)), y, z),
                                                   flipCID_X(newFront),
                                                   flipCID_X(newRight), //flipper_x_ombrage du cube right
                                                   flipCID_X(newTop), //flipper_x_ombrage du cube top
                                                   flipCID_X(newLeft), //flipper_x_ombrage du cube left
                                                   flipCID_X(newBottom) //flipper_x_ombrage du cube bottom
                                                   ));
                            }
                        }
                    }
                }
            }
        }

        return lst;
    }

    /// <summary>
    /// Maps a face CID to its x-mirrored counterpart through the game's CID_xFlipped table; -1 and
    /// CIDs at or above the special offset come back unchanged. Other values index the table
    /// directly, so a shaded CID such as 403 needs an entry of its own.
    /// </summary>
    public static short flipCID_X(short value)
    {
        if (value < 0 || value >= modConst.IDXSPECIALOFFSET)
        {
            return value;
        }

        return XNAGame.GameInst.CID_xFlipped[value];
    }


    /// <summary>
    /// Column of a CID in the master texture grid: with a MASTER_TEX_WIDTH of 16, CID 37 gives
    /// column 5.
    /// </summary>
    private int getTexXFromCubeID(short cubeID)
    {
        return cubeID % OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GAMECUBE].MASTER_TEX_WIDTH;
    }

    /// <summary>
    /// Row of the CID: with the same width, (37 - 5) / 16 = 2.
    /// </summary>
    private int getTexYFromCubeID(short cubeID)
    {
        return (cubeID - getTexXFromCubeID(cubeID)) / OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GAMECUBE].MASTER_TEX_WIDTH;
    }


    // le fichier de sauvegarde est la partie saine de l'éditeur
    // mais il contient, en runtime, les blocks virtuels.
    private short ApplyPen_ConvertCID(short cid)
    {
        // Values of 100 and up are moved into the special range: 105 becomes 5 + IDXSPECIALOFFSET.
        // Lower values, -1 included, pass through.
        if (cid >= 100)
        {
            return (short)(cid - 100 + modConst.IDXSPECIALOFFSET);
        }
        return cid;
    }

    /// <summary>
    /// Writes a saved block back at its start position, then refreshes the changed box grown by one
    /// cell on each side and clamped to the grid, because a cell's visible faces depend on its
    /// neighbours. rbData.data must fit inside matrix at that offset.
    /// </summary>
    public void ApplyRollBack(RollBackData rbData)
    {
        // Bumped before the refresh so the sectors rebuilt below carry the new id.
        this.CurrentUpdateID++;

        // on copie les donnees
        for (int x = 0; x <= rbData.data.GetUpperBound(0); x++)
        {
            for (int y = 0; y <= rbData.data.GetUpperBound(1); y++)
            {
                for (int z = 0; z <= rbData.data.GetUpperBound(2); z++)
                {
                    matrix[x + rbData.startX, y + rbData.startY, z + rbData.startZ] = rbData.data[x, y, z];
                }
            }
        }

        
        // Example: a 3-wide block at startX 10 covers x 10..12 and is refreshed as x 9..13.
        int minX = rbData.startX;
        int minY = rbData.startY;
        int minZ = rbData.startZ;
        int maxX = minX + rbData.data.GetUpperBound(0);
        int maxY = minY + rbData.data.GetUpperBound(1);
        int maxZ = minZ + rbData.data.GetUpperBound(2);

        if (minX > 0) minX -= 1;
        if (minY > 0) minY -= 1;
        if (minZ > 0) minZ -= 1;
        if (maxX < matrix.GetUpperBound(0)) maxX += 1;
        if (maxY < matrix.GetUpperBound(1)) maxY += 1;
        if (maxZ < matrix.GetUpperBound(2)) maxZ += 1;
        

        this.optimizeMatrixPart(minX, minY, minZ, maxX, maxY, maxZ);

        // In sectored mode the refresh also reshades the box; otherwise only lst is rebuilt.
        if (m_sectored)
        {
            this.refreshSectorRange(minX, minY, minZ, maxX, maxY, maxZ, false);
        }
        else
        {
            this.lst = GenererListeCubeOptimize(false);
        }
    }

    /// <summary>
    /// Stamps the pen shape around (x, y, z), writing either empty cells or cubes with the given
    /// face CIDs after ApplyPen_ConvertCID. The anchor itself must lie in the grid. The box of
    /// accepted cells, grown by one and clamped, is then re-optimized and redrawn.
    /// </summary>
    public void ApplyPen(int x, int y, int z, int firstValidZ, int lastValidZ, Pen pen, short frontCID, short leftCID, short topCID, short rightCID, short bottomCID, bool isDelete)
    {
        this.CurrentUpdateID++;

        if (x >= 0 && x <= this.matrix.GetUpperBound(0) &&
            y >= 0 && y <= this.matrix.GetUpperBound(1) &&
            z >= 0 && z <= this.matrix.GetUpperBound(2))
        {
            bool atChange = false;
            // The bounds start inverted so the first accepted cell sets both ends; atChange keeps
            // them from being used when no cell was accepted.
            int minX = Int32.MaxValue;
            int minY = Int32.MaxValue;
            int minZ = Int32.MaxValue;
            int maxX = Int32.MinValue;
            int maxY = Int32.MinValue;
            int maxZ = Int32.MinValue;

            foreach (Pen.PenBlockItem pi in pen.PenBlockItems())
            {
                int modX = x + pi.x;
                int modY = y + pi.y;
                int modZ = z + pi.z;

                // Each pen cell is dropped on its own when it falls outside the x and y bounds or
                // outside firstValidZ..lastValidZ, which callers keep within the grid depth; the
                // rest of the shape is still applied.
                if (modX >= 0 && modX <= this.matrix.GetUpperBound(0) &&
                    modY >= 0 && modY <= this.matrix.GetUpperBound(1) &&
                    modZ >= firstValidZ && modZ <= lastValidZ)
                {
                    atChange = true;

                    if (modX < minX) minX = modX;
                    if (modY < minY) minY = modY;
                    if (modZ < minZ) minZ = modZ;

                    if (modX > maxX) maxX = modX;
                    if (modY > maxY) maxY = modY;
                    if (modZ > maxZ) maxZ = modZ;

                    if (isDelete) // efface
                    {
                        matrix[modX, modY, modZ] = new CubeInfo(-1);
                    }
                    else // applique
                    {
                        matrix[modX, modY, modZ] = new CubeInfo(ApplyPen_ConvertCID(frontCID), ApplyPen_ConvertCID(leftCID), ApplyPen_ConvertCID(topCID),
                            ApplyPen_ConvertCID(rightCID), ApplyPen_ConvertCID(bottomCID));
                    }
                }
            }

            if (atChange)
            {
                if (minX > 0) minX -= 1;
                if (minY > 0) minY -= 1;
                if (minZ > 0) minZ -= 1;
                if (maxX < this.matrix.GetUpperBound(0)) maxX += 1;
                if (maxY < this.matrix.GetUpperBound(1)) maxY += 1;
                if (maxZ < this.matrix.GetUpperBound(2)) maxZ += 1;

                this.optimizeMatrixPart(minX, minY, minZ, maxX, maxY, maxZ);

                if (m_sectored)
                {
                    this.refreshSectorRange(minX, minY, minZ, maxX, maxY, maxZ, false);
                }
                else
                {
                    this.lst = GenererListeCubeOptimize(false);
                }
            }
        }
    }

    /// <summary>
    /// Sets the drawn z window (inclusive) and rebuilds optMatrix and lst from scratch; with minZ
    /// above maxZ the list ends up empty.
    /// </summary>
    public void ChangeZBorders(int minZ, int maxZ)
    {
        this.minZ = minZ;
        this.maxZ = maxZ;

        this.optMatrix = this.calculateOptimizedMatrix();
        this.lst = this.GenererListeCubeOptimize(false);
    }

    /// <summary>
    /// Same flow as ApplyPen, but each model cell carries its own five CIDs, stored as given
    /// without ApplyPen_ConvertCID.
    /// </summary>
    public void ApplyModel(int x, int y, int z, int firstValidZ, int lastValidZ, Model Model, bool isDelete)
    {
        this.CurrentUpdateID++;

        if (x >= 0 && x <= this.matrix.GetUpperBound(0) &&
            y >= 0 && y <= this.matrix.GetUpperBound(1) &&
            z >= 0 && z <= this.matrix.GetUpperBound(2))
        {
            bool atChange = false;
            int minX = Int32.MaxValue;
            int minY = Int32.MaxValue;
            int minZ = Int32.MaxValue;
            int maxX = Int32.MinValue;
            int maxY = Int32.MinValue;
            int maxZ = Int32.MinValue;

            foreach (Model.ModelBlockItem mi in Model.ModelBlockItems())
            {
                int modX = x + mi.x;
                int modY = y + mi.y;
                int modZ = z + mi.z;

                if (modX >= 0 && modX <= this.matrix.GetUpperBound(0) &&
                    modY >= 0 && modY <= this.matrix.GetUpperBound(1) &&
                    modZ >= firstValidZ && modZ <= lastValidZ)
                {
                    atChange = true;

                    if (modX < minX) minX = modX;
                    if (modY < minY) minY = modY;
                    if (modZ < minZ) minZ = modZ;

                    if (modX > maxX) maxX = modX;
                    if (modY > maxY) maxY = modY;
                    if (modZ > maxZ) maxZ = modZ;

                    if (isDelete) // efface
                    {
                        matrix[modX, modY, modZ] = new CubeInfo(-1);
                    }
                    else // applique
                    {
                        matrix[modX, modY, modZ] = new CubeInfo(mi.frontCID, mi.leftCID, mi.topCID, mi.rightCID, mi.bottomCID);
                    }
                }
            }

            if (atChange)
            {
                if (minX > 0) minX -= 1;
                if (minY > 0) minY -= 1;
                if (minZ > 0) minZ -= 1;
                if (maxX < this.matrix.GetUpperBound(0)) maxX += 1;
                if (maxY < this.matrix.GetUpperBound(1)) maxY += 1;
                if (maxZ < this.matrix.GetUpperBound(2)) maxZ += 1;

                this.optimizeMatrixPart(minX, minY, minZ, maxX, maxY, maxZ);

                if (m_sectored)
                {
                    this.refreshSectorRange(minX, minY, minZ, maxX, maxY, maxZ, false);
                }
                else
                {
                    this.lst = GenererListeCubeOptimize(false);
                }
            }
        }
    }

    // on doit trouver a quel index le cube appartient dans la liste de cube.
    // l'index correspond au compte de cube qui precede le cube demand.
    // il faut donc consulté le compte de cube de toutes les colones en cherchant les un apres les autres,
    // en se basant sur les CUBE index original.
    // rajoute 1 car il faut inserer *apres* les cube trouvé.
    int findIDXForCubePos(int x, int y, int z)
    {
        // A cell that already has an index returns it unchanged. Otherwise the scan walks backward
        // in list order (x fastest, then y, then z) from the cell itself to the nearest earlier
        // cell with an index and returns one past it: if that cell holds index 7, the result is 8.
        if (cubeIdxOf[x, y, z] > -1) return (cubeIdxOf[x, y, z]);

        int curX = x;
        int curY = y;
        int curZ = z;

        while (curZ >= 0)
        {
            while (curY >= 0)
            {
                while (curX >= 0)
                {
                    if (cubeIdxOf[curX, curY, curZ] > -1) return cubeIdxOf[curX, curY, curZ] + 1;
                    curX--;
                }
                curY--;
                // Moving to the previous row restarts x at the top of the grid.
                curX = optMatrix.GetUpperBound(0);
            }
            curZ--;
            curY = optMatrix.GetUpperBound(1);
            curX = optMatrix.GetUpperBound(0);
        }
 
        // pas de bloc non-vide avant lui, donc il sera a l'index 0.
        return 0;
    }

    /// <summary>
    /// Makes the cube for one cell from optMatrix, positioned at the raw matrix coordinates;
    /// neither the offsets nor the lowest-layer front rule apply here.
    /// </summary>
    OptimizedCube buildCube(int x, int y, int z)
    {
        Vector3 sizePastille = new Vector3(0.5f, 0.5f, 0.5f);

        return new OptimizedCube(OptimizedCube.SETUP[this.setupType],
            sizePastille,
            new Vector3(x, y, z),
            optMatrix[x, y, z, IDX_DRAW_FRONT],
            optMatrix[x, y, z, IDX_DRAW_LEFT],
            optMatrix[x, y, z, IDX_DRAW_TOP],
            optMatrix[x, y, z, IDX_DRAW_RIGHT],
            optMatrix[x, y, z, IDX_DRAW_BOTTOM]);
    }

    // cette methode recalcule opt plutot que de tout refaire
    void updateMatrixPos(int x, int y, int z)
    {
        bool insertionHappened;
        bool deletionHappened;

        // Updates lst for a single changed cell instead of rebuilding it, keeping cubeIdxOf
        // aligned with list positions.
        this.recalculateMatrixPos(x, y, z, out insertionHappened, out deletionHappened);

        // un cube vide deviens non-vide:
        if (insertionHappened)
        {
            // on doit trouver a quel index le cube appartient dans la liste de cube.
            int idx = findIDXForCubePos(x, y, z);

            // Insert first, then shift the indices of every later cell by one; the cell's own
            // entry is set after the shift so it is not moved with them.
            lst.Insert(idx, buildCube(x, y, z));
            decalerIDX(x, y, z, 1);
            cubeIdxOf[x, y, z] = idx;
        }
        // un cube non-vide deviens vide.
        else if (deletionHappened)
        {
            // On deletion the cell's stored index is found, the entries after it move down by one,
            // and its own entry is then cleared to -1.
            int idx = findIDXForCubePos(x, y, z);

            lst.RemoveAt(idx);
            decalerIDX(x, y, z, -1);
            cubeIdxOf[x, y, z] = -1;
        }
    }

    /// <summary>
    /// Adds decalage to every non-negative index from the start cell to the end of the grid in list
    /// order (x fastest); -1 entries stay -1.
    /// </summary>
    private void decalerIDX(int debutX, int debutY, int debutZ, int decalage)
    {
        int startX = debutX;
        int startY = debutY;
        int startZ = debutZ;

        while (startZ <= optMatrix.GetUpperBound(2))
        {
            while (startY <= optMatrix.GetUpperBound(1))
            {
                while (startX <= optMatrix.GetUpperBound(0))
                {
                    if (cubeIdxOf[startX, startY, startZ] >= 0) cubeIdxOf[startX, startY, startZ] += decalage;
                    startX++;
                }
                startY++;
                startX = 0;
            }
            startZ++;
            startY = 0;
            startX = 0;
        }
    }


    /// <summary>
    /// Recomputes optMatrix for one cell with the same face rules as calculateOptimizedMatrix and
    /// reports whether it went from no visible face to some (insertion) or the reverse (deletion);
    /// out-of-range cells report neither.
    /// </summary>
    void recalculateMatrixPos(int x, int y, int z, out bool insertionHappened, out bool deletionHappened)
    {
        insertionHappened = false;
        deletionHappened = false;

        if (x >= 0 && x <= matrix.GetUpperBound(0)
            && y >= 0 && y <= matrix.GetUpperBound(1)
            && z >= 0 && z <= matrix.GetUpperBound(2))
        {
            // Empty here means no visible face, not no cube: a fully covered cube also counts as
            // empty.
            bool wasEmpty = optMatrix[x, y, z, IDX_GENERER] == -1;

            if (matrix[x, y, z].existe)
            {
                short front = !containsSquareAtPos(x, y, z - 1) ? matrix[x, y, z].frontCID : (short)-1;
                short left = !containsSquareAtPos(x - 1, y, z) ? matrix[x, y, z].leftCID : (short)-1;
                short top = !containsSquareAtPos(x, y + 1, z) ? matrix[x, y, z].topCID : (short)-1;
                short right = !containsSquareAtPos(x + 1, y, z) ? matrix[x, y, z].rightCID : (short)-1;
                short bottom = !containsSquareAtPos(x, y - 1, z) ? matrix[x, y, z].bottomCID : (short)-1;

                optMatrix[x, y, z, IDX_DRAW_FRONT] = front;
                optMatrix[x, y, z, IDX_DRAW_LEFT] = left;
                optMatrix[x, y, z, IDX_DRAW_TOP] = top;
                optMatrix[x, y, z, IDX_DRAW_RIGHT] = right;
                optMatrix[x, y, z, IDX_DRAW_BOTTOM] = bottom;

                if (front == -1 && left == -1 && top == -1 && right == -1 && bottom == -1)
                {
                    optMatrix[x, y, z, IDX_GENERER] = -1;
                }
                else
                {
                    optMatrix[x, y, z, IDX_GENERER] = 0;
                }

                // The cube was already in lst, so its entry at cubeIdxOf is replaced with one
                // built from the new faces.
                if (!wasEmpty)
                {
                    int i = cubeIdxOf[x, y, z];

                    lst.RemoveAt(i);
                    lst.Insert(i, buildCube(x, y, z));
                }
            }
            else
            {
                optMatrix[x, y, z, IDX_DRAW_FRONT] = -1;
                optMatrix[x, y, z, IDX_DRAW_LEFT] = -1;
                optMatrix[x, y, z, IDX_DRAW_TOP] = -1;
                optMatrix[x, y, z, IDX_DRAW_RIGHT] = -1;
                optMatrix[x, y, z, IDX_DRAW_BOTTOM] = -1;

                optMatrix[x, y, z, IDX_GENERER] = -1;
            }

            bool emptyNow = optMatrix[x, y, z, IDX_GENERER] == -1;

            if (!emptyNow && wasEmpty)
            {
                insertionHappened = true;
            }
            if (emptyNow)
            {
                if (!wasEmpty)
                {
                    deletionHappened = true;
                }
            }
        }
    }

    // cette methode recalcule all.
    private short[, , ,] calculateOptimizedMatrix()
    {
        // Recomputes optMatrix for the whole grid. A face keeps its CID only when the cell on that
        // side is absent: front looks at z - 1, left at x - 1, top at y + 1, right at x + 1 and
        // bottom at y - 1. Cells outside the grid count as absent, so border faces stay visible.
        // Nothing is stored for the z + 1 side. A cube with all five neighbours present gets
        // IDX_GENERER -1 and is not drawn.
        short[, , ,] newMatrix = new short[matrix.GetUpperBound(0) + 1, matrix.GetUpperBound(1) + 1, matrix.GetUpperBound(2) + 1, 6];

        for (int x = 0; x <= matrix.GetUpperBound(0); x++)
        {
            for (int y = 0; y <= matrix.GetUpperBound(1); y++)
            {
                for (int z = 0; z <= matrix.GetUpperBound(2); z++)
                {
                    if (matrix[x, y, z].existe)
                    {
                        short front = !containsSquareAtPos(x, y, z - 1) ? matrix[x, y, z].frontCID : (short)-1;
                        short left = !containsSquareAtPos(x - 1, y, z) ? matrix[x, y, z].leftCID : (short)-1;
                        short top = !containsSquareAtPos(x, y + 1, z) ? matrix[x, y, z].topCID : (short)-1;
                        short right = !containsSquareAtPos(x + 1, y, z) ? matrix[x, y, z].rightCID : (short)-1;
                        short bottom = !containsSquareAtPos(x, y - 1, z) ? matrix[x, y, z].bottomCID : (short)-1;

                        newMatrix[x, y, z, IDX_DRAW_FRONT] = front;
                        newMatrix[x, y, z, IDX_DRAW_LEFT] = left;
                        newMatrix[x, y, z, IDX_DRAW_TOP] = top;
                        newMatrix[x, y, z, IDX_DRAW_RIGHT] = right;
                        newMatrix[x, y, z, IDX_DRAW_BOTTOM] = bottom;

                        if (front == -1 && left == -1 && top == -1 && right == -1 && bottom == -1)
                        {
                            newMatrix[x, y, z, IDX_GENERER] = -1;
                        }
                        else
                        {
                            newMatrix[x, y, z, IDX_GENERER] = 0;
                        }
                    }
                    else
                    {
                        // Empty cells get -1 in every slot, IDX_GENERER included.
                        for (int side = IDX_DRAW_FRONT; side <= IDX_DRAW_BOTTOM; side++)
                            newMatrix[x, y, z, side] = -1;
                        newMatrix[x, y, z, IDX_GENERER] = -1;
                    }
                }
            }
        }

        return newMatrix;
    }

    /// <summary>
    /// Applies the per-cell rule of calculateOptimizedMatrix in place over an inclusive box; the
    /// box is not clamped, so callers clamp it to the grid first.
    /// </summary>
    private void optimizeMatrixPart(int minX, int minY, int minZ, int maxX, int maxY, int maxZ)
    {
        for (int x = minX; x <= maxX; x++)
        {
            for (int y = minY; y <= maxY; y++)
            {
                for (int z = minZ; z <= maxZ; z++)
                {
                    if (matrix[x, y, z].existe)
                    {
                        short front = !containsSquareAtPos(x, y, z - 1) ? matrix[x, y, z].frontCID : (short)-1;
                        short left = !containsSquareAtPos(x - 1, y, z) ? matrix[x, y, z].leftCID : (short)-1;
                        short top = !containsSquareAtPos(x, y + 1, z) ? matrix[x, y, z].topCID : (short)-1;
                        short right = !containsSquareAtPos(x + 1, y, z) ? matrix[x, y, z].rightCID : (short)-1;
                        short bottom = !containsSquareAtPos(x, y - 1, z) ? matrix[x, y, z].bottomCID : (short)-1;

                        optMatrix[x, y, z, IDX_DRAW_FRONT] = front;
                        optMatrix[x, y, z, IDX_DRAW_LEFT] = left;
                        optMatrix[x, y, z, IDX_DRAW_TOP] = top;
                        optMatrix[x, y, z, IDX_DRAW_RIGHT] = right;
                        optMatrix[x, y, z, IDX_DRAW_BOTTOM] = bottom;

                        if (front == -1 && left == -1 && top == -1 && right == -1 && bottom == -1)
                        {
                            optMatrix[x, y, z, IDX_GENERER] = -1;
                        }
                        else
                        {
                            optMatrix[x, y, z, IDX_GENERER] = 0;
                        }
                    }
                    else
                    {
                        for (int side = IDX_DRAW_FRONT; side <= IDX_DRAW_BOTTOM; side++)
                            optMatrix[x, y, z, side] = -1;
                        optMatrix[x, y, z, IDX_GENERER] = -1;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Cells outside the grid count as empty, which lets every neighbour test run at the edges
    /// without its own bounds check.
    /// </summary>
    private bool containsSquareAtPos(int x, int y, int z)
    {
        if (x < 0 || x > matrix.GetUpperBound(0)
            || y < 0 || y > matrix.GetUpperBound(1)
            || z < 0 || z > matrix.GetUpperBound(2))
        {
            return false;
        }
        else return matrix[x, y, z].existe;
    }

    /// <summary>
    /// Collects the present cells in the box between the two corners, given in any order, as pen
    /// items relative to the origin (ox, oy, oz), each with value 1; cells outside the grid are
    /// skipped. An empty result yields null, and the last Pen argument is true exactly when name is
    /// not empty.
    /// </summary>
    public Pen GenererPen(string name, int c1x, int c1y, int c1z, int c2x, int c2y, int c2z, int ox, int oy, int oz)
    {
        int minX = Math.Min(c1x, c2x);
        int minY = Math.Min(c1y, c2y);
        int minZ = Math.Min(c1z, c2z);
        int maxX = Math.Max(c1x, c2x);
        int maxY = Math.Max(c1y, c2y);
        int maxZ = Math.Max(c1z, c2z);

        List<Pen.PenBlockItem> pbiLst = new List<Pen.PenBlockItem>();

        for (int x = minX; x <= maxX; x++)
        {
            for (int y = minY; y <= maxY; y++)
            {
                for (int z = minZ; z <= maxZ; z++)
                {
                    if (isInValidRange(x, y, z) && matrix[x, y, z].existe)
                    {
                        pbiLst.Add(new Pen.PenBlockItem(x - ox, y - oy, z - oz, 1));
                    }
                }
            }
        }
        if (pbiLst.Count == 0) return null;

        return new Pen(name, pbiLst, name != "");
    }

    /// <summary>
    /// Same as GenererPen, but each item also records the cell's five face CIDs as stored in
    /// matrix, shading included.
    /// </summary>
    public Model GenererModel(string name, int c1x, int c1y, int c1z, int c2x, int c2y, int c2z, int ox, int oy, int oz)
    {
        int minX = Math.Min(c1x, c2x);
        int minY = Math.Min(c1y, c2y);
        int minZ = Math.Min(c1z, c2z);
        int maxX = Math.Max(c1x, c2x);
        int maxY = Math.Max(c1y, c2y);
        int maxZ = Math.Max(c1z, c2z);

        List<Model.ModelBlockItem> mboxLst = new List<Model.ModelBlockItem>();

        for (int x = minX; x <= maxX; x++)
        {
            for (int y = minY; y <= maxY; y++)
            {
                for (int z = minZ; z <= maxZ; z++)
                {
                    if (isInValidRange(x, y, z) && matrix[x, y, z].existe)
                    {
                        mboxLst.Add(new Model.ModelBlockItem(x - ox, y - oy, z - oz,
                            matrix[x, y, z].frontCID, matrix[x, y, z].leftCID,
                            matrix[x, y, z].topCID, matrix[x, y, z].rightCID,
                            matrix[x, y, z].bottomCID));
                    }
                }
            }
        }

        if (mboxLst.Count == 0) return null;

        return new Model(name, mboxLst, name != "");
    }

    private bool isInValidRange(int x, int y, int z)
    {
        return (x >= 0 && x <= matrix.GetUpperBound(0) &&
                    y >= 0 && y <= matrix.GetUpperBound(1) &&
                    z >= 0 && z <= matrix.GetUpperBound(2));
    }

    /// <summary>
    /// Rebuilds the drawn cubes from the current optMatrix: every sector over all x and y within
    /// the z window, which also reshades that range, or else the single lst.
    /// </summary>
    public void RefreshLstOptimizedCube()
    {
        if (m_sectored)
        {
            this.refreshSectorRange(0, 0, this.minZ, matrix.GetUpperBound(0), matrix.GetUpperBound(1), this.maxZ, false);
        }
        else
        {
            this.lst = GenererListeCubeOptimize(false);
        }
    }

    /// <summary>
    /// Repaints one face of one cell with cubeID, only when that face is visible in optMatrix;
    /// optMatrix and the matching matrix field get the same value. In sectored mode refreshOmbrage
    /// then runs over the surrounding box and replaces the hundreds of a painted CID below the
    /// special offset with the shading computed there.
    /// </summary>
    public void PaintSide(int x, int y, int z, int cubeSideID, short cubeID)
    {
        this.CurrentUpdateID++;

        if (isInValidRange(x, y, z) && optMatrix[x, y, z, cubeSideID] != -1)
        {
            optMatrix[x, y, z, cubeSideID] = cubeID;

            if (cubeSideID == IDX_DRAW_FRONT) this.matrix[x, y, z].frontCID = cubeID;
            else if (cubeSideID == IDX_DRAW_LEFT) this.matrix[x, y, z].leftCID = cubeID;
            else if (cubeSideID == IDX_DRAW_TOP) this.matrix[x, y, z].topCID = cubeID;
            else if (cubeSideID == IDX_DRAW_RIGHT) this.matrix[x, y, z].rightCID = cubeID;
            else if (cubeSideID == IDX_DRAW_BOTTOM) this.matrix[x, y, z].bottomCID = cubeID;
            else return; // not a side

            int minX = x;
            int minY = y;
            int minZ = z;
            int maxX = x;
            int maxY = y;
            int maxZ = z;

            // Growing the box by one cell, clamped to the grid, brings in the sectors that hold
            // neighbouring cells when the cell sits on a sector edge.
            if (minX > 0) minX -= 1;
            if (minY > 0) minY -= 1;
            if (minZ > 0) minZ -= 1;
            if (maxX < matrix.GetUpperBound(0)) maxX += 1;
            if (maxY < matrix.GetUpperBound(1)) maxY += 1;
            if (maxZ < matrix.GetUpperBound(2)) maxZ += 1;

            if (m_sectored)
            {
                this.refreshSectorRange(minX, minY, minZ, maxX, maxY, maxZ, false);
            }
            else
            {
                this.lst = GenererListeCubeOptimize(false);
            }
            
        }
    }
}
