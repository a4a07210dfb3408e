/*
 * Loads sounds from the Sons folder through its own ContentManager and plays them in three ways:
 * one-shot effects that are fired and forgotten, looping instances kept in fields that pause and
 * resume, and instances handed to the caller. PlayMusic stops and disposes the previous music
 * before it creates the next one, so at most one music instance exists at a time. The constructor
 * creates the three looping instances, so XNAGame.GameInst must already be set when an
 * AudioManager is built.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

/// <summary>
/// Les sons et musiques du jeu (CC/Sons). Une seule musique joue à la fois, en boucle.
/// </summary>
public class AudioManager
{
    ContentManager content;

    SoundEffectInstance music;

    // Les sons qui se mettent en pause et reprennent.
    SoundEffectInstance seiJetPack;
    SoundEffectInstance seiRun;
    SoundEffectInstance seiZoneGasInfini;

    public AudioManager()
    {
        // A private ContentManager caches each asset by its path, so repeated Load calls with the
        // same name return the same SoundEffect instead of reading it again.
        content = new ContentManager(XNAGame.GameInst.Services, XNAGame.CONTENTNAME);

        seiJetPack = CreateLoop("JetPack");
        seiRun = CreateLoop("Run");
        seiZoneGasInfini = CreateLoop("ZoneGasInfini");
    }

    SoundEffect Load(string name)
    {
        return content.Load<SoundEffect>("Sons/" + name);
    }

    SoundEffectInstance CreateLoop(string name)
    {
        SoundEffectInstance sei = Load(name).CreateInstance();
        sei.IsLooped = true;
        return sei;
    }

    void Play(string name)
    {
        // Fire-and-forget: the library keeps the playing voice and no instance is returned, so
        // this sound cannot be stopped or paused later.
        Load(name).Play();
    }

    SoundEffectInstance PlayInstance(string name)
    {
        SoundEffectInstance sei = Load(name).CreateInstance();
        sei.Play();
        return sei;
    }

    static void Resume(SoundEffectInstance sei)
    {
        // Only an instance that is not playing gets started, so calling this on every frame while
        // the sound plays changes nothing.
        if (sei.State != SoundState.Playing)
            sei.Play();
    }

    static void Pause(SoundEffectInstance sei)
    {
        if (sei.State == SoundState.Playing)
            sei.Pause();
    }

    #region Musique

    void PlayMusic(string name)
    {
        // Stopping and disposing first keeps a single music playing. For example, PlayMusicBird
        // during the main theme ends the main theme before the bird loop starts.
        StopMusic();
        music = CreateLoop(name);
        music.Play();
    }

    public void StopMusic()
    {
        if (music != null)
        {
            music.Stop();
            music.Dispose();
            music = null;
        }
    }

    public void PlayMusicMain() { PlayMusic("MusicMain"); }
    public void PlayMusicBird() { PlayMusic("MusicBird"); }
    public void PlayMusicBulldozer() { PlayMusic("MusicBulldozer"); }
    public void PlayMusicLevelComplete() { PlayMusic("MusicLevelComplete"); }

    #endregion

    #region Menus

    public void PlayMenuMove() { Play("MenuMove"); }
    public void PlayMenuClick() { Play("MenuClick"); }

    #endregion

    #region Héros

    public void PlayDie() { Play("Die"); }
    public void PlayLandOnGround() { Play("LandOnGround"); }
    public void PlayCheckPointSound() { Play("CheckPoint"); }
    public void PlayLevelComplete_Yeah() { Play("LevelComplete_Yeah"); }
    public void PlayLevelComplete_Scary() { Play("LevelComplete_Scary"); }

    public void PlayJetPack()
    {
        // Unlike ResumeJetPack, this restarts the loop from the beginning even when it is already
        // playing or paused.
        seiJetPack.Stop();
        seiJetPack.Play();
    }
    public void ResumeJetPack() { Resume(seiJetPack); }
    public void PauseJetPack() { Pause(seiJetPack); }

    public void PlayRun() { Resume(seiRun); }
    public void PauseRun() { Pause(seiRun); }

    public void ResumeZoneGasInfini() { Resume(seiZoneGasInfini); }
    public void PauseZoneGasInfini() { Pause(seiZoneGasInfini); }

    #endregion

    #region Ennemis

    public void PlayCheckPointMissile() { Play("CheckPointMissile"); }
    public void PlayCheckPointMissileExplosion() { Play("CheckPointMissileExplosion"); }
    public void PlayEnnMissileActivate() { Play("EnnMissileActivate"); }
    public void PlayEnnMissileCollision() { Play("EnnMissileCollision"); }
    public void PlayEnnLaserTrigger() { Play("EnnLaserTrigger"); }

    /// <summary>
    /// Unlike the one-shot Play calls, this returns the started instance, and the caller then owns
    /// it: stopping or disposing it is the caller's job.
    /// </summary>
    public SoundEffectInstance PlayEnnMissileFly() { return PlayInstance("EnnMissileFly"); }

    // Les bruits des ennemis : l'appelant les place et les lance lui-même.
    public SoundEffectInstance GetEnnLaserAlarmSEI() { return Load("EnnLaserAlarm").CreateInstance(); }
    /// <summary>
    /// Each call creates a new instance that is not looped here, so every caller holds its own.
    /// </summary>
    public SoundEffectInstance GetEnnLaserNoiseSEI() { return Load("EnnLaserNoise").CreateInstance(); }
    public SoundEffectInstance GetEnnScieSEI() { return Load("EnnScie").CreateInstance(); }

    #endregion
}
