/*
 * Game screen that owns one GameLevel and forwards input and drawing to it. The constructor
 * creates the level with a bird hero and no screen transitions. HandleInput stops the hero's sound
 * and opens the pause screen on the pause button or a lost gamepad. In trial mode it shows the buy
 * screen instead of forwarding input once a trial limit is reached. Update only fades pauseAlpha
 * while another screen covers this one, and Draw renders the level and times the gap between
 * frames.
 */
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using System;

	#region Using Statements

	#endregion Using Statements

    class GamePlayScreen : GameScreen
	{

        #region Fields

        float pauseAlpha;
        int currentLevelNum;

        Stopwatch stw = new Stopwatch();


        private GameLevel m_gameLevel;

		#endregion Fields

        #region Initialization

        public GamePlayScreen(int levelNum)
        {
            currentLevelNum = levelNum;

            // Zero transition times make the screen appear and leave at once.
            TransitionOnTime = TimeSpan.FromSeconds(.0);
            TransitionOffTime = TimeSpan.FromSeconds(.0);

            m_gameLevel = new GameLevel(new HeroManager(HeroManager.HEROTYPE_BIRD), levelNum);

        }

        public override void LoadContent()
        {
        }

        public override void UnloadContent()
        {
            m_gameLevel.UnloadContent();
            // Casting ControllingPlayer throws when it has no value; the empty catch keeps
            // unloading from failing on that or on the vibration call.
            try
            {
                GamePad.SetVibration((PlayerIndex)ControllingPlayer, 0.0f, 0.0f);
            }
            catch
            {
            }
        }
		#endregion Initialization

        #region Update and Draw
        public override void Update(GameTime gameTime, InputState inputState,
                                                       bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // false is passed for coveredByOtherScreen so the base class never treats this screen
            // as covered.
            base.Update(gameTime, inputState, otherScreenHasFocus, false);

            // pauseAlpha moves 1/32 per update, so a full fade in or out takes 32 updates.
            if (coveredByOtherScreen)
                pauseAlpha = Math.Min(pauseAlpha + 1f / 32, 1);
            else
                pauseAlpha = Math.Max(pauseAlpha - 1f / 32, 0);

            if (IsActive)
            {

                
            }
        }

        public override void HandleInput(InputState input)
        {
            if (input == null) throw new ArgumentNullException("input");

            // Look up inputs for the active player profile.
            int playerIndex = (int)ControllingPlayer;

            GamePadState gamePadState = input.CurrentGamePadStates[playerIndex];

            bool gamePadDisconnected = !gamePadState.IsConnected &&
                                       input.GamePadWasConnected[playerIndex];
             // While the level is finishing, neither pause nor level input is handled.
             if (!XNAGame.GameInst.CurrentGameLevel.m_isFinishingLevel)
                // The game pauses either if the user presses the pause button, or if
                // they unplug the active gamepad. This requires us to keep track of
                // whether a gamepad was ever plugged in, because we don't want to pause
                // on PC if they are playing with a keyboard and have no gamepad at all!
                if (input.IsPauseGame(ControllingPlayer) || gamePadDisconnected)
                {
                    m_gameLevel.m_hero.StopSound();
                    ScreenManager.AddScreen(new PauseScreen(((PlayerIndex)ControllingPlayer)), ControllingPlayer);
                }
                else
                {

                    bool stop = false;
                    

                    // The else-if belongs to the trial check, so both limits apply only in trial
                    // mode: a bulldozer hero after 150 level frames, or a bird hero reaching
                    // TRIAL_NB_CLASSIC_POINT points. On either, the buy screen opens and the level
                    // gets no input this call.
                    if(XNAGame.GameInst.IsTrialMode())
                    if (XNAGame.GameInst.CurrentGameLevel.m_hero.HeroType == HeroManager.HEROTYPE_BULLDOZER && XNAGame.GameInst.CurrentGameLevel.frameNum >= 150)
                    {
                        XNAGame.GameInst.screenManager.AddScreen(new BuyScreen(ControllingPlayer.Value), ControllingPlayer);
                        stop = true;
                    }
                    else if (XNAGame.GameInst.CurrentGameLevel.m_hero.HeroType == HeroManager.HEROTYPE_BIRD && XNAGame.GameInst.CurrentGameLevel.m_hero.Score >= XNAGame.TRIAL_NB_CLASSIC_POINT)
                    {
                        XNAGame.GameInst.screenManager.AddScreen(new BuyScreen(ControllingPlayer.Value), ControllingPlayer);
                        stop = true;
                    }

                    if (!stop)
                    {
                        m_gameLevel.HandleInput(input, (PlayerIndex)ControllingPlayer);
                    }
                }
        }
        public override void Draw(GameTime gameTime)
        {

            m_gameLevel.Draw(gameTime);
            XNAGame.GameInst.CurrentGameLevel.spriteBatch.Begin();
            // The stopwatch restarts on every Draw, so its elapsed time spans from the previous
            // Draw; it is converted to milliseconds and checked for zero before dividing.
            if (stw.IsRunning)
            {
                stw.Stop();
                float delta = (float)stw.ElapsedTicks / Stopwatch.Frequency * 1000.0f;
                float fps = 0.0f;
                if (delta > 0)
                    fps = 1000.0f / delta;
            }
            stw.Reset();
            stw.Start();

            XNAGame.GameInst.CurrentGameLevel.spriteBatch.End();

            base.Draw(gameTime);
        }
        #endregion Update and Draw
    }
