/*
 * Manages one 10 by 10 cell sector of gas zones. Cells are registered with AddGasZone, and
 * Initialize then builds four layers of small translucent random cubes over them, so it must
 * follow every AddGasZone call. Each frame gererCollision decides whether Draw shows the layers
 * and calls HitSlowRefuelPowerUp for registered cells the hero touches while neither dying nor
 * dead. Draw sways each layer with a small cosine rotation driven by the level's frame counter.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

public class GasZoneSector
{
    /// <summary>
    /// Draw bounds start 15 units before the sector in X and 12 in Y and span 40 by 34, so the
    /// layers show while the hero is nearby.
    /// </summary>
    public const int DRAWBOUNDS_XOFFSET = 15;
    public const int DRAWBOUNDS_YOFFSET = 12;

    public const int BASE_Z = 7;

    public int sectorX, sectorY;
    /// <summary>
    /// Holds each cell's registration index, or -1 for cells without gas.
    /// </summary>
    public int[,] picIdx = new int[10, 10];
    public int[,] picAnimState = new int[10, 10];
    public RectangleF[,] picColRect = new RectangleF[10, 10];
    public RectangleF ColBounds, DrawBounds;
    public BatchCubeDrawManage_Colored drawManager1, drawManager2, drawManager3, drawManager4;
    public int picCount, nbVertPerPic;
    
    public const int ANIM_COL_START = 30, ANIM_IN_END = 35, ANIM_OUT_START = 45, ANIM_COL_END = 50, ANIM_END = 100;
    public const float Z_MOVE = -18.0f;
    public static float[] ANIM_Z;
    
    private bool drawPics;

    public GasZoneSector(int sectorX, int sectorY)
    {
        this.sectorX = sectorX;
        this.sectorY = sectorY;
        for (int x = 0; x < 10; x++)
            for (int y = 0; y < 10; y++)
                picIdx[x, y] = -1;

        // For example, sector (2, 3) collides over cells 20 to 29 by 30 to 39, and its draw bounds
        // start at (5, 18).
        ColBounds = new RectangleF(sectorX*10, sectorY*10, 10, 10);
        DrawBounds = new RectangleF(sectorX * 10 - DRAWBOUNDS_XOFFSET, sectorY * 10 - DRAWBOUNDS_YOFFSET, 40, 34);
    }
    
    public bool gererCollision(HeroManager hero, RectangleF heroRect)
    {
        if (picCount > 0)
        {
            // drawPics only changes here when cells exist, so it stays false for empty sectors and
            // Draw never reaches their null managers.
            drawPics = DrawBounds.Intersects(heroRect);
            bool isInSector = heroRect.Intersects(ColBounds);
            // if the sector is not visible or the hero is not inside, exit early
            if (!drawPics || !isInSector) return false;
            
            // The power-up call runs once per overlapped cell, so a hero over several gas cells
            // triggers it several times in one frame.
            for (int x = 0; x < 10; x++)
                for (int y = 0; y < 10; y++)
                {
                    int idx = picIdx[x, y];

                    if (idx != -1)
                    {
                        if (isInSector && !hero.m_isDying && !hero.m_isDead && picColRect[x, y].Intersects(heroRect))
                        {
                            hero.HitSlowRefuelPowerUp();
                        }
                    }
                }
        }

        return false;
    }

    public void Initialize()
    {
        if (picCount > 0)
        {
            // Each layer holds one cube per registered cell, so picCount sets every manager's
            // size.
            drawManager1 = new BatchCubeDrawManage_Colored(picCount, XNAGame.GameInst.cubeTexture);
            drawManager2 = new BatchCubeDrawManage_Colored(picCount, XNAGame.GameInst.cubeTexture);
            drawManager3 = new BatchCubeDrawManage_Colored(picCount, XNAGame.GameInst.cubeTexture);
            drawManager4 = new BatchCubeDrawManage_Colored(picCount, XNAGame.GameInst.cubeTexture);

            Vector3 vOffset;
            float fSize;

            for (int x = 0; x < 10; x++)
                for (int y = 0; y < 10; y++)
                    if (picIdx[x, y] >= 0)
                    {
                        // Size and position are drawn anew for each layer, so a cell's four cubes
                        // differ.
                        fSize = getRndSize();
                        vOffset = getRndPosition(fSize) + new Vector3((float)x, (float)y, 0);
                        drawManager1.AddCube(vOffset, new Vector3(fSize, fSize, fSize), 3, Color.FromNonPremultiplied(107, 158, 206, 125));

                        fSize = getRndSize();
                        vOffset = getRndPosition(fSize) + new Vector3((float)x, (float)y, 0);
                        drawManager2.AddCube(vOffset, new Vector3(fSize, fSize, fSize), 3, Color.FromNonPremultiplied(149, 18, 169, 125));

                        fSize = getRndSize();
                        vOffset = getRndPosition(fSize) + new Vector3((float)x, (float)y, 0);
                        drawManager3.AddCube(vOffset, new Vector3(fSize, fSize, fSize), 3, Color.FromNonPremultiplied(89, 103, 206, 125));

                        fSize = getRndSize();
                        vOffset = getRndPosition(fSize) + new Vector3((float)x, (float)y, 0);
                        drawManager4.AddCube(vOffset, new Vector3(fSize, fSize, fSize), 3, Color.FromNonPremultiplied(204, 50, 206, 125));
                    }
        }
    }
    /// <summary>
    /// x and y are world cells that must lie in this sector: (23, 37) maps to local cell (3, 7).
    /// Registering a cell twice overwrites its entry but still raises picCount.
    /// </summary>
    public void AddGasZone(int x, int y)
    {
        int cellX = x % 10, cellY = y % 10;
        picIdx[cellX, cellY] = picCount;
        picColRect[cellX, cellY] = new RectangleF(x, y, 1, 1);
        picCount++;
    }
    
    private float getRndSize()
    {
        return MathH.RandomFloat(0.1f, 0.18f);
    }
    /// <summary>
    /// Keeps the cube inside its cell: size 0.15 allows X and Y from 0.15 to 0.85, plus a depth
    /// jitter of ±0.1.
    /// </summary>
    private Vector3 getRndPosition(float size)
    {
        return new Vector3(MathH.RandomFloat(size, 1-size), MathH.RandomFloat(size, 1-size), MathH.RandomFloat(-0.1f, 0.1f));
    }
    public void Draw(GraphicsDevice device, Effect cubeEffect, Matrix view, Matrix projection)
    {
        if (drawPics)
        {
            Matrix appx;

            // Each layer shifts by minus its pivot, rotates, then moves back by the pivot plus the
            // sector origin and its depth, so at rest only the origin and depth remain.
            Vector3 vOffset = new Vector3((float)sectorX * 10, (float)sectorY * 10, 0);
            Vector3 vFinalOffset;

            vFinalOffset = vOffset + new Vector3(3.33f, 0, 3);
            // The angle is 0.1 * cos(frameNum * 0.2) radians, repeating about every 31 frames;
            // layers alternate between the Y and X axes, drawn from depth 3 up to 7.
            appx = Matrix.CreateTranslation(new Vector3(-3.33f, 0, 0)) * Matrix.CreateRotationY(0.1f * (float)Math.Cos((float)XNAGame.GameInst.CurrentGameLevel.frameNum * 0.2f)) * Matrix.CreateTranslation(vFinalOffset);
            drawManager4.Draw(device, cubeEffect, view, projection, appx);
                    
            vFinalOffset = vOffset + new Vector3(0, 3.33f, 4);
            appx = Matrix.CreateTranslation(new Vector3(0, -3.33f, 0)) * Matrix.CreateRotationX(0.1f * (float)Math.Cos((float)XNAGame.GameInst.CurrentGameLevel.frameNum * 0.2f)) * Matrix.CreateTranslation(vFinalOffset);
            drawManager3.Draw(device, cubeEffect, view, projection, appx);
            
            vFinalOffset = vOffset + new Vector3(6.66f, 0, 6);
            appx = Matrix.CreateTranslation(new Vector3(-6.66f, 0, 0)) * Matrix.CreateRotationY(0.1f * (float)Math.Cos((float)XNAGame.GameInst.CurrentGameLevel.frameNum * 0.2f)) * Matrix.CreateTranslation(vFinalOffset);
            drawManager2.Draw(device, cubeEffect, view, projection, appx);
            
            vFinalOffset = vOffset + new Vector3(0, 6.66f, 7);
            appx = Matrix.CreateTranslation(new Vector3(0, -6.66f, 0)) * Matrix.CreateRotationX(0.1f * (float)Math.Cos((float)XNAGame.GameInst.CurrentGameLevel.frameNum * 0.2f)) * Matrix.CreateTranslation(vFinalOffset);
            drawManager1.Draw(device, cubeEffect, view, projection, appx);
        }
    }
}
