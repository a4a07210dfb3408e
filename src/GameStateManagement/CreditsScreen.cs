/*
 * Shows a full-screen credits image over a black clear, as a menu screen with no title and one
 * blank entry. Choosing that entry removes the screen, and menu cancel exits it. The texture comes
 * from the screen's own content manager, which is disposed on unload.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

namespace GameStateManagement
{
    public class CreditsScreen : MenuScreen
    {
        ContentManager cm;
        Texture2D texCredits;
        MainMenuScreen mainMenu;
        /// <summary>
        /// Transitions are turned off, and textures load in the constructor, before the screen is
        /// added to any manager.
        /// </summary>
        public CreditsScreen(MainMenuScreen mainMenu) : base("")
        {
            this.mainMenu = mainMenu;
            DoTransition = false;
            LoadTexes();

            MenuEntry back = new MenuEntry(null, null);
            back.Selected += retMenuEntrySelected;
            MenuEntries.Add(back);
        }

        private void LoadTexes()
        {
            // Any earlier content manager is disposed first, so a repeat call does not keep the
            // old textures loaded. The main menu is also asked to reload its own back texture.
            if (cm != null) { cm.Unload(); cm.Dispose(); }
            cm = new ContentManager(XNAGame.GameInst.Services, XNAGame.CONTENTNAME);
            texCredits = cm.Load<Texture2D>(@"m//menuCreditsBackEN");
            mainMenu.LoadBackTex();
        }

        #region Handle Input

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);

            PlayerIndex fakePlayer;
            if (input.IsMenuCancel(ControllingPlayer, out fakePlayer))
            {
                ExitScreen();
            }
        }

        private void retMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            this.ScreenManager.RemoveScreen(this);
        }
        #endregion

        #region Draw

        public override void UnloadContent()
        {
            cm.Dispose();
        }

        public override void Draw(GameTime gameTime)
        {
            XNAGame.GameInst.GraphicsDevice.Clear(Color.Black);
            XNAGame.GameInst.spriteBatch.Begin();
            // The image is stretched to a fixed 1280 by 720 rectangle whatever the viewport size.
            XNAGame.GameInst.spriteBatch.Draw(texCredits, new Rectangle(0, 0, 1280, 720), Color.White);
            XNAGame.GameInst.spriteBatch.End();
        }

        #endregion
    }
}
