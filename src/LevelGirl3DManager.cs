/*
 * Builds a block relief from a height map of 150 by 200 columns, each filled from z = bump up to z
 * = 49. It draws the relief as two layers over the same cells: cubes with per-column face IDs from
 * Girl3DSetup, and a shadow layer whose faces all use one ID. The constructor fills two 150×200×50
 * arrays and hands them to BlockMatrix32 and the draw managers. Draw only replays the two batches.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;


public class LevelGirl3DManager
{
    private BatchCubeDrawManage_InGame32 drawManagerGirl;
    private BatchCubeDrawManage_InGame32 drawManagerOmbre;

    /// <summary>
    /// Holds the z where each column starts. The constructor replaces this array with the caller's,
    /// which needs at least 150×200 entries that are each 0 or more, since a negative value would
    /// index below z = 0.
    /// </summary>
    private int[,] bump = new int[150, 200];

    public LevelGirl3DManager(int[,] bump, Girl3DSetup setup, Texture2D texGirl, Texture2D texOmbrage)
    {
        this.bump = bump;

        CubeInfo32[,,] dataGirl = new CubeInfo32[150, 200, 50];
        CubeInfo32[,,] dataOmbre = new CubeInfo32[150, 200, 50];

        //init pour tout mettre a -1
        for (int x = 0; x < 150; x++)
        {
            for (int y = 0; y < 200; y++)
            {
                for (int z = 0; z < 50; z++)
                {
                    // Every cell starts at -1 on all five faces; cells with z below their column's
                    // bump value keep it.
                    dataGirl[x, y, z].frontCID = -1;
                    dataGirl[x, y, z].leftCID = -1;
                    dataGirl[x, y, z].topCID = -1;
                    dataGirl[x, y, z].rightCID = -1;
                    dataGirl[x, y, z].bottomCID = -1;

                    dataOmbre[x, y, z].frontCID = -1;
                    dataOmbre[x, y, z].leftCID = -1;
                    dataOmbre[x, y, z].topCID = -1;
                    dataOmbre[x, y, z].rightCID = -1;
                    dataOmbre[x, y, z].bottomCID = -1;
                }
            }
        }

        //maintenat generation de la carte / fond
        for (int x = 0; x < 150; x++)
        {
            for (int y = 0; y < 200; y++)
            {
                //le calc des iDx fonctionne car utilisation de la grille horitionzale / y
                int idxFront = Girl3DSetup.calculerIDX(x, y, (int)Girl3DSetup.SketchX_IDX.SKETCH_FRONT);
                int idxLeft = Girl3DSetup.calculerIDX(x, y, (int)Girl3DSetup.SketchX_IDX.SKETCH_LEFT);
                int idxTop = Girl3DSetup.calculerIDX(x, y, (int)Girl3DSetup.SketchX_IDX.SKETCH_TOP);
                int idxRight = Girl3DSetup.calculerIDX(x, y, (int)Girl3DSetup.SketchX_IDX.SKETCH_RIGHT);
                int idxBottom = Girl3DSetup.calculerIDX(x, y, (int)Girl3DSetup.SketchX_IDX.SKETCH_BOTTOM);

                // Bump 45 fills z = 45 to 49, five cells that share the face IDs computed once for
                // the column; bump 50 or more fills none.
                for (int z = bump[x, y]; z < 50; z++)
                {

                    dataGirl[x, y, z].frontCID = idxFront;
                    dataGirl[x, y, z].leftCID = idxLeft;
                    dataGirl[x, y, z].topCID = idxTop;
                    dataGirl[x, y, z].rightCID = idxRight;
                    dataGirl[x, y, z].bottomCID = idxBottom;

                    //ombres
                    dataOmbre[x, y, z].frontCID = (int)Girl3DSetup.SketchY_IDX.SKETCH_FRONTSHD;
                    dataOmbre[x, y, z].leftCID = (int)Girl3DSetup.SketchY_IDX.SKETCH_FRONTSHD;
                    dataOmbre[x, y, z].topCID = (int)Girl3DSetup.SketchY_IDX.SKETCH_FRONTSHD;
                    dataOmbre[x, y, z].rightCID = (int)Girl3DSetup.SketchY_IDX.SKETCH_FRONTSHD;
                    dataOmbre[x, y, z].bottomCID = (int)Girl3DSetup.SketchY_IDX.SKETCH_FRONTSHD;
                }
            }
        }


        //generer ombrage
        BlockMatrix32 bmGirl = new BlockMatrix32(dataGirl, false, OptimizedCube32.SETUPTYPE_GIRL3D, false);
        BlockMatrix32 bmOmbre = new BlockMatrix32(dataOmbre, false, OptimizedCube32.SETUPTYPE_GAMECUBE, true);

        // The cube arrays and block matrices are only locals, so after construction only the two
        // draw managers hold the relief.
        drawManagerGirl = new BatchCubeDrawManage_InGame32(bmGirl.lst, texGirl);
        drawManagerOmbre = new BatchCubeDrawManage_InGame32(bmOmbre.lst, texOmbrage);

    }

    /// <summary>
    /// The shadow layer is drawn after the textured one, over the same cells.
    /// </summary>
    public void Draw(GraphicsDevice device, BasicEffect cubeEffect, Matrix view, Matrix projection)
    {
        //draw le fond 3D
        drawManagerGirl.Draw(device, cubeEffect, view, projection);
        //le calque noir
        drawManagerOmbre.Draw(device, cubeEffect, view, projection);
    }

}
