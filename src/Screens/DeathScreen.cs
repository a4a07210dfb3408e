/*
 * A popup over the game. While the hero is still dying it forwards input to the level, so the
 * level keeps running. On the first input frame after the death it reads the score, saves it once
 * and shows it with the best score. A, X and B then restart, restart with the other hero type, or
 * return to the main menu. ControllingPlayer must be set, because its Value is read.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

/// <summary>
/// Ouvert quand le héros meurt : laisse finir l'animation de la mort, puis montre l'image de mort du
/// héros, le score et le meilleur score (enregistré). A : rejouer, X : rejouer avec l'autre héros,
/// B : menu principal.
/// </summary>
public class DeathScreen : GameScreen
{
    int score;
    int bestScore;
    bool scoreSaved;

    public DeathScreen()
    {
        IsPopup = true;
        TransitionOnTime = TimeSpan.FromSeconds(0.3);
    }

    public override void HandleInput(InputState input)
    {
        GameLevel level = XNAGame.GameInst.CurrentGameLevel;
        PlayerIndex controllingPlayer = ControllingPlayer.Value;

        // La partie continue (particules, secousse) jusqu'à la mort du héros.
        if (!level.m_hero.m_isDead)
        {
            level.HandleInput(input, controllingPlayer);
            return;
        }

        // scoreSaved guards the one-time save and also tells Draw there is something to show.
        // Until it is set, Draw draws nothing.
        if (!scoreSaved)
        {
            scoreSaved = true;
            score = level.m_hero.Score;
            XNAGame.GameInst.SavedData.SaveScore(score);
            bestScore = XNAGame.GameInst.SavedData.bestScore;
        }

        PlayerIndex playerIndex;

        if (input.IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex))
        {
            level.restartLevel();
            ExitScreen();
        }
        else if (input.IsNewButtonPress(Buttons.X, controllingPlayer, out playerIndex))
        {
            // The hero type toggles: a bird becomes a bulldozer, and any other type becomes a
            // bird. The Reset happens before restartLevel.
            if (level.m_hero.HeroType == HeroManager.HEROTYPE_BIRD)
                level.m_hero.Reset(HeroManager.HEROTYPE_BULLDOZER);
            else
                level.m_hero.Reset(HeroManager.HEROTYPE_BIRD);

            level.restartLevel();
            ExitScreen();
        }
        else if (input.IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex))
        {
            ScreenManager.ReturnToMainMenu();
        }
    }

    public override void Draw(GameTime gameTime)
    {
        if (!scoreSaved)
            return;

        Texture2D texMort = XNAGame.GameInst.texMenuMort;
        if (XNAGame.GameInst.CurrentGameLevel.m_hero.HeroType == HeroManager.HEROTYPE_BULLDOZER)
            texMort = XNAGame.GameInst.texMenuMortBulldozer;

        // All four channels take TransitionAlpha. Halfway through the 0.3 s fade-in,
        // TransitionPosition is 0.5, so each channel is 127.
        Color color = new Color((int)TransitionAlpha, (int)TransitionAlpha, (int)TransitionAlpha, (int)TransitionAlpha);

        XNAGame.GameInst.spriteBatch.Begin();
        XNAGame.GameInst.spriteBatch.Draw(texMort, new Rectangle(0, 0, 1280, 720), color);
        XNAGame.GameInst.spriteBatch.DrawString(XNAGame.GameInst.hitTheRoad, "Score : " + score, new Vector2(520, 330), Color.Red);
        XNAGame.GameInst.spriteBatch.DrawString(XNAGame.GameInst.hitTheRoad, "Best : " + bestScore, new Vector2(520, 400), Color.Red);
        XNAGame.GameInst.spriteBatch.End();
    }
}
