/*
 * Pops up a one-button platform message box over a full-screen image, then closes itself once the
 * box has been answered and hidden. HandleInput moves through three states over several frames.
 * First it opens the box while no guide UI is showing. Next it ends the async call once it
 * completes. Last it waits for the guide to vanish before calling ExitScreen.
 */
using System;
using System.Collections.Generic;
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
    class ErreurRecommandeScreen : MenuScreen
    {
        const int REQ_HEIGHT = 310;

        Texture2D m_texMenu;

        IAsyncResult m_msgBoxRes;
        IAsyncResult m_devSelRes;

        /// <summary>
        /// Starts true so that the very first HandleInput call tries to open the message box.
        /// </summary>
        bool m_isWaitingForMsgBoxToShow = true;

        bool m_loadLevelSelectMenuAfter;

        bool m_isWaitingForMsgBoxToDisapear;
        bool m_isDone;

        PlayerIndex m_playerIndex;

        public ErreurRecommandeScreen(Texture2D pTexMenu, PlayerIndex pPlayerIndex)
            : base("")
        {
            m_texMenu = pTexMenu;
            m_playerIndex = pPlayerIndex;

            IsPopup = true;
            // The popup's only menu entry is placed at (600, 370) and is drawn with the screen
            // image at a height of 75.
            FirstItemPos = new Vector2(600, 370);
            DoTransition = false;

            MenuEntry yesEntry = new MenuEntry(m_texMenu, null);
            yesEntry.m_height = 75;
            // The handler does nothing, so the screen closes only through the message-box sequence
            // in HandleInput.
            yesEntry.Selected += yesMenuEntrySelected;


            MenuEntries.Add(yesEntry);
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);

            if (m_isWaitingForMsgBoxToShow)
            {
                // The box opens only while no guide UI is visible. The flag is cleared only after
                // BeginShowMessageBox returns. If the call throws, the empty catch leaves the flag
                // set and the next frame tries again. It also means m_msgBoxRes is assigned before
                // the branches below read it.
                if (!SteamGuide.IsVisible)
                {
                    try
                    {
                        List<string> msgBoxButtons = new List<string>();
                        msgBoxButtons.Add("Ok");

                        m_msgBoxRes = SteamGuide.BeginShowMessageBox(m_playerIndex,
                                                            "XBox Live account required",
                                                            "You must connect to an XBox Live account that has friends to send a recommendation message !",
                                                            msgBoxButtons,
                                                            0,
                                                            null,
                                                            null);


                        m_isWaitingForMsgBoxToShow = false;
                    }
                    catch
                    {

                    }
                }
            }
            else if (m_isWaitingForMsgBoxToDisapear && !SteamGuide.IsVisible)
            {
                m_isWaitingForMsgBoxToDisapear = false;
                m_isDone = true;
            }
            else if (!m_isWaitingForMsgBoxToDisapear && m_msgBoxRes.IsCompleted && !SteamGuide.IsVisible)
            {
                // Pairs with the Begin call above once its result has completed. The extra frame
                // of waiting that follows lets the guide finish hiding before the screen exits.
                SteamGuide.EndShowMessageBox(m_msgBoxRes);
                m_isWaitingForMsgBoxToDisapear = true;
            }

            if (m_isDone)
            {
                ExitScreen();
            }
        }

        void yesMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {

        }




        public override void Draw(GameTime gameTime)
        {

            base.Draw(gameTime);

            // Paints the image over black at 1280x720 after the base menu draw, so the image
            // covers whatever the base drew.
            if (m_texMenu != null)
            {
                XNAGame.GameInst.GraphicsDevice.Clear(Color.Black);
                XNAGame.GameInst.spriteBatch.Begin();
                XNAGame.GameInst.spriteBatch.Draw(m_texMenu,
                        new Rectangle(0, 0, 1280, 720)
                        , Color.White);
                XNAGame.GameInst.spriteBatch.End();
            }

           

        }
    }
}
