/*
 * Simulates the player-controlled bird. Each HandleInput call applies gravity and flaps, moves the
 * bird along X, rebuilds its rotated collision outline and keeps it inside the playfield. Die
 * starts a timed death that ends with m_isDead set. Collision shapes use the shared
 * EnnBirdRessource data with X negated. Reset restores the starting state so the same instance can
 * be reused.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

public class BirdHero
{
    #region MemberVariables

    public bool m_isDying = false;

    public bool m_isDead = false;
    public Vector2 m_currentPos;

    private const float DEATH_PARTICLE_SPEED1 = 1.5f;
    private const float DEATH_PARTICLE_SPEED2 = 1f;
    private const float DEATH_PARTICLE_SPEED3 = 0.5f;
    private const int DEATH_COUNTDOWN = 45;
    private const int DEATH_COUNTDOWN_EXP2 = 40;
    private const int DEATH_COUNTDOWN_EXP3 = 35;
    public int m_deathCountDown = DEATH_COUNTDOWN;

    private int m_currentFrameNum = 0;

    private float m_currentYVelocity = 0.0f;

    /// <summary>
    /// Collision outline in world space, holding one point per entry of originColListFlipped;
    /// calculerLstCol rewrites its entries in place by index.
    /// </summary>
    public List<Vector2> lstCol = new List<Vector2>();

    #endregion

    #region Constructor

    public BirdHero(Vector2 position)
    {
        m_currentPos = position;
        foreach (Vector2 o in EnnBirdRessource.Instance.originColListFlipped)
        {
            lstCol.Add(o);
        }
    }


    #endregion

    public void Die()
    {
        // Calls made while already dying or dead do nothing, so the sound, particles and shake
        // fire once per death.
        if (!m_isDead && !m_isDying)
        {
            m_isDying = true;
            m_deathCountDown = DEATH_COUNTDOWN;

            XNAGame.GameInst.AudioManager.PlayDie();
            XNAGame.GameInst.CurrentGameLevel._bigRedParticleManager.AddHeroDeathParticles(new Vector3(-m_currentPos.X, m_currentPos.Y, 5), 2);
            XNAGame.GameInst.CurrentGameLevel.shake = 1.5f;
        }
    }

    #region HandleInput

    /// <summary>
    /// Responds to user input, updating the bird's position accordingly.
    /// </summary>
    public void HandleInput(InputState inputState, PlayerIndex controllingPlayer)
    {
        m_currentFrameNum++;
        // The outline is rebuilt before the position moves, so it matches the previous call's
        // position and velocity.
        calculerLstCol();
        m_currentPos.X += .12f;
        // While dying, the bird keeps drifting forward but ignores gravity and input; after 45
        // calls m_isDead is set.
        if (m_isDying)
        {
            m_deathCountDown--;
            if (m_deathCountDown <= 0)
            {
                m_isDead = true;

            }
            return;
        }

        m_currentYVelocity -= .01f;

        PlayerIndex playerIndex;

        if (inputState.IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex))
        {
            m_currentYVelocity = 0.22f;
        }

        if (m_currentYVelocity < -0.15) 
        {
            visualFrameNum = 0;
        }
        else
        {
            // A flap sets velocity to 0.22, which adds (0.22 + 0.15) * 2 = 0.74 per call, so the
            // wings alternate quickly. The rate slows as velocity falls, and the counter resets to
            // zero once velocity drops below -0.15.
            visualFrameNum += (m_currentYVelocity + .15f)*2;
        }
        m_currentPos.Y += m_currentYVelocity;


        // The clamp runs after the move, so the -0.5 limit only takes effect from the next call.
        if (m_currentYVelocity < -.5f)
            m_currentYVelocity = -.5f;

        if (m_currentPos.Y < EnnTuyau.MIN_Y)
            Die();

        if (m_currentPos.Y > EnnTuyau.MAX_Y) m_currentPos.Y = EnnTuyau.MAX_Y;
    }

    // Le contour de collision de l'oiseau, à sa position et sa rotation.
    private void calculerLstCol()
    {
        // Each reference point is stored as an angle in X and a radius in Y. Adding a tilt of
        // minus twice the velocity and converting back to Cartesian gives the point; for example,
        // velocity -0.1 tilts it by +0.2 radians.
        float rotation = -m_currentYVelocity*2;
        Vector2 origin = new Vector2(-m_currentPos.X, m_currentPos.Y);
        for (int i = 0; i < lstCol.Count; i++)
        {
            Vector2 o = EnnBirdRessource.Instance.originColListFlipped[i];
            Vector2 v = new Vector2(o.Y * (float)Math.Cos(o.X+rotation), o.Y * (float)Math.Sin(o.X+rotation));
            lstCol[i] = (v + origin);
        }
    }

    #endregion

    public float visualFrameNum;
    internal void Draw(GraphicsDevice device, BasicEffect cubeEffect, Matrix view, Matrix projection)
    {
        // The truncated counter modulo 2 picks one of two wing frames, and the tilt matches
        // calculerLstCol.
        int frame = (int)visualFrameNum % 2;
        float rotation = -m_currentYVelocity * 2;
        EnnBirdRessource.Instance.Draw(device, cubeEffect, view, projection, EnnBird.COLOR_3, frame, new Vector3(m_currentPos.X, m_currentPos.Y, 5), rotation, true);
    }


    internal void StopSound()
    {
    }

    internal RectangleF calculerHeroColRect()
    {
        return calculerHeroColRect(m_currentPos);
    }

    internal RectangleF calculerHeroColRect(Vector2 desiredPos)
    {
        RectangleF dimension = EnnBirdRessource.Instance.originColRectFlipped;
        return new RectangleF(dimension.X + -desiredPos.X, dimension.Y + desiredPos.Y, dimension.Width, dimension.Height);
    }

        
    internal void Reset(Vector2 birdStartPos)
    {
        m_currentPos = birdStartPos;
        m_isDying = false;
        m_deathCountDown = DEATH_COUNTDOWN;
        m_isDead = false;
        m_currentFrameNum = 0;
        m_currentYVelocity = 0;
        visualFrameNum = 0;
        calculerLstCol();
    }
}
