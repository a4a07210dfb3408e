/*
 * A full-screen menu screen that fades one image in and out. It closes on B or Escape, or at once
 * when the game is not in trial mode. In keyboard mode it overlays two key images at fixed
 * positions.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

public class SteamBuyScreen : MenuScreen
{
    ContentManager cm;
    Texture2D texBuy;   

    public SteamBuyScreen()
        : base("")
    {
        this.DoTransition = true;
        // Each direction takes 500 ms, and TransitionAlpha drives the fade in Draw.
        this.TransitionOffTime = new TimeSpan(0, 0, 0, 0, 500);
        this.TransitionOnTime = new TimeSpan(0, 0, 0, 0, 500);
        this.LoadTexes();

        MenuEntry me = new MenuEntry(null, null);
        me.Selected += new EventHandler<PlayerIndexEventArgs>(this.retMenuEntrySelected);
        MenuEntries.Add(me);
    }

    void LoadTexes()
    {
        if (cm != null)
        {
            cm.Unload();
            cm.Dispose();
        }
        cm = new ContentManager(
            XNAGame.GameInst.Services, XNAGame.CONTENTNAME);

        texBuy = cm.Load<Texture2D>("m//menuBuyENSteam");
    }

    void retMenuEntrySelected(object sender, PlayerIndexEventArgs e)
    {
    }

    public override void HandleInput(InputState input)
    {
        // Base handling runs first, then the exit check runs on every call.
        base.HandleInput(input);

        PlayerIndex p;

        // Outside trial mode the first call already exits. In trial mode the screen stays up until
        // B or Escape is newly pressed.
        if (!XNAGame.GameInst.IsTrialMode() || 
            input.IsNewButtonPress(Buttons.B, this.ControllingPlayer, out p) ||
            input.IsNewKeyPress(Keys.Escape, this.ControllingPlayer, out p)
            )
            this.ExitScreen();
    }

    public override void UnloadContent()
    {
        cm.Dispose();
    }

    public override void Draw(GameTime gameTime)
    {
        XNAGame.GameInst.GraphicsDevice.Clear(Color.Black);
        #region spritebatch
        XNAGame.GameInst.spriteBatch.Begin();
        // TransitionAlpha fills all four color channels, so the image darkens and fades together
        // with the transition.
        XNAGame.GameInst.spriteBatch.Draw(texBuy, new Rectangle(0, 0, 1280, 720), new Color((int)TransitionAlpha, (int)TransitionAlpha, (int)TransitionAlpha, (int)TransitionAlpha));

        if (XNAGame.GameInst.KeyboardMode)
        {
            // These positions are in the same 1280 by 720 layout as the background.
            XNAGame.GameInst.spriteBatch.Draw(XNAGame.GameInst.texKB_Space, new Vector2(485, 266), Color.White);
            XNAGame.GameInst.spriteBatch.Draw(XNAGame.GameInst.texKB_Esc, new Vector2(485, 307), Color.White);
        }
        XNAGame.GameInst.spriteBatch.End();
        #endregion
    }

}
