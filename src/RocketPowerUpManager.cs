/*
 * Runs one rocket-launcher pickup made of a base, a flag, a cannon and a rocket. Each part is
 * baked once into its own cube batch at an offset from the base. Each gererCollision call advances
 * any running rocket flight toward the world origin by a fixed fraction, ending in an explosion,
 * and then tests the hero rectangle. A hit launches the rocket. For the six checkpoint ids, a hit
 * also disables the pickup and moves the level start here. Draw uses the same state to hide the
 * flag and to aim and move the rocket.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using System.Collections.Generic;
using System;
public class RocketPowerUpManager
{
    //animation
    private static Vector3 RELPOS_FLAG_UP = new Vector3(-1f, 35f, 0);
    private static Vector3 RELPOS_FLAG_DOWN = new Vector3(-1f, 12f, 0);
    /// <summary>
    /// Offsets are in model units and are multiplied by scaling (1/6). For example, RELPOS_CANNON
    /// becomes (-1.667, 1, 2.667) from the base.
    /// </summary>
    private static Vector3 RELPOS_CANNON = new Vector3(-10f, 6f, 16f);
    private static Vector3 RELPOS_ROCKETSTART = new Vector3(-10f, 11f, 16f);
    private static Vector3 scaling = new Vector3(1f / 6f, 1f / 6f, 1f / 6f);
    
    //set per constructor
    private Texture2D cubeTexture;
    public VertexPositionNormalTexture[] _vertices;

    /// <summary>
    /// ConstructManagers reassigns this field four times, so after construction it holds the
    /// rocket's cube list.
    /// </summary>
    public List<OptimizedCube> lst = new List<OptimizedCube>();

    public int m_idxPowerUp;
    public Vector3 PositionBase;
    public Vector3 PositionCannon;
    public Vector3 PositionFlag;
    public Vector3 PositionRocket;

    private BatchCubeDrawManage_InGame m_baseDrawManager;

    private BatchCubeDrawManage_InGame m_flagDrawManager;
    private BatchCubeDrawManage_InGame m_cannonDrawManager;
    private BatchCubeDrawManage_InGame m_rocketDrawManager;

    public RectangleF colRect;

    public bool Active = true;
    /// <summary>
    /// The highest checkpoint number this instance has applied; -1 means none yet.
    /// </summary>
    private int currentCheckPoint = -1;

    //animation

    private float cannonRotX;
    private float cannonRotY;
    private bool m_isAnimatingRocket;
    private float rocketAnimationPercent;
    private Vector3 rocketStartPos;
    private Vector3 rocketAnimationVector;
    /// <summary>
    /// At 0.033 per call, progress passes 1 on the 31st call (31 × 0.033 = 1.023). The 1/50 step,
    /// used only by id 4734, takes about 50 calls.
    /// </summary>
    private float ROCKET_PERCENTPERFRAME = 0.033f;
    private float ROCKET5_PERCENTPERFRAME = 1f / 50f;

    public bool IceWallVisible = true;

    public RocketPowerUpManager(Texture2D pCubeTexture, int idxPowerUp, Vector3 position)
    {
        cubeTexture = pCubeTexture;
        m_idxPowerUp = idxPowerUp;
        PositionBase = position;

        // These positions must exist before ConstructManagers, which bakes each cube list at them.
        PositionCannon = PositionBase + RELPOS_CANNON * scaling;
        PositionFlag = PositionBase + RELPOS_FLAG_UP * scaling;
        PositionRocket = PositionBase + RELPOS_ROCKETSTART * scaling;

        float height = RELPOS_FLAG_UP.Y * scaling.Y;
        // The hit box starts at base + (0.8, 1), is 0.2 wide and is 35/6 + 0.8 ≈ 6.63 tall.
        colRect = new RectangleF(PositionBase.X + 0.8f, PositionBase.Y + 1f, 0.2f, height + 0.8f);
        ConstructManagers(pCubeTexture);



        // The target is the origin, so shootVector is just -PositionCannon and the rocket flies
        // from its start to (0, 0, 0).
        Vector3 targetPosition = new Vector3();
        Vector3 shootVector = targetPosition - PositionCannon;

        cannonRotX = MathH.DistanceToRadiant(shootVector.Z, shootVector.Y);
        cannonRotY = MathH.DistanceToRadiant(shootVector.Z, shootVector.X);

        rocketStartPos = PositionRocket;
        rocketAnimationVector = targetPosition - rocketStartPos;
    }

    //returns isCheckpoint
    public bool gererCollision(RectangleF heroRect)
    {
        if (m_isAnimatingRocket)
        {
            if (m_idxPowerUp == 4734)
            {
                rocketAnimationPercent += ROCKET5_PERCENTPERFRAME;
            }
            else
            {
                rocketAnimationPercent += ROCKET_PERCENTPERFRAME;
            }

            // Past 1, three big red bursts are spawned, two of them jittered by up to 3 in X and
            // Y. PositionRocket keeps its last interpolated point.
            if (rocketAnimationPercent > 1)
            {
                m_isAnimatingRocket = false;
                XNAGame.GameInst.CurrentGameLevel._bigRedParticleManager.AddPowerUpPickupParticles(PositionRocket + new Vector3(MathH.RandomFloat(-3, 3), MathH.RandomFloat(-3, 3), 0), ParticleManager.PARTICLESPEED_BIGEXPLOSION);
                XNAGame.GameInst.CurrentGameLevel._bigRedParticleManager.AddPowerUpPickupParticles(PositionRocket + new Vector3(MathH.RandomFloat(-3, 3), MathH.RandomFloat(-3, 3), 0), ParticleManager.PARTICLESPEED_BIGEXPLOSION);
                XNAGame.GameInst.CurrentGameLevel._bigRedParticleManager.AddPowerUpPickupParticles(PositionRocket, ParticleManager.PARTICLESPEED_BIGEXPLOSION);
                XNAGame.GameInst.AudioManager.PlayCheckPointMissileExplosion();
                //Boom
            }
            else
            {
                // The rocket moves by linear interpolation; at 0.5 it sits halfway along
                // rocketAnimationVector. Ten smoke particles are added each call.
                PositionRocket = rocketStartPos + Vector3.Multiply(rocketAnimationVector, rocketAnimationPercent);
                AddRocketParticle();
                AddRocketParticle();
                AddRocketParticle();
                AddRocketParticle();
                AddRocketParticle();



                AddRocketParticle();
                AddRocketParticle();
                AddRocketParticle();
                AddRocketParticle();
                AddRocketParticle();
            }
        }

        // Any hit plays the missile sound, spawns yellow particles and launches the rocket. Ids
        // other than 4729 to 4734 keep Active set and return false.
        if (Active && colRect.Intersects(heroRect))
        {
            XNAGame.GameInst.AudioManager.PlayCheckPointMissile();
            if (m_idxPowerUp != 4734) XNAGame.GameInst.AudioManager.PlayCheckPointSound();
            XNAGame.GameInst.CurrentGameLevel._yellowParticleManager.AddPowerUpPickupParticles(PositionFlag + new Vector3(-1, -0.66f, 0), ParticleManager.PARTICLESPEED_POWERUP);
            m_isAnimatingRocket = true;
            if (this.m_idxPowerUp == 4729)
            {
                Active = false;

                // currentCheckPoint starts at -1 and Active is cleared here, so this test passes
                // on the instance's only accepted hit. The start is stored negated and 0.01 lower,
                // so a base of (12, 3, 0) gives (-12, -3.01).
                if (currentCheckPoint < 0)
                {
                    currentCheckPoint = 0;
                    XNAGame.GameInst.CurrentGameLevel.m_startPos = new Vector2(-PositionBase.X, -PositionBase.Y - 0.01f);
                }
                return true;
            }
            else if (this.m_idxPowerUp == 4730)
            {
                Active = false;

                if (currentCheckPoint < 1)
                {
                    currentCheckPoint = 1;
                    XNAGame.GameInst.CurrentGameLevel.m_startPos = new Vector2(-PositionBase.X, -PositionBase.Y - 0.01f);
                }
                return true;
            }
            else if (this.m_idxPowerUp == 4731)
            {
                Active = false;

                if (currentCheckPoint < 2)
                {
                    currentCheckPoint = 2;
                    XNAGame.GameInst.CurrentGameLevel.m_startPos = new Vector2(-PositionBase.X, -PositionBase.Y - 0.01f);
                }
                return true;
            }
            else if (this.m_idxPowerUp == 4732)
            {
                Active = false;

                if (currentCheckPoint < 3)
                {
                    currentCheckPoint = 3;
                    XNAGame.GameInst.CurrentGameLevel.m_startPos = new Vector2(-PositionBase.X, -PositionBase.Y - 0.01f);
                }
                return true;
            }
            else if (this.m_idxPowerUp == 4733)
            {
                Active = false;

                if (currentCheckPoint < 4)
                {
                    currentCheckPoint = 4;
                    XNAGame.GameInst.CurrentGameLevel.m_startPos = new Vector2(-PositionBase.X, -PositionBase.Y - 0.01f);
                }
                return true;
            }
            else if (this.m_idxPowerUp == 4734)
            {
                Active = false;

                if (currentCheckPoint < 5)
                {
                    currentCheckPoint = 5;
                    XNAGame.GameInst.CurrentGameLevel.m_startPos = new Vector2(-PositionBase.X, -PositionBase.Y - 0.01f);
                }
                return true;
            }
        }
        return false;
    }

    void AddRocketParticle()
    {
        // Smoke moves opposite the flight with length 0.05, then gets jitter of up to 0.05 in X
        // and Z and 0.02 in Y.
        Vector3 particleFlyVector = -rocketAnimationVector;
        particleFlyVector.Normalize();
        particleFlyVector *= 0.05f;
        particleFlyVector += new Vector3(MathH.RandomFloat(-0.05f, 0.05f), MathH.RandomFloat(-0.02f, 0.02f), MathH.RandomFloat(-0.05f, 0.05f));
        XNAGame.GameInst.CurrentGameLevel._greyParticleManager.AddParticle(PositionRocket, particleFlyVector, MathH.RandomInt(20, 40));
    }

    private void ConstructManagers(Texture2D pCubeTexture)
    {
        // Each part model becomes an optimised cube list at its part's position, using the
        // game-cube setup and 1/6 scaling, with its own draw manager.
        Model model = XNAGame.GameInst.editorData.PowerUpModel_RL_Base;
        OptimizedModelMatrix matrix = new OptimizedModelMatrix(model);
        lst = matrix.GenererListeCubeOptimize(OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GAMECUBE], scaling, PositionBase);
        m_baseDrawManager = new BatchCubeDrawManage_InGame(lst, pCubeTexture);

        model = XNAGame.GameInst.editorData.PowerUpModel_RL_Flag;
        matrix = new OptimizedModelMatrix(model);
        lst = matrix.GenererListeCubeOptimize(OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GAMECUBE], scaling, PositionFlag);
        m_flagDrawManager = new BatchCubeDrawManage_InGame(lst, pCubeTexture);

        model = XNAGame.GameInst.editorData.PowerUpModel_RL_Cannon;
        matrix = new OptimizedModelMatrix(model);
        lst = matrix.GenererListeCubeOptimize(OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GAMECUBE], scaling, PositionCannon);
        m_cannonDrawManager = new BatchCubeDrawManage_InGame(lst, pCubeTexture);

        model = XNAGame.GameInst.editorData.PowerUpModel_RL_Rocket;
        matrix = new OptimizedModelMatrix(model);
        lst = matrix.GenererListeCubeOptimize(OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GAMECUBE], scaling, PositionRocket);
        m_rocketDrawManager = new BatchCubeDrawManage_InGame(lst, pCubeTexture);
    }

    public void Draw(GraphicsDevice device, BasicEffect cubeEffect, Matrix view, Matrix projection)
    {
        // The base is always drawn, and the flag vanishes once a hit clears Active.
        m_baseDrawManager.Draw(device, cubeEffect, view, projection);

        if (Active)
            m_flagDrawManager.Draw(device, cubeEffect, view, projection);


        // The cubes already sit at world positions, so the cannon is moved to the origin, rotated
        // and moved back, applied left to right.
        cubeEffect.World = Matrix.CreateTranslation(-PositionCannon) * Matrix.CreateRotationX(-cannonRotX) * Matrix.CreateRotationY(cannonRotY) * Matrix.CreateTranslation(PositionCannon);
        m_cannonDrawManager.Draw(device, cubeEffect, view, projection);
        if (m_isAnimatingRocket)
        {
            // The rocket rotates about its baked start point, then is placed at PositionRocket so
            // it keeps the cannon's aim while it travels.
            cubeEffect.World = Matrix.CreateTranslation(-rocketStartPos) * Matrix.CreateRotationX(-cannonRotX) * Matrix.CreateRotationY(cannonRotY) * Matrix.CreateTranslation(PositionRocket);
            m_rocketDrawManager.Draw(device, cubeEffect, view, projection);
        }
        // World is reset so later users of the shared cubeEffect draw untransformed.
        cubeEffect.World = Matrix.Identity;
    }
}
