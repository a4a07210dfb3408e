/*
 * Holds the screens in a list whose last element is the top. Each frame it updates them from the
 * top down, so the first active screen takes the input and each non-popup screen marks everything
 * beneath it as covered. It then draws them from the bottom up. Screens added before LoadContent
 * load their content there, and screens added later load when they are added.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// La pile des écrans : met à jour chaque écran, donne les entrées à celui du dessus et les
/// dessine de bas en haut. La boîte de message de SteamGuide passe avant tous les écrans.
/// </summary>
public class ScreenManager : DrawableGameComponent
{
    List<GameScreen> screens = new List<GameScreen>();
    /// <summary>
    /// Update walks a copy of the list, so screens may add or remove screens from their Update or
    /// HandleInput without breaking the loop.
    /// </summary>
    List<GameScreen> screensToUpdate = new List<GameScreen>();

    public InputState Input = new InputState();

    public SpriteBatch SpriteBatch;

    bool isInitialized;

    public ScreenManager(Game game) : base(game)
    {
    }

    protected override void LoadContent()
    {
        SpriteBatch = new SpriteBatch(GraphicsDevice);

        foreach (GameScreen screen in screens)
            screen.LoadContent();

        isInitialized = true;
    }

    protected override void UnloadContent()
    {
        foreach (GameScreen screen in screens)
            screen.UnloadContent();
    }

    public override void Update(GameTime gameTime)
    {
        Input.Update();
        UpdateScreens(gameTime);
    }

    /// <summary>
    /// Une frame de la pile, avec les entrées déjà lues dans Input.
    /// </summary>
    public void UpdateScreens(GameTime gameTime)
    {
        screensToUpdate.Clear();
        screensToUpdate.AddRange(screens);

        bool otherScreenHasFocus = false;
        bool coveredByOtherScreen = false;

        // While SteamGuide is visible it takes the input. Focus then starts as taken, so no screen
        // gets HandleInput that frame, but every screen still advances its transition.
        if (SteamGuide.IsVisible)
        {
            SteamGuide.HandleInput(Input);
            otherScreenHasFocus = true;
        }

        while (screensToUpdate.Count > 0)
        {
            GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];
            screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

            screen.Update(gameTime, Input, otherScreenHasFocus, coveredByOtherScreen);

            if (screen.ScreenState == ScreenState.TransitionOn || screen.ScreenState == ScreenState.Active)
            {
                // Only the first active screen from the top gets input. For example, with the game
                // below a pause popup, the pause menu handles input and the game is updated with
                // otherScreenHasFocus true.
                if (!otherScreenHasFocus)
                {
                    screen.HandleInput(Input);
                    otherScreenHasFocus = true;
                }

                // A popup leaves the screens below it uncovered, so they stay out of the Hidden
                // state and keep drawing.
                if (!screen.IsPopup)
                    coveredByOtherScreen = true;
            }
        }
    }

    public override void Draw(GameTime gameTime)
    {
        foreach (GameScreen screen in screens.ToArray())
        {
            if (screen.ScreenState != ScreenState.Hidden)
                screen.Draw(gameTime);
        }

        if (SteamGuide.IsVisible)
            SteamGuide.Draw();
    }

    public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
    {
        screen.ControllingPlayer = controllingPlayer;
        screen.ScreenManager = this;
        screen.IsExiting = false;

        if (isInitialized)
            screen.LoadContent();

        screens.Add(screen);
    }

    public void RemoveScreen(GameScreen screen)
    {
        if (isInitialized)
            screen.UnloadContent();

        screens.Remove(screen);
        // Dropping the screen from screensToUpdate as well keeps a screen removed mid-update from
        // being updated later in the same frame.
        screensToUpdate.Remove(screen);
    }

    /// <summary>
    /// Enlève les écrans au-dessus du menu principal et remet sa musique.
    /// </summary>
    public void ReturnToMainMenu()
    {
        // Screens are removed from the top down at once, with no exit transitions, until a
        // MainMenuScreen is on top.
        while (!(screens[screens.Count - 1] is MainMenuScreen))
            RemoveScreen(screens[screens.Count - 1]);

        XNAGame.GameInst.AudioManager.PlayMusicMain();
    }

    public GameScreen[] GetScreens()
    {
        return screens.ToArray();
    }
}
