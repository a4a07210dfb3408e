using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// « Plus de jeux » : la vidéo de présentation. MonoGame DesktopGL n'a pas de lecteur vidéo,
/// l'écran montre donc une image fixe ; A ou B revient au menu.
/// </summary>
public class VideoScreen : MenuScreen
{
    ContentManager cm;
    Texture2D texVideo;

    public VideoScreen()
        : base("")
    {
        DoTransition = false;

        MenuEntry back = new MenuEntry(null, null);
        back.Selected += backEntrySelected;
        MenuEntries.Add(back);
    }

    public override void LoadContent()
    {
        cm = new ContentManager(XNAGame.GameInst.Services, XNAGame.CONTENTNAME);
        texVideo = cm.Load<Texture2D>(@"m//MoreHotGamesVideo");
    }

    public override void UnloadContent()
    {
        cm.Unload();
    }

    void backEntrySelected(object sender, PlayerIndexEventArgs e)
    {
        ExitScreen();
    }

    public override void Draw(GameTime gameTime)
    {
        XNAGame.GameInst.GraphicsDevice.Clear(Color.Black);
        XNAGame.GameInst.spriteBatch.Begin();
        XNAGame.GameInst.spriteBatch.Draw(texVideo, new Rectangle(0, 0, 1280, 720), Color.White);
        XNAGame.GameInst.spriteBatch.End();
    }
}
