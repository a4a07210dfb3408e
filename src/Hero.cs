/*
 * Simulates and draws a jetpack-carrying hero on a block grid. HandleInput runs once per frame: it
 * blends stick input, thrust buttons, gravity and pending forces into one move, resolves that move
 * against the eight cells around the hero, then updates fuel, ground state, sounds and particles.
 * The position is stored negated, so collision and rendering code works on -m_currentPos, where
 * larger Y is higher and hitting a block's top face means standing. genererWorldMatrix and the
 * limb pose methods read the move and ground state that HandleInput leaves behind, and Draw hands
 * them to HeroRessource. Dying takes two steps: Die starts a countdown, and later HandleInput
 * calls run it down until m_isDead is set.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

public class Hero
{
    /// <summary>
    /// Height added below the block box for the feet; the block rectangles extend downward by this
    /// much, and landing places the hero this much higher.
    /// </summary>
    public const float PIED_SIZE = 0.22f;
    /// <summary>
    /// Airborne yaw in genererWorldMatrix uses a narrow middle band for intended X speeds between
    /// these two values, so slow drift only turns the body slightly.
    /// </summary>
    const float BREAK_X_SPEED_MIN = -0.07f;
    const float BREAK_X_SPEED_MAX = 0.07f;

    /// <summary>
    /// Number of HandleInput calls a dying hero lasts before m_isDead; the two later bursts fire 5
    /// and 10 calls in.
    /// </summary>
    const int DEATH_COUNTDOWN = 45;
    const int DEATH_COUNTDOWN_EXP2 = DEATH_COUNTDOWN - 5;
    const int DEATH_COUNTDOWN_EXP3 = DEATH_COUNTDOWN - 10;

    /// <summary>
    /// Burst speeds: the first (red) is spawned by Die, the other two (yellow) when the countdown
    /// reaches 40 and 35.
    /// </summary>
    const float DEATH_PARTICLE_SPEED1 = 1.5f;
    const float DEATH_PARTICLE_SPEED2 = 1.0f;
    const float DEATH_PARTICLE_SPEED3 = 0.5f;

    /// <summary>
    /// Airborne foot tilt limits, passed to MathH.transpose in reverse order against
    /// MIN_Y_SPEED..MAX_Y_SPEED.
    /// </summary>
    const float MIN_ROT_Z_PIED = -0.5f;
    const float MAX_ROT_Z_PIED = 1.0f;

    /// <summary>
    /// Left-hand airborne angle limits; the right-hand set below mirrors them with flipped signs.
    /// </summary>
    const float MIN_ROT_X_MAIN_GAUCHE = -1.9f;
    const float MAX_ROT_X_MAIN_GAUCHE = -0.4f;
    const float MIN_ROT_Y_MAIN_GAUCHE = -0.8f;
    const float MAX_ROT_Y_MAIN_GAUCHE = 0.3f;

    const float MIN_ROT_X_MAIN_DROITE = 1.9f;
    const float MAX_ROT_X_MAIN_DROITE = 0.4f;
    const float MIN_ROT_Y_MAIN_DROITE = 0.8f;
    const float MAX_ROT_Y_MAIN_DROITE = -0.3f;

	const float CURRENT_MOVE_WEIGHT_Y = 0.025f;
	/// <summary>
	/// Keeps 97.5% of last frame's executed vertical move each frame, so vertical speed fades
	/// unless gravity or thrust renews it.
	/// </summary>
	const float LAST_MOVE_WEIGHT_Y = 1.0f - CURRENT_MOVE_WEIGHT_Y;

	/// <summary>
	/// In the air new stick input gets 1% weight against 99% of last frame's executed X move, so
	/// steering mid-air is slow.
	/// </summary>
	const float CURRENT_MOVE_WEIGHT_X_AIR = 0.01f;
	const float LAST_MOVE_WEIGHT_X_AIR = 1.0f - CURRENT_MOVE_WEIGHT_X_AIR;

	/// <summary>
	/// On the ground with the stick released the blend is 10% / 90%, so the hero slows faster than
	/// in the air.
	/// </summary>
	const float CURRENT_MOVE_WEIGHT_X_GROUND = 0.10f;
	const float LAST_MOVE_WEIGHT_X_GROUND = 1.0f - CURRENT_MOVE_WEIGHT_X_GROUND;

    /// <summary>
    /// Clamp limits for the blended move, applied before pending forces are added; in stored
    /// coordinates negative Y is upward, so rising is capped at 0.21 and falling at 0.3 per frame.
    /// </summary>
    const float MAX_Y_SPEED = 0.3f;
    const float MIN_Y_SPEED = -0.21f;
    const float MIN_X_SPEED = -0.2f;
    const float MAX_X_SPEED = 0.2f;

    /// <summary>
    /// Measured in frames of thrust: each frame the fuel button is held burns one unit.
    /// </summary>
    const int MAX_FUEL = 60;

    /// <summary>
    /// World position is -m_currentPos; collision rectangles, particles and the translation in
    /// genererWorldMatrix all use the negated value.
    /// </summary>
    public Vector2 m_currentPos;
    public bool m_accelerating; // JetPack
    public bool m_isDying;
    public bool m_isDead;
    /// <summary>
    /// Stays false until the first frame that ends on the ground; until then stick input and both
    /// thrust buttons are ignored, so the hero only falls.
    /// </summary>
    bool m_touchedGroundOnce = false;
    /// <summary>
    /// Set by SlowRefuel; while it is true, HandleInput pauses the jetpack sound and plays the zone
    /// sound only while A is held.
    /// </summary>
    public bool m_isInInfiniteGasZone;

    /// <summary>
    /// Raw stick vector from the latest live frame; the foot methods test its X against zero to
    /// choose a walking or a standing pose.
    /// </summary>
    Vector2 m_lastInputVec = new Vector2(0.0f, 0.0f);
    /// <summary>
    /// Body yaw (Y) and roll (Z); genererWorldMatrix eases them across calls, so they carry state
    /// from frame to frame.
    /// </summary>
    public Vector3 m_rotations = new Vector3(0, 0, 0);

    /// <summary>
    /// m_lastIntentedMove is the frame's weighted input (stick share plus thrust), while
    /// m_lastExecutedMove is the actual displacement after collisions; momentum comes from the
    /// executed move, poses from the intended one.
    /// </summary>
    Vector2 m_lastIntentedMove = new Vector2(0.0f, 0.0f);
    Vector2 m_lastExecutedMove = new Vector2(0.0f, 0.0f);
    /// <summary>
    /// Counts HandleInput calls, including dying ones; it drives the walk and hand swing cycles and
    /// SlowRefuel's extra unit.
    /// </summary>
    int m_currentFrameNum = 0;

    /// <summary>
    /// Airborne yaw endpoints: near PI+0.4 at full negative X speed and -0.4 at full positive
    /// speed; the breakpoints below bound the middle band.
    /// </summary>
    float MIN_ROT_Y = MathH.PI + 0.4f;
    float MAX_ROT_Y = -0.4f;

    float BREAKPOINT_MIN_ROT_Y = MathH.PI - 0.2f;
    float BREAKPOINT_MAX_ROT_Y =  0.2f;
    /// <summary>
    /// Set to 45 by Die; HandleInput decrements it and compares it with the two burst marks.
    /// </summary>
    public int m_deathCountDown = DEATH_COUNTDOWN; 

    public Vector2[] HeroDetectionSegments = new Vector2[4];

    /// <summary>
    /// représente le dernier frame auquel le héro a été rafraichi. Cela permet de quand même faire fonctionner 
    /// la rafraichissement du gaz du jetpack lors d'une traversée de plusieurs zones infinis avec la manette.
    /// </summary>
    int m_lastRefuelFrame = -1;

    /// <summary>
    /// m_isOnGround is this frame's result and m_wasOnGround the previous frame's; HandleInput
    /// shifts them before every collision pass.
    /// </summary>
    public bool m_isOnGround = true;
	public bool m_wasOnGround = true;
    public int m_fuel = MAX_FUEL;
    

	
    /// <summary>
    /// Summed by ApplyForce, added after the speed clamp, then zeroed, so each force acts on
    /// exactly one move and can push past the speed limits.
    /// </summary>
    Vector2 m_appliedForce = Vector2.Zero;
		

    /// <summary>
    /// Half extents; doubled they give a 1 x 1 box the size of a grid cell, with PIED_SIZE added
    /// below.
    /// </summary>
    Vector2 HeroSizeForBlocks = new Vector2(0.5f, 0.5f);

    /// <summary>
    /// Smaller half extents for lava and spike contact, so a deadly face must be overlapped more
    /// deeply than a solid one.
    /// </summary>
    Vector2 HeroSizeForLava = new Vector2(0.35f, 0.4f);

    public Hero(Vector2 position)
    {
        this.m_currentPos = position;
    }

    /// <summary>
    /// Both camera offsets are constant zero.
    /// </summary>
    public Vector3 calculerCameraDestOffSet() 
    {
        return Vector3.Zero;
    }

    public Vector3 calculerCameraPosOffSet() 
    {
        return Vector3.Zero;
    }

    /// <summary>
    /// Eases a yaw toward a target. It snaps to the target when MathH.radDifference reports a gap
    /// of at most 0.30; otherwise it moves 30% of the plain difference, capped at 0.3 per call.
    /// Example: from 0 toward 2.0 the step is 0.6, capped to 0.3, so it returns 0.3.
    /// </summary>
    float RotationYTendTo_PourCourseWorldMatrix(float currentValue, float tendance)
    {
        if (Math.Abs(MathH.radDifference( currentValue, tendance)) <= 0.30f)
        {
            return tendance;
        }

		float moveDistance = (tendance - currentValue) * 0.3f;
        
        if (moveDistance < -0.3f)
        {
			moveDistance = -0.3f;
        }
		if (moveDistance > 0.3f)
        {
			moveDistance = 0.3f;
        }

        return currentValue + moveDistance;
    }

    public void Die()
    {
        // Only the first call takes effect; a dying or dead hero ignores further hits, so the
        // sound and red burst play once, spawned at the world position with depth 5.
        if (!this.m_isDead&& !this.m_isDying)
        {
            this.m_isDying = true;
            this.m_deathCountDown = DEATH_COUNTDOWN;
            XNAGame.GameInst.AudioManager.PlayDie();
            XNAGame.GameInst.CurrentGameLevel._bigRedParticleManager.AddHeroDeathParticles( new Vector3(-this.m_currentPos.X, -this.m_currentPos.Y, 5), Hero.DEATH_PARTICLE_SPEED1);
        }
    }

    public void SlowRefuel()
    {
        // Adds 1 unit, plus 1 more when m_currentFrameNum is even, about 1.5 per frame against the
        // 1 that thrust burns. The result is clamped: at 59 on an even frame it reaches 61 and is
        // cut back to 60.
        if(this.m_lastRefuelFrame != XNAGame.GameInst.CurrentGameLevel.frameNum)
        {
            this.m_lastRefuelFrame = XNAGame.GameInst.CurrentGameLevel.frameNum;
            this.m_fuel++;
            if (m_currentFrameNum % 2 == 0)
                this.m_fuel++;

            if (this.m_fuel > MAX_FUEL)
            {
                this.m_fuel = MAX_FUEL;
            }

            this.m_isInInfiniteGasZone = true;
        }
    }

    public void Refuel()
    {
        this.m_fuel = MAX_FUEL;
    }

    /// <summary>
    /// Roll version of the yaw easing, with tighter numbers: it snaps within 0.06, otherwise it
    /// moves 10% of the difference capped at 0.06. Example: from 1.0 toward 1.3 the step is 0.03,
    /// so it returns 1.03.
    /// </summary>
    float RotationZTendTo_PourCourseWorldMatrix(float currentValue, float tendance)
    {
        if (Math.Abs(MathH.radDifference(currentValue, tendance)) <= 0.06f)
        {
            return tendance;
        }

        float rotateSpeed = (tendance - currentValue) * 0.1f;

        if (rotateSpeed < -0.06f)
        {
            rotateSpeed = -0.06f;
        }
        if (rotateSpeed > 0.06f)
        {
            rotateSpeed = 0.06f;
        }

        return currentValue + rotateSpeed;
    }

    /// <summary>
    /// Builds the world transform and also advances m_rotations by one easing step, so every call
    /// changes state; on thrust frames HandleInput calls it once more for particle placement, on
    /// top of Draw's call.
    /// </summary>
    public Matrix genererWorldMatrix()
    {        
        Matrix cachedWorldMatrix = Matrix.Identity;

        // Yaw + 180° pour regarder dans le bon sens
        if (this.m_isOnGround)
        {
            // On the ground yaw eases toward PI+0.3 when intended X is negative and toward -0.3
            // when it is positive; the 0.0001 dead zone treats tiny leftovers as no input.
            if (this.m_lastIntentedMove.X < -0.0001f)
            {
                this.m_rotations.Y = RotationYTendTo_PourCourseWorldMatrix(
                    this.m_rotations.Y,                    
					MathH.PI + 0.3f);
            }
            else if (this.m_lastIntentedMove.X > 0.0001f)
            {
                this.m_rotations.Y = RotationYTendTo_PourCourseWorldMatrix(
                    this.m_rotations.Y,
					-0.3f);
            }
            else
            {
                // With no input the hero finishes turning toward whichever facing radDifference
                // reports as closer, and stops once yaw equals one of them exactly.
                if (this.m_rotations.Y != MathH.PI + 0.3f && this.m_rotations.Y != -0.3f)
                {

                    if (MathH.radDifference(this.m_rotations.Y, MathH.PI + 0.3f) < MathH.radDifference(this.m_rotations.Y, -0.3f))
                    {
                        this.m_rotations.Y = RotationYTendTo_PourCourseWorldMatrix(this.m_rotations.Y, MathH.PI + 0.3f);
                    }
                    else
                    {
                        this.m_rotations.Y = RotationYTendTo_PourCourseWorldMatrix(this.m_rotations.Y, -0.3f);
                    }
                }
            }
        }
        else
        {
            // In the air yaw is set at once, with no easing, from three bands of intended X (fast
            // negative, middle, fast positive), each given its own speed range and angle range in
            // MathH.transpose.
            if (MathH.isInRange(MIN_X_SPEED, BREAK_X_SPEED_MIN, this.m_lastIntentedMove.X))
            {
                this.m_rotations.Y = MathH.transpose(MIN_X_SPEED, BREAK_X_SPEED_MIN, this.MIN_ROT_Y, BREAKPOINT_MIN_ROT_Y, this.m_lastIntentedMove.X);
            }
            else if (MathH.isInRange(BREAK_X_SPEED_MIN, BREAK_X_SPEED_MAX, this.m_lastIntentedMove.X))
            {
                this.m_rotations.Y = MathH.transpose(BREAK_X_SPEED_MIN, BREAK_X_SPEED_MAX, this.BREAKPOINT_MIN_ROT_Y, BREAKPOINT_MAX_ROT_Y, this.m_lastIntentedMove.X);
            }
            else
            {
                this.m_rotations.Y = MathH.transpose(BREAK_X_SPEED_MAX, MAX_X_SPEED, BREAKPOINT_MAX_ROT_Y, MAX_ROT_Y, this.m_lastIntentedMove.X);
            }
        }

        // Roll
        if (this.m_isOnGround)
        {
            // Ground roll eases toward PI/2 plus MathH.DistanceToRadiant of X/8; in the air the
            // formula uses X/2 and is applied at once, giving a stronger lean.
            this.m_rotations.Z = RotationZTendTo_PourCourseWorldMatrix(this.m_rotations.Z, MathH.DistanceToRadiant(this.m_lastIntentedMove.X / 8.0f,  -0.1f) + MathH.PI / 2f);
        }
        else
        {
            this.m_rotations.Z = MathH.DistanceToRadiant(this.m_lastIntentedMove.X / 2.0f, -0.1f) + MathH.PI / 2f;
        }

        float walkCycleHeight2 = 0;

        // XNA matrices multiply as row vectors, so the model is yawed first, then rolled, then
        // moved to its negated position at depth 5.5.
        cachedWorldMatrix *= Matrix.CreateRotationY(this.m_rotations.Y);
        cachedWorldMatrix *= Matrix.CreateRotationZ(this.m_rotations.Z);

        cachedWorldMatrix *= Matrix.CreateTranslation(new Vector3(-this.m_currentPos.X, -this.m_currentPos.Y + walkCycleHeight2, 5.5f));

        return cachedWorldMatrix;
    }

    public Vector3 CalculerTranslationPiedGauche()
    {
        // Walk offset only applies on the ground with nonzero stick X. The cycle advances half a
        // radian per frame, about 12.6 frames per stride, swinging 0.1 forward and back and 0.035
        // up and down.
        if (this.m_isOnGround && this.m_lastInputVec.X != 0)
        {
            float cycle = this.m_currentFrameNum / 2.0f;
            
            float walkCycleX = (float)Math.Cos(cycle) * 0.1f;
            float walkCycleHeight = (float)Math.Sin(cycle) * 0.035f;

            return new Vector3(walkCycleX, walkCycleHeight, 0);
        }

        return Vector3.Zero;
    }

    public Vector3 CalculerTranslationPiedDroite()
    {
        if (this.m_isOnGround && this.m_lastInputVec.X != 0)
        {
            // Adding PI puts the right foot half a stride out of phase with the left.
            float cycle = this.m_currentFrameNum / 2.0f + MathH.PI;

            float walkCycleX = (float)Math.Cos(cycle) * 0.1f;
            float walkCycleHeight = (float)Math.Sin(cycle) * 0.035f;

            return new Vector3(walkCycleX, walkCycleHeight, 0);
        }

        return Vector3.Zero;
    }

    public Vector3 CalculerRotationMainGauche()
    {
        float mainGaucheRotX;
        float mainGaucheRotY;
        float mainGaucheRotZ = 0;


        if (this.m_isOnGround)
        {
            mainGaucheRotX = MAX_ROT_X_MAIN_GAUCHE;
            mainGaucheRotY = 0;
            // Swing amplitude grows with speed: |intended X| over 0..MAX_X_SPEED is passed to
            // MathH.transpose with the angle range -0.1..-1.5.
            float coeff = MathH.transpose(0, MAX_X_SPEED, -0.1f, -1.5f, Math.Abs(m_lastIntentedMove.X));
            // 16-frame swing: frames 0 to 7 go from -0.1 toward coeff and frames 8 to 15 come
            // back, so the hand returns to rest every cycle.
            int cf = this.m_currentFrameNum % 16;

            if (cf < 8)
            {
                mainGaucheRotZ = MathH.transpose(0, 7, -0.1f, coeff, cf);
            }
            else
            {
                mainGaucheRotZ = MathH.transpose(8, 15, coeff, -0.1f, cf);
            }
        }
        else
        {
            // In the air the hand angles follow intended vertical move, with the speed range
            // paired in reverse order against the angle limits.
            mainGaucheRotX = MathH.transpose(Hero.MIN_Y_SPEED, Hero.MAX_Y_SPEED,
                MAX_ROT_X_MAIN_GAUCHE,
                MIN_ROT_X_MAIN_GAUCHE,
                this.m_lastIntentedMove.Y);

            mainGaucheRotY = MathH.transpose(Hero.MIN_Y_SPEED, Hero.MAX_Y_SPEED,
                MAX_ROT_Y_MAIN_GAUCHE,
                MIN_ROT_Y_MAIN_GAUCHE,
                this.m_lastIntentedMove.Y);

            mainGaucheRotZ = 0;
        }

        return new Vector3(mainGaucheRotX, mainGaucheRotY, mainGaucheRotZ);
    }

    public Vector3 CalculerRotationMainDroite()
    {
        float mainDroiteRotX;
        float mainDroiteRotY;
        float mainDroiteRotZ;

        if (this.m_isOnGround)
        {
            mainDroiteRotX = MAX_ROT_X_MAIN_DROITE;
            mainDroiteRotY = 0;
            float coeff = MathH.transpose(0, MAX_X_SPEED, -0.1f, -1.5f, Math.Abs(m_lastIntentedMove.X));
            int cf = this.m_currentFrameNum % 16;

            if (cf < 8)
            {
                // Same cycle with the endpoints swapped, so the right hand swings opposite the
                // left.
                mainDroiteRotZ = MathH.transpose(0, 7, coeff, -0.1f, cf);
            }
            else
            {
                mainDroiteRotZ = MathH.transpose(8, 15, -0.1f, coeff, cf);
            }
        }
        else
        {
            mainDroiteRotX = MathH.transpose(Hero.MIN_Y_SPEED, Hero.MAX_Y_SPEED,
                MAX_ROT_X_MAIN_DROITE,
                MIN_ROT_X_MAIN_DROITE,
                this.m_lastIntentedMove.Y);

            mainDroiteRotY = MathH.transpose(Hero.MIN_Y_SPEED, Hero.MAX_Y_SPEED,
                MAX_ROT_Y_MAIN_DROITE,
                MIN_ROT_Y_MAIN_DROITE,
                this.m_lastIntentedMove.Y);


            mainDroiteRotZ = 0;
        }

        return new Vector3(mainDroiteRotX, mainDroiteRotY, mainDroiteRotZ);
    }

    public Vector3 CalculerRotationPiedGauche()
    {
        float piedGaucheRotX = 0;
        float piedGaucheRotY;
        float piedGaucheRotZ;

        // On the ground the foot turns 0.1 outward and tilts -0.2 while the stick is pushed; in
        // the air it turns 0.3 and its tilt follows intended vertical move.
        if (this.m_isOnGround)
        {
			piedGaucheRotY = 0.1f;
            if (this.m_lastInputVec.X == 0)
            {
                piedGaucheRotZ = 0;
            }
            else
            {
                piedGaucheRotZ = -0.2f;
            }
        }
        else
        {
            piedGaucheRotY = 0.3f;
            
            piedGaucheRotZ = MathH.transpose(Hero.MIN_Y_SPEED, Hero.MAX_Y_SPEED, 
				MAX_ROT_Z_PIED,
				MIN_ROT_Z_PIED,
                this.m_lastIntentedMove.Y);

            
        }

        return new Vector3(piedGaucheRotX, piedGaucheRotY, piedGaucheRotZ);
    }


    public RectangleF calculerHeroColRect()
    {        
        // Matches CreateHeroRectForBlocks(-m_currentPos): 1.0 wide and 1.22 tall, covering Y from
        // 0.72 below the center to 0.5 above it.
        Vector2 size = this.HeroSizeForBlocks;

        return new RectangleF(
            -this.m_currentPos.X - size.X,
            -this.m_currentPos.Y - size.Y - PIED_SIZE,
            size.X * 2,
            size.Y * 2 + PIED_SIZE);
    }

    public RectangleF calculerHeroColRect_PourPic()
    {
        // Spike checks use the smaller lava box, centered and without the foot extension.
        RectangleF heroRect = this.CreateHeroRectForLava(-this.m_currentPos);
        return heroRect;
    }

    public Vector3 CalculerRotationPiedDroite()
    {
        float piedGaucheRotX = 0;
        float piedGaucheRotY;
        float piedGaucheRotZ;

        if (this.m_isOnGround)
        {
            piedGaucheRotY = -0.1f;
            if (this.m_lastInputVec.X == 0)
            {
                piedGaucheRotZ = 0;
            }
            else
            {
                piedGaucheRotZ = -0.2f;
            }
        }
        else
        {
            piedGaucheRotY = -0.3f;
            piedGaucheRotZ = MathH.transpose(MIN_Y_SPEED, MAX_Y_SPEED,
				MAX_ROT_Z_PIED,
				MIN_ROT_Z_PIED,
                this.m_lastIntentedMove.Y);
        }

        return new Vector3(piedGaucheRotX, piedGaucheRotY, piedGaucheRotZ);
    }

	/// <summary>
	/// Une force sur le Héro, appliquée lors du prochain déplacement
	/// </summary>
	public void ApplyForce(float xForce, float yForce)
	{
        // Both components are negated into stored coordinates, so callers pass world-space forces;
        // several calls in one frame add up.
        this.m_appliedForce.X += -xForce;
        this.m_appliedForce.Y += -yForce;

	}

	/// <summary>
	/// Per-frame step. Order matters: zone audio, then the death countdown (which returns early),
	/// then move blending, thrust, clamping, collisions, committing the move, and finally fuel,
	/// sounds and particles that read the new ground state.
	/// </summary>
	public void HandleInput(InputState inputState, PlayerIndex controllingPlayer)
	{
        this.m_currentFrameNum++;

        // Runs before the dying check, so zone audio keeps updating during death.
        if (this.m_isInInfiniteGasZone)
        {
			XNAGame.GameInst.AudioManager.PauseJetPack();
            if (inputState.IsButtonDown(Buttons.A, controllingPlayer))
            {
                XNAGame.GameInst.AudioManager.ResumeZoneGasInfini();
            }
            else
            {
                XNAGame.GameInst.AudioManager.PauseZoneGasInfini();
            }
        }
        else
        {
			XNAGame.GameInst.AudioManager.PauseZoneGasInfini();
        }

        // While dying, input and physics are skipped and the hero stays in place. Trace: Die sets
        // 45; the 5th call reaches 40 and fires a yellow burst, the 10th reaches 35 and fires
        // another, and the 45th reaches 0 and sets m_isDead.
        if (this.m_isDying)
        {
            this.m_deathCountDown--;

            if (this.m_deathCountDown <= 0)            
            {
                this.m_isDead = true;
                return;
            }
            else if (this.m_deathCountDown == Hero.DEATH_COUNTDOWN_EXP2)
            {
                XNAGame.GameInst.CurrentGameLevel._yellowParticleManager.AddHeroDeathParticles(new Vector3(-this.m_currentPos.X, -this.m_currentPos.Y, 5), Hero.DEATH_PARTICLE_SPEED2);
            }
            else if (this.m_deathCountDown == Hero.DEATH_COUNTDOWN_EXP3)
            {
                XNAGame.GameInst.CurrentGameLevel._yellowParticleManager.AddHeroDeathParticles(new Vector3(-this.m_currentPos.X, -this.m_currentPos.Y, 5), Hero.DEATH_PARTICLE_SPEED3);
            }

            return;
        }

        this.m_lastInputVec = inputState.LeftThumbstick(controllingPlayer);

        // On prend en compte le mouvement du personnage lors de la dernière frame pour déterminer le mouvement actuel.
        float lastMoveWeightX = LAST_MOVE_WEIGHT_X_AIR;
		float CurrentMoveWeight = CURRENT_MOVE_WEIGHT_X_AIR;

		if (this.m_isOnGround)
		{
			if (m_lastInputVec.X == 0) // Pas d'accélération, on prend celle du sol.
			{
				CurrentMoveWeight = CURRENT_MOVE_WEIGHT_X_GROUND;
				lastMoveWeightX = LAST_MOVE_WEIGHT_X_GROUND;
			}
			else
			{
				// On the ground with the stick pushed, the input weight scales with last intended
				// speed. Example: |X| = 0.1 gives 0.10 * (0.03 + 0.97 * 0.5) = 0.0515, so last
				// move keeps 0.9485. At |X| = 0 the weight is only 0.003.
				CurrentMoveWeight = CURRENT_MOVE_WEIGHT_X_GROUND * (0.03f + 0.97f * Math.Abs(m_lastIntentedMove.X) / MAX_X_SPEED);
                lastMoveWeightX = 1.0f - CurrentMoveWeight;
			}
		}

        // Momentum comes from the displacement actually executed last frame, after collisions.
        Vector2 lastMove = new Vector2(m_lastExecutedMove.X * lastMoveWeightX, m_lastExecutedMove.Y * LAST_MOVE_WEIGHT_Y);

			// On prend en compte l'input du joueur pour déterminer le mouvement actuel.
        Vector2 userMove = new Vector2(inputState.LeftThumbstick(controllingPlayer).X, 0.0f);

		if (!m_touchedGroundOnce)
        {
            userMove = new Vector2(0.0f, 0.0f);
        }

		Vector2 currentMove = new Vector2(0, 0);

		m_accelerating = false;

		// Thrust needs fuel above zero; with an empty tank neither button lifts the hero.
		if (this.m_fuel > 0)
		{
			if (m_touchedGroundOnce && inputState.IsButtonFuelDown(controllingPlayer))
			{
				// Negative Y is upward in stored coordinates.
				currentMove.Y = -0.025f; //JetPack
				m_accelerating = true;
				this.m_fuel--;
                if (!this.m_isInInfiniteGasZone)
                {
                    // Fuel at 59 right after the decrement means this is the first burn from a
                    // full tank, so the sound starts fresh; otherwise it resumes.
                    if (m_fuel == MAX_FUEL - 1)
                    {
                        XNAGame.GameInst.AudioManager.PlayJetPack();
                    }
                    else
                    {
                        XNAGame.GameInst.AudioManager.ResumeJetPack();
                    }
                }
			}
			else
			{
				XNAGame.GameInst.AudioManager.PauseJetPack();
			}

			// B thrusts at the same rate but burns no fuel and does not touch the jetpack sound.
			if (m_touchedGroundOnce && inputState.IsButtonDown(Buttons.B, controllingPlayer))
			{
				currentMove.Y = -0.025f; //JetPack
				m_accelerating = true;
			}
		}

		float moveWeightX;

		if (userMove.X != 0)
		{
			currentMove.X = userMove.X;
			moveWeightX = CurrentMoveWeight;
			currentMove.X = currentMove.X * moveWeightX;
		}
		else
		{
			// With the stick released, a small push against last intended X at half the normal
			// weight.
			currentMove.X = -m_lastIntentedMove.X * CurrentMoveWeight * 0.5f;
		}

			// Turning around on the ground: when input opposes momentum but does not yet cancel
			// it, momentum is cut by 20%. Example: lastMove.X 0.1 and currentMove.X -0.01 sum to
			// 0.09, still positive, so lastMove becomes 0.08 and the desired X is 0.07.
			if (m_isOnGround)
			{
				// On vient de "retourner" dans une direction
				if (currentMove.X >= 0 && lastMove.X < 0)
				{
					// Ralentir est possible et ralentissement suffisant
						if (lastMove.X + currentMove.X < 0)
						{
							lastMove.X = lastMove.X * 0.8f;
						}
				}
				// On vient de "retourner" dans une direction
				else if (currentMove.X <= 0 && lastMove.X > 0)
				{
					// Ralentir est possible et ralentissement suffisant
					if (lastMove.X + currentMove.X > 0.0f)                        
					{
						lastMove.X = lastMove.X * 0.8f; 
					}
				}

			}

        Vector2 desiredPos;
			{
				Vector2 desiredMove = new Vector2(
					lastMove.X + currentMove.X,
					lastMove.Y + currentMove.Y);

				// Positive Y is downward in stored coordinates. With the 0.975 decay, free fall
				// would settle near 0.57 per frame, so MAX_Y_SPEED's 0.3 is what limits it. With
				// thrust the net -0.0107 per frame heads toward -0.43 and is capped at -0.21.
				desiredMove.Y += 0.014285714f; // Gravity

				if (desiredMove.X > MAX_X_SPEED)
				{
					desiredMove.X = MAX_X_SPEED;
				}
				if (desiredMove.X < MIN_X_SPEED)
				{
					desiredMove.X = MIN_X_SPEED;
				}
				if (desiredMove.Y > MAX_Y_SPEED)
				{
					desiredMove.Y = MAX_Y_SPEED;
				}
				if (desiredMove.Y < MIN_Y_SPEED)
				{
					desiredMove.Y = MIN_Y_SPEED;
				}

                
                desiredMove.X += m_appliedForce.X;
                desiredMove.Y += m_appliedForce.Y;
                m_appliedForce = Vector2.Zero;
				
				desiredPos = new Vector2(
					this.m_currentPos.X + desiredMove.X,
					this.m_currentPos.Y + desiredMove.Y);
			}

			// Collision runs in world coordinates; fx, fy is the cell holding the center, and
			// Floor keeps negative positions in the right cell.
			Vector2 curPos = -this.m_currentPos;
			Vector2 movedPos = -desiredPos;
            int fx = (int)Math.Floor(curPos.X);
			int fy = (int)Math.Floor(curPos.Y);

			// Each flag is true when its cell reports existe false. They are read once before any
			// correction and passed to the corner handlers as their side flags.
			bool blockLeftExists = XNAGame.GameInst.CurrentGameLevel.CID_AtPos_WithInfinityX(fx, fy-1, BlockMatrix.ACTION_Z).existe == false;
			bool blockRightExists = XNAGame.GameInst.CurrentGameLevel.CID_AtPos_WithInfinityX(fx + 1, fy, BlockMatrix.ACTION_Z).existe == false;
            bool blockTopExists = XNAGame.GameInst.CurrentGameLevel.CID_AtPos_WithInfinityX(fx, fy + 1, BlockMatrix.ACTION_Z).existe == false;
            bool blockBottomExists = XNAGame.GameInst.CurrentGameLevel.CID_AtPos_WithInfinityX(fx - 1, fy, BlockMatrix.ACTION_Z).existe == false;

            // m_isOnGround starts each pass false, and only a top-face landing in a handler sets
            // it; lastIsOnGround keeps the state from two frames back, for the landing sound.
            bool lastIsOnGround = this.m_wasOnGround;
            this.m_wasOnGround = this.m_isOnGround;
            this.m_isOnGround = false;

			// Each handler receives the previous handler's output, so corrections accumulate: side
			// cells first, then below and above, then the four diagonals, which see the position
			// already pushed by the direct neighbors. The face checked is chosen from the start
			// position curPos.
			movedPos = this.handleCollisionWithHorizontalBlock(curPos, movedPos, fx - 1, fy, ref this.m_isDead);
            movedPos = this.handleCollisionWithHorizontalBlock(curPos, movedPos, fx + 1, fy, ref this.m_isDead);
            movedPos = this.handleCollisionWithVerticalBlock(curPos, movedPos, fx, fy - 1, ref this.m_isDead);
            movedPos = this.handleCollisionWithVerticalBlock(curPos, movedPos, fx, fy + 1, ref this.m_isDead);
            movedPos = this.handleCollisionWithCornerBlock(curPos, movedPos, fx - 1, fy - 1, blockLeftExists, blockBottomExists, ref this.m_isDead);
            movedPos = this.handleCollisionWithCornerBlock(curPos, movedPos, fx - 1, fy + 1, blockTopExists, blockBottomExists, ref this.m_isDead);
            movedPos = this.handleCollisionWithCornerBlock(curPos, movedPos, fx + 1, fy - 1, blockLeftExists, blockRightExists, ref this.m_isDead);
            movedPos = this.handleCollisionWithCornerBlock(curPos, movedPos, fx + 1, fy + 1, blockTopExists, blockRightExists, ref this.m_isDead);
		
			// Holding A with fuel cancels grounding after the pass, so the frame counts as
			// airborne: no refill, airborne poses, no run sound.
			if (m_touchedGroundOnce && inputState.IsButtonDown(Buttons.A, controllingPlayer) && this.m_fuel > 0)
			{
					m_isOnGround = false;
			}

        desiredPos = -movedPos;

        // Measured after collisions, so motion stopped by a block carries no momentum into the
        // next frame; after landing, the Y part is only what the floor let through.
        this.m_lastExecutedMove = new Vector2(desiredPos.X - this.m_currentPos.X, desiredPos.Y - this.m_currentPos.Y);

        this.m_currentPos = desiredPos;
        // Stores the weighted input, not the displacement; on the ground its Y is cleared so the
        // poses read as level.
        this.m_lastIntentedMove = currentMove;

        if (m_isOnGround)
        {
            m_lastIntentedMove.Y = 0;
        }

        // Refill and landing sound need two grounded frames in a row; lastIsOnGround false means
        // the frame before those was airborne, so the sound plays once per landing.
        if (m_isOnGround && this.m_wasOnGround)
        {
            this.m_fuel = MAX_FUEL;
            if (lastIsOnGround == false)
            {
                XNAGame.GameInst.AudioManager.PlayLandOnGround();
            }
        }

        // Run sound follows the stick's digital left and right buttons, not the analog value used
        // for movement.
        if (m_isOnGround &&
            (inputState.CurrentGamePadStates[(int)controllingPlayer].IsButtonDown(Buttons.LeftThumbstickLeft) ||
             inputState.CurrentGamePadStates[(int)controllingPlayer].IsButtonDown(Buttons.LeftThumbstickRight)))
        {
            XNAGame.GameInst.AudioManager.PlayRun();
        }
        else
        {
            XNAGame.GameInst.AudioManager.PauseRun();
        }

		if (m_accelerating)
		{
			// Jet holes are placed with the full world matrix; normals use TransformNormal, which
			// ignores translation, and are renormalized before getting 0.1 along the normal plus
			// random jitter.
			Matrix matrix = this.genererWorldMatrix();

			Vector3 jpGauche = Vector3.Transform(HeroRessource.Instance.jpGaucheTrouPosition, matrix);
			Vector3 jpDroite = Vector3.Transform(HeroRessource.Instance.jpDroiteTrouPosition, matrix);
			Vector3 jpGaucheNormal = Vector3.TransformNormal(HeroRessource.Instance.jpGaucheTrouNormal, matrix);
			Vector3 jpDroiteNormal = Vector3.TransformNormal(HeroRessource.Instance.jpDroiteTrouNormal, matrix);
			jpGaucheNormal.Normalize();
			jpDroiteNormal.Normalize();


			Vector3 jpParticlePowerGauche = jpGaucheNormal * 0.1f;
			Vector3 jpParticlePowerDroite = jpDroiteNormal * 0.1f;

			jpParticlePowerGauche += new Vector3(
				MathH.RandomFloat(-0.05f, 0.05f),
				MathH.RandomFloat(-0.02f, 0.02f),
				MathH.RandomFloat(-0.05f, 0.05f));

			jpParticlePowerDroite += new Vector3(
				MathH.RandomFloat(-0.05f, 0.05f),
				MathH.RandomFloat(-0.02f, 0.02f),
				MathH.RandomFloat(-0.05f, 0.05f));


			XNAGame.GameInst.CurrentGameLevel._yellowParticleManager.AddParticle(jpGauche, jpParticlePowerGauche, 50);
			XNAGame.GameInst.CurrentGameLevel._yellowParticleManager.AddParticle(jpDroite, jpParticlePowerDroite, 50);

		}

        if (m_isOnGround)
        {
            // Set last, so the first landing frame's input was still ignored; control begins on
            // the next frame.
            m_touchedGroundOnce = true;
        }
    }

    /// <summary>
    /// Gère les collisions avec les blocs en diagonale.
    /// </summary>
    Vector2 handleCollisionWithCornerBlock(Vector2 currentPos, Vector2 desiredPos, int blockX, int blockY, bool horizontalSideBlocked, bool verticalSideBlocked, ref bool isDead)
    {
        // Free cells return desiredPos unchanged; a solid cell covers blockX..blockX+1 and
        // blockY..blockY+1.
        bool free = XNAGame.GameInst.CurrentGameLevel.CID_AtPos_WithInfinityX(blockX, blockY, BlockMatrix.ACTION_Z).existe == false;

        if (!free)
        {
            Vector2 newPosition = desiredPos;
            Vector2 heroSize = this.HeroSizeForBlocks;

            RectangleF heroRect = this.CreateHeroRectForBlocks(desiredPos);
            RectangleF colRect = new RectangleF(blockX, blockY, heroSize.X * 2, heroSize.Y * 2);

            float blockCenterX = blockX + heroSize.X;
            float blockCenterY = blockY + heroSize.Y;

            RectangleF intersect;

            // The overlap rectangle decides which axis to push along.
            bool heroIsColliding = RectangleF.Intersection(heroRect, colRect, out intersect);

            if (heroIsColliding)
            {
                // When exactly one side flag is true, the corner is handled as a plain vertical or
                // horizontal neighbor; with both or neither, the shallower overlap decides.
                if (verticalSideBlocked && !horizontalSideBlocked)
                {
                    return this.handleCollisionWithVerticalBlock(currentPos, desiredPos, blockX, blockY, ref isDead);
                }
                else if (horizontalSideBlocked && !verticalSideBlocked)
                {
                    return this.handleCollisionWithHorizontalBlock(currentPos, desiredPos, blockX, blockY, ref isDead);
                }

                // Example: an overlap 0.05 wide and 0.3 tall is resolved along X, the smaller
                // push.
                if (intersect.Width < intersect.Height) 
                {
                    // On ajuste hors des X
                    if (currentPos.X < blockCenterX)
                    {
						// A lava face never pushes the hero out; the hero dies only if the smaller
						// lava box reaches the cell, so a shallow touch just overlaps the face.
						if (XNAGame.GameInst.CurrentGameLevel.CID_AtPos_WithInfinityX(blockX, blockY, BlockMatrix.ACTION_Z).leftCID % 100 == BlockMatrix.CID_LAVE)
                        {                            
                            var heroRectLava = this.CreateHeroRectForLava(desiredPos);
                            if (heroRectLava.Intersects(colRect) == true) 
                            {
                                this.Die();
                            }
                        }
                        else
                        {
							// Works out to blockX - 0.5001, leaving the hero's right edge 0.0001
							// left of the cell.
							newPosition.X = blockCenterX - heroSize.X - this.HeroSizeForBlocks.X - 0.0001f;
                        }
                    }
                    else
                    {
						if (XNAGame.GameInst.CurrentGameLevel.CID_AtPos_WithInfinityX(blockX, blockY, BlockMatrix.ACTION_Z).rightCID % 100 == BlockMatrix.CID_LAVE)
                        {
                            var heroRectLava = this.CreateHeroRectForLava(desiredPos);
                            if (heroRectLava.Intersects(colRect) == true)
                            {
                                this.Die();
                            }
                        }
                        else
                        {
							newPosition.X = blockCenterX + heroSize.X + this.HeroSizeForBlocks.X + 0.0001f;
                        }
                    }                   
                }
                else
                {
                    if (currentPos.Y < blockCenterY)
                    {
						if (XNAGame.GameInst.CurrentGameLevel.CID_AtPos_WithInfinityX(blockX, blockY, BlockMatrix.ACTION_Z).bottomCID % 100 == BlockMatrix.CID_LAVE)
                        {
                            var heroRectLava = this.CreateHeroRectForLava(desiredPos);
                            if (heroRectLava.Intersects(colRect) == true)
                            {
                                this.Die();
                            }
                        }
                        else
                        {
							newPosition.Y = blockCenterY - heroSize.Y - this.HeroSizeForBlocks.Y - 0.0001f;
                        }
                    }
                    else
                    {
						if (XNAGame.GameInst.CurrentGameLevel.CID_AtPos_WithInfinityX(blockX, blockY, BlockMatrix.ACTION_Z).topCID % 100 == BlockMatrix.CID_LAVE)
                        {
                            var heroRectLava = this.CreateHeroRectForLava(desiredPos);
                            if (heroRectLava.Intersects(colRect) == true)
                            {
                                this.Die();
                            }
                        }
                        else
                        {
                            m_isOnGround = true;
							// Works out to blockY + 1.7201, putting the foot bottom 0.0001 above
							// the top face.
							newPosition.Y = blockCenterY + heroSize.Y + this.HeroSizeForBlocks.Y + PIED_SIZE + 0.0001f;
                        }
                    }
                }

                return newPosition;
            }
            
            return newPosition;
        }
        else
        {
            return desiredPos;
        }
    }

    /// <summary>
    /// Block box at a given world position, with the feet extension below the center.
    /// </summary>
    RectangleF CreateHeroRectForBlocks(Vector2 desiredPos)
    {
        return new RectangleF
            (desiredPos.X - this.HeroSizeForBlocks.X,
            desiredPos.Y - this.HeroSizeForBlocks.Y - PIED_SIZE,
            this.HeroSizeForBlocks.X * 2,
            this.HeroSizeForBlocks.Y * 2 + PIED_SIZE);
    }

    /// <summary>
    /// Lava box: 0.7 wide and 0.8 tall, centered, no feet extension.
    /// </summary>
    public RectangleF CreateHeroRectForLava(Vector2 desiredPos)
    {
        return new RectangleF
            (desiredPos.X - this.HeroSizeForLava.X,
            desiredPos.Y - this.HeroSizeForLava.Y,
            this.HeroSizeForLava.X * 2,
            this.HeroSizeForLava.Y * 2);
    }

    /// <summary>
    /// Side neighbor. The face is chosen from the start position; e.g. a hero at X 2.3 against
    /// block 3 is left of center 3.5, so the left face is tested and, if solid, X becomes 2.4999.
    /// </summary>
    Vector2 handleCollisionWithHorizontalBlock(Vector2 currentPos, Vector2 desiredPos, int blockX, int blockY, ref bool isDead)
    {
        bool free = XNAGame.GameInst.CurrentGameLevel.CID_AtPos_WithInfinityX(blockX, blockY, BlockMatrix.ACTION_Z).existe == false;


        if (!free)
        {
            Vector2 newPosition = desiredPos;
            Vector2 colSize = this.HeroSizeForBlocks;
            
            RectangleF heroRect = this.CreateHeroRectForBlocks(desiredPos);
            RectangleF colRect = new RectangleF(blockX, blockY, colSize.X * 2, colSize.Y * 2);
            float blockCenterX = blockX + colSize.X;

            if (heroRect.Intersects(colRect))
            {
                if (currentPos.X < blockCenterX)
                {
					if (XNAGame.GameInst.CurrentGameLevel.CID_AtPos_WithInfinityX(blockX, blockY, BlockMatrix.ACTION_Z).leftCID % 100 == BlockMatrix.CID_LAVE)
                    {
                        var heroRectLava = this.CreateHeroRectForLava(desiredPos);
                        if (heroRectLava.Intersects(colRect) == true)
                        {
                            this.Die();
                        }
                    }
                    else
                    {
						newPosition.X = blockCenterX - colSize.X - this.HeroSizeForBlocks.X - 0.0001f;
                    }
                }
                else
                {
					if (XNAGame.GameInst.CurrentGameLevel.CID_AtPos_WithInfinityX(blockX, blockY, BlockMatrix.ACTION_Z).rightCID % 100 == BlockMatrix.CID_LAVE)
                    {
                        var heroRectLava = this.CreateHeroRectForLava(desiredPos);
                        if (heroRectLava.Intersects(colRect) == true)
                        {
                            this.Die();
                        }
                    }
                    else
                    {
						newPosition.X = blockCenterX + colSize.X + this.HeroSizeForBlocks.X + 0.0001f;
                    }
                }

                return newPosition;
            }
            
            return newPosition;
        }
        else
        {
            return desiredPos;
        }
    }

    /// <summary>
    /// Cell below or above; only a solid top face sets m_isOnGround, while a bottom face pushes the
    /// hero down under the cell.
    /// </summary>
    Vector2 handleCollisionWithVerticalBlock(Vector2 currentPos, Vector2 desiredPos, int blockX, int blockY, ref bool isDead)
    {

        bool free = XNAGame.GameInst.CurrentGameLevel.CID_AtPos_WithInfinityX(blockX, blockY, BlockMatrix.ACTION_Z).existe == false;

        if (!free)
        {
            Vector2 newPosition = desiredPos;
            Vector2 colSize = this.HeroSizeForBlocks;

            RectangleF heroRect = this.CreateHeroRectForBlocks(desiredPos);
            RectangleF colRect = new RectangleF(blockX, blockY, colSize.X * 2, colSize.Y * 2);
            float blockCenterY = blockY + colSize.Y;

            if (heroRect.Intersects(colRect))
            {
                if (currentPos.Y < blockCenterY)
                {
					if (XNAGame.GameInst.CurrentGameLevel.CID_AtPos_WithInfinityX(blockX, blockY, BlockMatrix.ACTION_Z).bottomCID % 100 == BlockMatrix.CID_LAVE)
                    {
                        var heroRectLava = this.CreateHeroRectForLava(desiredPos);
                        if (heroRectLava.Intersects(colRect) == true)
                        {
                            this.Die();
                        }
                    }
                    else
                    {
						newPosition.Y = blockCenterY - colSize.Y - this.HeroSizeForBlocks.Y - 0.0001f;
                    }
                }
                else
                {
					if (XNAGame.GameInst.CurrentGameLevel.CID_AtPos_WithInfinityX(blockX, blockY, BlockMatrix.ACTION_Z).topCID % 100 == BlockMatrix.CID_LAVE)
                    {
                        var heroRectLava = this.CreateHeroRectForLava(desiredPos);
                        if (heroRectLava.Intersects(colRect) == true)
                        {
                            this.Die();
                        }
                    }
                    else
                    {
                        m_isOnGround = true;
						newPosition.Y = blockCenterY + colSize.Y + this.HeroSizeForBlocks.Y + PIED_SIZE + 0.0001f;
                    }
                }

                return newPosition;
            }
            
            return newPosition;
        }
        else
        {
            return desiredPos;
        }
    }

    public void StopSound()
    {
        // Only the run loop is paused; jetpack and zone sounds are left as they are.
        XNAGame.GameInst.AudioManager.PauseRun();
    }

    public void Draw(GraphicsDevice device, BasicEffect cubeEffect, Matrix view, Matrix projection)
    {
        // Computing the matrix here also advances rotation easing once per drawn frame.
        Matrix worldMatrix = this.genererWorldMatrix();
        cubeEffect.World = worldMatrix;

        HeroRessource.Instance.SetTransformations(
            this.CalculerRotationMainGauche(),
            this.CalculerRotationMainDroite(),
            this.CalculerRotationPiedGauche(),
            this.CalculerRotationPiedDroite(),
            this.CalculerTranslationPiedGauche(),
            this.CalculerTranslationPiedDroite());

        // Point sampling applies only while the hero is drawn; the normal sampler is restored
        // right after.
        XNAGame.GameInst.GraphicsDevice.SamplerStates[0] = XNAGame.GameInst.CurrentGameLevel.samplerState_point;
        HeroRessource.Instance.Draw(XNAGame.GameInst.GraphicsDevice, cubeEffect, view, projection);
        XNAGame.GameInst.GraphicsDevice.SamplerStates[0] = XNAGame.GameInst.CurrentGameLevel.samplerState_normal;

        // Resets the shared effect so later draws using cubeEffect are not placed at the hero.
        cubeEffect.World = Matrix.Identity;
    }
}
