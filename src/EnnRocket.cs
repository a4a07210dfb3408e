/*
 * Models a homing rocket enemy drawn from cubes. It waits at its start point until the hero
 * crosses a sight line along its heading. From then on, each gererCollision call steers it toward
 * the hero, moves it, emits smoke, and ends it on hitting a block or after 300 calls. The same
 * call also tests contact with the hero, which kills the hero and explodes the rocket. Draw
 * renders the model until the explosion, and Reset restores the state left by the constructor.
 */
#region using

using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

#endregion

public class EnnRocket
{
    /// <summary>
    /// Units moved along rot per active call. The fast variant doubles the speed and turns half
    /// again as fast.
    /// </summary>
    const float SPEED_NORMAL = 0.15f;
    const float TURN_SPEED_NORMAL = 0.03f;

    const float SPEED_FAST = 0.30f;
    const float TURN_SPEED_FAST = 0.045f;

    /// <summary>
    /// Per-instance speed and turn step, switched to the fast values in the constructor when fast
    /// is set.
    /// </summary>
    float SPEED = SPEED_NORMAL;
    float TURN_SPEED = TURN_SPEED_NORMAL;

    /// <summary>
    /// Length of the sight line cast from the rocket along rot. The hero touching this line
    /// activates the rocket.
    /// </summary>
    public const float DETECTION_RANGE = 12;
    #region Field Region
    Texture2D cubeTexture;
    /// <summary>
    /// Filled by ConstructCube, handed to the draw manager, then set to null, so it is null after
    /// construction.
    /// </summary>
    public List<OptimizedCube> lst = new List<OptimizedCube>();
    public VertexPositionNormalTexture[] _vertices;
    public Vector3 Position;
    public float rot;
    public bool Active;
    public bool Exploded;
    /// <summary>
    /// Counts active calls, and 300 detonates the rocket. A normal rocket therefore flies at most
    /// 300 × 0.15 = 45 units, and a fast one 90.
    /// </summary>
    int flyTime = 0;
    BatchCubeDrawManage_InGame m_drawManager;

    /// <summary>
    /// Heading and position captured in the constructor. Reset restores them, and
    /// ChangeRocketStartPos does not update them.
    /// </summary>
    float resetRot;
    Vector3 resetPosition;
    /// <summary>
    /// Flight sound started on activation; it is null while idle and after an explosion.
    /// </summary>
    SoundEffectInstance seiFly;
    /// <summary>
    /// Set from outside. While it is positive, each active call decrements it instead of emitting
    /// smoke.
    /// </summary>
    public int ParticleStartDelayCountDown;
    public bool fast;
    #endregion
    #region Constructor Region

    public EnnRocket(Texture2D pCubeTexture, Vector3 position, float rotation, bool fast)
    {
        cubeTexture = pCubeTexture;
        Position = position;
        // The stored heading is the given rotation plus half a turn. rot is the value used by the
        // sight line, steering, movement and hit segment.
        rot = rotation + MathH.PI;
        
        resetPosition = Position;
        resetRot = rot;

        this.fast = fast;
        if (fast)
        {
            SPEED = SPEED_FAST;
            TURN_SPEED = TURN_SPEED_FAST;
            
        }

        // ConstructCube must run before the draw manager is built, because it fills lst, which the
        // manager receives.
        ConstructCube();
       

        m_drawManager = new BatchCubeDrawManage_InGame(lst, pCubeTexture);
        lst = null;
    }

    
    #endregion

    public void ChangeRocketStartPos(Vector3 newPos, float newRot)
    {
        // Sets only the live position and heading, taking newRot as is without the half turn the
        // constructor adds. A later Reset returns to the constructor's values.
        Position = newPos;
        rot = newRot;
    }

    public void Unload()
    {
        if (seiFly != null)
        {
            // Stop runs inside a try so the sound is still disposed and cleared if Stop throws.
            try
            {
                seiFly.Stop();
            }
            catch (Exception)
            {
            }
            seiFly.Dispose();
            seiFly = null;
        }
        
    }
    #region IEnemy

    public void StopSound()
    {
        // Resets the whole rocket, not only its sound.
        Reset();
    
    }

    public void Reset()
    {
        rot = resetRot;
        Position = resetPosition;
        Active = false;
        Exploded = false;
        flyTime = 0;
        // When seiFly is null the exception from Stop is caught, so Reset also works on a rocket
        // that never took off.
        try
        {
           
            seiFly.Stop();
            seiFly.Dispose();
            seiFly = null;
        }
        catch (Exception)
        {
        }
        
    }

    /// <summary>
    /// Per-frame update and hero contact test. It returns true only on the call where the rocket
    /// touches a living hero and kills it; after an explosion it does nothing and returns false.
    /// </summary>
    public bool gererCollision(HeroManager hero, RectangleF heroRect)
    {
        if (!Exploded)
        {

            if (!Active)
            {
                // End of the sight line, 12 units from the position along rot. For example, rot =
                // 0 at (5, 3) gives (17, 3).
                Vector2 fuse = new Vector2(Position.X + DETECTION_RANGE * (float)Math.Cos(rot), Position.Y + DETECTION_RANGE * (float)Math.Sin(rot));
                if (MathH.IntersectsLineToRectangle_bool(heroRect, new Vector2(Position.X, Position.Y), fuse))
                {
                    Active = true;
                    XNAGame.GameInst.AudioManager.PlayEnnMissileActivate();
                    seiFly= XNAGame.GameInst.AudioManager.PlayEnnMissileFly();
                    
                    
                }
            }
            if (Active)
            {
                flyTime++;

                float deplX = -hero.m_currentPos.X - Position.X;
                float deplY = -hero.m_currentPos.Y - Position.Y;

                // While the hero is dying the heading is left unchanged, so the rocket keeps
                // flying straight.
                if (!hero.m_isDying)
                {
                    float distRad = MathH.DistanceToRadiant(deplX, deplY);
                    rot = MathH.ConvergeToRad(rot, distRad, TURN_SPEED);
                }
                    // The rocket moves SPEED units along rot on every active call, whether or not
                    // it steered.
                    Position.X += SPEED * (float)Math.Cos(rot);
                    Position.Y += SPEED * (float)Math.Sin(rot);
                

                Vector3 forward = new Vector3((float)Math.Cos(rot), (float)Math.Sin(rot), 0);
                // Smoke comes out 0.8 units behind the position, opposite the forward direction.
                Vector3 particleEjPos = Position - 0.8f * forward;

                if (ParticleStartDelayCountDown > 0)
                {
                    ParticleStartDelayCountDown--;
                }
                else
                {

                    // Four grey particles per call drift backward at 0.1 or 0.05 units with small
                    // random jitter, each with a lifetime from RandomInt(15, 30).
                    XNAGame.GameInst.CurrentGameLevel._greyParticleManager.AddParticle(particleEjPos, forward * -0.1f + new Vector3(MathH.RandomFloat(-0.03f, 0.03f), MathH.RandomFloat(-0.03f, 0.03f), MathH.RandomFloat(-0.07f, 0.07f)), MathH.RandomInt(15, 30));
                    XNAGame.GameInst.CurrentGameLevel._greyParticleManager.AddParticle(particleEjPos, forward * -0.05f + new Vector3(MathH.RandomFloat(-0.03f, 0.03f), MathH.RandomFloat(-0.03f, 0.03f), MathH.RandomFloat(-0.1f, 0.1f)), MathH.RandomInt(15, 30));
                    XNAGame.GameInst.CurrentGameLevel._greyParticleManager.AddParticle(particleEjPos, forward * -0.1f + new Vector3(MathH.RandomFloat(-0.03f, 0.03f), MathH.RandomFloat(-0.03f, 0.03f), MathH.RandomFloat(-0.07f, 0.07f)), MathH.RandomInt(15, 30));
                    XNAGame.GameInst.CurrentGameLevel._greyParticleManager.AddParticle(particleEjPos, forward * -0.05f + new Vector3(MathH.RandomFloat(-0.03f, 0.03f), MathH.RandomFloat(-0.03f, 0.03f), MathH.RandomFloat(-0.1f, 0.1f)), MathH.RandomInt(15, 30));
                    
                   
                }



                // The four corners of a 0.2-unit square around the position are cast to int and
                // looked up at the action layer. A front cube ID other than -1 at any corner
                // counts as a block hit. The casts truncate toward zero, so X = 4.05 probes
                // columns 3 and 4.
                float detecRange = 0.1f;

                int cid1 = XNAGame.GameInst.CurrentGameLevel.CID_AtPos_WithInfinityX((int)(Position.X - detecRange), (int)(Position.Y - detecRange), BlockMatrix.ACTION_Z).frontCID;
                int cid2 = XNAGame.GameInst.CurrentGameLevel.CID_AtPos_WithInfinityX((int)(Position.X - detecRange), (int)(Position.Y + detecRange), BlockMatrix.ACTION_Z).frontCID;
                int cid3 = XNAGame.GameInst.CurrentGameLevel.CID_AtPos_WithInfinityX((int)(Position.X + detecRange), (int)(Position.Y - detecRange), BlockMatrix.ACTION_Z).frontCID;
                int cid4 = XNAGame.GameInst.CurrentGameLevel.CID_AtPos_WithInfinityX((int)(Position.X + detecRange), (int)(Position.Y + detecRange), BlockMatrix.ACTION_Z).frontCID;

                // Hitting a block and timing out are handled the same way: yellow burst, explosion
                // flags set, flight sound stopped and cleared, then the collision sound.
                if (cid1 != -1 || cid2 != -1 || cid3 != -1 || cid4 != -1)
                {
                    XNAGame.GameInst.CurrentGameLevel._yellowParticleManager.AddPowerUpPickupParticles(Position, ParticleManager.PARTICLESPEED_ENNROCKETEXPLOSION);
                    Exploded = true;
                    Active = false;
                    seiFly.Stop();
                    seiFly.Dispose();
                    seiFly = null;
                    XNAGame.GameInst.AudioManager.PlayEnnMissileCollision();
                }
                else if (flyTime >= 300)
                {
                    XNAGame.GameInst.CurrentGameLevel._yellowParticleManager.AddPowerUpPickupParticles(Position, ParticleManager.PARTICLESPEED_ENNROCKETEXPLOSION);
                    Exploded = true;
                    Active = false;
                    seiFly.Stop();
                    seiFly.Dispose();
                    seiFly = null;
                    XNAGame.GameInst.AudioManager.PlayEnnMissileCollision();
                }
            }

            //collision
            #region COLLISION

            Vector2 fuseExt = new Vector2(Position.X + 0.4f * (float)Math.Cos(rot + MathH.PI), Position.Y + 0.4f * (float)Math.Sin(rot + MathH.PI));
            // The hit segment runs from 0.4 units behind the position to 0.3 ahead along rot. It
            // is tested even while the rocket is inactive, so touching an idle rocket also kills
            // the hero.
            Vector2 rightExt = new Vector2(Position.X + 0.3f * (float)Math.Cos(rot), Position.Y + 0.3f * (float)Math.Sin(rot));
            if (!hero.m_isDying && MathH.IntersectsLineToRectangle_bool(heroRect, fuseExt, rightExt))
            {
                hero.Die();
                Exploded = true;
                Active = false;
                // seiFly is null here when the hero touches the rocket before it has activated.
                if (seiFly != null)
                {
                    seiFly.Stop();
                    seiFly.Dispose();
                    seiFly = null;
                }
                XNAGame.GameInst.AudioManager.PlayEnnMissileCollision();
                return true;
            }
            #endregion
        }
        return false;
    }
    #endregion
    #region CreateRepresentationStep
    /// <summary>
    /// Chooses the fast or normal model by fast, which the constructor sets before calling this. It
    /// then builds the model's optimized cube list at one eighth scale, with no offset.
    /// </summary>
    private void ConstructCube()
    {
        Model m;
        if (fast == true)
        {
            m = XNAGame.GameInst.editorData.EnnModel_RocketFast;
        }
        else
        {
            m = XNAGame.GameInst.editorData.EnnModel_Rocket;
        }
        OptimizedModelMatrix optMmatrix = new OptimizedModelMatrix(m);
           
        

        Vector3 scale = new Vector3(0.125f, 0.125f, 0.125f);
        lst = optMmatrix.GenererListeCubeOptimize(OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GAMECUBE], scale, new Vector3(0, 0, 0));
    }
    #endregion
    #region Draw

    public void Draw(GraphicsDevice device, BasicEffect cubeEffect, Matrix view, Matrix projection)
    {
        if (!Exploded)
        {
            // Rotates the model by rot plus half a turn about Z, then moves it to Position. World
            // is reset afterwards so later draws that share the effect are not transformed.
            cubeEffect.World = Matrix.CreateRotationZ(rot + MathH.PI) * Matrix.CreateTranslation(Position);
            m_drawManager.Draw(device, cubeEffect, view, projection);
            cubeEffect.World = Matrix.Identity;
        }

    }

    #endregion
}
