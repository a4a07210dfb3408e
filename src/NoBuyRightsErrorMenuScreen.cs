/*
 * Shows a popup message box through SteamGuide saying the controller lacks purchase rights, then
 * closes itself once the box is gone. HandleInput moves through three steps, at most one per call:
 * open the box while the guide is hidden, end the box once its async result completes, then exit
 * after the guide is hidden again.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


/************************************************

Ecran qui n'est apparaissant que lorsque le contrôleur n'a pas le droi signe le jeu

**************************************************/
class NoBuyRightsErrorMenuScreen : MenuScreen
{
    /// <summary>
    /// Starts true so the first HandleInput call tries to open the box. It is cleared only after
    /// BeginShowMessageBox returns, so m_msgBoxRes is always set when this flag is false.
    /// </summary>
    private bool m_isWaitingForMsgBoxToShow = true;
    private IAsyncResult m_msgBoxRes;
    private IAsyncResult m_devSelRes;
    private bool m_loadLevelSelectMenuAfter;
    private bool m_isWaitingForMsgBoxToDisapear;
    private bool m_isDone;
    private PlayerIndex m_playerIndex;
    private const int REQ_HEIGHT = 310;

    public NoBuyRightsErrorMenuScreen(PlayerIndex pPlayerIndex)
        : base("")
    {
        m_playerIndex = pPlayerIndex;
        this.IsPopup = true;
        this.FirstItemPos = new Vector2(600, 370);
        this.DoTransition = false;

        MenuEntry yesMenuEntry = new MenuEntry(null, null);
        yesMenuEntry.m_height = 75;
        yesMenuEntry.Selected += yesMenuEntrySelected;
        this.MenuEntries.Add(yesMenuEntry);
    }

    public override void HandleInput(InputState input)
    {
        base.HandleInput(input);

        if (m_isWaitingForMsgBoxToShow)
        {
            if (!SteamGuide.IsVisible)
            {
                // If opening the box throws, the flag stays true and the next HandleInput call
                // tries again while the guide is hidden.
                try
                {
                    List<string> buttons = new List<string>();
                    buttons.Add("Ok");
                    m_msgBoxRes = SteamGuide.BeginShowMessageBox(m_playerIndex, "Buy priviledges required",
                                        "This controller is either not signed in to xbox live, or the account it is " +
                                        "linked to does not have the rights necessary to purchase this game. After " +
                                        "closing this message, please sign in to an account that has purchase rights and " +
                                        "try again."
                                        , buttons, 0, null, null);
                    m_isWaitingForMsgBoxToShow = false;
                }
                catch
                {
                    //This can throw if the mssage box could not show.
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
            // The branch above is tested first, so once m_isWaitingForMsgBoxToDisapear is set,
            // EndShowMessageBox is not called again for the same result.
            SteamGuide.EndShowMessageBox(m_msgBoxRes);
            m_isWaitingForMsgBoxToDisapear = true;
        }

        if (m_isDone)
        {
            // Runs in the same call that sets m_isDone, so the screen starts leaving as soon as
            // the guide is hidden after the box ends.
            this.ExitScreen();
        }
    }

    void yesMenuEntrySelected(object sender, PlayerIndexEventArgs e)
    {
    }


    public override void Draw(GameTime gameTime)
    {
        base.Draw(gameTime);
    }
}//Fin de la classe
