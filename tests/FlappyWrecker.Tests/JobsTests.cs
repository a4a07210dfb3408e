/*
 * Drives the shared game through whole keyboard sessions and checks which screen ends up on top of
 * the ScreenManager stack. Each test's constructor brings the game to a fresh main menu. Choisir
 * picks a menu entry by pressing Down, then Enter, and JouerOiseau and Mourir start and end a bird
 * run. Tests that leave a run go back to the main menu, so the next test starts from a known
 * state.
 */
using System.IO;
using GameStateManagement;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

// Les parties d'un joueur, au clavier, dans le vrai jeu.
[Collection("Jeu")]
public class JobsTests
{
    readonly GameFixture g;

    public JobsTests(GameFixture fixture)
    {
        g = fixture;
        // Only the first test of the collection still finds the intro screen; later tests leave
        // from wherever the previous test stopped.
        if (g.Top is IntroScreen)
            g.Press(Keys.Enter);
        else
            g.Screens.ReturnToMainMenu();
        g.WaitFor<MainMenuScreen>();

        // Chaque test arrive sur un menu neuf, sélection sur Jouer.
        g.Screens.RemoveScreen(g.Top);
        // Replacing the menu instead of reusing it puts the selection back on the first entry,
        // which Choisir counts from.
        g.Screens.AddScreen(new MainMenuScreen(), PlayerIndex.One);
    }

    // L'entrée du menu principal à la position donnée (0 : Jouer ; en essai 1 : Acheter).
    void Choisir(int index)
    {
        // Press spends two frames, key down then key up, so each Down counts as a new press.
        for (int i = 0; i < index; i++)
            g.Press(Keys.Down);
        g.Press(Keys.Enter);
    }

    GameLevel JouerOiseau()
    {
        Choisir(0);
        g.WaitFor<GamePlayScreen>();
        g.Frames(3);
        // Space counts as button A, and the bird waits in place until that press.
        g.Press(Keys.Space);
        return g.Level;
    }

    // Laisse tomber le héros jusqu'à l'écran de mort, puis jusqu'à sa mort.
    DeathScreen Mourir()
    {
        // 600 frames are ten seconds at the fixture's 1/60 s step.
        g.WaitFor<DeathScreen>(600);
        for (int i = 0; i < 120 && !g.Level.m_hero.m_isDead; i++)
            g.Frame();
        return Assert.IsType<DeathScreen>(g.Top);
    }

    [Fact]
    public void Demarrer_LeClavierPrendLaMainEtOuvreLaSauvegarde()
    {
        // The fixture feeds an empty GamePadState, so the intro saw a disconnected pad and
        // switched to keyboard mode; the storage container is a folder under the fixture's temp
        // root.
        Assert.True(g.Game.KeyboardMode);
        Assert.NotNull(g.Game.texKB_Tab);
        Assert.NotNull(g.Game.SavedData);
        Assert.NotNull(g.Game.StorageContainer);
        Assert.True(Directory.Exists(Path.Combine(g.StorageFolder, "Flappy Wrecker")));
    }

    [Fact]
    public void MenuPrincipal_AnnulerNeFaitRienEtLaSelectionBoucle()
    {
        g.Press(Keys.Escape);
        g.Frames(40);
        Assert.IsType<MainMenuScreen>(g.Top);

        // Vers le haut depuis la première entrée : Quitter est la dernière ; Bas revient sur Jouer.
        g.Press(Keys.Up);
        g.Press(Keys.Down);
        g.Press(Keys.Enter);
        g.WaitFor<GamePlayScreen>();
        g.Screens.ReturnToMainMenu();
    }

    [Fact]
    public void Oiseau_AttendAPuisVoleEtMeurtAuSol()
    {
        Choisir(0);
        g.WaitFor<GamePlayScreen>();
        g.Frames(2);
        GameLevel level = g.Level;
        Vector2 start = level.m_hero.m_currentPos;
        g.Frames(30);
        Assert.Equal(start, level.m_hero.m_currentPos);

        // Y grows upward here: after the flap, both Y and X have increased.
        g.Press(Keys.Space);
        g.Frames(5);
        Assert.True(level.m_hero.m_currentPos.Y > start.Y);
        Assert.True(level.m_hero.m_currentPos.X > start.X);

        DeathScreen death = Mourir();
        Assert.True(level.m_hero.m_currentPos.Y < 2.25f);
        g.Press(Keys.Escape);
        g.WaitFor<MainMenuScreen>();
    }

    [Fact]
    public void Oiseau_UnPointParTuyauEtMortSurUnTuyau()
    {
        GameLevel level = JouerOiseau();
        HeroManager hero = level.m_hero;

        EnnTuyau tuyau = new EnnTuyau(new Vector2(12, 7));
        hero.Bird.m_currentPos = new Vector2(13, 7);
        // Two ticks with the bird past the pipe give one point, not two, so a pipe scores only
        // once.
        tuyau.Tick(hero, hero.calculerHeroColRect());
        tuyau.Tick(hero, hero.calculerHeroColRect());
        Assert.Equal(1, hero.Score);
        Assert.False(hero.m_isDying);

        // Le bas du tuyau du haut est à 7 + 4.3 / 2 : l'oiseau le touche.
        hero.Bird.m_currentPos = new Vector2(11.9f, 9.2f);
        hero.Bird.HandleInput(g.Screens.Input, PlayerIndex.One);
        tuyau.Tick(hero, hero.calculerHeroColRect());
        Assert.True(hero.m_isDying);

        Mourir();
        g.Press(Keys.Escape);
        g.WaitFor<MainMenuScreen>();
    }

    [Fact]
    public void Mort_ScoreEnregistreRejouerEtChangerDeHeros()
    {
        GameLevel level = JouerOiseau();
        int best = g.Game.SavedData.bestScore;
        // Setting the score above the best lets the save made by the death screen be seen after
        // one more frame.
        level.m_hero.Score = best + 3;
        Mourir();
        g.Frame();
        Assert.Equal(best + 3, g.Game.SavedData.bestScore);

        // A : même héros, la partie recommence.
        g.Press(Keys.Space);
        Assert.IsType<GamePlayScreen>(g.Top);
        Assert.Equal(HeroManager.HEROTYPE_BIRD, level.m_hero.HeroType);
        Assert.False(level.m_hero.m_isDying);
        Assert.Equal(0, level.m_hero.Score);

        // X : l'autre héros.
        Mourir();
        // This is the same level instance, now with the bulldozer.
        g.Press(Keys.X);
        Assert.IsType<GamePlayScreen>(g.Top);
        Assert.Equal(HeroManager.HEROTYPE_BULLDOZER, level.m_hero.HeroType);

        g.Screens.ReturnToMainMenu();
    }

    [Fact]
    public void MeilleurScore_GardeDansLeConteneurApresRedemarrage()
    {
        // The score is saved before a new IntroScreen builds a fresh GameSavedData and loads it
        // back from the container file.
        g.Game.SavedData.SaveScore(g.Game.SavedData.bestScore + 5);
        int best = g.Game.SavedData.bestScore;

        // Un nouveau démarrage relit le fichier du conteneur.
        IntroScreen intro = new IntroScreen();
        // With a null controlling player, the intro accepts the press from any input.
        g.Screens.AddScreen(intro, null);
        g.Press(Keys.Enter);
        g.WaitFor<MainMenuScreen>();
        Assert.Equal(best, g.Game.SavedData.bestScore);
        Assert.True(File.Exists(Path.Combine(g.StorageFolder, "Flappy Wrecker", "Flappy Wrecker.sd")));
    }

    [Fact]
    public void Bulldozer_SauteDetruitLesTuyauxEtMeurtA900()
    {
        // In trial mode, the BuyScreen would stop the bulldozer at frame 150; the finally block
        // restores trial mode for the other tests.
        Guide.IsTrialMode = false;
        try
        {
            GameLevel level = JouerOiseau();
            level.m_hero.Reset(HeroManager.HEROTYPE_BULLDOZER);
            level.restartLevel();

            g.Frames(10);
            g.Frame(Keys.Space);
            g.Frames(5);
            Assert.True(level.m_hero.m_currentPos.Y > 3.5f);

            float shake = 0;
            // The loop stops at frame 1000, so a bulldozer that never dies cannot hang the test;
            // shake is sampled every frame because only its peak is checked.
            while (!level.m_hero.m_isDying && level.frameNum < 1000)
            {
                g.Frame();
                shake = System.Math.Max(shake, level.shake);
            }
            Assert.True(shake > 0);
            Assert.Equal(900, level.m_hero.Bulldozer.frameNum);

            // La boîte de collision est celle du bulldozer dessiné.
            Model bulldozer = g.Game.editorData.Bulldozer;
            // This is the width in cubes times 0.25 world units, compared to four decimal places;
            // a model from x -1 to 8 would give 10 × 0.25 = 2.5.
            Assert.Equal((bulldozer.maxX - bulldozer.minX + 1) * 0.25f, Flappy_Wreckers.Drawable.BulldozerRessource.Instance.originColRect.Width, 4);
            Mourir();
        }
        finally
        {
            Guide.IsTrialMode = true;
        }
        g.Press(Keys.Escape);
        g.WaitFor<MainMenuScreen>();
    }

    [Fact]
    public void Pause_ArreteLaPartieReprendPuisQuitte()
    {
        GameLevel level = JouerOiseau();
        g.Press(Keys.P);
        Assert.IsType<PauseScreen>(g.Top);
        // While paused, frameNum must not move; after resuming it must move, on the same level
        // object.
        int frame = level.frameNum;
        g.Frames(30);
        Assert.Equal(frame, level.frameNum);

        g.Press(Keys.Enter);
        g.Frames(2);
        Assert.IsType<GamePlayScreen>(g.Top);
        Assert.True(level.frameNum > frame);
        Assert.Same(level, g.Level);

        g.Press(Keys.P);
        // Down selects the pause menu's second entry, which leads back to the main menu.
        g.Press(Keys.Down);
        g.Press(Keys.Enter);
        Assert.IsType<MainMenuScreen>(g.Top);
    }

    [Fact]
    public void Essai_OiseauAuScoreLimiteOuvreBuyScreenEtXRevientAuMenu()
    {
        GameLevel level = JouerOiseau();
        // Reaching the trial point limit opens the BuyScreen on the next frame.
        level.m_hero.Score = XNAGame.TRIAL_NB_CLASSIC_POINT;
        g.Frame();
        Assert.IsType<BuyScreen>(g.Top);

        g.Press(Keys.X);
        Assert.IsType<MainMenuScreen>(g.Top);
    }

    [Fact]
    public void Essai_BulldozerA150FramesOuvreBuyScreen()
    {
        GameLevel level = JouerOiseau();
        level.m_hero.Reset(HeroManager.HEROTYPE_BULLDOZER);
        level.restartLevel();
        // In trial mode, the bulldozer run is cut at exactly frame 150.
        g.WaitFor<BuyScreen>(200);
        Assert.Equal(150, level.frameNum);
        g.Press(Keys.X);
        Assert.IsType<MainMenuScreen>(g.Top);
    }

    [Fact]
    public void Achat_SansDroitsLaBoiteDeMessageSAfficheEtSeFerme()
    {
        Choisir(1);
        g.WaitFor<NoBuyRightsErrorMenuScreen>();
        g.Frame();
        // The message box shows one frame after the error screen is on top.
        Assert.True(SteamGuide.IsVisible);

        // La boîte prend les touches : le menu du dessous ne bouge pas.
        g.Press(Keys.Down);
        Assert.True(SteamGuide.IsVisible);
        // Enter closes the box, after which the error screen gives way to the main menu.
        g.Press(Keys.Enter);
        Assert.False(SteamGuide.IsVisible);
        g.WaitFor<MainMenuScreen>();
    }

    [Fact]
    public void Achat_DepuisBuyScreen()
    {
        GameLevel level = JouerOiseau();
        level.m_hero.Score = XNAGame.TRIAL_NB_CLASSIC_POINT;
        g.Frame();
        // On the BuyScreen, Space asks to buy; with no rights the same error box opens, and Escape
        // closes it back to the BuyScreen.
        g.Press(Keys.Space);
        g.WaitFor<NoBuyRightsErrorMenuScreen>();
        g.Frame();
        Assert.True(SteamGuide.IsVisible);
        g.Press(Keys.Escape);
        g.WaitFor<BuyScreen>();
        g.Press(Keys.X);
        Assert.IsType<MainMenuScreen>(g.Top);
    }

    [Fact]
    public void Recommander_SansCompteLiveMontreLErreurPuisRevientAuMenu()
    {
        // Entry 2 is Recommander; the test expects its error screen and the message box.
        Choisir(2);
        g.WaitFor<RecommendScreen>();
        g.Press(Keys.Enter);
        g.WaitFor<Flappy_Wrecker.ErreurRecommandeScreen>();
        g.Frame();
        Assert.True(SteamGuide.IsVisible);
        g.Press(Keys.Enter);
        g.WaitFor<MainMenuScreen>();
    }

    [Fact]
    public void PlusDeJeux_ImageFixePuisRetour()
    {
        // Entries 3 and 4 are the still image and the credits.
        Choisir(3);
        g.WaitFor<VideoScreen>();
        g.Press(Keys.Escape);
        g.WaitFor<MainMenuScreen>();
    }

    [Fact]
    public void Credits_ImagePuisRetour()
    {
        Choisir(4);
        g.WaitFor<CreditsScreen>();
        g.Press(Keys.Enter);
        g.WaitFor<MainMenuScreen>();
    }

    [Fact]
    public void Quitter_FermeLeJeu()
    {
        Choisir(5);
        // The quit entry's effect is read from Game's private _shouldExit through reflection;
        // setting it back to false keeps the shared game running for the tests that follow.
        bool shouldExit = (bool)typeof(Game).GetField("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(g.Game);
        Assert.True(shouldExit);
        typeof(Game).GetField("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(g.Game, false);
    }
}
