/*
 * A pipe obstacle made of a top half and a bottom half around a gap centred on CenterPosition.
 * Reset places both halves and their collision rectangles and clears the pipe's state, so the same
 * object can be reused. Tick kills a non-bulldozer hero whose outline segments touch either half
 * and awards one point once the hero passes. A bulldozer hero instead smashes each half
 * separately, and Draw skips smashed halves.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public class EnnTuyau
{
    public Vector2 CenterPosition;

    /// <summary>
    /// Used here only to place the smash particles, halfway between a half and this level.
    /// </summary>
    public const float MIN_Y = 2.25f;
    public const float MAX_Y = 12.5f;

    private float OpeningSize;

    public Vector3 tuyauHautPosition;
    public Vector3 tuyauBasPosition;

    private RectangleF rectHaut;
    private RectangleF rectBas;

    private bool scored = false;

    private bool m_isDeadHaut = false;
    private bool m_isDeadBas = false;

    public EnnTuyau(Vector2 CenterPosition)
    {
        Reset(CenterPosition);
    }

    public void Reset(Vector2 CenterPosition)
    {
        this.CenterPosition = CenterPosition;

        // determine size of the opening
        if(XNAGame.GameInst.CurrentGameLevel.m_hero.HeroType == HeroManager.HEROTYPE_ALEX)
        {
            // For ALEX the gap narrows with distance: X 100 gives 4 and X 400 gives 3, while other
            // heroes always get 4.3.
            OpeningSize = (5f - (float)Math.Sqrt(CenterPosition.X) / 10);
        }
        else
        {
            OpeningSize = 4.3f;
        }
       
        scored = false;

        // X is negated into world space, as for birds; each half sits half a gap above or below
        // the centre, at depth 5.
        tuyauHautPosition = new Vector3(-CenterPosition.X, CenterPosition.Y + (OpeningSize * 0.5f), 5);
        tuyauBasPosition = new Vector3(-CenterPosition.X, CenterPosition.Y - (OpeningSize * 0.5f), 5);

        // Collision rectangles are the resource's origin rectangles moved to each half's position.
        rectHaut = new RectangleF(
            tuyauHautPosition.X + (EnnTuyauRessource.Instance.originColRectHaut.X ),
            tuyauHautPosition.Y + (EnnTuyauRessource.Instance.originColRectHaut.Y),
            EnnTuyauRessource.Instance.originColRectHaut.Width,
            EnnTuyauRessource.Instance.originColRectHaut.Height
            );

        rectBas = new RectangleF(
            tuyauBasPosition.X + (EnnTuyauRessource.Instance.originColRectBas.X ),
            tuyauBasPosition.Y + (EnnTuyauRessource.Instance.originColRectBas.Y),
            EnnTuyauRessource.Instance.originColRectBas.Width,
            EnnTuyauRessource.Instance.originColRectBas.Height
            );

        m_isDeadHaut = false;
        m_isDeadBas = false;
    }

    private bool Intersects(RectangleF rect)
    {
        return rect.Intersects(rectHaut) || rect.Intersects(rectBas);
    }

    private bool IntersectsWithBirdSegment(BirdHero hero)
    {
        // lstCol holds segment endpoints in pairs, so its count is expected to be even.
        for (int i = 0; i < hero.lstCol.Count; i += 2)
        {
            if (MathH.IntersectsLineToRectangle_bool(rectHaut, hero.lstCol[i], hero.lstCol[i + 1])
                || MathH.IntersectsLineToRectangle_bool(rectBas, hero.lstCol[i], hero.lstCol[i + 1])) return true;
        }
        return false;
    }

    public void Tick(HeroManager hero, RectangleF heroRect)
    {
        if (hero.HeroType != HeroManager.HEROTYPE_BULLDOZER)
        {
            if (IntersectsWithBirdSegment(hero.Bird)) hero.Die();

            // Scores once per Reset, only while the hero is alive and only once its X has passed
            // the pipe centre.
            if (!scored && !hero.m_isDead && !hero.m_isDying && hero.m_currentPos.X > CenterPosition.X)
            {
                scored = true;
                hero.IncreaseScore();
            }
        }
        else
        {
            // Each half breaks independently, and only once.
            if (!m_isDeadBas && rectBas.Intersects(heroRect))
            {
                DieBas();
            }

            if (!m_isDeadHaut && rectHaut.Intersects(heroRect))
            {
                DieHaut();
            }
        }
    }
    private void DieHaut()
    {
        if (!m_isDeadHaut)
        {
            m_isDeadHaut = true;

            XNAGame.GameInst.AudioManager.PlayDie();
            // Particles appear midway between the top half's Y and MAX_Y; a Y of 10 gives 11.25.
            XNAGame.GameInst.CurrentGameLevel._bigRedParticleManager.AddHeroDeathParticles(new Vector3(-CenterPosition.X, (tuyauHautPosition.Y + MAX_Y) / 2f, 5), 1.5f);
            XNAGame.GameInst.CurrentGameLevel.shake += 0.5f;
        }
    }
    private void DieBas()
    {
        if (!m_isDeadBas)
        {
            m_isDeadBas = true;

            XNAGame.GameInst.AudioManager.PlayDie();
            // Particles appear midway between the bottom half's Y and MIN_Y.
            XNAGame.GameInst.CurrentGameLevel._bigRedParticleManager.AddHeroDeathParticles(new Vector3(-CenterPosition.X, (tuyauBasPosition.Y + MIN_Y) / 2f, 5), 1.5f);
            XNAGame.GameInst.CurrentGameLevel.shake += 0.5f;
        }
    }

    public void Draw(GraphicsDevice device, BasicEffect cubeEffect, Matrix view, Matrix projection)
    {
        EnnTuyauRessource.Instance.Draw(device, cubeEffect, view, projection, tuyauHautPosition, tuyauBasPosition, !m_isDeadHaut, !m_isDeadBas);
    }
}
