using System;
using Microsoft.Xna.Framework;

/// <summary>
/// Où en est un écran : il apparaît, il est actif, il disparaît ou il est caché.
/// </summary>
public enum ScreenState
{
    TransitionOn,
    Active,
    TransitionOff,
    Hidden,
}

/// <summary>
/// Un écran de la pile du ScreenManager (menu, jeu, pause...).
/// </summary>
public abstract class GameScreen
{
    public bool IsPopup;

    public TimeSpan TransitionOnTime = TimeSpan.Zero;
    public TimeSpan TransitionOffTime = TimeSpan.Zero;

    /// <summary>
    /// 1 : l'écran est hors de vue, 0 : il est tout à fait là.
    /// </summary>
    public float TransitionPosition = 1;

    /// <summary>
    /// L'opacité de l'écran, de 0 à 255.
    /// </summary>
    public float TransitionAlpha
    {
        get { return 255 - TransitionPosition * 255; }
    }

    public ScreenState ScreenState = ScreenState.TransitionOn;

    public bool IsExiting;

    bool otherScreenHasFocus;

    public bool IsActive
    {
        get
        {
            return !otherScreenHasFocus &&
                   (ScreenState == ScreenState.TransitionOn || ScreenState == ScreenState.Active);
        }
    }

    public ScreenManager ScreenManager;

    /// <summary>
    /// Le joueur qui commande cet écran ; null : tous les joueurs.
    /// </summary>
    public PlayerIndex? ControllingPlayer;

    public virtual void LoadContent() { }

    public virtual void UnloadContent() { }

    /// <summary>
    /// Appelé à chaque frame, que l'écran soit actif ou non : fait avancer la transition.
    /// </summary>
    public virtual void Update(GameTime gameTime, InputState inputState, bool otherScreenHasFocus, bool coveredByOtherScreen)
    {
        this.otherScreenHasFocus = otherScreenHasFocus;

        if (IsExiting)
        {
            ScreenState = ScreenState.TransitionOff;

            if (!UpdateTransition(gameTime, TransitionOffTime, 1))
                ScreenManager.RemoveScreen(this);
        }
        else if (coveredByOtherScreen)
        {
            ScreenState = UpdateTransition(gameTime, TransitionOffTime, 1) ? ScreenState.TransitionOff : ScreenState.Hidden;
        }
        else
        {
            ScreenState = UpdateTransition(gameTime, TransitionOnTime, -1) ? ScreenState.TransitionOn : ScreenState.Active;
        }
    }

    // Vrai tant que la transition n'est pas finie.
    bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
    {
        float delta = 1;
        if (time > TimeSpan.Zero)
            delta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

        TransitionPosition += delta * direction;

        if ((direction < 0 && TransitionPosition <= 0) || (direction > 0 && TransitionPosition >= 1))
        {
            TransitionPosition = MathHelper.Clamp(TransitionPosition, 0, 1);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Seul l'écran actif du dessus reçoit les entrées, une fois par frame.
    /// </summary>
    public virtual void HandleInput(InputState input) { }

    public virtual void Draw(GameTime gameTime) { }

    /// <summary>
    /// L'écran disparaît selon sa transition, puis le ScreenManager l'enlève.
    /// </summary>
    public void ExitScreen()
    {
        if (TransitionOffTime == TimeSpan.Zero)
            ScreenManager.RemoveScreen(this);
        else
            IsExiting = true;
    }
}
