/*
 * Provides a base menu screen that keeps an ordered list of entries and the index of the selected
 * one. HandleInput moves that index with wraparound and plays a move sound, then sends select to
 * the chosen entry or cancel to ExitScreen. Update and Draw walk the same list in order, flagging
 * only the selected entry while the screen is active.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

/// <summary>
/// Un écran de menu : haut/bas change l'entrée choisie, A la lance, B annule.
/// </summary>
public abstract class MenuScreen : GameScreen
{
    List<MenuEntry> menuEntries = new List<MenuEntry>();

    protected int selectedEntry = 0;

    /// <summary>
    /// Position (centre) de la première entrée ; les suivantes sont dessous.
    /// </summary>
    public Vector2 FirstItemPos = new Vector2(640, 300);

    /// <summary>
    /// Les entrées glissent avec la transition de l'écran.
    /// </summary>
    public bool DoTransition = true;

    protected IList<MenuEntry> MenuEntries
    {
        get { return menuEntries; }
    }

    // Le titre n'est pas dessiné : les images des menus le portent.
    public MenuScreen(string menuTitle)
    {
        TransitionOnTime = TimeSpan.FromSeconds(0.5);
        TransitionOffTime = TimeSpan.FromSeconds(0.5);
    }

    public override void HandleInput(InputState input)
    {
        // With no entries, wrapping would set selectedEntry to -1 and a select would index out of
        // range.
        if (menuEntries.Count == 0)
            return;

        if (input.IsMenuUp(ControllingPlayer))
        {
            selectedEntry--;
            // Wraps around: with three entries, up from 0 gives 2.
            if (selectedEntry < 0)
                selectedEntry = menuEntries.Count - 1;
            XNAGame.GameInst.AudioManager.PlayMenuMove();
        }

        if (input.IsMenuDown(ControllingPlayer))
        {
            selectedEntry++;
            // Likewise, down from the last index returns to 0.
            if (selectedEntry >= menuEntries.Count)
                selectedEntry = 0;
            XNAGame.GameInst.AudioManager.PlayMenuMove();
        }

        PlayerIndex playerIndex;

        // Select is tested first, so cancel is ignored when both register in the same call.
        if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
        {
            OnSelectEntry(selectedEntry, playerIndex);
        }
        else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
        {
            OnCancel(playerIndex);
        }
    }

    protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
    {
        menuEntries[entryIndex].OnSelectEntry(playerIndex);
    }

    protected virtual void OnCancel(PlayerIndex playerIndex)
    {
        ExitScreen();
    }

    public override void Update(GameTime gameTime, InputState inputState, bool otherScreenHasFocus, bool coveredByOtherScreen)
    {
        base.Update(gameTime, inputState, otherScreenHasFocus, coveredByOtherScreen);

        for (int i = 0; i < menuEntries.Count; i++)
        {
            // No entry is flagged as selected while the screen is inactive.
            menuEntries[i].Update(this, IsActive && i == selectedEntry, gameTime);
        }
    }

    public override void Draw(GameTime gameTime)
    {
        Vector2 position = FirstItemPos;

        if (DoTransition)
            position.X += (float)Math.Pow(TransitionPosition, 2) * 256;

        XNAGame.GameInst.spriteBatch.Begin();

        for (int i = 0; i < menuEntries.Count; i++)
        {
            menuEntries[i].Draw(this, position, IsActive && i == selectedEntry, gameTime);
            // Each entry's own height moves the next one down, so entries stack in list order.
            position.Y += menuEntries[i].GetHeight(this);
        }

        XNAGame.GameInst.spriteBatch.End();
    }
}
