/*
 * Shows a single full-screen image as a popup with one selectable entry. The entry uses the same
 * texture at a height of 75. Input handling adds nothing to the base MenuScreen behaviour.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

class GalleryModeLockedScreen : MenuScreen
{
    #region Fields
    private Texture2D m_texMenu;
    const int REQ_HEIGHT = 310;

    IAsyncResult m_msgBoxRes;
    IAsyncResult m_devSelRes;
    bool m_loadLevelSelectMenuAfter = false;

    bool m_isWaitingForMsgBoxToShow = true;

    bool m_isWaitingForMsgBoxToDisapear = false;
    bool m_isDone = false;

    PlayerIndex m_playerIndex;

    #endregion

    #region Initialization

    /// <summary>
    /// Constructor.
    /// </summary>
    public GalleryModeLockedScreen(Texture2D pTexMenu, PlayerIndex pPlayerIndex)
        : base("")
    {

        m_texMenu = pTexMenu;
        m_playerIndex = pPlayerIndex;
        IsPopup = true;

        FirstItemPos = new Vector2(600, 370);

        DoTransition = false;

        MenuEntry menuEntryYes = new MenuEntry(m_texMenu, null);
        menuEntryYes.m_height = 75;
        menuEntryYes.Selected += new System.EventHandler<PlayerIndexEventArgs>(yesMenuEntrySelected);
        MenuEntries.Add(menuEntryYes);
    }

    public override void HandleInput(InputState input)
    {

        base.HandleInput(input);
    }

    void yesMenuEntrySelected(object sender, PlayerIndexEventArgs e)
    {

    }

    public override void Draw(GameTime gameTime)
    {
        base.Draw(gameTime);

        // With no texture, nothing extra is drawn and only the base menu output remains.
        if (m_texMenu != null)
        {
            // The clear comes after base.Draw and wipes the menu output. When a texture is set,
            // only this image, stretched to 1280×720, stays on screen.
            XNAGame.GameInst.GraphicsDevice.Clear(Color.Black);
            XNAGame.GameInst.spriteBatch.Begin();
            XNAGame.GameInst.spriteBatch.Draw(m_texMenu, new Rectangle(0, 0, 1280, 720), Color.White);
            XNAGame.GameInst.spriteBatch.End();
        }
    }

    #endregion
}
