/*
 * Simulates the player's bulldozer frame by frame. Each HandleInput call moves it right, applies
 * jumping and gravity against a floor, and runs a scripted death and slowdown driven by a frame
 * counter. Die starts a 45-frame countdown that ends by setting m_isDead, and Reset returns every
 * field to its starting value. Drawing and collision both use the shared BulldozerRessource, with
 * X negated to match its rendering.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Flappy_Wreckers.Drawable;

namespace Flappy_Wreckers
{
    public class BulldozerHero
    {
        public Vector2 m_currentPos;
        public bool m_isDead;
        private const int DEATH_COUNTDOWN = 45;

        public int m_deathCountDown = DEATH_COUNTDOWN;
        public bool m_isDying;

        public float yVelocity = 0;
        public int frameNum = 0;

        public BulldozerHero(Vector2 startPos)
        {

            m_currentPos = startPos;
        }

        public void HandleInput(InputState inputState, PlayerIndex controllingPlayer)
        {
            frameNum++;
            // frameNum < 160 cannot hold at frame 900, so the scripted death at frame 900 happens
            // only when not in trial mode.
            if (frameNum < 160 || !Guide.IsTrialMode)
            {
                if (frameNum == 900)
                {
                    Die();
                }
            }

            if (m_isDying)
            {
                m_deathCountDown--;
                if (m_deathCountDown <= 0) m_isDead = true;
            }

            // Up to frame 900 the hero moves 0.35 per frame. From 901 to 999 the step shrinks as
            // 0.35 / (frameNum - 900), giving 0.35 and then 0.175, and from frame 1000 on it
            // stops.
            if (frameNum > 900)
            {
                if (frameNum < 1000)
                {
                    m_currentPos.X += 0.35f / (frameNum - 900);
                }
            }
            else
            {
                m_currentPos.X += 0.35f;
            }
            m_currentPos.Y += yVelocity;
            // A jump is accepted only while on the floor at Y 3.5. yVelocity keeps dropping while
            // the hero rests there; the clamp holds Y in place, and a jump overwrites the
            // velocity.
            if (m_currentPos.Y <= 3.5f)
            {
                m_currentPos.Y = 3.5f;
                PlayerIndex playerIndex;
                if (inputState.IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex))
                {
                    yVelocity = 0.82f;
                }
            }
            yVelocity -= 0.05f;
        }
        internal void StopSound() { }

        internal void Draw(GraphicsDevice device, BasicEffect cubeEffect, Matrix view, Matrix projection)
        {
            BulldozerRessource.Instance.Draw(device, cubeEffect, view, projection, new Vector3(m_currentPos.X, m_currentPos.Y, 5));
        }


        internal void Die()
        {
            if (!m_isDead && !m_isDying) 
            {
                m_isDying = true; 
                m_deathCountDown = DEATH_COUNTDOWN;
            }
        }


        internal RectangleF calculerHeroColRect()
        {
            return calculerHeroColRect(m_currentPos);
        }

        internal RectangleF calculerHeroColRect(Vector2 desiredPos)
        {
            RectangleF originColRect = BulldozerRessource.Instance.originColRect;
            return new RectangleF(originColRect.X + -desiredPos.X, originColRect.Y + desiredPos.Y, originColRect.Width, originColRect.Height);
        }

        internal void Reset(Vector2 bulldozerStartPos)
        {
            m_currentPos = bulldozerStartPos;
            m_deathCountDown = DEATH_COUNTDOWN;
            m_isDead = false;
            m_isDying = false;
            yVelocity = 0;
            frameNum = 0;
        }
    }
}
