/*
 * Builds a spinning saw hazard between two marked cells of a level grid. It plays a looping noise
 * whose volume and pan follow the hero, and it kills the hero on contact. The constructor finds
 * the start cell from the end cell's markers and clears both cells. It then derives the saw's
 * radius and model scale and builds the mesh once into a batch draw manager. gererCollision must
 * run each frame before Draw, since it advances the rotation angle and decides whether the saw is
 * drawn.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;


public class EnnScie
{
    private const float DIAMETRE_CUBE = 36.0f;
    private const float RAYON_CUBE = 18.0f;

    Texture2D cubeTexture;
    public VertexPositionNormalTexture[] _vertices;

    /// <summary>
    /// Holds the generated cubes only during construction; the list goes to the draw manager and is
    /// then set to null.
    /// </summary>
    public List<OptimizedCube> lst = new List<OptimizedCube>();
    public Vector3 PositionStart = Vector3.Zero;
    public Vector3 PositionEnd;
    public Vector3 Position;

    private BatchCubeDrawManage_InGame m_drawManager;
    public RectangleF colRect;
    private int frameNum;
    private float scaling = 1;

    private float resetRot;
    private Vector3 resetPosition;
    private int timePerCycle;

    private float offSetRad;
    private Vector3 amplitude;
    private float cycleRad;
    private bool Active;
    public float rayon;

    SoundEffectInstance seiNoise;
    AudioEmitter noiseEmitter = new AudioEmitter();
    AudioListener noiseListener = new AudioListener();
    private Vector3 noisePosition;
    private bool drawScie = true;

    private int inactiveFrameCount;

    public EnnScie(Texture2D pCubeTexture, Vector3 positionEnd, CubeInfo[,,] matrix)
    {
        cubeTexture = pCubeTexture;
        PositionEnd = positionEnd;

        // The first of the end cell's left, top, right and bottom markers at or above
        // IDXSPECIALOFFSET decides the axis and direction searched for the start cell.
        int x = (int)positionEnd.X, y = (int)positionEnd.Y, z = (int)positionEnd.Z;
        // left
        if (matrix[x, y, z].leftCID >= modConst.IDXSPECIALOFFSET)
        {
            // Takes the nearest matching cell, because the loop stops as soon as PositionStart is
            // no longer zero.
            for (int i = x + 1; i <= matrix.GetUpperBound(0) && PositionStart == Vector3.Zero; i++)
                {
                    if (matrix[i, y, z].leftCID >= modConst.IDXSPECIALOFFSET)
                    {
                        PositionStart = new Vector3(i, y, z);
                    }
                }
        }
        // up
        else if (matrix[x, y, z].topCID >= modConst.IDXSPECIALOFFSET)
        {
            for (int i = y - 1; i >= 0 && PositionStart == Vector3.Zero; i--)
            {
                if (matrix[x, i, z].topCID >= modConst.IDXSPECIALOFFSET)
                {
                    PositionStart = new Vector3(x, i, z);
                }
            }
        }
        // right
        else if (matrix[x, y, z].rightCID >= modConst.IDXSPECIALOFFSET)
        {
            for (int i = x - 1; i >= 0 && PositionStart == Vector3.Zero; i--)
            {
                if (matrix[i, y, z].rightCID >= modConst.IDXSPECIALOFFSET)
                {
                    PositionStart = new Vector3(i, y, z);
                }
            }
        }
        // down
        else if (matrix[x, y, z].bottomCID >= modConst.IDXSPECIALOFFSET)
        {
            for (int i = y + 1; i <= matrix.GetUpperBound(1) && PositionStart == Vector3.Zero; i++)
            {
                if (matrix[x, i, z].bottomCID >= modConst.IDXSPECIALOFFSET)
                {
                    PositionStart = new Vector3(x, i, z);
                }
            }
        }
        // Overwrites both marker cells so later readers of the grid no longer see their markers.
        matrix[(int)PositionStart.X, (int)PositionStart.Y, (int)PositionStart.Z] = new CubeInfo(-1);
        matrix[(int)PositionEnd.X, (int)PositionEnd.Y, (int)PositionEnd.Z] = new CubeInfo(-1);
        
        // Both points shift by one on an axis where the start has the larger value, so rayon is
        // unchanged: start Y 8 and end Y 3 become 9 and 4, still 5 apart.
        if (PositionStart.Y > PositionEnd.Y)
        {
            PositionStart.Y += 1.0f;
            PositionEnd.Y += 1.0f;
        }
        if (PositionStart.X > PositionEnd.X)
        {
            PositionStart.X += 1.0f;
            PositionEnd.X += 1.0f;
        }
        // The saw pivots on the start point with a radius reaching the end. For example, rayon 9
        // gives scaling 9 / 18 = 0.5.
        rayon = (PositionEnd - PositionStart).Length();
        scaling = rayon / RAYON_CUBE;
        timePerCycle = 35;

        Position = PositionStart;
        // Order matters: the noise needs PositionStart, ConstructCube needs scaling, and the draw
        // manager needs the list that ConstructCube fills.
        resetSEINoise();
        ConstructCube();
        m_drawManager = new BatchCubeDrawManage_InGame(lst, pCubeTexture);
        lst = null;
    }

    void resetSEINoise()
    {
        // The listener sits at the saw's start at depth 5, and gererCollision moves the emitter to
        // the hero each frame.
        seiNoise = XNAGame.GameInst.AudioManager.GetEnnScieSEI();
        noiseEmitter = new AudioEmitter();
        noiseListener = new AudioListener();
        noisePosition = new Vector3(PositionStart.X, PositionStart.Y, 5);
        noiseListener.Position = noisePosition;
        seiNoise.IsLooped = true;
        seiNoise.Apply3D(noiseListener, noiseEmitter);
    }

    public void Reset()
    {
        // Errors are swallowed so Reset still ends with a fresh sound instance, even after Unload
        // has nulled seiNoise.
        try
        {
            seiNoise.Stop();
            seiNoise.Dispose();
            seiNoise = null;
        }
        catch { }
        resetSEINoise();
    }

    public void Unload()
    {
        if (seiNoise != null)
        {
            try
            {
                seiNoise.Stop();
            }
            catch { }
            seiNoise.Dispose();
            seiNoise = null;
        }
    }

    public bool gererCollision(HeroManager hero, RectangleF heroRect)
    {
        frameNum++;
        // At 35 frames per cycle, frame 35 gives one full turn before radTo02PIRange is applied.
        cycleRad = MathH.radTo02PIRange(((float)frameNum / timePerCycle) * MathH.PI * 2);
        Vector3 heroPos = new Vector3(-hero.m_currentPos.X, -hero.m_currentPos.Y, 5);
        float diff, panDiff;
        // Respatialize the sound
        Vector3 r = heroPos - noisePosition;
        diff = r.Length();
        // Subtracting the saw's reach and clamping at zero makes any hero within that radius count
        // as distance 0.
        diff -= (PositionStart - PositionEnd).Length();
        if (diff < 0) diff = 0;

        if (seiNoise != null)
        {
            if (diff > 20)
            {
                drawScie = false;
                if (seiNoise.State == SoundState.Playing)
                    seiNoise.Pause();  // Max distance of random sound is 20 units, don't even bother with it yet
            }
            else
            {
                drawScie = true;
                // For example, diff 10 gives (1 - 0.5) * 0.25 = 0.125, and diff 0 gives the full
                // 0.25.
                seiNoise.Volume = MathH.clamp((1 - diff / 20) * 0.25f, 0, 0.25f);  // Max volume is 0.25 for random sounds
                noiseEmitter.Position = heroPos;
                panDiff = heroPos.X - noisePosition.X;
                // Pan is the horizontal share of the distance, kept within -1 to 1.
                seiNoise.Pan = MathH.clamp(panDiff / diff, -1, 1);
                if (seiNoise.State == SoundState.Stopped)
                    seiNoise.Play();
                if (seiNoise.State == SoundState.Paused)
                    seiNoise.Resume();
            }
        }
        // The hit circle is centred on the start point, 0.25 smaller than rayon; the method
        // returns false on every path.
        if (MathH.CircleRectangleCollide(new Vector2(Position.X, Position.Y), rayon - 0.25f, heroRect))
        {
            hero.Die();
        }
        return false;
    }

    void ConstructCube()
    {
        Model model = XNAGame.GameInst.editorData.EnnModel_Scie;
        OptimizedModelMatrix m = new OptimizedModelMatrix(model);
        Vector3 scale = new Vector3(scaling, scaling, 0.15f);
        lst = m.GenererListeCubeOptimize(OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GAMECUBE], scale, new Vector3(0, 0, 0));
    }
    
    public void Draw(GraphicsDevice device, BasicEffect cubeEffect, Matrix view, Matrix projection)
    {
        if (drawScie)
        {
            // Rotates about Z and then moves to the start point; World is reset afterwards so
            // later draws with this effect are unaffected.
            cubeEffect.World = Matrix.CreateRotationZ(-cycleRad) * Matrix.CreateTranslation(Position);
            m_drawManager.Draw(device, cubeEffect, view, projection);
            cubeEffect.World = Matrix.Identity;
        }
    }
}
