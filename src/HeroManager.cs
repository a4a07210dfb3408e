/*
 * Forwards calls for the player character to one of three hero objects chosen by HeroType. All
 * three are built up front from fixed start positions, but only the active one is read, moved,
 * drawn or given input. Members that a hero lacks, and unknown types, fall back to a zero vector,
 * false, 0 or an empty rectangle, or do nothing. Reset starts a new run by switching hero type,
 * music and position, and Score is kept here rather than in the heroes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

public class HeroManager
{
    //defines
    public const int HEROTYPE_BIRD = 1;
    public const int HEROTYPE_BULLDOZER = 2;
    public const int HEROTYPE_ALEX = 3;

    /// <summary>
    /// Compared against the three constants above. Any other value makes the getters below return
    /// their defaults and the forwarding methods do nothing, except Reset.
    /// </summary>
    public int HeroType;
    public Hero Alex;
    public BirdHero Bird;
    public BulldozerHero Bulldozer;

    /// <summary>
    /// Raised by one on each IncreaseScore call and set back to 0 at the start of Reset.
    /// </summary>
    public int Score = 0;

    /// <summary>
    /// Start positions are reused by the constructor and by Reset, so each run begins at the same
    /// spot for a given hero.
    /// </summary>
    Vector2 birdStartPos = new Vector2(0, 8);
    Vector2 bulldozerStartPos = new Vector2(0, 4.5f);
    Vector2 alexStartPos = new Vector2(0, 8);

    //ctor
    public HeroManager(int heroType)
    {
        HeroType = heroType;
        Bird = new BirdHero(birdStartPos);
        Bulldozer = new BulldozerHero(bulldozerStartPos);
        Alex = new Hero(alexStartPos);

    }

    //methodes
    #region heromanager m's

    public Vector2 m_currentPos
    {
        get
        {
            if (HeroType == HEROTYPE_BIRD)
                return Bird.m_currentPos;
            else if (HeroType == HEROTYPE_BULLDOZER)
                return Bulldozer.m_currentPos;
            else if (HeroType == HEROTYPE_ALEX)
                return Alex.m_currentPos;

            return Vector2.Zero;
        }
        set
        {
            if (HeroType == HEROTYPE_BIRD)
                Bird.m_currentPos = value;
            else if (HeroType == HEROTYPE_BULLDOZER)
                Bulldozer.m_currentPos = value;
            else if (HeroType == HEROTYPE_ALEX)
                Alex.m_currentPos = value;
        }

    }

    public bool m_isDying
    {
        get
        {
            if (HeroType == HEROTYPE_BIRD)
                return Bird.m_isDying;
            else if (HeroType == HEROTYPE_BULLDOZER)
                return Bulldozer.m_isDying;
            else if (HeroType == HEROTYPE_ALEX)
                return Alex.m_isDying;

            return false;
        }
    }

    public bool m_isDead
    {
        get
        {
            if (HeroType == HEROTYPE_BIRD)
                return Bird.m_isDead;
            else if (HeroType == HEROTYPE_BULLDOZER)
                return Bulldozer.m_isDead;
            else if (HeroType == HEROTYPE_ALEX)
                return Alex.m_isDead;

            return false;
        }
    }

    /// <summary>
    /// Only Alex tracks ground contact; the bird and bulldozer always report false here.
    /// </summary>
    public bool m_isOnGround
    {
        get
        {
            if (HeroType == HEROTYPE_ALEX)
                return Alex.m_isOnGround;

            return false;
        }
    }

    #endregion

    public RectangleF calculerHeroColRect()
    {
        if (HeroType == HEROTYPE_BIRD)
            return Bird.calculerHeroColRect();
        else if (HeroType == HEROTYPE_BULLDOZER)
            return Bulldozer.calculerHeroColRect();
        else if (HeroType == HEROTYPE_ALEX)
            return Alex.calculerHeroColRect();

        return new RectangleF(0, 0, 0, 0);
    }

    public void IncreaseScore()
    {
        Score++;
    }


    /// <summary>
    /// Alex uses its own lava rectangle and the bird uses its collision rectangle for desiredPos.
    /// The bulldozer and unknown types get an empty rectangle at the origin.
    /// </summary>
    public RectangleF CreateHeroRectForLava(Vector2 desiredPos)
    {
        if (HeroType == HEROTYPE_ALEX)
            return Alex.CreateHeroRectForLava(desiredPos);

        if (HeroType == HEROTYPE_BIRD)
            return Bird.calculerHeroColRect(desiredPos);

        return new RectangleF(0, 0, 0, 0);
    }

    /// <summary>
    /// Any type other than the bird is handled as the bulldozer here. For example,
    /// Reset(HEROTYPE_ALEX) from the bird sets HeroType to Alex, plays the bulldozer music and
    /// resets the bulldozer, not Alex. When the type changes, the new hero is reset twice: once
    /// inside the branch and once below.
    /// </summary>
    public void Reset(int newHeroType)
    {
        Score = 0;

        // Music only changes with the hero type, so a restart with the same hero doesn't call
        // PlayMusic again.
        if (HeroType != newHeroType)
        {
            HeroType = newHeroType;

            if (HeroType == HEROTYPE_BIRD)
            {
                XNAGame.GameInst.AudioManager.PlayMusicBird();

                Bird.Reset(birdStartPos);
            }
            else
            {
                XNAGame.GameInst.AudioManager.PlayMusicBulldozer();

                Bulldozer.Reset(bulldozerStartPos);
            }

        }

        // Runs whether or not the type changed, so the active hero is reset with its start
        // position on every call.
        if (HeroType == HEROTYPE_BIRD)
        {
            Bird.Reset(birdStartPos);
        }
        else
        {
            Bulldozer.Reset(bulldozerStartPos);
        }



    }


    /// <summary>
    /// Only Alex has this flag; for the other heroes the getter gives false and the setter drops
    /// the value.
    /// </summary>
    public bool m_isInInfiniteGasZone
    {
        get
        {
            if (HeroType == HEROTYPE_ALEX)
                return Alex.m_isInInfiniteGasZone;

            return false;
        }
        set
        {
            if (HeroType == HEROTYPE_ALEX)
                Alex.m_isInInfiniteGasZone = value;
        }
    }

    public int m_fuel
    {
        get
        {
            if (HeroType == HEROTYPE_ALEX)
                return Alex.m_fuel;

            return 0;
        }
    }

    public void Die()
    {
        if (HeroType == HEROTYPE_BIRD)
            Bird.Die();
        else if (HeroType == HEROTYPE_BULLDOZER)
            Bulldozer.Die();
        else if (HeroType == HEROTYPE_ALEX)
            Alex.Die();
    }

    public void StopSound()
    {
        if (HeroType == HEROTYPE_BIRD)
            Bird.StopSound();
        else if (HeroType == HEROTYPE_BULLDOZER)
            Bulldozer.StopSound();
        else if (HeroType == HEROTYPE_ALEX)
            Alex.StopSound();
    }

    public void HandleInput(InputState inputState, PlayerIndex controllingPlayer)
    {
        if (HeroType == HEROTYPE_BIRD)
            Bird.HandleInput(inputState, controllingPlayer);
        else if (HeroType == HEROTYPE_BULLDOZER)
            Bulldozer.HandleInput(inputState, controllingPlayer);
        else if (HeroType == HEROTYPE_ALEX)
            Alex.HandleInput(inputState, controllingPlayer);


    }

    /// <summary>
    /// Forces only reach Alex; the bird and bulldozer ignore them.
    /// </summary>
    public void ApplyForce(float xForce, float yForce)
    {
        if (HeroType == HEROTYPE_ALEX)
            Alex.ApplyForce(xForce, yForce);


    }

    /// <summary>
    /// This second collision rectangle is only computed for Alex; the others get an empty
    /// rectangle.
    /// </summary>
    public RectangleF calculerHeroColRect_PourPic()
    {
        if (HeroType == HEROTYPE_ALEX)
            return Alex.calculerHeroColRect_PourPic();

        return new RectangleF(0, 0, 0, 0);
    }




    /// <summary>
    /// Both fuel power-ups only affect Alex; hitting one as the bird or bulldozer does nothing.
    /// </summary>
    public void HitRefuelPowerUp()
    {
        if (HeroType == HEROTYPE_ALEX)
            Alex.Refuel();
    }

    public void HitSlowRefuelPowerUp()
    {
        if (HeroType == HEROTYPE_ALEX)
            Alex.SlowRefuel();
    }

    public void Draw(GraphicsDevice device, BasicEffect cubeEffect, Matrix view, Matrix projection)
    {
        if (HeroType == HEROTYPE_BIRD)
            Bird.Draw(device, cubeEffect, view, projection);
        else if (HeroType == HEROTYPE_BULLDOZER)
            Bulldozer.Draw(device, cubeEffect, view, projection);
        else if (HeroType == HEROTYPE_ALEX)
            Alex.Draw(device, cubeEffect, view, projection);
    }
}
