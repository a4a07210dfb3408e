/*
 * Keeps this frame's and last frame's keyboard and gamepad state for each of four player slots,
 * and answers queries by comparing them: a new press is down now and up in the previous frame.
 * Update must run once per frame before any query, because it shifts current into last. A second
 * call in the same frame makes last equal current, and all new presses are lost. Button queries go
 * through IsDown, which accepts the gamepad button or any key mapped to it. Queries that name no
 * player scan slots 0 to 3 and report the first slot that matches.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

/// <summary>
/// Lit le clavier et les manettes une fois par frame. Sans manette, le clavier tient lieu des
/// boutons : A = Espace/Entrée, B = Échap, X = X, Y = Y, Start = P, Back = Retour arrière,
/// croix directionnelle et stick gauche = flèches.
/// </summary>
public class InputState
{
    public const int MaxInputs = 4;

    /// <summary>
    /// Every slot gets the same keyboard state, so a key press counts for all four players at once.
    /// </summary>
    public readonly KeyboardState[] CurrentKeyboardStates = new KeyboardState[MaxInputs];
    public readonly GamePadState[] CurrentGamePadStates = new GamePadState[MaxInputs];

    public readonly KeyboardState[] LastKeyboardStates = new KeyboardState[MaxInputs];
    public readonly GamePadState[] LastGamePadStates = new GamePadState[MaxInputs];

    /// <summary>
    /// The flag is set once a pad is seen connected and is never cleared here.
    /// </summary>
    public readonly bool[] GamePadWasConnected = new bool[MaxInputs];

    /// <summary>
    /// Lit l'état actuel du clavier et des manettes.
    /// </summary>
    public void Update()
    {
        KeyboardState keyboard = Keyboard.GetState();

        for (int i = 0; i < MaxInputs; i++)
        {
            // The cast relies on PlayerIndex.One to Four having the values 0 to 3.
            Update(i, keyboard, GamePad.GetState((PlayerIndex)i));
        }
    }

    /// <summary>
    /// Avance d'une frame avec les états donnés (le clavier est partagé par tous les joueurs).
    /// </summary>
    public void Update(int i, KeyboardState keyboard, GamePadState gamePad)
    {
        // Shifting before overwriting is what makes the new-press comparisons work. If these steps
        // were swapped, last would equal current and no press would ever be new.
        LastKeyboardStates[i] = CurrentKeyboardStates[i];
        LastGamePadStates[i] = CurrentGamePadStates[i];

        CurrentKeyboardStates[i] = keyboard;
        CurrentGamePadStates[i] = gamePad;

        if (gamePad.IsConnected)
            GamePadWasConnected[i] = true;
    }

    // Les touches du clavier qui tiennent lieu de chaque bouton.
    static Keys[] KeysFor(Buttons button)
    {
        // Keys stand in for buttons. For example, Buttons.A counts as down when Space or Enter is
        // down. Buttons with no case here, such as RightTrigger or the right stick's left and
        // right, get an empty array, so only the gamepad can press them.
        switch (button)
        {
            case Buttons.A: return new Keys[] { Keys.Space, Keys.Enter };
            case Buttons.B: return new Keys[] { Keys.Escape };
            case Buttons.X: return new Keys[] { Keys.X };
            case Buttons.Y: return new Keys[] { Keys.Y };
            case Buttons.Start: return new Keys[] { Keys.P };
            case Buttons.Back: return new Keys[] { Keys.Back };
            case Buttons.DPadUp: case Buttons.LeftThumbstickUp: return new Keys[] { Keys.Up };
            case Buttons.DPadDown: case Buttons.LeftThumbstickDown: return new Keys[] { Keys.Down };
            case Buttons.DPadLeft: case Buttons.LeftThumbstickLeft: return new Keys[] { Keys.Left };
            case Buttons.DPadRight: case Buttons.LeftThumbstickRight: return new Keys[] { Keys.Right };
            case Buttons.RightThumbstickUp: return new Keys[] { Keys.W };
            case Buttons.RightThumbstickDown: return new Keys[] { Keys.S };
        }
        return new Keys[0];
    }

    bool IsDown(Buttons button, int i, bool current)
    {
        // The current flag picks this frame's pair or last frame's pair, so a new press is
        // IsDown(true) and not IsDown(false).
        KeyboardState keyboard = current ? CurrentKeyboardStates[i] : LastKeyboardStates[i];
        GamePadState gamePad = current ? CurrentGamePadStates[i] : LastGamePadStates[i];

        // The gamepad is checked first. A default or disconnected state reports every button
        // released, so the keyboard alone decides.
        if (gamePad.IsButtonDown(button))
            return true;

        foreach (Keys key in KeysFor(button))
        {
            if (keyboard.IsKeyDown(key))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Vrai pour un joueur donné, ou pour n'importe lequel si controllingPlayer est null ;
    /// playerIndex dit alors lequel.
    /// </summary>
    bool ForPlayers(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex, Func<int, bool> test)
    {
        // When controllingPlayer is null, the first passing slot from 0 upward wins. For example,
        // if slots 1 and 2 both press, playerIndex is Two.
        for (int i = 0; i < MaxInputs; i++)
        {
            if ((controllingPlayer == null || (int)controllingPlayer.Value == i) && test(i))
            {
                playerIndex = (PlayerIndex)i;
                return true;
            }
        }
        // On failure playerIndex still gets a value, as an out parameter must: the given player,
        // or One when none was given.
        playerIndex = controllingPlayer ?? PlayerIndex.One;
        return false;
    }

    public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
    {
        // This checks the raw key without the button-to-key mapping. Because every slot shares the
        // keyboard, a null controllingPlayer always reports slot 0 for a key press.
        return ForPlayers(controllingPlayer, out playerIndex,
            i => CurrentKeyboardStates[i].IsKeyDown(key) && LastKeyboardStates[i].IsKeyUp(key));
    }

    public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
    {
        return ForPlayers(controllingPlayer, out playerIndex,
            i => IsDown(button, i, true) && !IsDown(button, i, false));
    }

    public bool IsButtonDown(Buttons button, PlayerIndex controllingPlayer)
    {
        // This tests a held button, not a new press: it is true on every frame the button or one
        // of its keys stays down.
        return IsDown(button, (int)controllingPlayer, true);
    }

    /// <summary>
    /// Le bouton du jetpack.
    /// </summary>
    public bool IsButtonFuelDown(PlayerIndex controllingPlayer)
    {
        // RightTrigger has no key, so on the keyboard only Space or Enter, through A, fuel the
        // jetpack.
        return IsButtonDown(Buttons.A, controllingPlayer) || IsButtonDown(Buttons.RightTrigger, controllingPlayer);
    }

    public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
    {
        // The || stops at the first true test, so playerIndex comes from whichever call decided.
        // When A fails, the Start call overwrites it.
        return IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex) ||
               IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
    }

    public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
    {
        return IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex) ||
               IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex);
    }

    // Un nouvel appui sur la croix ou le stick gauche dans cette direction.
    bool IsMenuMove(PlayerIndex? controllingPlayer, Buttons dPad, Buttons thumbstick)
    {
        PlayerIndex playerIndex;
        return IsNewButtonPress(dPad, controllingPlayer, out playerIndex) ||
               IsNewButtonPress(thumbstick, controllingPlayer, out playerIndex);
    }

    public bool IsMenuUp(PlayerIndex? controllingPlayer)
    {
        return IsMenuMove(controllingPlayer, Buttons.DPadUp, Buttons.LeftThumbstickUp);
    }

    public bool IsMenuDown(PlayerIndex? controllingPlayer)
    {
        return IsMenuMove(controllingPlayer, Buttons.DPadDown, Buttons.LeftThumbstickDown);
    }

    public bool IsMenuLeft(PlayerIndex? controllingPlayer)
    {
        return IsMenuMove(controllingPlayer, Buttons.DPadLeft, Buttons.LeftThumbstickLeft);
    }

    public bool IsMenuRight(PlayerIndex? controllingPlayer)
    {
        return IsMenuMove(controllingPlayer, Buttons.DPadRight, Buttons.LeftThumbstickRight);
    }

    public bool IsPauseGame(PlayerIndex? controllingPlayer)
    {
        PlayerIndex playerIndex;
        return IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
    }

    /// <summary>
    /// Le stick gauche, ou les flèches du clavier.
    /// </summary>
    public Vector2 LeftThumbstick(PlayerIndex controllingPlayer)
    {
        return Stick(controllingPlayer, CurrentGamePadStates[(int)controllingPlayer].ThumbSticks.Left,
                     Buttons.LeftThumbstickLeft, Buttons.LeftThumbstickRight, Buttons.LeftThumbstickUp, Buttons.LeftThumbstickDown);
    }

    Vector2 Stick(PlayerIndex player, Vector2 stick, Buttons left, Buttons right, Buttons up, Buttons down)
    {
        KeyboardState keyboard = CurrentKeyboardStates[(int)player];
        Vector2 ret = stick;

        // Keys override the stick on each axis at full deflection, and a later check wins. Holding
        // Left and Right gives X = 1, and holding Up and Down gives Y = -1. Positive Y is up, as
        // on the gamepad stick.
        foreach (Keys key in KeysFor(left)) if (keyboard.IsKeyDown(key)) ret.X = -1;
        foreach (Keys key in KeysFor(right)) if (keyboard.IsKeyDown(key)) ret.X = 1;
        foreach (Keys key in KeysFor(up)) if (keyboard.IsKeyDown(key)) ret.Y = 1;
        foreach (Keys key in KeysFor(down)) if (keyboard.IsKeyDown(key)) ret.Y = -1;

        return ret;
    }

    // Galerie : le stick gauche déplace, le stick droit (ou W/S) avance et recule, Y montre les contrôles.
    public Vector2 LeftThumbstick_Gallery(PlayerIndex controllingPlayer)
    {
        return LeftThumbstick(controllingPlayer);
    }

    public Vector2 RightThumbstick_Gallery(PlayerIndex controllingPlayer)
    {
        // RightThumbstickLeft and Right have no keys in KeysFor, so from the keyboard only W and S
        // move this stick, and only on Y.
        return Stick(controllingPlayer, CurrentGamePadStates[(int)controllingPlayer].ThumbSticks.Right,
                     Buttons.RightThumbstickLeft, Buttons.RightThumbstickRight, Buttons.RightThumbstickUp, Buttons.RightThumbstickDown);
    }

    public bool IsNewButtonPress_Gallery_ControlsVisible(PlayerIndex controllingPlayer)
    {
        PlayerIndex playerIndex;
        return IsNewButtonPress(Buttons.Y, controllingPlayer, out playerIndex);
    }
}
