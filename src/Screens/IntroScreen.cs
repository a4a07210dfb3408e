using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

/// <summary>
/// L'écran « press start » (dessiné par BackgroundScreen) : attend Start ou A sur n'importe quelle
/// manette ou leurs touches au clavier. Ce joueur commande ensuite le jeu.
/// </summary>
public class IntroScreen : GameScreen
{
    /// <summary>
    /// Also the name of the folder the container opens under the storage root.
    /// </summary>
    const string CONTAINER_NAME = "Flappy Wrecker";

    public override void HandleInput(InputState input)
    {
        PlayerIndex playerIndex;

        // A null player accepts a press from any player. playerIndex then names who pressed, and
        // that player controls the following screens.
        if (!input.IsNewButtonPress(Buttons.Start, null, out playerIndex) &&
            !input.IsNewButtonPress(Buttons.A, null, out playerIndex))
            return;

        // Sans manette branchée, c'est le clavier qui a servi : ses images d'aide sont dessinées dans les menus.
        XNAGame.GameInst.KeyboardMode = !input.CurrentGamePadStates[(int)playerIndex].IsConnected;
        // The keyboard help images are loaded only in keyboard mode, so they stay null otherwise.
        if (XNAGame.GameInst.KeyboardMode)
        {
            ContentManager content = new ContentManager(XNAGame.GameInst.Services, XNAGame.CONTENTNAME);
            XNAGame.GameInst.texKB_Tab = content.Load<Texture2D>(@"m//KB_Tab");
            XNAGame.GameInst.texKB_Enter = content.Load<Texture2D>(@"m//KB_Enter");
        }

        // Storage is opened before the saved data is loaded just below.
        OpenStorage(playerIndex);

        XNAGame.GameInst.SavedData = new GameSavedData();
        XNAGame.GameInst.SavedData.Load();

        XNAGame.GameInst.AudioManager.PlayMusicMain();

        ScreenManager.AddScreen(new MainMenuScreen(), playerIndex);
        ExitScreen();
    }

    // Le conteneur de sauvegarde du joueur.
    static void OpenStorage(PlayerIndex playerIndex)
    {
        // WaitOne blocks this input update until the selector returns.
        IAsyncResult result = StorageDevice.BeginShowSelector(playerIndex, null, null);
        result.AsyncWaitHandle.WaitOne();
        XNAGame.GameInst.StorageDevice = StorageDevice.EndShowSelector(result);
        if (XNAGame.GameInst.StorageDevice == null)
            return; // sélecteur annulé : pas de sauvegarde

        result = XNAGame.GameInst.StorageDevice.BeginOpenContainer(CONTAINER_NAME, null, null);
        result.AsyncWaitHandle.WaitOne();
        XNAGame.GameInst.StorageContainer = XNAGame.GameInst.StorageDevice.EndOpenContainer(result);
    }
}
