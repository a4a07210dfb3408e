/*
 * Runs the end-of-level camera and model animation as a per-tick state machine. Stage 0 follows
 * the rocket, stage 1 spawns explosion particles around it, stages 2 to 4 glide the model and
 * camera toward fixed targets while sliding the level-complete panels in, and stage 5 holds still.
 * Each stage counts ticks in frameNum and resets it to zero when it hands over. The stage blocks
 * are plain ifs, so the next stage also runs in the tick that switches to it. Tick works on the
 * private core vectors and copies them to the public ModelPosition and CameraPosition before
 * adding shake, so shake never builds up across ticks.
 */
using System;
using Microsoft.Xna.Framework;

public class EndOfLevelManager
{
    /// <summary>
    /// Cleared once the stage 1 explosion has run its 15 frames.
    /// </summary>
    public bool DrawCubes = true;

    /// <summary>
    /// Screen X of the two level-complete panels; stage 4 moves the back panel from -1280 to 0 and
    /// the front panel from 1280 to 0.
    /// </summary>
    public float levelComplete_BackX = 1280f;
    public float levelComplete_FrontX = 1280f;

    /// <summary>
    /// Each stage's camera Z formula starts at the previous stage's constant plus 50; for example,
    /// stage 2 runs from 34 toward -60.
    /// </summary>
    private const float ETAPE0_CAMERA_Z = -16;
    private const float ETAPE3_CAMERA_Z = -60;
    private const float ETAPE4_CAMERA_Z = -80;
    private const float ETAPE5_CAMERA_Z = -210;

    private const float ETAPE1_MODEL_FINAL_X = 50f;
    private const float ETAPE1_MODEL_FINAL_Y = 170f;
    private const float ETAPE3_MODEL_FINAL_Y = 45f;
    private const float ETAPE4_MODEL_FINAL_Y = 120f;

    RocketPowerUpManager m_rocketPOWManager;

    Vector3 ModelPositionCore;
    Vector3 CameraPositionCore;

    public Vector3 ModelPosition;
    public Vector3 CameraPosition;
    public Matrix WorldMatrix;
    public bool DrawLevelComplete;

    int etape = 0;
    int frameNum = 0;

    /// <summary>
    /// Start point of the current glide, captured when stages 2 and 3 begin, so the interpolation
    /// runs from a fixed origin rather than from the moving position.
    /// </summary>
    float etape1_modelX;
    float etape1_modelY;

    public EndOfLevelManager(RocketPowerUpManager rocketPOWManager)
    {
        m_rocketPOWManager = rocketPOWManager;
        WorldMatrix = Matrix.Identity;

        // Music and one of the two level-complete sounds start as soon as the manager is
        // constructed.
        XNAGame.GameInst.AudioManager.PlayMusicLevelComplete();

        if (XNAGame.GameInst.CurrentGameLevel.m_levelNum == 8)
        {
            XNAGame.GameInst.AudioManager.PlayLevelComplete_Scary();
        }
        else
        {
            XNAGame.GameInst.AudioManager.PlayLevelComplete_Yeah();
        }
    }

    public void Tick()
    {
        if (etape == 0)
        {
            // In stage 0 the model follows the rocket every tick, and the camera stays 16 units
            // behind it on Z.
            frameNum++;

            ModelPositionCore = m_rocketPOWManager.PositionRocket;
            CameraPositionCore = new Vector3(m_rocketPOWManager.PositionRocket.X, m_rocketPOWManager.PositionRocket.Y, m_rocketPOWManager.PositionRocket.Z + ETAPE0_CAMERA_Z);

        }

        if (etape == 1)
        {
            frameNum++;

            // Fast finish adds 2 more per tick, so frameNum grows by 3 and every stage runs three
            // times quicker; stage 1 ends after 5 ticks instead of 15.
            if (XNAGame.GameInst.CurrentGameLevel.m_isFinishingLevelFAST)
            {
                frameNum += 2;
            }

            if (frameNum >= 15)
            {
                etape = 2;
                frameNum = 0;

                DrawCubes = false;

                etape1_modelX = ModelPositionCore.X;
                etape1_modelY = ModelPositionCore.Y;
            }
            else
            {
                // Particle size grows with the square root of frameNum: 2·√4 = 4 at frame 4, about
                // 7.5 at frame 14.
                XNAGame.GameInst.CurrentGameLevel._bigRedParticleManager.AddRocketExplosionParticles(ModelPositionCore + new Vector3(MathH.RandomFloat(-23f, 23f), MathH.RandomFloat(-18f, 18f), 0), 1f * (float)Math.Sqrt(frameNum) * 2);
            }
        }
        if (etape == 2)
        {
            frameNum++;

            if (XNAGame.GameInst.CurrentGameLevel.m_isFinishingLevelFAST)
            {
                frameNum += 2;
            }

            // Linear glide over 50 frames from the captured point to (50, 170), reaching the
            // halfway point at frame 25; camera X and Y are pinned to the model.
            float difX = ETAPE1_MODEL_FINAL_X - etape1_modelX;
            float difY = ETAPE1_MODEL_FINAL_Y - etape1_modelY;

            ModelPositionCore.X = etape1_modelX + difX * (frameNum / 50f);
            ModelPositionCore.Y = etape1_modelY + difY * (frameNum / 50f);

            CameraPositionCore.X = ModelPositionCore.X;
            CameraPositionCore.Y = ModelPositionCore.Y;


            if (frameNum >= 50)
            {
                etape = 3;
                frameNum = 0;

                etape1_modelX = ModelPositionCore.X;
                etape1_modelY = ModelPositionCore.Y;
            }
            else
            {
                float dif = ETAPE3_CAMERA_Z - ETAPE0_CAMERA_Z;
                // Z = 34 - 44·f/50, so 12 at frame 25; on the tick that reaches 50 this branch is
                // skipped, and stage 3 sets Z in the same tick.
                CameraPositionCore.Z = (ETAPE0_CAMERA_Z + 50) + dif * (frameNum / 50f);
            }
        }
        if (etape == 3)
        {
            frameNum++;

            if (XNAGame.GameInst.CurrentGameLevel.m_isFinishingLevelFAST)
            {
                frameNum += 2;
            }

            if (frameNum >= 300)
            {
                etape = 4;
                frameNum = 0;


                // Set once stage 3's 300 frames end, and never cleared here.
                DrawLevelComplete = true;
            }
            else
            {
                float dif = ETAPE4_CAMERA_Z - ETAPE3_CAMERA_Z;
                // Camera Z = -10 - 20·f/300, while the model's Y moves from the stage 2 end point
                // (Y 170) to 45.
                CameraPositionCore.Z = (ETAPE3_CAMERA_Z + 50) + dif * (frameNum / 300f);

                float dif2 = ETAPE3_MODEL_FINAL_Y - etape1_modelY;
                ModelPositionCore.Y = etape1_modelY + dif2 * (frameNum / 300f);

                CameraPositionCore.Y = ModelPositionCore.Y;
            }
        }
        if (etape == 4)
        {
            frameNum++;

            if (XNAGame.GameInst.CurrentGameLevel.m_isFinishingLevelFAST)
            {
                frameNum += 2;
            }

            // Clamped so the exact == 30 test below is still met when fast mode jumps past 30; for
            // example, 29 + 3 = 32 becomes 30.
            if (frameNum > 30) frameNum = 30;

            float difX = ETAPE5_CAMERA_Z - ETAPE4_CAMERA_Z;
            // Over 30 frames the camera Z goes from -30 to -160 and the model Y from 45 to 120,
            // the world shifts +70 on X (difWX is negated), and both panels reach X 0.
            CameraPositionCore.Z = (ETAPE4_CAMERA_Z + 50) + difX * (frameNum / 30f);

            float difY = ETAPE4_MODEL_FINAL_Y - ETAPE3_MODEL_FINAL_Y;
            float difWX = -70f;

            ModelPositionCore.Y = ETAPE3_MODEL_FINAL_Y + difY * (frameNum / 30f);

            CameraPositionCore.Y = ModelPositionCore.Y;
            WorldMatrix = Matrix.CreateTranslation(new Vector3(-difWX * (frameNum / 30f), 0,0));

            
            float dif = -1280;
            levelComplete_FrontX = 1280 + dif * (frameNum / 30f);

            dif = 1280;
            levelComplete_BackX = -1280 + dif * (frameNum / 30f);

            if (frameNum == 30)
            {
                etape = 5;
                frameNum = 0;

                // Tells the level the animation is over; stage 5 has no block, so every value
                // stays frozen from here.
                XNAGame.GameInst.CurrentGameLevel.m_endOfLevelAnimFinished = true;
            }
        }

        // Copies are taken before the shake below, so the offsets affect only the public values
        // and the core path stays smooth.
        ModelPosition = ModelPositionCore;
        CameraPosition = CameraPositionCore;

        if (etape == 0)
        {
            float angle = frameNum / 50f * MathH.PI * 2;
            // Amplitude rises linearly to 10 at frame 25 and falls back to 0 at 50; frame 10 gives
            // (25-15)/25·10 = 4. The angle makes one full circle every 50 frames.
            float amp = ((25 - (Math.Abs(25 - frameNum))) / 25f) * 10;
            CameraPosition.X += (float)Math.Cos(angle) * amp;
            CameraPosition.Y += (float)Math.Sin(angle) * amp;
        }

        if (etape == 1)
        {
            // Full ±3 random jitter on every axis while the explosion plays.
            CameraPosition.X += MathH.RandomFloat(-3f, 3f);
            CameraPosition.Y += MathH.RandomFloat(-3f, 3f);
            CameraPosition.Z += MathH.RandomFloat(-3f, 3f);
        }
        if (etape == 2)
        {
            // Jitter fades out over the first 30 frames of the glide: frame 15 gives 0.5, and
            // frame 30 and later give 0.
            float amp = (30 - frameNum) / 30f;
            if (frameNum > 30) amp = 0;

            CameraPosition.X += amp * MathH.RandomFloat(-3f, 3f);
            CameraPosition.Y += amp * MathH.RandomFloat(-3f, 3f);
            CameraPosition.Z += amp * MathH.RandomFloat(-3f, 3f);
        }
    }
}
