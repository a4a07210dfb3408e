/*
 * Builds the main menu from image-based entries. MenuEntry draws a texture centered on a given
 * point, wraps an animated two-half fog sprite around the selected entry, and raises Selected when
 * chosen. MainMenuScreen loads the entry and background textures through its own content managers
 * and wires each entry's Selected event to a handler that pushes a screen or exits. It shows the
 * purchase entry only in trial mode. Its Draw paints the background and then lets the base menu
 * draw the entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Flappy_Wreckers;

namespace Flappy_Wreckers
{
    public class MenuEntry
    {
        /// <summary>
        /// Event raised when the menu entry is selected.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Selected;

        /// <summary>
        /// Called when this entry is selected
        /// </summary>
        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }

        /// <summary>
        /// enabled chooses which texture Draw uses, m_height is the value GetHeight reports, and
        /// currentFrame counts Update calls to time the fog animation.
        /// </summary>
        public bool enabled = true;
        float selectionFade;
        public int m_height = 105;
        int currentFrame;

        #region Constructors
        public MenuEntry(Texture2D pTexEnabled, Texture2D pTexDisabled)
        {
            texEnabled = pTexEnabled;
            texDisabled = pTexDisabled;
        }

        #endregion

        #region Update and Draw

        Texture2D texEnabled;
        Texture2D texDisabled;

        /// <summary>
        /// Updates the menu entry.
        /// </summary>
        public virtual void Update(MenuScreen screen, bool isSelected,GameTime gameTime)
        {
            currentFrame++;
            // When the menu selection changes, entries gradually fade between
            // their selected and deselected appearance, rather than instantly
            // popping to the new state.
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            // At 4 units per second, a full fade from 0 to 1 takes a quarter of a second;
            // selectionFade is clamped to that range.
            if (isSelected)
                selectionFade = Math.Min(selectionFade + fadeSpeed, 1);
            else
                selectionFade = Math.Max(selectionFade - fadeSpeed, 0);
        }


        /// <summary>
        /// Draws the menu entry. This can be overridden to customize the appearance.
        /// </summary>
        public virtual void Draw(MenuScreen screen,Vector2 position, bool isSelected,
                                 GameTime gameTime)
        {
            // Without an enabled texture nothing is drawn, not even the disabled one.
            if(texEnabled == null) return;

            if (isSelected)
            {
                Vector2 fogPos = new Vector2(position.X - texEnabled.Width / 2, position.Y);
                Vector2 fogPosRight = new Vector2(position.X + texEnabled.Width / 2, position.Y);
                Texture2D texFog = XNAGame.GameInst.texMenuFee1;

                // The fog switches texture every five updates: counts 0-4 use texMenuFee2, counts
                // 5-9 use texMenuFee1, and so on.
                if ((currentFrame/ 5) % 2 == 0) texFog = XNAGame.GameInst.texMenuFee2;        
            
                // These rectangles are source regions that split the fog image into left and right
                // halves; when the width is odd, the extra pixel goes to the right half.
                Rectangle leftRectDest = new Rectangle(0,0, texFog.Width / 2, texFog.Height);
                Rectangle rightRectDest = new Rectangle(texFog.Width/2, 0, texFog.Width-texFog.Width / 2, texFog.Height);

                // Each origin sits 60 pixels in from the fog's outer edge. The left half's origin
                // lands on the entry's left edge and the right half's on its right edge, so the
                // fog wraps around the item whatever its width.
                Vector2 center = new Vector2(60, texFog.Height / 2);
                Vector2 centerRight = new Vector2(texFog.Width / 2 -60, texFog.Height / 2);

                XNAGame.GameInst.spriteBatch.Draw(texFog, fogPos, leftRectDest, Color.White, 0, center, Vector2.One, SpriteEffects.None, 1);
                XNAGame.GameInst.spriteBatch.Draw(texFog, fogPosRight, rightRectDest, Color.White, 0, centerRight, Vector2.One, SpriteEffects.None, 1);

            }
            // The chosen texture is drawn at its own size, centered on position.
            if(enabled)XNAGame.GameInst.spriteBatch.Draw(texEnabled, new Rectangle((int)(position.X - texEnabled.Width / 2), (int)(position.Y - texEnabled.Height / 2), texEnabled.Width, texEnabled.Height), Color.White);
            else XNAGame.GameInst.spriteBatch.Draw(texDisabled, new Rectangle((int)(position.X - texDisabled.Width / 2), (int)(position.Y - texDisabled.Height / 2), texDisabled.Width, texDisabled.Height), Color.White);
        }

        /// <summary>
        /// Queries how much space this menu entry requires.
        /// </summary>
        public virtual int GetHeight(MenuScreen screen)
        {
            return m_height;
        }
        #endregion
    }
}


public class MainMenuScreen : MenuScreen{

    private MenuEntry purchase;
    ContentManager cm;
    ContentManager cmBack;
    Texture2D texMenu;

    public MainMenuScreen():base("")
    {
        FirstItemPos = new Vector2(1010, 350);
        Texture2D newGameItem = null;
        Texture2D purchaseItem = null;
        Texture2D recommendItem = null;
        Texture2D moreGamesItem = null;
        Texture2D creditsItem = null;
        Texture2D quitGameItem = null;

        // cm holds the entry textures for the screen's lifetime. The background uses the separate
        // cmBack so that LoadBackTex can reload it on its own.
        cm = new ContentManager(XNAGame.GameInst.Services, XNAGame.CONTENTNAME);
        DoTransition = false;

        LoadBackTex();

        newGameItem =     cm.Load<Texture2D>("m//menuPlayEN");
        purchaseItem =    cm.Load<Texture2D>("m//menuPurchaseEN");
        recommendItem =   cm.Load<Texture2D>("m//menuRecommendEN");
        moreGamesItem =   cm.Load<Texture2D>("m//MoreHotGames");
        creditsItem =     cm.Load<Texture2D>("m//MenuCreditsEN");
        quitGameItem =    cm.Load<Texture2D>("m//menuQuitEN");

        
        // Create our menu entries.
        MenuEntry newGameMenuEntry = new MenuEntry(newGameItem, null);
        MenuEntry recommendMenuEntry = new MenuEntry(recommendItem, null);
        MenuEntry moreGamesMenuEntry = new MenuEntry(moreGamesItem, null);
        purchase = new MenuEntry(purchaseItem, null);
        MenuEntry creditsMenuEntry = new MenuEntry(creditsItem, null);
        MenuEntry quitMenuEntry = new MenuEntry(quitGameItem, null);

        // All entries report 54 as their height instead of the default 105.
        int height = 54;
        
        newGameMenuEntry.m_height = height;
        recommendMenuEntry.m_height = height;
        moreGamesMenuEntry.m_height = height;
        purchase.m_height = height;
        creditsMenuEntry.m_height = height;
        quitMenuEntry.m_height = height;

        newGameMenuEntry.Selected += newGameMenuEntrySelected;
        recommendMenuEntry.Selected += recommendMenuEntrySelected;
        moreGamesMenuEntry.Selected += moreGamesMenuEntrySelected;
        purchase.Selected += purchaseMenuEntrySelected;        
        creditsMenuEntry.Selected += creditsMenuEntrySelected;
        quitMenuEntry.Selected += quitEntrySelected;

        MenuEntries.Add(newGameMenuEntry);
        // The purchase entry is listed only in trial mode and when IsSteam is false; Update
        // removes it again once trial mode ends.
        if (XNAGame.GameInst.IsTrialMode() && !XNAGame.GameInst.IsSteam)
        {
            MenuEntries.Add(purchase);
        }
        MenuEntries.Add(recommendMenuEntry);
        MenuEntries.Add(moreGamesMenuEntry);
        MenuEntries.Add(creditsMenuEntry);
        MenuEntries.Add(quitMenuEntry);
    }

    public void LoadBackTex()
    {
        // The previous background manager is unloaded and disposed first, so repeated calls don't
        // keep old textures loaded.
        if (cmBack != null)
        {
            cmBack.Unload();
            cmBack.Dispose();
        }
        cmBack = new ContentManager(XNAGame.GameInst.Services, XNAGame.CONTENTNAME);
        texMenu = cmBack.Load<Texture2D>("m//menuPrincipal");
    }

    public override void HandleInput(InputState input)
    {
        base.HandleInput(input);
    }


    public override void Update(GameTime gameTime, InputState inputState, bool otherScreenHasFocus, bool coveredByOtherScreen)
    {
        // selectedEntry is reset to 0 before the purchase entry is removed, so it cannot point
        // past the end of the shortened list when base.Update runs.
        if (MenuEntries.Contains(purchase) && !XNAGame.GameInst.IsTrialMode()) 
        { 
            selectedEntry = 0;
            MenuEntries.Remove(purchase); 
        }

        base.Update(gameTime, inputState, otherScreenHasFocus, coveredByOtherScreen);
    }


    public override void LoadContent() { }

    /// <summary>
    /// Disposes both content managers, releasing the entry and background textures loaded through
    /// them.
    /// </summary>
    public override void UnloadContent()
    {
        cm.Dispose();
        cmBack.Dispose();
    }


    void recommendMenuEntrySelected(object sender, PlayerIndexEventArgs e)
    {
        // A fresh content manager is created here and handed to RecommendScreen along with the
        // texture loaded through it.
        ContentManager cm = new ContentManager(XNAGame.GameInst.Services, XNAGame.CONTENTNAME);
        Texture2D texFrontMenu = null;
        String frontText = "";

        texFrontMenu = cm.Load<Texture2D>("m\\menuRecommendToEN");
        frontText = "Try Flappy Wrecker, it's great !";

        // ControllingPlayer.Value throws if the screen has no controlling player.
        ScreenManager.AddScreen(new RecommendScreen(cm,texFrontMenu,frontText), ControllingPlayer.Value);

    }
    void newGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
    {
        this.ScreenManager.AddScreen(new GamePlayScreen(1), ControllingPlayer.Value);
        XNAGame.GameInst.ResetElapsedTime();
    }
    void moreGamesMenuEntrySelected(object sender, PlayerIndexEventArgs e)
    {
        ScreenManager.AddScreen(new VideoScreen(), e.PlayerIndex);
    }
    
    void creditsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
    {
        this.ScreenManager.AddScreen(new CreditsScreen(this), e.PlayerIndex);
    }

    void galleryMenuEntrySelected(object sender, PlayerIndexEventArgs e)
    {
    }
    void purchaseMenuEntrySelected(object sender, PlayerIndexEventArgs e)
    {
        // Any exception from checking rights or opening the marketplace is swallowed, so selecting
        // the entry then does nothing.
        try{
        if (CanPlayerBuyGame(e.PlayerIndex))
        {
            Guide.ShowMarketplace(e.PlayerIndex);
        }
        else
        {
            // If the player is signed-in, but doesn't have purchase rights,
            // show a message explaining that they can't purchase.
            ScreenManager.AddScreen(new NoBuyRightsErrorMenuScreen(e.PlayerIndex), e.PlayerIndex);
        }
        }catch(Exception){}
    }
    private bool CanPlayerBuyGame(PlayerIndex player)
    {
        SignedInGamer gamer = Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[player];

        if (gamer == null)
        {
            // No gamers are signed in, so there is nobody who could
            // attempt to buy the game.
            return false;

        }
        else if (!gamer.IsSignedInToLive)
        {
            // If player is signed in locally, but not signed-in to
            // Xbox Live, show a special message.
            return false;
        }
        else
        {

            // A player is signed in to Xbox Live
            // Return true if the signed-in player has purchase rights.
            return (gamer.Privileges.AllowPurchaseContent);
        }
    }
    void quitEntrySelected(object sender, PlayerIndexEventArgs e)
    {

        XNAGame.GameInst.Exit();

    }

    /// <summary>
    /// This override is left empty, so cancelling on the main menu does nothing.
    /// </summary>
    protected override void OnCancel(PlayerIndex playerIndex)
    {
        
    }

    void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
    {
        XNAGame.GameInst.Exit();
    }


    public override void Draw(GameTime gameTime)
    {
        // The background is stretched to 1280x720. In keyboard mode, a tab hint is drawn at (88,
        // 77) at its own size.
        XNAGame.GameInst.GraphicsDevice.Clear(Color.Black);
        XNAGame.GameInst.spriteBatch.Begin();
        XNAGame.GameInst.spriteBatch.Draw(texMenu, new Rectangle(0, 0, 1280, 720), Color.White);

        if (XNAGame.GameInst.KeyboardMode)
        {
            XNAGame.GameInst.spriteBatch.Draw(XNAGame.GameInst.texKB_Tab, new Rectangle(88, 77, XNAGame.GameInst.texKB_Tab.Width, XNAGame.GameInst.texKB_Tab.Height), Color.White);
        }
        // The batch is ended before base.Draw, so the background and hint are submitted before
        // anything base.Draw renders.
        XNAGame.GameInst.spriteBatch.End();
        base.Draw(gameTime);
    }

}
