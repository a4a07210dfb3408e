/*
 * Shows a full-screen trial-over image with one menu entry. Selecting the entry opens the
 * marketplace if the signed-in gamer may buy, or pushes an error screen if not. HandleInput closes
 * the screen as soon as the game is out of trial mode. In trial mode an X press closes it and also
 * unwinds the stack to the main menu.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
public class BuyScreen : MenuScreen
{
    public BuyScreen(PlayerIndex ControllingPlayer)
        : base("")
    {
        // This must be set before the vibration reset below, which reads ControllingPlayer.Value.
        this.ControllingPlayer = ControllingPlayer;

        DoTransition = true;
        TransitionOffTime = TimeSpan.FromMilliseconds(500);
        TransitionOnTime = TimeSpan.FromMilliseconds(500);

        LoadTexes();

        MenuEntry menuEntryRet = new MenuEntry(null, null);
        menuEntryRet.Selected += new System.EventHandler<PlayerIndexEventArgs>(retMenuEntrySelected);
        MenuEntries.Add(menuEntryRet);

        if (XNAGame.GameInst.CurrentGameLevel.m_hero.HeroType == HeroManager.HEROTYPE_BULLDOZER)
            XNAGame.GameInst.AudioManager.StopMusic();
        try
        {
            GamePad.SetVibration(this.ControllingPlayer.Value, 0.0f, 0.0f);
        }
        catch
        {
        }
    }

    void LoadTexes()
    {
    }

    void retMenuEntrySelected(object sender, PlayerIndexEventArgs e)
    {
        // Any failure from the Guide or the screen manager is swallowed, and the screen stays as
        // it was.
        try
        {
            //licence: player could buy
            if (CanPlayerBuyGame(e.PlayerIndex))
            {
                Guide.ShowMarketplace(e.PlayerIndex);
            }
            //not able to buy -> sorry
            else
            {
                ScreenManager.AddScreen(new NoBuyRightsErrorMenuScreen(e.PlayerIndex), e.PlayerIndex);
            }
        }
        catch (Exception)
        {
        }
    }


    public override void HandleInput(InputState input)
    {
        base.HandleInput(input);

        PlayerIndex playerIndex;

        // Once the game is out of trial mode, the screen closes on the next input pass without any
        // press.
        if (!XNAGame.GameInst.IsTrialMode() || input.IsNewButtonPress(Buttons.X, ControllingPlayer, out playerIndex))
        {
            ExitScreen();
            // Screens are popped from the top until a MainMenuScreen is on top, so one must lie
            // somewhere below this screen.
            if (XNAGame.GameInst.IsTrialMode())
                while (!(XNAGame.GameInst.screenManager.GetScreens()[XNAGame.GameInst.screenManager.GetScreens().Length - 1] is MainMenuScreen))
                    XNAGame.GameInst.screenManager.RemoveScreen(XNAGame.GameInst.screenManager.GetScreens()[XNAGame.GameInst.screenManager.GetScreens().Length - 1]);
        }
    }

    private bool CanPlayerBuyGame(PlayerIndex player)
    {
        // The result is false if there is no gamer in that slot, if the gamer is not on Live, or
        // if the gamer lacks the purchase privilege.
        SignedInGamer gamer = Gamer.SignedInGamers[player];

        if (gamer == null)
            return false;

        if (!gamer.IsSignedInToLive)
            return false;

        return (gamer.Privileges.AllowPurchaseContent);
    }

    public override void UnloadContent()
    {
    }

    public override void Draw(GameTime gameTime)
    {
        XNAGame.GameInst.GraphicsDevice.Clear(Color.Black);

        XNAGame.GameInst.spriteBatch.Begin();

        // All four colour channels scale with TransitionAlpha, so the image fades from and to
        // black over the 500 ms transitions.
        if (XNAGame.GameInst.CurrentGameLevel.m_hero.HeroType == HeroManager.HEROTYPE_BULLDOZER)
            XNAGame.GameInst.spriteBatch.Draw(XNAGame.GameInst.texMenuTrialOverBulldozer, new Rectangle(0, 0, 1280, 720), new Color((int)TransitionAlpha, (int)TransitionAlpha, (int)TransitionAlpha, (int)TransitionAlpha));
        else
            XNAGame.GameInst.spriteBatch.Draw(XNAGame.GameInst.texMenuTrialOverBird, new Rectangle(0, 0, 1280, 720), new Color((int)TransitionAlpha, (int)TransitionAlpha, (int)TransitionAlpha, (int)TransitionAlpha));

        XNAGame.GameInst.spriteBatch.End();
    }
}
