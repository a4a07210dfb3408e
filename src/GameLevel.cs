/*
 * Runs one playable level. The constructor loads the level's block data, splits it into two
 * 100-unit halves and builds cube draw batches, particle managers, and pools of 50 EnnTuyau and 50
 * EnnBird objects. HandleInput is the per-frame update: it decays screen shake, ticks enemies
 * against the hero's collision rectangle, recycles enemies through the pools, advances either the
 * hero or the end-of-level manager, and stores the negated hero position in modelPosition. Draw
 * reads that shared state to place a camera that follows the hero and tiles the two halves along X
 * so the world repeats every 200 units. It then adds score, level-complete and prompt sprites, and
 * draws nothing until HandleInput has run once unpaused.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

public class GameLevel
{
    GraphicsDeviceManager graphics;
    public SpriteBatch spriteBatch;
    ContentManager content;
    SpriteFont gameFont;
    Texture2D cubeTexture;
    Texture2D heroTexture;
    BasicEffect cubeEffect;
    /// <summary>
    /// Depth testing for the 3D pass. Draw assigns this to the device after the SpriteBatch
    /// backgrounds, because SpriteBatch.Begin sets its own depth state.
    /// </summary>
    DepthStencilState depthBufferState = new DepthStencilState();

    /// <summary>
    /// samplerState_point uses point filtering and samplerState_normal keeps default settings.
    /// UnloadContent disposes both.
    /// </summary>
    public SamplerState samplerState_normal, samplerState_point;    

    float rotation;
    float aspectRatio;

    int heroZ = 4;

    public const float GIRL_SIZE_X = 75;
    /// <summary>
    /// Draw uses GIRL_SIZE_Y as the 100-unit threshold that decides which level half goes in the
    /// middle tile.
    /// </summary>
    public const float GIRL_SIZE_Y = 100;

    List<OptimizedCube> lst = new List<OptimizedCube>();
    Vector3 cameraPosition = new Vector3(0, 0, -100);
    Vector3 modelPosition = new Vector3(0, 0, 0);

    public HeroManager m_hero = null; 
    public Vector2 m_startPos = new Vector2(0, 10);
    /// <summary>
    /// While this is true and the hero is a bird, HandleInput holds the game at frameNum 1 until A
    /// is pressed, and Draw shows the A-button prompt.
    /// </summary>
    public bool m_firstTime = true;
    /// <summary>
    /// A value of -1 means no earlier best time; the level-complete screen then shows "N/A" and
    /// treats the run as a new best.
    /// </summary>
    public int oldBestScore = 0;
    /// <summary>
    /// Counts HandleInput calls while the level is being played; getScoreString treats 60 of them
    /// as one second.
    /// </summary>
    public int completionTime = 0;
    public bool m_isFinishingLevel = false;

    public int m_levelNum = 0;


    /// <summary>
    /// The two halves of the level, built from the same data with different part flags. Cells 0-99
    /// live in m_blockMatrix1 and cells 100-199 in m_blockMatrix2, as read by
    /// CID_AtPos_WithInfinityX.
    /// </summary>
    public BlockMatrix m_blockMatrix1 = null;
    public BlockMatrix m_blockMatrix2 = null;

    /// <summary>
    /// Active enemies, kept in ascending X order because UpdateLstTuyau only appends beyond the
    /// last entry. That order lets expired entries be removed from the front only.
    /// </summary>
    List<EnnTuyau> lstTuyau = new List<EnnTuyau>(50);
    List<EnnBird> lstBird = new List<EnnBird>(50);

    /// <summary>
    /// Free objects created in the constructor. AddEnn* methods take from these lists and
    /// RemoveEnn* methods return to them, so the object count stays fixed during play.
    /// </summary>
    List<EnnTuyau> lstTuyauPool = new List<EnnTuyau>(50);
    List<EnnBird> lstBirdPool = new List<EnnBird>(50);


    // --- new drawing method
    BatchCubeDrawManage_InGame _cubes_BeforeAction_DrawManager1 = null;
    /// <summary>
    /// Each pair covers one level half. The BeforeAction batches are drawn before enemies, hero and
    /// small particles, and the AfterAction batches after them.
    /// </summary>
    BatchCubeDrawManage_InGame _cubes_AfterAction_DrawManager1 = null;

    BatchCubeDrawManage_InGame _cubes_BeforeAction_DrawManager2 = null;
    BatchCubeDrawManage_InGame _cubes_AfterAction_DrawManager2 = null;


    public ParticleManager _yellowParticleManager = null;
    public ParticleManager _bigRedParticleManager = null;
    public ParticleManager _greyParticleManager = null;

    public ParticleColoredManager _horizontalColoredParticleManager = null;
    public ParticleColoredManager _verticalColoredParticleManager = null;

    /// <summary>
    /// While the level is finishing, its Tick replaces hero input, and its camera, model position
    /// and world matrix replace the following camera in Draw.
    /// </summary>
    EndOfLevelManager m_endOfLevelManager = null;
 
    public bool m_isFinishingLevelFAST = false;
    public bool m_endOfLevelAnimFinished = false;

    /// <summary>
    /// When m_waitingToStartNextLevel is set, Draw shows only the loading image and raises
    /// m_canStartNextLevel, so that flag goes up only after the image has been drawn once.
    /// </summary>
    bool m_canStartNextLevel = false;
    bool m_waitingToStartNextLevel = false;

    bool m_isDeathScreenVisible = false;

    /// <summary>
    /// Set by the first unpaused HandleInput; Draw returns early until then.
    /// </summary>
    bool m_firstHandleInputDone = false;

    /// <summary>
    /// Reused buffer for the on-screen score, emptied and refilled through AppendInt each frame.
    /// </summary>
    StringBuilder sbScore = new StringBuilder(12);

    bool musicStarted = false;


  /// <summary>
  /// Registers itself as the game's current level before loading, so code reached through
  /// XNAGame.GameInst during construction sees this level. The hero must already exist: its type
  /// picks the music track and is passed back to Reset.
  /// </summary>
  public GameLevel(HeroManager hero, int levelNum)    
    {




        cubeTexture = XNAGame.GameInst.cubeTexture;
        heroTexture = XNAGame.GameInst.heroTexture;



        completionTime = 0;

        XNAGame.GameInst.CurrentGameLevel = this;        


        m_hero = hero;


        if (m_hero.HeroType == HeroManager.HEROTYPE_BIRD)
        {
            XNAGame.GameInst.AudioManager.PlayMusicBird();
        }
        else
        {
            XNAGame.GameInst.AudioManager.PlayMusicBulldozer();
        }



        m_hero.Reset(m_hero.HeroType);

        int k;

        // Fills each pool with 50 objects. AddEnnTuyau and AddEnnBird take element 0 and need a
        // non-empty pool, so this bounds how many of each can be active at once.
        for (k = 0; k < 50; k++)
        {
            lstTuyauPool.Add(new EnnTuyau(Vector2.Zero));
            lstBirdPool.Add(new EnnBird(Vector2.Zero));
        }



        m_levelNum = levelNum;

        if (content == null)
            content = new ContentManager(XNAGame.GameInst.screenManager.Game.Services, XNAGame.CONTENTNAME);

        XNAGame.GameInst.editorData.InitGasBarModels(cubeTexture);



        // Replaces the shared hero texture taken above with a copy loaded through this level's
        // content manager, which UnloadContent later unloads.
        heroTexture = content.Load<Texture2D>("HeroTSET");




        // Reads the file LevelData/Level_<n>InGame.dbx under the content root; for level 3 the
        // name is Level_3InGame.dbx.
        DBXReader_LevelInGame levelInGameData = new DBXReader_LevelInGame(
            System.IO.Path.Combine(System.AppContext.BaseDirectory, XNAGame.GameInst.Content.RootDirectory, "LevelData") + System.IO.Path.DirectorySeparatorChar, "Level_" + m_levelNum.ToString() + "InGame.dbx");

        // Both halves come from the same block matrix; the part flag selects which half each one
        // keeps.
        m_blockMatrix1 = new BlockMatrix(levelInGameData.blockMatrix, false, OptimizedCube.SETUPTYPE_GAMECUBE, BlockMatrix.FLAG_PART1OF2);
        m_blockMatrix2 = new BlockMatrix(levelInGameData.blockMatrix, false, OptimizedCube.SETUPTYPE_GAMECUBE, BlockMatrix.FLAG_PART2OF2);



        gameFont = content.Load<SpriteFont>("gamefont");

        samplerState_normal = new SamplerState();
        samplerState_point = new SamplerState();
        samplerState_point.Filter = TextureFilter.Point;



        depthBufferState.DepthBufferEnable = true;

        spriteBatch = new SpriteBatch(XNAGame.GameInst.GraphicsDevice);
        





        // Captured once here and reused by every Draw for the projection.
        aspectRatio = XNAGame.GameInst.GraphicsDevice.Viewport.AspectRatio;

        cubeEffect = new BasicEffect(XNAGame.GameInst.GraphicsDevice);

    


        List<OptimizedCube> lstUsed = new List<OptimizedCube>();
        List<OptimizedCube> lstNotUsed = new List<OptimizedCube>();

        List<OptimizedCube> lstUsed2 = new List<OptimizedCube>();
        List<OptimizedCube> lstNotUsed2 = new List<OptimizedCube>();

        int j;

        // Cubes with index below CubeCountBeforeAction go to the lstNotUsed lists and the rest to
        // lstUsed. lstUsed feeds the BeforeAction managers and lstNotUsed feeds the AfterAction
        // managers. For example, with 300 cubes and CubeCountBeforeAction 120, indices 0-119 land
        // in the AfterAction batch and 120-299 in the BeforeAction batch.
        for (j = 0; j < m_blockMatrix1.CubeCountBeforeAction; j++)
        {
            lstNotUsed.Add(m_blockMatrix1.lst[j]);
        }

        for (j = 0; j < m_blockMatrix2.CubeCountBeforeAction; j++)
        {
            lstNotUsed2.Add(m_blockMatrix2.lst[j]);
        }


        for (j = m_blockMatrix1.CubeCountBeforeAction; j < m_blockMatrix1.lst.Count; j++)
        {
            lstUsed.Add(m_blockMatrix1.lst[j]);
        }

        for (j = m_blockMatrix2.CubeCountBeforeAction; j < m_blockMatrix2.lst.Count; j++)
        {
            lstUsed2.Add(m_blockMatrix2.lst[j]);
        }




        _cubes_BeforeAction_DrawManager1 = new BatchCubeDrawManage_InGame(lstUsed, cubeTexture);
        _cubes_AfterAction_DrawManager1 = new BatchCubeDrawManage_InGame(lstNotUsed, cubeTexture);

        _cubes_BeforeAction_DrawManager2 = new BatchCubeDrawManage_InGame(lstUsed2, cubeTexture);
        _cubes_AfterAction_DrawManager2 = new BatchCubeDrawManage_InGame(lstNotUsed2, cubeTexture);

        

        // Each manager is ticked in HandleInput and drawn in Draw. The two colored managers differ
        // only in the final flag, which is true for the horizontal one.
        _bigRedParticleManager = new ParticleManager(cubeTexture, 8, ParticleManager.BIG_PARTICLE_SIZE); 
        _yellowParticleManager = new ParticleManager(cubeTexture, 3, ParticleManager.SMALL_PARTICLE_SIZE);
        _greyParticleManager = new ParticleManager(cubeTexture, 4, ParticleManager.SMALL_PARTICLE_SIZE);

        _horizontalColoredParticleManager = new ParticleColoredManager(cubeTexture, 9, ParticleManager.SMALL_PARTICLE_SIZE, true);
        _verticalColoredParticleManager = new ParticleColoredManager(cubeTexture, 9, ParticleManager.SMALL_PARTICLE_SIZE, false);



        // The cube lists are dropped once the draw managers hold the separate lists built above;
        // the matrices remain for cell lookups. The forced collection then runs before play
        // starts.
        m_blockMatrix1.lst = null;
        m_blockMatrix2.lst = null;



        System.GC.Collect();


        XNAGame.GameInst.ResetElapsedTime();

	}


    /// <summary>
    /// Maps any X onto the range 0 to under 200. C# % keeps the sign of the dividend, so negatives
    /// are shifted first: -50 gives 200 - (-50) = 250, then 250 % 200 = 50. A positive 450 gives 50
    /// directly.
    /// </summary>
    public float xWithInfinityX(float x)
    {
        if (x < 0)
            x = 200 - (x % 200);

        x = x % 200;

        return x;
    }

    /// <summary>
    /// Looks up the cube info for an integer cell with X wrapped to 0-199, then sends 100-199 to
    /// the second half at x - 100. Negatives use 199 instead of 200: -5 gives 204, then 4; -1 gives
    /// 200, then 0. Y and Z are not wrapped and must be within the matrix bounds.
    /// </summary>
    public CubeInfo CID_AtPos_WithInfinityX(int x, int y, int z)
    {
        if (x < 0)
            x = 199 - ((x) % 200);

        x = x % 200;

        if (x >= 100)
            return m_blockMatrix2.matrix[ (x) - 100, y, z];

        return m_blockMatrix1.matrix[x , y, z];
    }



    /// <summary>
    /// Returns the level to its start without reloading. Zeroing frameNum makes the first-time A
    /// wait (if m_firstTime is still set) and the elapsed-time reset at frameNum 1 apply again. The
    /// hero is reset before the enemies are refilled, because UpdateLstTuyau places them around the
    /// hero's position.
    /// </summary>
    public void restartLevel()
    {
        shake = 0;

        frameNum = 0;

        m_hero.Reset(m_hero.HeroType);

        m_isFinishingLevel = false;

        m_isDeathScreenVisible = false;


        while (lstTuyau.Count > 0)
        {
            RemoveEnnTuyau(0);
        }

        while (lstBird.Count > 0)
        {
            RemoveEnnBird(0);
        }

        UpdateLstTuyau();
    }


    /// <summary>
    /// Keeps enemies in a window around the hero. Any entry more than 16 units behind is recycled
    /// from the front, and new EnnTuyau are appended 10 units apart until the last one is at least
    /// 20 units ahead. With the hero at X 0 and no entries, it adds one at X 12 and one at X 22,
    /// then stops. In bulldozer mode, each new EnnTuyau also gets an EnnBird 5 units before it,
    /// with a Y drawn between 5 and 10.
    /// </summary>
    void UpdateLstTuyau()
    {
        float prevHeroPos = m_hero.m_currentPos.X - 16.0f;
        float heroPos2 = m_hero.m_currentPos.X + 20.0f;

        // The loop stops at the first entry still in range, which relies on the list being sorted
        // by X.
        while (lstTuyau.Count > 0)
        {
            if (lstTuyau[0].CenterPosition.X < prevHeroPos)
            {
                RemoveEnnTuyau(0);
            }
            else
                break;
        }


        while (lstBird.Count > 0)
        {
            if (lstBird[0].Position.X < prevHeroPos)
            {
                RemoveEnnBird(0);
            }
            else
                break;
        }




        // Bounds for the random Y of each new EnnTuyau center.
        float minY = 4.5f;
        float maxY = 10.5f;

        while (lstTuyau.Count == 0 || lstTuyau[lstTuyau.Count-1].CenterPosition.X < heroPos2)
        {
            bool hasAdded = false;

            if (lstTuyau.Count == 0)
            {
                AddEnnTuyau(new Vector2(12, MathH.RandomFloat(minY, maxY)));
                hasAdded = true;
            }
            else            
            {
                AddEnnTuyau(new Vector2(lstTuyau[lstTuyau.Count-1].CenterPosition.X +10, MathH.RandomFloat(minY, maxY)));
                hasAdded = true;
            }

            if (hasAdded && m_hero.HeroType == HeroManager.HEROTYPE_BULLDOZER)
            {
                AddEnnBird(new Vector2(lstTuyau[lstTuyau.Count - 1].CenterPosition.X - 5, MathH.RandomFloat(5, 10)));
            }
        }
    }

    EnnTuyau tmpTuyau = null;
    EnnBird tmpBird = null;

    /// <summary>
    /// Takes the first pooled object, resets it to the given center and appends it to the active
    /// list; the pool must not be empty.
    /// </summary>
    void AddEnnTuyau(Vector2 CenterPosition)
    {
        tmpTuyau = lstTuyauPool[0];

        lstTuyauPool.RemoveAt(0);

        tmpTuyau.Reset(CenterPosition);

        lstTuyau.Add(tmpTuyau);
    }

    /// <summary>
    /// Moves the entry at idx to the end of the pool. Callers pass 0, so removals follow list
    /// order.
    /// </summary>
    void RemoveEnnTuyau(int idx)
    {
        tmpTuyau = lstTuyau[idx];

        lstTuyau.RemoveAt(idx);

        lstTuyauPool.Add(tmpTuyau);
    }

    /// <summary>
    /// Same pooling scheme as AddEnnTuyau, applied to birds.
    /// </summary>
    void AddEnnBird(Vector2 CenterPosition)
    {
        tmpBird = lstBirdPool[0];

        lstBirdPool.RemoveAt(0);

        tmpBird.Reset(CenterPosition);

        lstBird.Add(tmpBird);
    }

    void RemoveEnnBird(int idx)
    {
        tmpBird = lstBird[idx];

        lstBird.RemoveAt(idx);

        lstBirdPool.Add(tmpBird);
    }









    /// <summary>
    /// Returns a new one-element list each call. The cube uses the girl setup and size GIRL_SIZE_X
    /// by GIRL_SIZE_Y by 50, placed at (-25, 0, 51).
    /// </summary>
    List<OptimizedCube> GenererCubeGirl()
    {
        List<OptimizedCube> ret = new List<OptimizedCube>();


        ret.Add(new OptimizedCube(OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GIRL], new Vector3(GIRL_SIZE_X, GIRL_SIZE_Y, 50), new Vector3(-25, 0, 51), 0, -1, -1, -1, -1));


        return ret;
	}


    



    
    

    /// <summary>
    /// Stops the hero's sound and unloads everything loaded through this level's content manager,
    /// including the hero texture and the font. It also disposes the graphics objects created in
    /// the constructor; textures taken from XNAGame.GameInst are not released here.
    /// </summary>
    public void UnloadContent()
    {
        m_hero.StopSound();

        content.Unload();
        spriteBatch.Dispose();
        cubeEffect.Dispose();
        samplerState_normal.Dispose();
        samplerState_point.Dispose();
    }




    public void HandleInput(InputState input,
                                               PlayerIndex controllingPlayer)
    {
        // realFrameNum counts every call, including calls held at the first-time prompt, so Draw
        // can animate the prompt while frameNum stays still.
        realFrameNum++;
        
        // Shake decays by 0.07 per call and stops at 0; a shake of 0.35 fades out in about five
        // calls.
        shake -= 0.07f;
        if (shake < 0)
            shake = 0;

        // Rumble strength follows shake clamped to 0-1. Any exception from SetVibration is caught
        // and ignored, so the update continues.
        try
        {
            if (shake != 0)
            {
                GamePad.SetVibration(controllingPlayer, MathH.clamp(shake, 0.0f, 1.0f), MathH.clamp(shake, 0.0f, 1.0f));
            }
            else
            {
                GamePad.SetVibration(controllingPlayer, 0, 0);
            }

        }
        catch
        {

        }
         
        
        // On the first run in bird mode, this waits here at frameNum 1 for a new A press.
        // Returning before frameNum++ keeps frameNum at 1, so every call blocks until the press
        // clears m_firstTime.
        if (frameNum == 1 && m_hero.HeroType == HeroManager.HEROTYPE_BIRD && m_firstTime)
        {
            PlayerIndex player;
            if (input.IsNewButtonPress(Buttons.A, controllingPlayer, out player))
            {
                m_firstTime = false;
            }
            else
            {
                return;
            }
        }
        
        
        frameNum++;

        if (input == null)
            throw new ArgumentNullException("input");





        // Otherwise look up the correct player state.
        int playerIndex = (int)controllingPlayer;

        KeyboardState keyState = input.CurrentKeyboardStates[playerIndex];
        GamePadState gamePadState = input.CurrentGamePadStates[playerIndex];




        // The pad counts as disconnected only if it was connected before and is not now; a pad
        // that was never connected does not stop updates.
        bool gamePadDisconnected = !gamePadState.IsConnected &&
                                   input.GamePadWasConnected[playerIndex];




        // While paused or disconnected nothing in the world advances, but the death-screen check
        // below still runs.
        if (!input.IsPauseGame(controllingPlayer) && !gamePadDisconnected)
        {
            m_firstHandleInputDone = true;


            

            PlayerIndex player;

            // During the end-of-level sequence, a confirm after the animation has finished loads
            // the next screens, and level 8 leads to EndOfGameScreen instead. A confirm before
            // then sets m_isFinishingLevelFAST.
            if (m_isFinishingLevel)
            {

                if (m_endOfLevelAnimFinished &&
                    input.IsMenuSelect(controllingPlayer, out player))
                {
                    if (m_levelNum == 8)
                    {
                        LoadingScreen.Load(XNAGame.GameInst.screenManager, false, controllingPlayer, new EndOfGameScreen());
                    }
                    else
                    {
                        MainMenuScreen firstScreen = new MainMenuScreen();
                        // The level-select screen opens on level m_levelNum + 1 and receives the
                        // new main menu screen.
                        LoadingScreen.Load(XNAGame.GameInst.screenManager, false, controllingPlayer, firstScreen, new PlayLevelSelectMenuScreen(m_levelNum + 1, firstScreen));
                    }

                }
                else
                {
                    if (input.IsMenuSelect(controllingPlayer, out player))
                    {
                        m_isFinishingLevelFAST = true;
                    }
                }
            }





            // Enemies are checked against the hero's rectangle from before the hero moves this
            // frame. The window is then refreshed before the hero handles input.
            RectangleF heroColRect = m_hero.calculerHeroColRect();



            for (int i = 0; i < lstTuyau.Count; i++)
            {
                lstTuyau[i].Tick(m_hero, heroColRect);
            }

            for (int i = 0; i < lstBird.Count; i++)
            {
                lstBird[i].Tick(heroColRect);
            }


            UpdateLstTuyau();







            // Hero input and the completion counter advance only while the level is not finishing;
            // otherwise the end-of-level manager advances.
            if (!m_isFinishingLevel)
            {
                m_hero.HandleInput(input, controllingPlayer);

                completionTime++;
            }
            else
            {
                m_endOfLevelManager.Tick();
            }

                

            if (!m_isFinishingLevel)
            {
                // Draw places the camera from modelPosition.X. The position freezes at its last
                // value once the level starts finishing.
                modelPosition.X = - m_hero.m_currentPos.X;
                modelPosition.Y = - m_hero.m_currentPos.Y;
            }




            _yellowParticleManager.Tick();
            _bigRedParticleManager.Tick();
            _greyParticleManager.Tick();

            _horizontalColoredParticleManager.Tick(); 
            _verticalColoredParticleManager.Tick(); 
        }


        // Adds the death screen once per death; m_isDeathScreenVisible is cleared only by
        // restartLevel.
        if (m_hero.m_isDying && !m_isDeathScreenVisible)
        {
            m_isDeathScreenVisible = true;

            XNAGame.GameInst.screenManager.AddScreen(new DeathScreen(), controllingPlayer);
        }



        // Runs at the end of the first counted update, and again after restartLevel zeroes
        // frameNum.
        if (frameNum == 1)
        {
            XNAGame.GameInst.ResetElapsedTime();
        }
    }


    /// <summary>
    /// Screen-shake strength, shared by HandleInput (rumble and decay) and Draw (camera jitter). It
    /// is public, so other code can raise it.
    /// </summary>
    public float shake = 0;


    /// <summary>
    /// Formats a tick count as time at 60 ticks per second, with hundredths truncated. For example,
    /// 4530 ticks is 75.5 s, which gives 1 minute, 15 seconds and 50 hundredths, printed as
    /// "1:15.50". At 3600 s or more an hours field is added in front.
    /// </summary>
    string getScoreString(int time)
    {
        // Rounding to two decimals happens before the branch is chosen; 3599 ticks is 59.983 s,
        // kept as 59.98.
        double secondes = Math.Round(time / 60f, 2);
        int minutes;

        if (secondes < 1.0)
        {
            // Under one second the double is printed as is, so 30 ticks gives 0.5 without a fixed
            // number of decimals.
            return secondes.ToString();
        }
        else if (secondes < 60)
        {
            int floor = (int)Math.Floor(secondes);
            secondes -= floor;
            int centesimes = (int)(secondes * 100);

            return floor.ToString() + "." + centesimes.ToString("00");
        }
        else if (secondes < 3600)
        {
            minutes = (int)Math.Floor(secondes / 60);
            secondes -= minutes * 60;

            int floor = (int)Math.Floor(secondes);
            secondes -= floor;
            int centesimes = (int)(secondes * 100);

            return minutes.ToString() + ":" + floor.ToString("00") + "." + centesimes.ToString("00");
        }
        else
        {
            int heures = (int)Math.Floor(secondes / 3600);
            secondes -= heures * 60 * 60;

            minutes = (int)Math.Floor(secondes / 60);
            secondes -= minutes * 60;

            int floor = (int)Math.Floor(secondes);
            secondes -= floor;
            int centesimes = (int)(secondes * 100);

            return heures.ToString() + ":" + minutes.ToString("00") + ":" + floor.ToString("00") + "." + centesimes.ToString("00");
        }



    }

    /// <summary>
    /// Draws one frame from the state HandleInput left: sky, or the loading image alone, then the
    /// 3D world and the 2D overlays. Nothing is drawn before the first unpaused update.
    /// </summary>
    public void Draw(GameTime gameTime)
    {
        if (!m_firstHandleInputDone)
            return;

        if (m_hero.HeroType == HeroManager.HEROTYPE_BULLDOZER)
        {
            XNAGame.GameInst.spriteBatch.Begin();
            
            XNAGame.GameInst.spriteBatch.Draw(XNAGame.GameInst.texSkyRed, 
                new Rectangle(0, 0, 1280, 720), Color.White);
            
            XNAGame.GameInst.spriteBatch.End();
        }
        else
        {
            XNAGame.GameInst.spriteBatch.Begin();
            
            XNAGame.GameInst.spriteBatch.Draw(XNAGame.GameInst.texSky, 
                new Rectangle(0, 0, 1280, 720), Color.White);
            
            XNAGame.GameInst.spriteBatch.End();
        }





        // The loading image replaces the world for this frame, and m_canStartNextLevel is raised
        // only after it has been drawn.
        if (m_waitingToStartNextLevel)
        {
            m_canStartNextLevel = true;

            XNAGame.GameInst.spriteBatch.Begin();

            XNAGame.GameInst.spriteBatch.Draw(XNAGame.GameInst.texLoading, new Rectangle(0, 0, 1280, 720), Color.White);           

            XNAGame.GameInst.spriteBatch.End();

            return;
        }

        XNAGame.GameInst.GraphicsDevice.DepthStencilState = depthBufferState;


        cubeEffect.World = Matrix.Identity;

        // While the level is finishing, the end-of-level manager supplies the camera, model
        // position and world matrix. Otherwise the camera sits at model X - 3, height 6.5, Z -11.
        if (m_isFinishingLevel)
        {
            cameraPosition = m_endOfLevelManager.CameraPosition;
            modelPosition = m_endOfLevelManager.ModelPosition;
            cubeEffect.World = m_endOfLevelManager.WorldMatrix;
        }
        else
        {
            cameraPosition = new Vector3(modelPosition.X - 3, 6.5f, -11);
        }     

        // Adds a random offset of up to plus or minus shake on each axis, chosen again every
        // frame.
        if (shake != 0)
        {            
            cameraPosition.X += MathH.RandomFloat(-shake, shake);
            cameraPosition.Y += MathH.RandomFloat(-shake, shake);
            cameraPosition.Z += MathH.RandomFloat(-shake, shake);
        }

        // The target is (model X - 3, 7, 8); the added vector moves Z from 5 to 8.
        Vector3 lookAt = new Vector3(modelPosition.X - 3, 7, 5) + new Vector3(0, 0, 5f -2);
        
        Matrix view = Matrix.CreateLookAt(cameraPosition, lookAt, Vector3.Up);

        Matrix projection = Matrix.CreatePerspectiveFieldOfView(
                                    MathHelper.PiOver4, aspectRatio,
                                    1, 1000.0f);




        cubeEffect.TextureEnabled = true;




        cubeEffect.EnableDefaultLighting();

        if (m_isFinishingLevel && m_endOfLevelManager.DrawLevelComplete)
        {
            spriteBatch.Begin();
            spriteBatch.Draw(XNAGame.GameInst.levelComplete_Back, new Rectangle((int)m_endOfLevelManager.levelComplete_BackX, 0, 1280, 720), Color.White);
            spriteBatch.End();
        }



        Vector2 textPosition = new Vector2(900, 464);
        Vector2 textPosition_Best = new Vector2(900, 464+60);

        Color color = new Color(14, 16, 114);

        if (m_isFinishingLevel && m_endOfLevelManager.DrawLevelComplete)
        {
            spriteBatch.Begin();
            // The run counts as a new best when there is no earlier score (-1) or the tick count
            // is lower. The times appear only once the front image has reached X 0 after the cast
            // to int.
            if (oldBestScore == -1 || completionTime < oldBestScore)
            {
                spriteBatch.Draw(XNAGame.GameInst.levelComplete_Best_Front, new Rectangle((int)m_endOfLevelManager.levelComplete_FrontX, 0, 1280, 720), Color.White);

                if (XNAGame.GameInst.KeyboardMode)
                {
                    spriteBatch.Draw(XNAGame.GameInst.texKB_Space, new Rectangle((int)m_endOfLevelManager.levelComplete_FrontX + 800, 605, XNAGame.GameInst.texKB_Space.Width, XNAGame.GameInst.texKB_Space.Height + 5), Color.White);                   
                }

                if ((int)m_endOfLevelManager.levelComplete_FrontX == 0)
                {
                    spriteBatch.DrawString(XNAGame.GameInst.hitTheRoad, getScoreString(completionTime), textPosition, color);
                    if (oldBestScore == -1)
                    {
                        spriteBatch.DrawString(XNAGame.GameInst.hitTheRoad, "N/A", textPosition_Best, color);
                    }
                    else
                    {
                        spriteBatch.DrawString(XNAGame.GameInst.hitTheRoad, getScoreString(oldBestScore), textPosition_Best, color);
                    }
                }
            }
            else
            {
                spriteBatch.Draw(XNAGame.GameInst.levelComplete_NotBest_Front, new Rectangle((int)m_endOfLevelManager.levelComplete_FrontX, 0, 1280, 720), Color.White);

                if (XNAGame.GameInst.KeyboardMode)
                {
                    spriteBatch.Draw(XNAGame.GameInst.texKB_Space, new Rectangle((int)m_endOfLevelManager.levelComplete_FrontX + 800, 605, XNAGame.GameInst.texKB_Space.Width, XNAGame.GameInst.texKB_Space.Height + 5), Color.White); 
                }

                if ((int)m_endOfLevelManager.levelComplete_FrontX == 0)
                {
                    spriteBatch.DrawString(XNAGame.GameInst.hitTheRoad, getScoreString(completionTime), textPosition, color);
                    spriteBatch.DrawString(XNAGame.GameInst.hitTheRoad, getScoreString(oldBestScore), textPosition_Best, color);
                }
            }


            spriteBatch.End();
        }



        // Hero X 250 gives -250 / 100 = -2 (integer division truncates toward zero), so -200, and
        // the result is -300. The three copies below are then drawn at X -400, -300 and -200.
        int frontCubeMinX_rounded = (-100) + ((int)(-m_hero.m_currentPos.X)) / 100 * 100;





        if (!m_isFinishingLevel || m_endOfLevelManager.DrawCubes)
        {
            // xWithInfinityX(-250) is 50, which is under 100, so half 1 takes the outer copies and
            // half 2 the middle one. At 100 or more the roles swap.
            if (xWithInfinityX(-m_hero.m_currentPos.X) < GIRL_SIZE_Y)
            {
                _cubes_BeforeAction_DrawManager1.DrawWithWorldMatrix(XNAGame.GameInst.GraphicsDevice, cubeEffect, view, projection, Matrix.CreateTranslation(new Vector3(frontCubeMinX_rounded - 100, 0, 0)));
                _cubes_BeforeAction_DrawManager2.DrawWithWorldMatrix(XNAGame.GameInst.GraphicsDevice, cubeEffect, view, projection, Matrix.CreateTranslation(new Vector3(frontCubeMinX_rounded, 0, 0)));
                _cubes_BeforeAction_DrawManager1.DrawWithWorldMatrix(XNAGame.GameInst.GraphicsDevice, cubeEffect, view, projection, Matrix.CreateTranslation(new Vector3(frontCubeMinX_rounded + 100, 0, 0)));
            }
            else
            {
                _cubes_BeforeAction_DrawManager2.DrawWithWorldMatrix(XNAGame.GameInst.GraphicsDevice, cubeEffect, view, projection, Matrix.CreateTranslation(new Vector3(frontCubeMinX_rounded - 100, 0, 0)));
                _cubes_BeforeAction_DrawManager1.DrawWithWorldMatrix(XNAGame.GameInst.GraphicsDevice, cubeEffect, view, projection, Matrix.CreateTranslation(new Vector3(frontCubeMinX_rounded, 0, 0)));
                _cubes_BeforeAction_DrawManager2.DrawWithWorldMatrix(XNAGame.GameInst.GraphicsDevice, cubeEffect, view, projection, Matrix.CreateTranslation(new Vector3(frontCubeMinX_rounded + 100, 0, 0)));
            }







            for (int i = 0; i < lstTuyau.Count; i++)
            {
                lstTuyau[i].Draw(XNAGame.GameInst.GraphicsDevice, cubeEffect, view, projection);
            }

            for (int i = 0; i < lstBird.Count; i++)
            {
                lstBird[i].Draw(XNAGame.GameInst.GraphicsDevice, cubeEffect, view, projection);
            }




            if (!m_hero.m_isDying)
            {
                m_hero.Draw(XNAGame.GameInst.GraphicsDevice, cubeEffect, view, projection);
            }

            // The gas bar uses its own fixed view, so it stays at the same screen spot while the
            // world camera moves. m_fuel indexes one prebuilt draw manager per fuel value and must
            // be within the array built by InitGasBarModels.
            if (m_hero.m_fuel > 0)
            {
                Vector3 lookat_GasBar = new Vector3(8, -7.1f, 0);

                Vector3 cameraPosition_GasBar = new Vector3(-3, 3, -9);

                Matrix view_GasBar = Matrix.CreateLookAt(cameraPosition_GasBar, lookat_GasBar, Vector3.Up);

                XNAGame.GameInst.editorData.GasBarDrawManagers[m_hero.m_fuel].Draw(XNAGame.GameInst.GraphicsDevice, cubeEffect, view_GasBar, projection);
            }

        }

        // Big and small particles are drawn with an identity world between the two cube passes,
        // and even while the cubes are hidden.
        cubeEffect.World = Matrix.Identity;

        _yellowParticleManager.Draw(XNAGame.GameInst.GraphicsDevice, cubeEffect, view, projection);
        _greyParticleManager.Draw(XNAGame.GameInst.GraphicsDevice, cubeEffect, view, projection);
        _bigRedParticleManager.Draw(XNAGame.GameInst.GraphicsDevice, cubeEffect, view, projection);



        if (!m_isFinishingLevel || m_endOfLevelManager.DrawCubes)
        {
            cubeEffect.World = Matrix.Identity;
            if (xWithInfinityX(-m_hero.m_currentPos.X) < GIRL_SIZE_Y)
            {
                // Same tiling and half order as the BeforeAction pass above, so both passes line
                // up.
                _cubes_AfterAction_DrawManager1.DrawWithWorldMatrix(XNAGame.GameInst.GraphicsDevice, cubeEffect, view, projection, Matrix.CreateTranslation(new Vector3(frontCubeMinX_rounded - 100, 0, 0)));
                _cubes_AfterAction_DrawManager2.DrawWithWorldMatrix(XNAGame.GameInst.GraphicsDevice, cubeEffect, view, projection, Matrix.CreateTranslation(new Vector3(frontCubeMinX_rounded, 0, 0)));
                _cubes_AfterAction_DrawManager1.DrawWithWorldMatrix(XNAGame.GameInst.GraphicsDevice, cubeEffect, view, projection, Matrix.CreateTranslation(new Vector3(frontCubeMinX_rounded + 100, 0, 0)));
            }
            else
            {
                _cubes_AfterAction_DrawManager2.DrawWithWorldMatrix(XNAGame.GameInst.GraphicsDevice, cubeEffect, view, projection, Matrix.CreateTranslation(new Vector3(frontCubeMinX_rounded - 100, 0, 0)));
                _cubes_AfterAction_DrawManager1.DrawWithWorldMatrix(XNAGame.GameInst.GraphicsDevice, cubeEffect, view, projection, Matrix.CreateTranslation(new Vector3(frontCubeMinX_rounded, 0, 0)));
                _cubes_AfterAction_DrawManager2.DrawWithWorldMatrix(XNAGame.GameInst.GraphicsDevice, cubeEffect, view, projection, Matrix.CreateTranslation(new Vector3(frontCubeMinX_rounded + 100, 0, 0)));
            }

            _horizontalColoredParticleManager.Draw(XNAGame.GameInst.GraphicsDevice, cubeEffect, view, projection);
            _verticalColoredParticleManager.Draw(XNAGame.GameInst.GraphicsDevice, cubeEffect, view, projection);

            // The score box appears only for a living hero that is not a bulldozer.
            if (!m_hero.m_isDead && !m_hero.m_isDying && m_hero.HeroType != HeroManager.HEROTYPE_BULLDOZER)
            {
                Rectangle destRect = new Rectangle(565, 550, 150, 60);

                XNAGame.GameInst.spriteBatch.Begin();

                XNAGame.GameInst.spriteBatch.Draw(XNAGame.GameInst.texBoiteScore, destRect, Color.White);

                // Refilling the same StringBuilder means no new score string is built each frame.
                sbScore.Remove(0, sbScore.Length);
                AppendInt(sbScore, m_hero.Score);


                // The text starts 60 pixels into the box for one digit and 50 pixels for two or
                // more.
                int offset = 60;

                if (m_hero.Score >= 10)
                    offset = 50;

                XNAGame.GameInst.spriteBatch.DrawString(XNAGame.GameInst.hitTheRoad, sbScore, new Vector2(destRect.X + offset, destRect.Y + 7), Color.Red);

                XNAGame.GameInst.spriteBatch.End();
            }
        }



        // While m_firstTime is set, the A-button prompt is drawn and the bird's visual frame
        // advances every fourth real frame, because realFrameNum keeps counting while updates are
        // held.
        if (m_firstTime)
        {
            XNAGame.GameInst.spriteBatch.Begin();

            if (realFrameNum % 4 == 0)
            {
                m_hero.Bird.visualFrameNum++;
            }

            XNAGame.GameInst.spriteBatch.Draw(XNAGame.GameInst.texButtonA, new Rectangle(590, 360, 100, 100), Color.White);
            
            XNAGame.GameInst.spriteBatch.End();
        }


    }

    public int realFrameNum = 0;

    /// <summary>
    /// Static digit strings, created on first use and shared by every level instance.
    /// </summary>
    static string[] cInt = null;

    // Appends the digits of an integer to a StringBuilder.
    void AppendInt(StringBuilder sb, int value)
    {
        // Append all the digits of the integer.
        int strStartLength = sb.Length;

        if (cInt == null)
        {
            cInt = new string[10];

            cInt[0] = "0";
            cInt[1] = "1";
            cInt[2] = "2";
            cInt[3] = "3";
            cInt[4] = "4";
            cInt[5] = "5";
            cInt[6] = "6";
            cInt[7] = "7";
            cInt[8] = "8";
            cInt[9] = "9";
        }


        bool hasAtLeastAFigure = false;

        // Each digit is inserted at the starting length, so later (higher) digits go in front: 305
        // yields "5", then "05", then "305".
        while (value > 0)
        {
            sb.Insert(strStartLength, cInt[value % 10]);
            value /= 10;

            hasAtLeastAFigure = true;
        }

        // Both zero and negative values print as a single 0.
        if (!hasAtLeastAFigure)
            sb.Append(cInt[0]); 
    }








    /// <summary>
    /// Counts updates that got past the first-time gate; restartLevel sets it back to 0.
    /// </summary>
    public int frameNum = 0;
    
}
