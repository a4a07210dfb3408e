/*
 * A popup menu of two image entries drawn over the game: Resume exits the screen, and Quit returns
 * to the main menu. With TransitionOffTime at zero, ExitScreen removes the screen at once, so the
 * screen below gets input again on the next frame.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// La pause, par-dessus la partie : Reprendre ou Quitter (retour au menu principal).
/// </summary>
public class PauseScreen : MenuScreen
{
    public PauseScreen(PlayerIndex controllingPlayer)
        : base("")
    {
        ControllingPlayer = controllingPlayer;
        IsPopup = true;
        DoTransition = false;
        TransitionOffTime = TimeSpan.Zero;
        FirstItemPos = new Vector2(640, 330);

        MenuEntry resumeEntry = new MenuEntry(XNAGame.GameInst.texMenuPauseResume, null);
        MenuEntry quitEntry = new MenuEntry(XNAGame.GameInst.texMenuPauseQuit, null);
        resumeEntry.m_height = 75;
        quitEntry.m_height = 75;

        resumeEntry.Selected += resumeEntrySelected;
        quitEntry.Selected += quitEntrySelected;

        MenuEntries.Add(resumeEntry);
        MenuEntries.Add(quitEntry);
    }

    void resumeEntrySelected(object sender, PlayerIndexEventArgs e)
    {
        ExitScreen();
    }

    void quitEntrySelected(object sender, PlayerIndexEventArgs e)
    {
        ScreenManager.ReturnToMainMenu();
    }

    public override void Draw(GameTime gameTime)
    {
        Texture2D texBack = XNAGame.GameInst.texMenuPauseBack;

        XNAGame.GameInst.spriteBatch.Begin();
        // This centres the backing image on a 1280 by 720 area. For example, a 600-pixel-wide
        // image starts at x = 340.
        XNAGame.GameInst.spriteBatch.Draw(texBack, new Rectangle(640 - texBack.Width / 2, 360 - texBack.Height / 2, texBack.Width, texBack.Height), Color.White);
        XNAGame.GameInst.spriteBatch.End();

        // The base menu draws after the backing image, so the entries lie on top of it.
        base.Draw(gameTime);
    }
}
