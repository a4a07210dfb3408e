/*
 * Builds a hazard that bobs a lava-ball model between two grid cells marked in the level matrix
 * and kills the hero on contact. The constructor reads the end cell's face IDs to find a matching
 * start cell, writes both cells back into the matrix, and derives the motion's amplitude, period
 * and phase. gererCollision must run once per frame: it advances frameNum, computes Position and
 * cycleRad, and sets the inBound flag that Draw later reads.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using System;

public class EnnLavaBall
{
    Texture2D cubeTexture;
    public VertexPositionNormalTexture[] _vertices;
    /// <summary>
    /// Holds the model's cubes only while the constructor runs; it is set to null once the draw
    /// manager has been built from it.
    /// </summary>
    public List<OptimizedCube> lst = new List<OptimizedCube>();

    public Vector3 PositionStart = Vector3.Zero;
    public Vector3 PositionEnd;
    public Vector3 Position;

    BatchCubeDrawManage_InGame m_drawManager;
    public RectangleF colRect;
    int frameNum = 0;

    float resetRot;
    bool inBound = true;
    Vector3 resetPosition;

    int timePerCycle;
    float offSetRad;
    Vector3 amplitude;
    Vector3 miniAmplitude;
    float cycleRad;
    bool Active;
    int inactiveFrameCount = 0;

    public EnnLavaBall(Texture2D pCubeTexture, Vector3 positionEnd, CubeInfo[,,] matrix, int levelNum)
    {
        cubeTexture = pCubeTexture;
        PositionEnd = positionEnd;

        int px = (int)positionEnd.X;
        int py = (int)positionEnd.Y;
        int pz = (int)positionEnd.Z;

        // One twelfth of a full turn, negated, so each frontCID value below gives a different
        // phase offset. A frontCID outside the list leaves offSetRad at 0.
        float spearOffset = -(MathH.PI * 2) / 12;

        if (matrix[px, py, pz].frontCID == 4736)
            offSetRad = 0f;
        else if (matrix[px, py, pz].frontCID == 4755)
            offSetRad = 1f * spearOffset;
        else if (matrix[px, py, pz].frontCID == 4756)
            offSetRad = 2f * spearOffset;
        else if (matrix[px, py, pz].frontCID == 4757)
            offSetRad = 3f * spearOffset;
        else if (matrix[px, py, pz].frontCID == 4758)
            offSetRad = 4f * spearOffset;
        else if (matrix[px, py, pz].frontCID == 4759)
            offSetRad = 5f * spearOffset;
        else if (matrix[px, py, pz].frontCID == 4760)
            offSetRad = 6f * spearOffset;
        else if (matrix[px, py, pz].frontCID == 4761)
            offSetRad = 7f * spearOffset;
        else if (matrix[px, py, pz].frontCID == 4762)
            offSetRad = 8f * spearOffset;
        else if (matrix[px, py, pz].frontCID == 4763)
            offSetRad = 9f * spearOffset;
        else if (matrix[px, py, pz].frontCID == 4764)
            offSetRad = 10f * spearOffset;
        else if (matrix[px, py, pz].frontCID == 4765)
            offSetRad = 11f * spearOffset;

        // Which face of the end cell carries the marker sets the search direction. The loop
        // condition stops at the first marked cell. If nothing is found, PositionStart stays at
        // the origin cell.
        if (matrix[px, py, pz].leftCID >= modConst.IDXSPECIALOFFSET)
        {
            for (int i = px + 1; i <= matrix.GetUpperBound(0) && PositionStart == Vector3.Zero; i++)
            {
                if (matrix[i, py, pz].leftCID >= modConst.IDXSPECIALOFFSET)
                {
                    PositionStart = new Vector3(i, py, pz);
                }
            }
        }
        else if (matrix[px, py, pz].topCID >= modConst.IDXSPECIALOFFSET)
        {
            for (int i = py - 1; i >= 0 && PositionStart == Vector3.Zero; i--)
            {
                if (matrix[px, i, pz].topCID >= modConst.IDXSPECIALOFFSET)
                {
                    PositionStart = new Vector3(px, i, pz);
                }
            }
        }
        else if (matrix[px, py, pz].rightCID >= modConst.IDXSPECIALOFFSET)
        {
            for (int i = px - 1; i >= 0 && PositionStart == Vector3.Zero; i--)
            {
                if (matrix[i, py, pz].rightCID >= modConst.IDXSPECIALOFFSET)
                {
                    PositionStart = new Vector3(i, py, pz);
                }
            }
        }
        else if (matrix[px, py, pz].bottomCID >= modConst.IDXSPECIALOFFSET)
        {
            for (int i = py + 1; i <= matrix.GetUpperBound(1) && PositionStart == Vector3.Zero; i++)
            {
                if (matrix[px, i, pz].bottomCID >= modConst.IDXSPECIALOFFSET)
                {
                    PositionStart = new Vector3(px, i, pz);
                }
            }
        }

        // Centres both points in their cells. The start gets 0.9 in Y rather than 0.5, but it
        // still truncates to the same cell index.
        PositionStart.X += 0.5f;
        PositionStart.Y += 0.9f;
        PositionStart.Z += 0.5f;
        PositionEnd.X += 0.5f;
        PositionEnd.Y += 0.5f;
        PositionEnd.Z += 0.5f;

        matrix[(int)PositionStart.X, (int)PositionStart.Y, (int)PositionStart.Z] = new CubeInfo((short)CubeIDs.EnnLavaBall);
        matrix[(int)PositionEnd.X, (int)PositionEnd.Y, (int)PositionEnd.Z] = new CubeInfo((short)CubeIDs.CubeCustom);

        // Both ends are pushed one more unit outward on X and Y only. Example: start Y 2.9 and end
        // Y 6.5 give 3.6, which becomes 4.6; with cycleLen 30 that makes timePerCycle
        // (int)(4.6*30) = 138 frames.
        amplitude = PositionEnd - PositionStart;
        if (amplitude.X > 0) amplitude.X += 1;
        if (amplitude.X < 0) amplitude.X -= 1;
        if (amplitude.Y > 0) amplitude.Y += 1;
        if (amplitude.Y < 0) amplitude.Y -= 1;
        // Direction of travel scaled to length 0.4, used for the small jiggle while the main sine
        // is negative.
        miniAmplitude = amplitude; miniAmplitude.Normalize(); miniAmplitude *= 0.4f;

        int cycleLen = 30;
        if (levelNum == 5)
            cycleLen = 20;

        timePerCycle = (int)(amplitude.Length() * cycleLen);

        ConstructCube();

        m_drawManager = new BatchCubeDrawManage_InGame(lst, pCubeTexture);

        lst = null;
    }

    public void Reset()
    {

    }

    public void Unload()
    {

    }

    public bool gererCollision(HeroManager hero, RectangleF heroRect)
    {

        frameNum++;
        // Phase in radians: offSetRad plus frameNum/timePerCycle full turns, wrapped by
        // MathH.radTo02PIRange.
        cycleRad = MathH.radTo02PIRange(offSetRad + ((float)frameNum / (float)timePerCycle) * MathH.PI * 2f);

        if (Math.Sin(cycleRad) < 0.0)
        {
            // The jiggle's period is a fifth of timePerCycle, so it runs five times faster than
            // the main swing.
            float rad = MathH.radTo02PIRange(frameNum / (float)(timePerCycle * 0.2f) * MathH.PI * 2f);
            Position = PositionStart + miniAmplitude * (float)Math.Sin(rad);
        }
        else
        {
            Position = PositionStart + amplitude * (float)Math.Sin(cycleRad);
        }

        // The ball can hurt the hero only while the wrapped phase is at most π.
        Active = cycleRad <= Math.PI;

        // The camera point is the negated hero position at Z 5. Only balls within 15 units of it
        // are checked for collision and drawn.
        Vector3 camPos = new Vector3(-hero.m_currentPos.X, -hero.m_currentPos.Y, 5);

        inBound = (Position - camPos).Length() < 15;

        if (Active && inBound)
        {
            // A 1×1 square centred on the ball in the XY plane.
            colRect = new RectangleF(Position.X - 0.5f, Position.Y - 0.5f, 1, 1);
            if (heroRect.Intersects(colRect))
            {
                hero.Die();
                return true;
            }
        }

        return false;
    }

    private void ConstructCube()
    {
        Model model = XNAGame.GameInst.editorData.EnnModel_LavaBall;

        OptimizedModelMatrix mm = new OptimizedModelMatrix(model);
        // Each model cube is scaled to 0.125 on every axis.
        Vector3 scale = new Vector3(0.25f / 2, 0.25f / 2, 0.25f / 2);
        lst = mm.GenererListeCubeOptimize(OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GAMECUBE], scale, new Vector3(0, 0, 0));
    }

    public void Draw(GraphicsDevice device, BasicEffect cubeEffect, Matrix view, Matrix projection)
    {
        if (inBound)
        {
            // The ball spins about Z with the phase and turns about Y at an eighth of that rate,
            // then moves to Position. World is reset to identity afterwards because cubeEffect is
            // shared with other draws.
            cubeEffect.World = Matrix.CreateRotationZ(cycleRad) * Matrix.CreateRotationY(cycleRad / 8) * Matrix.CreateTranslation(Position);

            m_drawManager.Draw(device, cubeEffect, view, projection);

            cubeEffect.World = Matrix.Identity;
        }
    }


}
