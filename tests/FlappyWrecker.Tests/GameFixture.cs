using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Xunit;

/// <summary>
/// Le vrai jeu, ouvert une fois (sous xvfb-run), mené frame par frame avec les touches d'un joueur.
/// Chaque test part du menu principal et y revient.
/// </summary>
public class GameFixture : IDisposable
{
    public readonly XNAGame Game;
    /// <summary>
    /// The save container is written here instead of to the user's storage.
    /// </summary>
    public readonly string StorageFolder = Directory.CreateTempSubdirectory().FullName;

    /// <summary>
    /// Every frame gets the same 1/60 s, so frame counts in the tests are reproducible.
    /// </summary>
    readonly GameTime gameTime = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60.0));

    public GameFixture()
    {
        // Must be set before the game is created, so the container opens under the temp folder.
        StorageDevice.RootDirectory = StorageFolder;
        Game = new XNAGame();
        Game.RunOneFrame();
    }

    public ScreenManager Screens { get { return Game.screenManager; } }

    public GameScreen Top { get { return Screens.GetScreens().Last(); } }

    public GameLevel Level { get { return Game.CurrentGameLevel; } }

    /// <summary>
    /// Une frame avec ces touches enfoncées (pas de manette), puis l'image.
    /// </summary>
    public void Frame(params Keys[] keys)
    {
        Frames(1, keys);
    }

    public void Frames(int count, params Keys[] keys)
    {
        for (int i = 0; i < count; i++)
        {
            // Every player gets the same keys and a disconnected pad, which is why the game
            // switches to keyboard mode.
            for (int p = 0; p < InputState.MaxInputs; p++)
                Screens.Input.Update(p, new KeyboardState(keys), new GamePadState());
            Screens.UpdateScreens(gameTime);
        }
        // Only the last of the frames is drawn.
        Screens.Draw(gameTime);
    }

    /// <summary>
    /// Appuie sur la touche puis la relâche.
    /// </summary>
    public void Press(Keys key)
    {
        Frame(key);
        // The release frame lets the next press of the same key count as new.
        Frame();
    }

    /// <summary>
    /// Laisse passer les frames jusqu'à ce que l'écran du dessus soit de ce type.
    /// </summary>
    public T WaitFor<T>(int maxFrames = 120) where T : GameScreen
    {
        // Stops as soon as the top screen matches; the assert fails if it never does.
        for (int i = 0; i < maxFrames && !(Top is T); i++)
            Frame();
        return Assert.IsType<T>(Top);
    }

    public void Dispose()
    {
        Game.Dispose();
    }
}

/// <summary>
/// One game is shared by every test in the collection, and the tests run one at a time, so each
/// must leave the game usable.
/// </summary>
[CollectionDefinition("Jeu")]
public class GameCollection : ICollectionFixture<GameFixture>
{
}
