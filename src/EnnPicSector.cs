/*
 * Manages the spike pics inside one 10 by 10 cell sector of the level. AddPic places each pic's
 * model cubes and collision cell, and Initialize then builds a rest copy and an animated copy of
 * their vertices. gererCollision, called each frame before Draw, advances each pic's animation
 * while the hero touches it, kills the hero during the raised phase and writes the animated depth
 * into the vertices. A shared static table maps each animation step to a depth offset, and Draw
 * renders only when the hero was near the sector during the last collision pass.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input.Touch;

public class EnnPicSector
{
    /// <summary>
    /// Cubes of every pic in AddPic order. Both draw managers are built from this list, and
    /// gererCollision treats their vertex buffer as equal-size blocks, one per pic in that order.
    /// </summary>
    public List<OptimizedCube> lst = new List<OptimizedCube>();

    /// <summary>
    /// Per local cell, the pic's order number from AddPic, or -1 when the cell is empty.
    /// </summary>
    public int[,] picIdx = new int[10,10];
    /// <summary>
    /// Per local cell, the animation step from 0 (at rest) up to ANIM_END - 1. It is used as an
    /// index into ANIM_Z.
    /// </summary>
    public int[,] picAnimState = new int[10,10];
    public RectangleF[,] picColRect = new RectangleF[10, 10];
    public int sectorX, sectorY;

    public RectangleF ColBounds;
    public RectangleF DrawBounds;// bounds de dessin des pics

    public const int DRAWBOUNDS_XOFFSET = 22;
    public const int DRAWBOUNDS_YOFFSET = 18;

    public int picCount;

    public EnnPicSector(int sectorX, int sectorY)
    {
        this.sectorX = sectorX; this.sectorY = sectorY;
        InitAnimZ();
        
        for(int x = 0; x < 10; x++)
            for(int y = 0; y < 10; y++)
            {
                picIdx[x,y] = -1;
                picAnimState[x,y] = 0;
            }

        // The sector covers ten world units per side; sector (2,1) spans x 20 to 30 and y 10 to
        // 20.
        ColBounds = new RectangleF(sectorX * 10, sectorY * 10, 10, 10);
        // Same area widened by 22 units left and right and 18 up and down, so sector (2,1) gives
        // (-2, -8, 54, 46).
        DrawBounds = new RectangleF(sectorX * 10 - DRAWBOUNDS_XOFFSET, sectorY * 10 - DRAWBOUNDS_YOFFSET, 10 + 2 * DRAWBOUNDS_XOFFSET, 10 + 2 * DRAWBOUNDS_YOFFSET);
    }

    public BatchCubeDrawManager_NoSort baseDrawManager, drawManager;
    public int nbVertPerPic;

    public const int BASE_Z = 9;
    public const int ANIM_COL_START = 30;
    public const int ANIM_IN_END = 35;
    public const int ANIM_OUT_START = 45;
    public const int ANIM_COL_END = 50;
    public const int ANIM_END = 100;
    public const float Z_MOVE = -2 * BASE_Z;
    public static float[] ANIM_Z;

    /// <summary>
    /// Fills the shared table on first construction. Steps 0 to 35 ease in as -18*(i/35)^3, so step
    /// 20 gives about -3.36. Steps 36 to 44 hold at -18, and steps 45 to 100 return linearly to 0.
    /// </summary>
    private void InitAnimZ()
    {
        if (ANIM_Z == null)
        {
            ANIM_Z = new float[ANIM_END + 1];
            for (int i = 0; i <= ANIM_IN_END; i++)
            {
                float v = i * i * i / (35.0f * 35.0f * 35.0f);
                ANIM_Z[i] = Z_MOVE * v;
            }
            for (int i = ANIM_IN_END + 1; i < ANIM_OUT_START; i++)
            {
                ANIM_Z[i] = Z_MOVE;
            }
            for (int i = ANIM_OUT_START; i <= ANIM_END; i++)
            {
                float v = (i - ANIM_OUT_START) / 55.0f;
                ANIM_Z[i] = Z_MOVE * (1 - v);
            }
        }
    }

    bool drawPics = false;
    public bool gererCollision(HeroManager hero, RectangleF heroRect)
    {
        if (picCount > 0)
        {
            // Kept for Draw. When the hero is outside the widened bounds the method returns before
            // advancing anything, so every animation in the sector pauses until the hero comes
            // back.
            drawPics = this.DrawBounds.Intersects(heroRect);
            bool isCollidable = heroRect.Intersects(this.ColBounds);

            if (!drawPics) return false;

            for (int x = 0; x < 10; x++)
            {
                for (int y = 0; y < 10; y++)
                {
                    int picOffset = picIdx[x, y];
                    if (picOffset != -1)
                    {
                        bool mustUpdateVertices = false;
                        // A touch needs the hero to overlap the sector, be alive and overlap this
                        // pic's one-unit cell. Each frame of touching advances the step by one.
                        if (isCollidable && !hero.m_isDying && !hero.m_isDead && picColRect[x, y].Intersects(heroRect))
                        {
                            picAnimState[x, y]++;
                            mustUpdateVertices = true;

                            // Steps wrap from 100 back to 0, so a pic under a standing hero keeps
                            // cycling.
                            if (picAnimState[x, y] >= ANIM_END)
                            {
                                picAnimState[x, y] = 0;
                            }
                            // Kills only while the offset is below -5, which covers steps 23
                            // (about -5.11) to 84 (about -5.24). Step 22 gives about -4.47 and
                            // step 85 about -4.91.
                            if (ANIM_Z[picAnimState[x, y]] < -5) { 
                                hero.Die();
                                mustUpdateVertices = true;
                            }
                        }
                        else if (picAnimState[x, y] != 0)
                        {
                            // Once started, an animation plays on until it wraps at step 100, even
                            // after the hero leaves, which returns the pic to rest.
                            picAnimState[x, y]++;
                            mustUpdateVertices = true;

                            if (picAnimState[x, y] >= ANIM_END)
                            {
                                picAnimState[x, y] = 0;
                            }
                        }

                        if (mustUpdateVertices)
                        {
                            // First vertex of this pic's block. Only the listed offsets inside the
                            // block get the new depth. Each is computed from the untouched base
                            // copy, so offsets never pile up from frame to frame.
                            int tt = picOffset * nbVertPerPic;
                            drawManager._vertices[tt + 0].Position.Z = baseDrawManager._vertices[tt + 0].Position.Z + ANIM_Z[picAnimState[x, y]];
                            drawManager._vertices[tt + 1].Position.Z = baseDrawManager._vertices[tt + 1].Position.Z + ANIM_Z[picAnimState[x, y]];
                            drawManager._vertices[tt + 2].Position.Z = baseDrawManager._vertices[tt + 2].Position.Z + ANIM_Z[picAnimState[x, y]];
                            drawManager._vertices[tt + 3].Position.Z = baseDrawManager._vertices[tt + 3].Position.Z + ANIM_Z[picAnimState[x, y]];
                            drawManager._vertices[tt + 4].Position.Z = baseDrawManager._vertices[tt + 4].Position.Z + ANIM_Z[picAnimState[x, y]];
                            drawManager._vertices[tt + 5].Position.Z = baseDrawManager._vertices[tt + 5].Position.Z + ANIM_Z[picAnimState[x, y]];
                            drawManager._vertices[tt + 6].Position.Z = baseDrawManager._vertices[tt + 6].Position.Z + ANIM_Z[picAnimState[x, y]];
                            drawManager._vertices[tt + 9].Position.Z = baseDrawManager._vertices[tt + 9].Position.Z + ANIM_Z[picAnimState[x, y]];
                            drawManager._vertices[tt + 10].Position.Z = baseDrawManager._vertices[tt + 10].Position.Z + ANIM_Z[picAnimState[x, y]];
                            drawManager._vertices[tt + 12].Position.Z = baseDrawManager._vertices[tt + 12].Position.Z + ANIM_Z[picAnimState[x, y]];
                            drawManager._vertices[tt + 15].Position.Z = baseDrawManager._vertices[tt + 15].Position.Z + ANIM_Z[picAnimState[x, y]];
                            drawManager._vertices[tt + 17].Position.Z = baseDrawManager._vertices[tt + 17].Position.Z + ANIM_Z[picAnimState[x, y]];
                            drawManager._vertices[tt + 18].Position.Z = baseDrawManager._vertices[tt + 18].Position.Z + ANIM_Z[picAnimState[x, y]];
                            drawManager._vertices[tt + 20].Position.Z = baseDrawManager._vertices[tt + 20].Position.Z + ANIM_Z[picAnimState[x, y]];
                            drawManager._vertices[tt + 23].Position.Z = baseDrawManager._vertices[tt + 23].Position.Z + ANIM_Z[picAnimState[x, y]];
                            drawManager._vertices[tt + 24].Position.Z = baseDrawManager._vertices[tt + 24].Position.Z + ANIM_Z[picAnimState[x, y]];
                            drawManager._vertices[tt + 25].Position.Z = baseDrawManager._vertices[tt + 25].Position.Z + ANIM_Z[picAnimState[x, y]];
                            drawManager._vertices[tt + 28].Position.Z = baseDrawManager._vertices[tt + 28].Position.Z + ANIM_Z[picAnimState[x, y]];
                        }
                    }
                }
            }
        }

        // The result is false on every path.
        return false;
    }

    /// <summary>
    /// Must run after every AddPic call, because pics added later are not in the managers and would
    /// also break the per-pic vertex count.
    /// </summary>
    public void Initialize()
    {
        // With no pics both managers stay null. gererCollision then leaves drawPics false, so Draw
        // never reaches them.
        if (picCount > 0)
        {
            // Two managers over the same cubes: baseDrawManager keeps the rest positions, and
            // drawManager is the one modified and drawn.
            baseDrawManager = new BatchCubeDrawManager_NoSort(lst, XNAGame.GameInst.cubeTexture);
            drawManager = new BatchCubeDrawManager_NoSort(lst, XNAGame.GameInst.cubeTexture);
            // Assumes every pic yields the same number of vertices.
            nbVertPerPic = drawManager.nbVertices / picCount;
        }
    }

    public void AddPic(int x, int y)
    {
        AddModelCubes(x, y);
        // x % 10 turns world coordinates into the local cell, so x = 23 goes to column 3. The
        // collision rect stays in world units.
        picAnimState[x % 10, y % 10] = 0;
        picIdx[x % 10, y % 10] = picCount;
        picColRect[x % 10, y % 10] = new RectangleF(x, y, 1, 1);
        picCount++;
    }

    private void AddModelCubes(int x, int y)
    {
        Model pic = XNAGame.GameInst.editorData.EnnModel_Pic;
        OptimizedModelMatrix picMatrix = new OptimizedModelMatrix(pic);
        // Shrinks the pic to about 0.909 of a cell in x and y and shifts it by half the gap, about
        // 0.045, so it sits centred in its cell at z = 10.
        Vector3 scale = new Vector3(0.9090909f, 0.9090909f, 1);
        lst.AddRange(picMatrix.GenererListeCubeOptimize(OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GAMECUBE], scale, new Vector3(x + (1 - scale.X) * 0.5f, y + (1 - scale.Y) * 0.5f, 10)));
    }

    public void Draw(GraphicsDevice device, BasicEffect cubeEffect, Matrix view, Matrix projection)
    {
        if (drawPics)
        {
            // Vertex positions are already in world space. World is set to identity before drawing
            // and again afterwards, so the effect passed in is left at identity for whatever draws
            // next.
            cubeEffect.World = Matrix.Identity;
            drawManager.Draw(device, cubeEffect, view, projection);
            cubeEffect.World = Matrix.Identity;
        }
    }
}
