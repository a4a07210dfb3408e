#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

/// <summary>
/// The loading screen coordinates transitions between the menu system and the
/// game proper.
/// </summary>
internal class LoadingScreen : GameScreen
{
    #region Fields

    bool loadingIsSlow;
    /// <summary>
    /// Draw sets this once it has drawn a frame as the only screen. Update reads it to start the
    /// load.
    /// </summary>
    bool otherScreensAreGone;

    GameScreen[] screensToLoad;

    #endregion

    #region Initialization

    /// <summary>
    /// The constructor is private: loading screens should
    /// be activated via the static Load method instead.
    /// </summary>
    private LoadingScreen(ScreenManager screenManager, bool loadingIsSlow,
                          GameScreen[] screensToLoad)
    {
        this.loadingIsSlow = loadingIsSlow;
        this.screensToLoad = screensToLoad;

        // A zero transition time makes the loading screen active at once, without fading in.
        this.TransitionOnTime = TimeSpan.FromSeconds(0.0);
    }

    public static void Load(ScreenManager screenManager, bool loadingIsSlow,
                            PlayerIndex? controllingPlayer,
                            params GameScreen[] screensToLoad)
    {
        // Tell all the current screens to transition off.
        foreach (GameScreen screen in screenManager.GetScreens())
            screen.ExitScreen();

        // Create and activate the loading screen.
        LoadingScreen loadingScreen = new LoadingScreen(screenManager,
                                                        loadingIsSlow,
                                                        screensToLoad);

        screenManager.AddScreen(loadingScreen, controllingPlayer);
    }


    #endregion

    #region Update and Draw


    /// <summary>
    /// Updates the loading screen.
    /// </summary>
    public override void Update(GameTime gameTime, InputState inputState, bool otherScreenHasFocus,
                                bool coveredByOtherScreen)
    {
        base.Update(gameTime, inputState, otherScreenHasFocus, coveredByOtherScreen);

        if (otherScreensAreGone)
        {
            // This screen removes itself before adding the targets, so it is not left on the stack
            // beneath them.
            ScreenManager.RemoveScreen(this);

            foreach (GameScreen screen in screensToLoad)
            {
                // Null entries in screensToLoad are skipped rather than added.
                if (screen != null)
                {
                    ScreenManager.AddScreen(screen, ControllingPlayer);
                }
            }

            // Once the load has finished, we use ResetElapsedTime to tell the game's
            // timing mechanism that we have just finished a very long frame, and that
            // it should not try to catch up.
            ScreenManager.Game.ResetElapsedTime();
        }
    }


    /// <summary>
    /// Draws the loading screen.
    /// </summary>
    public override void Draw(GameTime gameTime)
    {
     
        // If we are the only active screen, that means all the previous screens
        // must have finished transitioning off. We check for this in the Draw
        // method, rather than in Update, because it isn't enough just for the
        // screens to be gone: in order for the transition to look good we must
        // have actually drawn a frame without them before we perform the load.
        if ((ScreenState == global::ScreenState.Active) &&
            (ScreenManager.GetScreens().Length == 1))
        {
            otherScreensAreGone = true;
        }
        
    }
    #endregion
}
