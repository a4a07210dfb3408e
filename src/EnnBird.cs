/*
 * A flying bird enemy that drifts in a straight line and alternates between two animation frames.
 * When the hero is the bulldozer, it is destroyed on contact with the hero's rectangle. Reset lets
 * one object be reused, and its shared meshes and collision shape come from EnnBirdRessource.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;

public class EnnBird
{
    public const int COLOR_1 = 1;
    public const int COLOR_2 = 2;
    public const int COLOR_3 = 3;

    public const int VISUALFRAME_1 = 0;
    public const int VISUALFRAME_2 = 1;

    public Vector3 Position;
    public int color;
    public int visualFrameNum;

    public Vector2 direction;

    private int frameNum;
    public bool m_isDead = false;

    public EnnBird(Vector2 Position)
    {
        Reset(Position);
    }


    public void Reset(Vector2 Position)
    {
        m_isDead = false;
        // Depth is randomised between 4 and 6 for each bird.
        this.Position = new Vector3(Position.X, Position.Y, MathH.RandomFloat(4, 6));

        color = MathH.RandomInt(COLOR_1, COLOR_3);
        visualFrameNum = MathH.RandomInt(VISUALFRAME_1, VISUALFRAME_2);

        float SIN_OFFSET = 0.025f;
        // Vertical drift steers toward the band between 6 and 8: above 8 the bird only drifts
        // down, below 6 only up, and inside the band either way, by at most 0.025 per tick.
        float yDir = 0;
        if (Position.Y > 8)
        {
            yDir = -MathH.RandomFloat(0, SIN_OFFSET);
        }
        else if (Position.Y < 6)
        {
            yDir = MathH.RandomFloat(0, SIN_OFFSET);
        }
        else
        {
            yDir = MathH.RandomFloat(-SIN_OFFSET, SIN_OFFSET);
        }

        direction = new Vector2(MathH.RandomFloat(-SIN_OFFSET, SIN_OFFSET), yDir);
        frameNum = 0;
    }

    public void Die()
    {
        // The guard makes repeated hits harmless, so the sound, particles and shake happen once
        // per Reset.
        if (!m_isDead)
        {
            m_isDead = true;

            XNAGame.GameInst.AudioManager.PlayDie();
            // X is negated because birds are drawn at -Position.X.
            XNAGame.GameInst.CurrentGameLevel._bigRedParticleManager.AddHeroDeathParticles(new Vector3(-Position.X, Position.Y, 5), 2f);
            XNAGame.GameInst.CurrentGameLevel.shake += 0.5f;
        }
    }
    internal RectangleF calculerHeroColRect()
    {
        // The shared flipped rectangle shifted to the bird's mirrored position, which matches
        // where it is drawn.
        return calculerHeroColRect(Position);
    }
    internal RectangleF calculerHeroColRect(Vector3 desiredPos)
    {
        RectangleF rectHero = EnnBirdRessource.Instance.originColRectFlipped;
        return new RectangleF((rectHero.X + (-Position.X)),
                              (rectHero.Y + (Position.Y)),
                              rectHero.Width, rectHero.Height);
    }

    public void Tick(RectangleF heroRect)
    {
        Position.X += direction.X;
        Position.Y += direction.Y;

        frameNum++;

        // Switches frame every 3 ticks: frameNum 1–2 show frame 1, 3–5 show frame 2, and 6–8 show
        // frame 1 again.
        if ((frameNum / 3) % 2 == 0)
        {
            visualFrameNum = VISUALFRAME_1;
        }
        else
        {
            visualFrameNum = VISUALFRAME_2;
        }

        if (XNAGame.GameInst.CurrentGameLevel.m_hero.HeroType == HeroManager.HEROTYPE_BULLDOZER)
        {
            // Only the bulldozer hero is tested against birds; for other heroes Tick does no
            // collision check.
            if (heroRect.Intersects(calculerHeroColRect()))
            {
                Die();
            }
        }
    }

    public void Draw(GraphicsDevice device, BasicEffect cubeEffect, Matrix view, Matrix projection)
    {
        if(!m_isDead)
        {
        // Drawn mirrored when direction.X is positive.
        EnnBirdRessource.Instance.Draw(device, cubeEffect, view, projection, 
            color, visualFrameNum,
            Position, 0, direction.X > 0);
    }
    }
}
