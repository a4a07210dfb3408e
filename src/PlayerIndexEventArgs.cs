/*
 * Carries a PlayerIndex with an event, set once in the constructor and exposed through a read-only
 * property.
 */
using Microsoft.Xna.Framework;
using System;


    #region PlayerIndexEventArgs

public class PlayerIndexEventArgs : EventArgs
{
    public PlayerIndexEventArgs(PlayerIndex playerIndex)
    {
        this.playerIndex = playerIndex;
    }

    private PlayerIndex playerIndex;
    public PlayerIndex PlayerIndex
    {
        get
        {
            return playerIndex;
        }
    }
}
    #endregion
