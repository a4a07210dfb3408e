/*
 * Shows one full-screen image until the player backs out. The constructor stores the main menu
 * before calling LoadTexes, because LoadTexes also calls mainMenu.LoadBackTex and would otherwise
 * reach a null field. The image lives in a private ContentManager that UnloadContent disposes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Microsoft.Xna.Framework.Storage;



namespace Flappy_Wrecker
{
    public class SteamGreenlightScreen : MenuScreen
    {
        ContentManager cm;
        Texture2D texGreenlight;

        private MainMenuScreen mainMenu;

        public SteamGreenlightScreen(MainMenuScreen mainMenu)
            : base("")
        {
            this.mainMenu = mainMenu;

            this.DoTransition = false;
            LoadTexes();

            // A single untextured entry whose selection removes the screen immediately, without
            // the exit transition that cancel uses.
            MenuEntry retEntry = new MenuEntry(null, null);
            retEntry.Selected += retMenuEntrySelected;

            MenuEntries.Add(retEntry);
        }

        void LoadTexes()
        {
            // Releases textures from any earlier load before a new content manager replaces the
            // old one.
            if (cm != null)
            {
                cm.Unload();
                cm.Dispose();
            }

            cm = new ContentManager(XNAGame.GameInst.Services, XNAGame.CONTENTNAME);

            texGreenlight = cm.Load<Texture2D>("m//menuSteamGreenlightEN");

            mainMenu.LoadBackTex();

        }

        /// <summary>
        /// Responds to user input, changing menu selection.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);

            PlayerIndex playerIndex;

            // cancel ?
            if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                // Cancel leaves through ExitScreen, so the screen goes through its normal exit
                // path instead of being removed at once.
                ExitScreen();
            }
        }

        void retMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            this.ScreenManager.RemoveScreen(this);
        }

        public override void UnloadContent()
        {
            cm.Dispose();
        }










        /// <summary>
        /// Draw does not call base.Draw, so only the stretched image is shown. In keyboard mode a
        /// Tab key glyph is added at (88, 77) at its own texture size.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            XNAGame.GameInst.GraphicsDevice.Clear(Color.Black);

            XNAGame.GameInst.spriteBatch.Begin();
            XNAGame.GameInst.spriteBatch.Draw(texGreenlight,
                        new Rectangle(0, 0, 1280, 720)
                        , Color.White);

            if (XNAGame.GameInst.KeyboardMode)
            {
                XNAGame.GameInst.spriteBatch.Draw(XNAGame.GameInst.texKB_Tab, 
                        new Rectangle(88, 77, XNAGame.GameInst.texKB_Tab.Width, XNAGame.GameInst.texKB_Tab.Height)
                                , Color.White);
            }

           

            XNAGame.GameInst.spriteBatch.End();

        }
    }
}
