/*
 * Runs one wind-blower hazard in a level. It is built from a marked cell in the level's cube
 * matrix and blows along one axis toward an end marker. It kills the hero on contact with its
 * mouth and pushes the hero while inside its blowing area. The constructor reads and clears both
 * marker cells, fixes the direction, rectangles and test points, starts a looped positional sound
 * and builds a cube model that it hands to a draw manager. gererCollision is the per-frame step:
 * it advances the spin angle, drives the sound, particles and a visibility flag from the hero's
 * distance, and applies death or force. Draw renders the spinning model using that angle and flag.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework.Audio;

public class EnnWind
{
    private const float DIAMETRE_CUBE = 36.0f;
    /// <summary>
    /// Radius the model is authored at; scaling divides the hazard radius by it, so 2.5 / 18
    /// shrinks the model to about 0.139 of its size.
    /// </summary>
    private const float RAYON_CUBE = 18.0f;
    private const float POWER = .025f;

    private Texture2D cubeTexture;

    public VertexPositionNormalTexture[] _vertices;
    public List<OptimizedCube> lst = new List<OptimizedCube>();

    // line declaration
    public Vector2 PositionCenter = Vector2.Zero;
    /// <summary>
    /// Vector from the mouth to the end of the wind, two units per matrix cell crossed;
    /// DirectionUnit is its normalized form.
    /// </summary>
    public Vector2 Direction;
    public Vector2 DirectionUnit;

    private float scaling = 1.0f;

    public float DirectionLength;

    private BatchCubeDrawManage_InGame m_drawManager;

    private AudioEmitter noiseEmitter = new AudioEmitter();
    private AudioListener noiseListener = new AudioListener();

    /// <summary>
    /// One-unit-thick strip across the mouth; touching it kills the hero.
    /// </summary>
    public RectangleF colRect;

    private int frameNum;

    private float resetRot;

    private Vector3 resetPosition;

    private float DEGREE_TRAPEZE = .1f * MathH.PI * .5f;

    private Vector2 p1 = Vector2.Zero;
    private Vector2 p2 = Vector2.Zero;
    private Vector2 p3 = Vector2.Zero;
    private Vector2 p4 = Vector2.Zero;

    private int timePerCycle;

    private float offSetRad;
    private Vector3 amplitude;

    private float cycleRad;

    private bool Active;

    /// <summary>
    /// Area in front of the mouth where the hero is pushed, running DirectionLength along the wind
    /// and narrowed by half a unit on each side across it.
    /// </summary>
    private RectangleF maxWindPowerRect = RectangleF.Empty;

    private float rayon;

    private SoundEffectInstance seiNoise;
    private Vector3 noisePosition;

    private float dxMult, dyMult;

    /// <summary>
    /// Start, middle and end of the wind column at depth 5; wind particles are spawned while the
    /// hero is within 30 units of any of them.
    /// </summary>
    private Vector3 pTest1;
    private Vector3 pTest2;
    private Vector3 pTest3;

    private bool drawWind = true;

    private int inactiveFrameCount;

    public EnnWind(Texture2D pCubeTexture, Vector2 centerPos, CubeInfo[,,] matrix)
    {
        cubeTexture = pCubeTexture;


        PositionCenter = centerPos;

        int i = (int)PositionCenter.X;
        int j = (int)PositionCenter.Y;
        int k = (int)E_CubeType.OBJECT_CUBE_START_INDEX;
        rayon = 2.5f;
        // The side of the starting cell that holds a special CID decides the direction. Sides are
        // checked left, top, right, bottom, and only the first match is used.
        if (matrix[i, j, k].leftCID >= modConst.IDXSPECIALOFFSET)
        {
            int a=i;
            int nb = 0;
            // Walks left until a cell whose right CID is 4750, then clears that end cell; the walk
            // has no bound of its own, so the marker must lie in that row. With the marker three
            // cells left, a = i - 3, nb = -6 and Direction is (-6, 0).
            do
            {
                a--;
            }
            while (matrix[a, j, k].rightCID != 4750);
            matrix[a, j, k] = new CubeInfo(-1);
            nb = (a - i) * 2;


            Direction = new Vector2(nb, 0.0f);
            DirectionLength = Direction.Length();
            DirectionUnit = Direction;
            DirectionUnit.Normalize();


            // p1 and p2 are the mouth corners one unit from the centre on the blowing side; the
            // push area starts at p1.X and extends DirectionLength toward negative X.
            PositionCenter.X += 1.25f;
            PositionCenter.Y += 0.5f;

            colRect = new RectangleF(PositionCenter.X, PositionCenter.Y - rayon, 1, rayon * 2);

            p1 = new Vector2(PositionCenter.X - 1, PositionCenter.Y - rayon);
            p2 = new Vector2(PositionCenter.X - 1, PositionCenter.Y + rayon);

            maxWindPowerRect = new RectangleF(p1.X - DirectionLength, p1.Y, DirectionLength, rayon * 2);

            dxMult = 1.0f;dyMult = 0.0f;
        }
        else if (matrix[i, j, k].topCID >= modConst.IDXSPECIALOFFSET)
        {
            int a = j;
            int nb = 0;
            // Same search upward in the second index; nb is positive here, so the wind points
            // toward positive Y.
            do
            {
                a++;
            }
            while (matrix[i, a, k].bottomCID != 4750);
            matrix[i, a, k] = new CubeInfo(-1);
            nb = (a - j) * 2;

            Direction = new Vector2(0.0f, nb);
            DirectionLength = Direction.Length();
            DirectionUnit = Direction;
            DirectionUnit.Normalize();

            PositionCenter.X += 0.5f;
            PositionCenter.Y -= 0.25f;

            colRect = new RectangleF(PositionCenter.X - rayon, PositionCenter.Y - 1, rayon * 2, 1);

            p1 = new Vector2(PositionCenter.X - rayon, PositionCenter.Y + 1);
            p2 = new Vector2(PositionCenter.X + rayon, PositionCenter.Y + 1);

            maxWindPowerRect = new RectangleF(p1.X, p1.Y, rayon * 2, DirectionLength);

            dxMult = 0.0f; dyMult = 1.0f;
        }
        else if (matrix[i, j, k].rightCID >= modConst.IDXSPECIALOFFSET)
        {
            int a = i;
            int nb = 0;
            // a grows, so i - a is negative and -nb makes the X direction positive.
            do
            {
                a++;
            }
            while (matrix[a, j, k].leftCID != 4750);
            matrix[a, j, k] = new CubeInfo(-1);
            nb = (i - a) * 2;


            Direction = new Vector2(-nb, 0.0f);
            DirectionLength = Direction.Length();
            DirectionUnit = Direction;
            DirectionUnit.Normalize();

            PositionCenter.Y += 0.5f;
            PositionCenter.X -= 0.25f;

            colRect = new RectangleF(PositionCenter.X - 1, PositionCenter.Y - rayon, 1, rayon * 2);

            p1 = new Vector2(PositionCenter.X + 1, PositionCenter.Y - rayon);
            p2 = new Vector2(PositionCenter.X + 1, PositionCenter.Y + rayon);

            maxWindPowerRect = new RectangleF(p1.X, p1.Y, DirectionLength, rayon * 2);

            dxMult = 1.0f; dyMult = 0.0f;
        }
        else if (matrix[i, j, k].bottomCID >= modConst.IDXSPECIALOFFSET)
        {
            int a = j;
            int nb = 0;
            // a shrinks, so j - a is positive and Direction points toward negative Y.
            do
            {
                a--;
            }
            while (matrix[i, a, k].topCID != 4750);
            matrix[i, a, k] = new CubeInfo(-1);
            nb = (j - a) * 2;


            Direction = new Vector2(0.0f, -nb);
            DirectionLength = Direction.Length();
            DirectionUnit = Direction;
            DirectionUnit.Normalize();

            PositionCenter.X += 0.5f;
            PositionCenter.Y += 1.25f;

            colRect = new RectangleF(PositionCenter.X - rayon, PositionCenter.Y, rayon * 2, 1);

            p1 = new Vector2(PositionCenter.X - rayon, PositionCenter.Y - 1);
            p2 = new Vector2(PositionCenter.X + rayon, PositionCenter.Y - 1);

            maxWindPowerRect = new RectangleF(p1.X, p1.Y - DirectionLength, rayon * 2, DirectionLength);

            dxMult = 0.0f; dyMult = 1.0f;
        }
        // The origin cell is cleared last, after whichever branch read it.
        matrix[i, j, k] = new CubeInfo(-1);

        pTest1 = new Vector3(PositionCenter.X, PositionCenter.Y, 5);
        pTest2 = new Vector3(PositionCenter.X + Direction.X * .5f, PositionCenter.Y + Direction.Y * .5f, 5);
        pTest3 = new Vector3(PositionCenter.X + Direction.X, PositionCenter.Y + Direction.Y, 5);

        // Narrow the push area across the wind: for vertical wind the width rayon * 2 = 5 becomes
        // 4, starting half a unit further right.
        if (Direction.X == 0)
        {
            maxWindPowerRect.X += .5f;
            maxWindPowerRect.Width -= 1.0f;
        }
        else
        {
            maxWindPowerRect.Y +=.5f;
            maxWindPowerRect.Height -= 1.0f;
        }

        scaling = rayon / RAYON_CUBE;

        // 35 frames per full spin of the model.
        timePerCycle = 35;

        resetSEINoise();

        ConstructCube();
        // The cube list is only needed to build the draw manager and is dropped afterwards.
        m_drawManager = new BatchCubeDrawManage_InGame(lst, pCubeTexture);
        lst = null;
    }

    /// <summary>
    /// Fetches a fresh sound instance and places the listener at the hazard; gererCollision later
    /// moves the emitter to the hero.
    /// </summary>
    private void resetSEINoise()
    {
        seiNoise = XNAGame.GameInst.AudioManager.GetEnnScieSEI();
        noiseEmitter = new AudioEmitter();
        noiseListener = new AudioListener();
        noisePosition = new Vector3(PositionCenter.X, PositionCenter.Y, 5);

        noiseListener.Position = noisePosition;

        if (seiNoise != null)
        {
            seiNoise.IsLooped = true;
            seiNoise.Apply3D(noiseListener, noiseEmitter);
        }
    }


    /// <summary>
    /// Stop and Dispose are wrapped so a null or already disposed instance does not abort the
    /// reset; the sound is then fetched again.
    /// </summary>
    public void Reset()
    {
        try
        {
            seiNoise.Stop();
            seiNoise.Dispose();            
            seiNoise = null;
        }
        catch (Exception e)
        {

        }
        resetSEINoise();
    }

    /// <summary>
    /// Unlike Reset, only Stop is guarded here and no new sound is fetched.
    /// </summary>
    public void Unload()
    {
        if (seiNoise != null)
        {
            try
            {
                seiNoise.Stop();
            }
            catch (Exception e)
            {
            }
            seiNoise.Dispose();
            seiNoise = null;
        }
    }

    public bool gererCollision(HeroManager hero, RectangleF heroRect)
    {
        // Each call advances one frame; the spin angle makes one full turn every 35 calls.
        frameNum++;
        cycleRad = MathH.radTo02PIRange((float)(frameNum) / (float)timePerCycle * MathH.PI * 2.0f);

        // m_currentPos is negated, here and in the push step below, to compare it with
        // PositionCenter.
        Vector3 heroVector = new Vector3(-hero.m_currentPos.X, -hero.m_currentPos.Y, 5);

        float dC = (heroVector - noisePosition).Length();
        float dCTest1 = (heroVector - pTest1).Length();
        float dCTest2 = (heroVector - pTest2).Length();
        float dCTest3 = (heroVector - pTest3).Length();

        if (dC < 0) dC = 0;
        if (seiNoise != null)
        {
            // Past 20 units the sound pauses and the model is not drawn; drawWind is only updated
            // while a sound instance exists.
            if (dC > 20)
            {
                drawWind = false;
                if (seiNoise.State == SoundState.Playing)
                    seiNoise.Pause();
            }
            else
            {    
                drawWind = true;
                // Volume falls linearly from 0.25 at the hazard to 0 at 20 units; at dC = 10 it is
                // (1 - 0.5) * 0.25 = 0.125. Pan is the horizontal offset over the distance, so a
                // hero straight to the side pans fully.
                seiNoise.Volume = MathH.clamp((1.0f - (dC / 20.0f)) * .25f, 0, .25f);
                noiseEmitter.Position = heroVector;
                float dx = heroVector.X - noisePosition.X;

                float panMax = 1;
                seiNoise.Pan = MathH.clamp(dx / dC, -panMax, panMax);

                if (seiNoise.State == SoundState.Stopped)
                    seiNoise.Play();
                if (seiNoise.State == SoundState.Paused)
                    seiNoise.Resume();
            }
        }

        // A particle is added on every call while the hero is in range, into the vertical or
        // horizontal manager according to the wind axis.
        if (dCTest1 < 30 || dCTest2 < 30 || dCTest3 < 30)
        {
            if (DirectionUnit.X == 0)
            {
                XNAGame.GameInst.CurrentGameLevel._verticalColoredParticleManager.AddWindParticle(PositionCenter, DirectionUnit, rayon, Direction.Length());
            }
            else
            { XNAGame.GameInst.CurrentGameLevel._horizontalColoredParticleManager.AddWindParticle(PositionCenter, DirectionUnit, rayon, Direction.Length()); }
        }


        // The mouth check comes first, so a hero touching the strip is killed and not pushed.
        if (colRect.Intersects(heroRect))
        {
            hero.Die();
        }
        else
        {
            RectangleF intersection;
            bool isIntersecting = RectangleF.Intersection(heroRect, maxWindPowerRect, out intersection);
            if (isIntersecting)
            {
                float dx = -hero.m_currentPos.X - PositionCenter.X;
                float dy = -hero.m_currentPos.Y - PositionCenter.Y;

                float dCombined = Math.Abs(dx) * dxMult + Math.Abs(dy) * dyMult;
                float power = (this.Direction.Length() - dCombined) / this.Direction.Length() * POWER;

                float minimum = .66f;
                float min2 = 1.0f - minimum;

                if (dxMult == 0.0f)
                {
                    power *= (rayon * minimum + (rayon * min2 - Math.Abs(dx) * min2)) / rayon;
                }
                else
                    power *= (rayon * minimum + (rayon * min2 - Math.Abs(dy) * min2)) / rayon;

                power = .03f;

                // The push is scaled by the share of the hero's rectangle inside the push area: a
                // 1 by 2 hero with a 0.5 by 2 overlap gets half, 0.015 out of 0.03.
                float coefIntersect = intersection.Width * intersection.Height / (heroRect.Width * heroRect.Height);

                power *= coefIntersect;

                // The force follows the wind's unit direction; every path of this method returns
                // false.
                hero.ApplyForce(power * DirectionUnit.X, power * DirectionUnit.Y);
                return false;
            }

        }
        return false;
    }

    private void ConstructCube()
    {
        Model model = XNAGame.GameInst.editorData.EnnModel_Scie;

        OptimizedModelMatrix modelMatrix = new OptimizedModelMatrix(model);

        Vector3 scale = new Vector3(scaling, scaling, .15f);
        lst = modelMatrix.GenererListeCubeOptimize(OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GAMECUBE], scale, new Vector3(0, 0, 0));
    }

    public void Draw(GraphicsDevice device, BasicEffect cubeEffect, Matrix view, Matrix projection)
    {
        if (drawWind)
        {
            // The model is turned to lie along the wind, then spun about the wind axis by
            // cycleRad, reversed for negative directions; with a zero Direction it stays
            // unrotated.
            Matrix wor = Matrix.Identity;
            if (Direction.X > 0)
            {
                wor = Matrix.CreateRotationY(MathH.PI * -.5f) * Matrix.CreateRotationX(cycleRad) ;
            }
            else if (Direction.X < 0)
            {

                wor = Matrix.CreateRotationY(MathH.PI * .5f)  * Matrix.CreateRotationX(-cycleRad) ;
            }
            else if (Direction.Y > 0)
            {
                wor = Matrix.CreateRotationX(MathH.PI * .5f) * Matrix.CreateRotationY(cycleRad) ;
            }
            else if (Direction.Y < 0)
            {
                wor = Matrix.CreateRotationX(-MathH.PI * .5f)  * Matrix.CreateRotationY(-cycleRad) ;
            }
            // Placed at the hazard centre at depth 5, the same depth as the sound and the test
            // points.
            cubeEffect.World = wor * Matrix.CreateTranslation(new Vector3(PositionCenter.X, PositionCenter.Y, 5));

            m_drawManager.Draw(device, cubeEffect, view, projection);

            // World is reset so later draws with this effect are not moved to the hazard.
            cubeEffect.World = Matrix.Identity;
        }
    }
}
