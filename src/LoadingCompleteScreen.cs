/*
 * Shows a single full-screen image after loading and closes when the controlling player presses
 * select or cancel. Input is ignored until a short delay has run.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

public class LoadingCompleteScreen : MenuScreen
{
    ContentManager cm;
    Texture2D tex;
    int pos = 1;
    float animPos = 0.5f;

    public LoadingCompleteScreen()
        : base("")
    {
        this.DoTransition = false;
        this.loadTexes();

        // The menu gets one entry whose handler does nothing.
        MenuEntry me = new MenuEntry(null, null);
        me.Selected += new EventHandler<PlayerIndexEventArgs>(this.retMenuEntrySelected);
        MenuEntries.Add(me);
    }

    void loadTexes()
    {
        if (cm != null)
        {
            cm.Unload();
            cm.Dispose();
        }
        cm = new ContentManager(
            XNAGame.GameInst.Services, XNAGame.CONTENTNAME);

        tex = cm.Load<Texture2D>("m//menuLoadingCompleteENSteam");
    }

    public override void HandleInput(InputState input)
    {
        // animPos climbs from 0.5 by 0.025 per call, so input is ignored for the first 20 calls.
        if (animPos != 1)
        {
            animPos += 0.025f;
            if (animPos > 1)
                animPos = 1;
            return;
        }

        PlayerIndex p;

        // ControllingPlayer.Value requires a controlling player to be set before input arrives.
        if (input.IsMenuSelect(this.ControllingPlayer.Value, out p) ||
            input.IsMenuCancel(this.ControllingPlayer.Value, out p))
            this.ExitScreen();
    }

    void retMenuEntrySelected(object sender, PlayerIndexEventArgs e)
    {
    }

    public override void UnloadContent()
    {
        cm.Dispose();
    }

    public override void Draw(GameTime gameTime)
    {
        XNAGame.GameInst.GraphicsDevice.Clear(Color.Black);

        XNAGame.GameInst.spriteBatch.Begin();
        XNAGame.GameInst.spriteBatch.Draw(tex, new Rectangle(0, 0, 1280, 720), Color.White);
        XNAGame.GameInst.spriteBatch.End();
    }
}
