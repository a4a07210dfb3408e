/*
 * A one-entry menu over a full-screen image. Selecting the entry sends frontText as a message when
 * the selecting pad has a gamer signed in to LIVE, and otherwise pushes an error screen. The
 * screen unloads the ContentManager it was given when it is removed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// Recommander le jeu : A envoie le texte aux amis du joueur connecté à LIVE ; sans compte LIVE,
/// ErreurRecommandeScreen l'explique. On revient ensuite au menu.
/// </summary>
public class RecommendScreen : MenuScreen
{
    ContentManager cm;
    Texture2D texFrontMenu;
    string frontText;

    bool m_isErrorShown;

    public RecommendScreen(ContentManager cm, Texture2D texFrontMenu, string frontText)
        : base("")
    {
        this.cm = cm;
        this.texFrontMenu = texFrontMenu;
        this.frontText = frontText;
        DoTransition = false;

        MenuEntry sendEntry = new MenuEntry(null, null);
        sendEntry.Selected += sendEntrySelected;
        MenuEntries.Add(sendEntry);
    }

    public override void HandleInput(InputState input)
    {
        // De retour de l'écran d'erreur : retour au menu.
        if (m_isErrorShown)
        {
            // This runs only once this screen is again the top active screen, because
            // ScreenManager gives input to the first active screen from the top. While the error
            // screen is there, this screen receives nothing.
            ExitScreen();
            return;
        }

        base.HandleInput(input);
    }

    void sendEntrySelected(object sender, PlayerIndexEventArgs e)
    {
        // With no gamer on that pad the indexer gives null, and the check below treats that like a
        // gamer who is not signed in.
        SignedInGamer gamer = Gamer.SignedInGamers[e.PlayerIndex];

        if (gamer != null && gamer.IsSignedInToLive)
        {
            Guide.ShowComposeMessage(e.PlayerIndex, frontText, null);
            ExitScreen();
        }
        else
        {
            m_isErrorShown = true;
            ScreenManager.AddScreen(new Flappy_Wrecker.ErreurRecommandeScreen(texFrontMenu, e.PlayerIndex), e.PlayerIndex);
        }
    }

    public override void UnloadContent()
    {
        // Every asset loaded through cm is unloaded, including any that the creator loaded there,
        // so such assets must not be used after this screen is removed.
        cm.Unload();
    }

    public override void Draw(GameTime gameTime)
    {
        XNAGame.GameInst.GraphicsDevice.Clear(Color.Black);
        XNAGame.GameInst.spriteBatch.Begin();
        XNAGame.GameInst.spriteBatch.Draw(texFrontMenu, new Rectangle(0, 0, 1280, 720), Color.White);
        XNAGame.GameInst.spriteBatch.End();
    }
}
