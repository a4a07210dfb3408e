/*
 * Builds one textured cube for each raised area listed in the level's setup and draws them all
 * through one batch manager. For each area, the constructor computes the cube's size and position
 * from the area's texture-space corners. It then fills that area's face slots in the cube setup
 * with texture coordinates and builds the cube from those slots. Every step works in a texture
 * space of 1536 by 2048 pixels.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public class GirlHeadManager
{
    const int IDX_FRONT = 0;
    const int IDX_LEFT = 1;
    const int IDX_TOP = 2;
    const int IDX_RIGHT = 3;
    const int IDX_BOTTOM = 4;

    int levelNum;

    Texture2D tex;
    Vector3 size;
    OptimizedCube cube;

    CUBE_SETUP cubeSetup;

    BatchCubeDrawManager drawManager;

    Vector2 vBorder = new Vector2(0, 0);
    /// <summary>
    /// Scales pixel coordinates to 0..1 texture coordinates over 1536 by 2048 pixels, so x = 768
    /// gives 0.5.
    /// </summary>
    Vector2 vMult = new Vector2((1f / 1536) * 1, (1f / 2048) * 1f);

    public GirlHeadManager(int levelNum, Texture2D tex)
    {
        this.levelNum = levelNum;
        this.tex = tex;

        cubeSetup = OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GIRLCUBEHEAD];
        List<OptimizedCube> lstCubesToRender = new List<OptimizedCube>();

        int idxGRA = 0; //gra for girl raised area

        foreach(LevelSetup.GirlRaisedArea gra in LevelSetup.Setup[levelNum].lstRaise)
        {
            float texGirlSizeX = gra.texBack_coinDroiteBas.X - gra.texBack_coinGaucheHaut.X;
            float texGirlSizeY = gra.texBack_coinDroiteBas.Y - gra.texBack_coinGaucheHaut.Y;

            // Size holds half-extents, since the cube spans Position plus or minus Size. An area
            // 153.6 pixels wide gets a half-width of 75 * 153.6 / 1536 = 7.5.
            this.size = new Vector3(75 * texGirlSizeX / 1536.0f, 100 * texGirlSizeY / 2048.0f, 5);

            // The texture slots must be filled and this.size assigned before buildCube, which
            // reads both cubeSetup and this.size.
            InitCubeSetup(gra, idxGRA);

            // The horizontal centre is mirrored: a corner midpoint at pixel 768 gives -25 + (1536
            // - 768) / 1536 * 150 = 50.
            float px = -25 + (1536 - ((gra.texBack_coinHautDroite.X + gra.texBack_coinBasGauche.X) / 2)) * 1 * vMult.X * 75.0f * 2;
            // Texture y is flipped: with both corners at y = 1024, this gives (4096 - 2048) * 100
            // / 2048 = 100.
            float py =  (2048 - gra.texBack_coinHautDroite.Y + 2048 - gra.texBack_coinBasGauche.Y) * 1 * vMult.Y * 100.0f;

            // Subtracting the size cancels the size that OptimizedCube adds back, so the centre
            // lands at (px, py). With Size.Z of 5, the centre z is 50 - 10 + 5 = 45 and the cube
            // spans 40 to 50.
            cube = buildCube(idxGRA, px - size.X, py - size.Y, 50 - size.Z * 2);
            lstCubesToRender.Add(cube);

            idxGRA++;
        }

        drawManager = new BatchCubeDrawManager(lstCubesToRender, tex);
    }

    /// <summary>
    /// Each area owns a block of ten slots starting at idxGRA * 10, of which the five face offsets
    /// are used, so area 2 writes slots 20 to 24. Every corner is one of the area's front or back
    /// texture corners, scaled by vMult and shifted by vBorder. The side, top and bottom faces mix
    /// front and back corners.
    /// </summary>
    private void InitCubeSetup(LevelSetup.GirlRaisedArea gra, int idxGRA)
    {
        this.cubeSetup.textureBasGauche[IDX_FRONT + (idxGRA * 10)] = new Vector2(vBorder.X + gra.texFront_coinDroiteBas.X * vMult.X,
            vBorder.Y + gra.texFront_coinDroiteBas.Y * vMult.Y);
        this.cubeSetup.textureHautDroite[IDX_FRONT + (idxGRA * 10)] = new Vector2(vBorder.X + gra.texFront_coinGaucheHaut.X * vMult.X,
            vBorder.Y + gra.texFront_coinGaucheHaut.Y * vMult.Y);
        this.cubeSetup.textureGaucheHaut[IDX_FRONT + (idxGRA * 10)] = new Vector2(vBorder.X + gra.texFront_coinHautDroite.X * vMult.X,
            vBorder.Y + gra.texFront_coinHautDroite.Y * vMult.Y);
        this.cubeSetup.textureDroiteBas[IDX_FRONT + (idxGRA * 10)] = new Vector2(vBorder.X + gra.texFront_coinBasGauche.X * vMult.X,
            vBorder.Y + gra.texFront_coinBasGauche.Y * vMult.Y);

        this.cubeSetup.textureBasGauche[IDX_LEFT + (idxGRA * 10)] = new Vector2(vBorder.X + gra.texBack_coinDroiteBas.X * vMult.X,
            vBorder.Y + gra.texBack_coinDroiteBas.Y * vMult.Y);
        this.cubeSetup.textureHautDroite[IDX_LEFT + (idxGRA * 10)] = new Vector2(vBorder.X + gra.texFront_coinHautDroite.X * vMult.X,
            vBorder.Y + gra.texFront_coinHautDroite.Y * vMult.Y);
        this.cubeSetup.textureGaucheHaut[IDX_LEFT + (idxGRA * 10)] = new Vector2(vBorder.X + gra.texBack_coinHautDroite.X * vMult.X,
            vBorder.Y + gra.texBack_coinHautDroite.Y * vMult.Y);
        this.cubeSetup.textureDroiteBas[IDX_LEFT + (idxGRA * 10)] = new Vector2(vBorder.X + gra.texFront_coinDroiteBas.X * vMult.X,
            vBorder.Y + gra.texFront_coinDroiteBas.Y * vMult.Y);

        this.cubeSetup.textureBasGauche[IDX_TOP + (idxGRA * 10)] = new Vector2(vBorder.X + gra.texFront_coinHautDroite.X * vMult.X,
            vBorder.Y + gra.texFront_coinHautDroite.Y * vMult.Y);
        this.cubeSetup.textureHautDroite[IDX_TOP + (idxGRA * 10)] = new Vector2(vBorder.X + gra.texBack_coinGaucheHaut.X * vMult.X,
            vBorder.Y + gra.texBack_coinGaucheHaut.Y * vMult.Y);
        this.cubeSetup.textureGaucheHaut[IDX_TOP + (idxGRA * 10)] = new Vector2(vBorder.X + gra.texBack_coinHautDroite.X * vMult.X,
            vBorder.Y + gra.texBack_coinHautDroite.Y * vMult.Y);
        this.cubeSetup.textureDroiteBas[IDX_TOP + (idxGRA * 10)] = new Vector2(vBorder.X + gra.texFront_coinGaucheHaut.X * vMult.X,
            vBorder.Y + gra.texFront_coinGaucheHaut.Y * vMult.Y);

        this.cubeSetup.textureBasGauche[IDX_RIGHT + (idxGRA * 10)] = new Vector2(vBorder.X + gra.texFront_coinBasGauche.X * vMult.X,
            vBorder.Y + gra.texFront_coinBasGauche.Y * vMult.Y);
        this.cubeSetup.textureHautDroite[IDX_RIGHT + (idxGRA * 10)] = new Vector2(vBorder.X + gra.texBack_coinGaucheHaut.X * vMult.X,
            vBorder.Y + gra.texBack_coinGaucheHaut.Y * vMult.Y);
        this.cubeSetup.textureGaucheHaut[IDX_RIGHT + (idxGRA * 10)] = new Vector2(vBorder.X + gra.texFront_coinGaucheHaut.X * vMult.X,
            vBorder.Y + gra.texFront_coinGaucheHaut.Y * vMult.Y);
        this.cubeSetup.textureDroiteBas[IDX_RIGHT + (idxGRA * 10)] = new Vector2(vBorder.X + gra.texBack_coinBasGauche.X * vMult.X,
                                vBorder.Y + gra.texBack_coinBasGauche.Y * vMult.Y);
                          
        this.cubeSetup.textureBasGauche[IDX_BOTTOM + (idxGRA * 10)] = new Vector2(vBorder.X + gra.texBack_coinDroiteBas.X * vMult.X,
            vBorder.Y + gra.texBack_coinDroiteBas.Y * vMult.Y);
        this.cubeSetup.textureHautDroite[IDX_BOTTOM + (idxGRA * 10)] = new Vector2(vBorder.X + gra.texFront_coinBasGauche.X * vMult.X,
            vBorder.Y + gra.texFront_coinBasGauche.Y * vMult.Y);
        this.cubeSetup.textureGaucheHaut[IDX_BOTTOM + (idxGRA * 10)] = new Vector2(vBorder.X + gra.texFront_coinDroiteBas.X * vMult.X,
            vBorder.Y + gra.texFront_coinDroiteBas.Y * vMult.Y);
        this.cubeSetup.textureDroiteBas[IDX_BOTTOM + (idxGRA * 10)] = new Vector2(vBorder.X + gra.texBack_coinBasGauche.X * vMult.X,
                                vBorder.Y + gra.texBack_coinBasGauche.Y * vMult.Y);
    }

    public void Tick()
    {
    }

    public void Draw(GraphicsDevice device,
        BasicEffect cubeEffect, Matrix view, Matrix projection)
    {
        drawManager.Draw(device, cubeEffect, view, projection);
    }

    /// <summary>
    /// The face indices match the slots that InitCubeSetup filled for the same idxGRA.
    /// </summary>
    private OptimizedCube buildCube(int idxGRA, float x, float y, float z)
    {
        return new OptimizedCube(cubeSetup, this.size, new Vector3(x, y, z),
            (short)(IDX_FRONT + idxGRA * 10),
            (short)(IDX_LEFT + idxGRA * 10),
            (short)(IDX_TOP + idxGRA * 10),
            (short)(IDX_RIGHT + idxGRA * 10),
            (short)(IDX_BOTTOM + idxGRA * 10));
    }
}
