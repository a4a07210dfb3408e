/*
 * Shows a level-select grid of level tiles and starts the chosen level. HandleInput turns stick,
 * D-pad and menu buttons into moves around the grid, with a ten-frame repeat delay. In trial mode,
 * selecting tiles 3 and above opens a BuyScreen instead of playing them. Starting a level spans
 * two frames: HandleInput sets waitingToPlayLevel, then Draw paints the loading image and sets
 * waitingDone. On the next HandleInput a GamePlayScreen is added for currentSel and this screen
 * exits. All textures live in a private ContentManager that LoadTexes rebuilds and UnloadContent
 * disposes.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Microsoft.Xna.Framework.Storage;





namespace Flappy_Wrecker
{
    class PlayLevelSelectMenuScreen : MenuScreen
    {
        /// <summary>
        /// Pixel spacing between neighbouring tile positions; every drawPosG is drawPosG1 plus
        /// whole multiples of it.
        /// </summary>
        private const float GSIZE = 160.0f;

        /// <summary>
        /// Owns every texture this screen loads, so disposing it releases them together.
        /// </summary>
        private ContentManager cm;
        private Texture2D texBack;
        private Texture2D texSelecteurEnabled;
        private Texture2D texSelecteurDisabled;
        private Texture2D texG1;
        private Texture2D texG2;
        private Texture2D texG3;
        private Texture2D texG4;
        private Texture2D texG5;
        private Texture2D texG6;
        private Texture2D texG7;
        private Texture2D texG8;
        private Texture2D texG9;



        /// <summary>
        /// Highlighted tile number, matching the drawPosG and texG suffixes; the constructor
        /// replaces this default with the caller's level.
        /// </summary>
        private int currentSel = 1;
        /// <summary>
        /// Top-left corner of the grid. It is static so the instance field initialisers below can
        /// read it, since C# does not let one instance field initialiser refer to another instance
        /// field.
        /// </summary>
        private static Vector2 drawPosG1 = new Vector2(400, 180);
        /// <summary>
        /// The layout is a 3x3 grid. G1, G2 and G3 form the top row. G4 and G5 sit at the left and
        /// right of the middle row. G6, G7 and G8 form the bottom row, and G9 is the centre. For
        /// example, G8 sits at (400 + 320, 180 + 320) = (720, 500).
        /// </summary>
        private Vector2 drawPosG2 = drawPosG1 + new Vector2(GSIZE * 1, 0);
        private Vector2 drawPosG3 = drawPosG1 + new Vector2(GSIZE * 2, 0);
        private Vector2 drawPosG4 = drawPosG1 + new Vector2(0, GSIZE * 1);
        private Vector2 drawPosG5 = drawPosG1 + new Vector2(GSIZE * 2, GSIZE * 1);
        private Vector2 drawPosG6 = drawPosG1 + new Vector2(0, GSIZE * 2);
        private Vector2 drawPosG7 = drawPosG1 + new Vector2(GSIZE * 1, GSIZE * 2);
        private Vector2 drawPosG8 = drawPosG1 + new Vector2(GSIZE * 2, GSIZE * 2);
        /// <summary>
        /// Centre cell, at (560, 340).
        /// </summary>
        private Vector2 drawPosG9 = drawPosG1 + new Vector2(GSIZE * 1, GSIZE * 1);

        /// <summary>
        /// Trial state as last seen by this screen. HandleInput compares it with the live value
        /// each frame to notice when the game leaves trial mode.
        /// </summary>
        private bool isTrialMode;

        /// <summary>
        /// Set by HandleInput when the player confirms a level; Draw reads it to replace the menu
        /// with the loading image.
        /// </summary>
        private bool waitingToPlayLevel;
        /// <summary>
        /// Set by Draw once the loading image has been drawn, so the next HandleInput knows it may
        /// build the level.
        /// </summary>
        private bool waitingDone = false;



        private MainMenuScreen mainMenu;

        /// <summary>
        /// Counts HandleInput calls made while no level start is pending; it serves only as the
        /// clock for the arrow repeat delay.
        /// </summary>
        int frameNum= 0;
        /// <summary>
        /// First frameNum at which another move is accepted; starting at 0 lets the first move
        /// through at once.
        /// </summary>
        int nextArrowInputFrameNum = 0;

        /// <summary>
        /// The given level becomes the highlighted tile. Trial state is captured and textures are
        /// loaded here so Draw can run before any input arrives.
        /// </summary>
        public PlayLevelSelectMenuScreen(int selectedLevel, MainMenuScreen mainMenu)
            : base("Level Select")
        {
            isTrialMode = XNAGame.GameInst.IsTrialMode();


            this.mainMenu = mainMenu;

            currentSel = selectedLevel;

            LoadTexes();

        }
        /// <summary>
        /// Disposes any earlier content manager, then loads the background, both selector frames
        /// and the nine tile textures into a fresh one. Calling it again replaces the textures;
        /// they do not pile up in memory.
        /// </summary>
        public void LoadTexes()
        {
            if (cm != null) { cm.Unload(); cm.Dispose(); }
            cm = new ContentManager(XNAGame.GameInst.Services, XNAGame.CONTENTNAME);
            texBack = cm.Load<Texture2D>("m//menuLevelSelectBack");
            texSelecteurEnabled = cm.Load<Texture2D>("m//menuLevelSelecteurEnabled");
            texSelecteurDisabled = cm.Load<Texture2D>("m//menuLevelSelecteurDisabled");
            texG1 = cm.Load<Texture2D>("m//menuLevelG1");
            texG2 = cm.Load<Texture2D>("m//menuLevelG2");
            texG3 = cm.Load<Texture2D>("m//menuLevelG3");
            texG4 = cm.Load<Texture2D>("m//menuLevelG4");
            texG5 = cm.Load<Texture2D>("m//menuLevelG5");
            texG6 = cm.Load<Texture2D>("m//menuLevelG6");
            texG7 = cm.Load<Texture2D>("m//menuLevelG7");
            texG8 = cm.Load<Texture2D>("m//menuLevelG8");
            texG9 = cm.Load<Texture2D>("m//menuLevelG9");
        }

      

        /// <summary>
        /// Runs after the base unload and releases every texture loaded by LoadTexes.
        /// </summary>
        public override void UnloadContent()
        {
            base.UnloadContent();
            cm.Dispose();
        }


        public override void HandleInput(InputState input)
        {
            // This is the second frame of the start sequence. Draw has already shown the loading
            // image, so the GamePlayScreen is built while that image is on screen. Selections 1 to
            // 8 each go to their own PlayLevel method.
            if (waitingDone)
            {
                if (currentSel == 1)
                {
                    PlayLevel1();
                }
                if (currentSel == 2)
                {
                    PlayLevel2();
                }
                if (currentSel == 3)
                {
                    PlayLevel3();
                }
                if (currentSel == 4)
                {
                    PlayLevel4();
                }
                if (currentSel == 5)
                {
                    PlayLevel5();
                }
                if (currentSel == 6)
                {
                    PlayLevel6();
                }
                if (currentSel == 7)
                {
                    PlayLevel7();
                }
                if (currentSel == 8)
                {
                    PlayLevel8();
                }
            }
            else
            {

                // Once a level has been confirmed and Draw has not yet run, all input is ignored,
                // so a second press cannot trigger another action.
                if (!waitingToPlayLevel)
                {
                    // When the game has left trial mode since the last check, the cached flag is
                    // cleared and textures are reloaded once. A change back into trial mode is not
                    // acted on here.
                    if (!XNAGame.GameInst.IsTrialMode())
                    {
                        if (isTrialMode)
                        {
                            isTrialMode = false;
                            LoadTexes();
                        }
                    }

                    // Advances only on frames that accept input, so the repeat delay measures
                    // input frames rather than time.
                    frameNum++;

                    PlayerIndex playerIndex;
                    // A stick direction counts only when its axis dominates: a stick at (0.8, 0.3)
                    // yields left or right but never up or down. With the stick at rest, X and Y
                    // are both 0, so the comparison holds and the IsMenu result alone decides. An
                    // exact diagonal passes both tests, and the else-if chains below then prefer
                    // left, right, up, down in that order.
                    bool moveLeft = input.IsMenuLeft(ControllingPlayer.Value) && Math.Abs(input.LeftThumbstick(ControllingPlayer.Value).X) >= Math.Abs(input.LeftThumbstick(ControllingPlayer.Value).Y);
                    bool moveRight = input.IsMenuRight(ControllingPlayer.Value) && Math.Abs(input.LeftThumbstick(ControllingPlayer.Value).X) >= Math.Abs(input.LeftThumbstick(ControllingPlayer.Value).Y);
                    bool moveUp = input.IsMenuUp(ControllingPlayer.Value) && Math.Abs(input.LeftThumbstick(ControllingPlayer.Value).Y) >= Math.Abs(input.LeftThumbstick(ControllingPlayer.Value).X);
                    bool moveDown = input.IsMenuDown(ControllingPlayer.Value) && Math.Abs(input.LeftThumbstick(ControllingPlayer.Value).Y) >= Math.Abs(input.LeftThumbstick(ControllingPlayer.Value).X);
                    // Select starts a level only on a tile that currentSelIsEnabled allows.
                    bool playLevel = input.IsMenuSelect(ControllingPlayer.Value, out playerIndex) && currentSelIsEnabled();

                    // The same select press on a trial-locked tile (3 and above) goes to the
                    // purchase screen instead. Because playLevel needs the tile to be enabled,
                    // playLevel and doBuy never both hold in one frame.
                    bool doBuy = input.IsMenuSelect(ControllingPlayer.Value, out playerIndex) && XNAGame.GameInst.IsTrialMode() && currentSel >= 3;

                    bool editLevel = false;


                    // A fresh D-pad press sets the direction even when the stick test above
                    // failed.
                    if (input.IsNewButtonPress(Buttons.DPadLeft, ControllingPlayer.Value, out playerIndex) || moveLeft)
                    {
                        moveLeft = true;
                    }

                    if (input.IsNewButtonPress(Buttons.DPadUp, ControllingPlayer.Value, out playerIndex) || moveUp)
                    {
                        moveUp = true;
                    }

                    if (input.IsNewButtonPress(Buttons.DPadRight, ControllingPlayer.Value, out playerIndex) || moveRight)
                    {
                        moveRight = true;
                    }

                    if (input.IsNewButtonPress(Buttons.DPadDown, ControllingPlayer.Value, out playerIndex) || moveDown)
                    {
                        moveDown = true;
                    }


                    // This is the repeat delay. After a move on frame 20, nextArrowInputFrameNum
                    // is 30, so moves on frames 21 to 29 are dropped. A direction held down
                    // therefore repeats every tenth input frame.
                    if (frameNum < nextArrowInputFrameNum)
                    {
                        moveLeft = false;
                        moveUp = false;
                        moveRight = false;
                        moveDown = false;
                    }

                    bool backToMainMenu = input.IsMenuCancel(ControllingPlayer.Value, out playerIndex);

                    // One click sound for whichever of cancel, play or buy fired this frame.
                    if (backToMainMenu || playLevel || doBuy)
                    {
                        XNAGame.GameInst.AudioManager.PlayMenuClick();

                    }


                    // Checks run in the order buy, back, play, and each returns at once, so at
                    // most one of them acts per frame and no grid move is made on that frame.
                    if (doBuy)
                    {
                        this.ScreenManager.AddScreen(new BuyScreen(ControllingPlayer.Value), ControllingPlayer);
                        return;
                    }


                    if (backToMainMenu)
                    {
                        // Removed immediately rather than through ExitScreen, so there is no exit
                        // transition back to the main menu.
                        this.ScreenManager.RemoveScreen(this);
                        return;
                    }

                    if (playLevel)
                    {

                        // Only marks the start; the loading frame in Draw and the waitingDone
                        // branch above do the rest.
                        waitingToPlayLevel = true;
                        return;
                    }

                    // This is the grid navigation. Each move sets the new tile, arms the ten-frame
                    // delay and plays the move sound. Rows and columns wrap around: from tile 1,
                    // left goes to 3 across the top row and up goes to 6 at the bottom of the left
                    // column.
                    if (currentSel == 1)
                    {
                        if (playLevel)
                        {
                            PlayLevel1();
                        }
                        else if (editLevel)
                        {
                            EditorLevel1();
                        }


                        else if (moveLeft)
                        {
                            currentSel = 3;
                            moveLeft = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        }
                        else if (moveRight)
                        {
                            currentSel = 2;
                            moveRight = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        }
                        else if (moveUp)
                        {
                            currentSel = 6;
                            moveUp = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        }
                        else if (moveDown)
                        {
                            currentSel = 4;
                            moveDown = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        }
                    }

                    else if (currentSel == 2)
                    {
                        if (playLevel)
                        {
                            PlayLevel2();
                        }
                        else if (editLevel)
                        {
                            EditorLevel2();
                        }

                        else if (moveLeft)
                        {
                            currentSel = 1;
                            moveLeft = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        }
                        else if (moveRight)
                        {
                            currentSel = 3;
                            moveRight = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        }
                        else if (moveUp)
                        {
                            // The middle column holds only tiles 2 and 7 around the centre, so
                            // from 2 both up and down land on 7.
                            currentSel = 7;
                            moveUp = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        }
                        else if (moveDown)
                        {
                            currentSel = 7;
                            moveDown = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        }
                    }

                    else if (currentSel == 3)
                    {
                        if (playLevel)
                        {
                            PlayLevel3();
                        }
                        else if (editLevel)
                        {
                            EditorLevel3();
                        }

                        else if(moveLeft) {
                            currentSel = 2;
                            moveLeft = false;

                            nextArrowInputFrameNum = frameNum + 10;
		                    XNAGame.GameInst.AudioManager.PlayMenuMove();
                        }
                        else if (moveRight)
                        {
                            // Right from the end of the top row wraps back to tile 1.
                            currentSel = 1;
                            moveRight = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        }
                        else if (moveUp)
                        {
                            // Up from the top of the right column wraps to tile 8 at its bottom.
                            currentSel = 8;
                            moveUp = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        }
                        else if (moveDown)
                        {
                            currentSel = 5;
                            moveDown = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        }
                    }

                    else if (currentSel == 4)
                    {
                        if (playLevel)
                        {
                            PlayLevel4();
                        }
                        else if (editLevel)
                        {
                            EditorLevel4();
                        }

                        else if (moveLeft) {
                            // The middle row holds only tiles 4 and 5 around the centre, so from 4
                            // both left and right land on 5.
                            currentSel = 5;
                            moveLeft = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        } else if (moveRight) {
                            currentSel = 5;
                            moveRight = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        } else if (moveUp) {
                            currentSel = 1;
                            moveUp = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        } else if (moveDown) {
                            currentSel = 6;
                            moveDown = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        }
                    }

                    else if (currentSel == 5)
                    {
                        if (playLevel)
                        {
                            PlayLevel5();
                        }
                        else if (editLevel)
                        {
                            EditorLevel5();
                        }

                        else if (moveLeft) {
                            // Likewise, from 5 both left and right land on 4.
                            currentSel = 4;
                            moveLeft = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        } else if (moveRight) {
                            currentSel = 4;
                            moveRight = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        } else if (moveUp) {
                            currentSel = 3;
                            moveUp = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        } else if (moveDown) {
                            // Down from the middle of the right column goes to tile 8 below it.
                            currentSel = 8;
                            moveDown = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        }
                    }



                    else if (currentSel == 6)
                    {
                        if (playLevel)
                        {
                            PlayLevel6();
                        }
                        else if (editLevel)
                        {
                            EditorLevel6();
                        }

                        else if (moveLeft) {
                            // Left from the start of the bottom row wraps to tile 8 at its end.
                            currentSel = 8;
                            moveLeft = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        } else if (moveRight) {
                            currentSel = 7;
                            moveRight = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        } else if (moveUp) {
                            currentSel = 4;
                            moveUp = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        } else if (moveDown) {
                            // Down from the bottom of the left column wraps to tile 1 at its top.
                            currentSel = 1;
                            moveDown = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        }
                    }



                    else if (currentSel == 7)
                    {
                        if (playLevel)
                        {
                            PlayLevel7();
                        }
                        else if (editLevel)
                        {
                            EditorLevel7();
                        }

                        else if (moveLeft) {
                            currentSel = 6;
                            moveLeft = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        } else if (moveRight) {
                            currentSel = 8;
                            moveRight = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        } else if (moveUp) {
                            // The mirror of tile 2: from 7 both up and down land on 2.
                            currentSel = 2;
                            moveUp = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        } else if (moveDown) {
                            currentSel = 2;
                            moveDown = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        }
                    }



                    else if (currentSel == 8)
                    {
                        if (playLevel)
                        {
                            PlayLevel8();
                        }
                        else if (editLevel)
                        {
                            EditorLevel8();
                        }

                        else if (moveLeft) {
                            currentSel = 7;
                            moveLeft = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        } else if (moveRight) {
                            // Right from the end of the bottom row wraps to tile 6.
                            currentSel = 6;
                            moveRight = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        } else if (moveUp) {
                            currentSel = 5;
                            moveUp = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        } else if (moveDown) {
                            // Down from the bottom of the right column wraps to tile 3 at its top.
                            currentSel = 3;
                            moveDown = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        }
                    }



                    else if (currentSel == 9)
                    {
                        if (playLevel)
                        {
                            PlayLevel9();
                        }
                        else if (editLevel)
                        {
                            EditorLevel9();
                        }

                        else if (moveLeft) {
                            // From the centre cell each direction goes to the adjacent tile: left
                            // 4, right 5, up 2, down 7.
                            currentSel = 4;
                            moveLeft = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        } else if (moveRight) {
                            currentSel = 5;
                            moveRight = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        } else if (moveUp) {
                            currentSel = 2;
                            moveUp = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        } else if (moveDown) {
                            currentSel = 7;
                            moveDown = false;

                            nextArrowInputFrameNum = frameNum + 10;
                            XNAGame.GameInst.AudioManager.PlayMenuMove();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads trial state live rather than from the cached isTrialMode field. In trial mode
        /// tiles 3 and above are locked; outside trial mode every tile is enabled.
        /// </summary>
        private bool currentSelIsEnabled()
        {

            if (XNAGame.GameInst.IsTrialMode() && currentSel >= 3)
            {
                return false;
            }


            if (currentSel == 1)
            {
                return true;
            }
            else
            {
                return true;
            }
            
        }


        public override void Draw(GameTime gameTime)
        {
            
            base.Draw(gameTime);


            // While a level start is pending, the full-screen loading image replaces the menu.
            // Setting waitingDone here is what lets the next HandleInput build the level, so the
            // image reaches the screen before the level is built.
            if (waitingToPlayLevel)
            {
                waitingDone = true;
                XNAGame.GameInst.GraphicsDevice.Clear(Color.Black);
                XNAGame.GameInst.spriteBatch.Begin();
                XNAGame.GameInst.spriteBatch.Draw(XNAGame.GameInst.texLoading, new Rectangle(0, 0, 1280, 720), Color.White);
                XNAGame.GameInst.spriteBatch.End();
                return;
            }



            XNAGame.GameInst.GraphicsDevice.Clear(Color.Black);
            XNAGame.GameInst.spriteBatch.Begin();
         

            // Background stretched over the whole 1280x720 frame, drawn first so the tiles and
            // selector sit on top.
            XNAGame.GameInst.spriteBatch.Draw(texBack,
                    new Rectangle(0, 0, 1280, 720)
                            , Color.White);


            // Tiles 1 to 8 are drawn at their grid positions. The centre cell shows only a
            // selector frame, and only when currentSel is 9.
            XNAGame.GameInst.spriteBatch.Draw(texG1, drawPosG1, null, Color.White);
            XNAGame.GameInst.spriteBatch.Draw(texG2, drawPosG2, null, Color.White);
            XNAGame.GameInst.spriteBatch.Draw(texG3, drawPosG3, null, Color.White);

            XNAGame.GameInst.spriteBatch.Draw(texG4, drawPosG4, null, Color.White);
            XNAGame.GameInst.spriteBatch.Draw(texG5, drawPosG5, null, Color.White);

            XNAGame.GameInst.spriteBatch.Draw(texG6, drawPosG6, null, Color.White);
            XNAGame.GameInst.spriteBatch.Draw(texG7, drawPosG7, null, Color.White);
            XNAGame.GameInst.spriteBatch.Draw(texG8, drawPosG8, null, Color.White);

            // The enabled frame marks a playable tile. A locked tile gets the disabled frame in
            // the else branch instead.
            if (currentSelIsEnabled())
            {
                // If currentSel matches none of the cases below, the frame falls back to the
                // screen's top-left corner.
                Vector2 selDrawPos = Vector2.Zero;
                if (currentSel == 1)
                {
                    selDrawPos = drawPosG1;
                }
                if (currentSel == 2)
                {
                    selDrawPos = drawPosG2;
                }
                if (currentSel == 3)
                {
                    selDrawPos =  drawPosG3;
                }
                if (currentSel == 4)
                {
                    selDrawPos = drawPosG4;
                }
                if (currentSel == 5)
                {
                    selDrawPos = drawPosG5;
                }
                if (currentSel == 6)
                {
                    selDrawPos = drawPosG6;
                }
                if (currentSel == 7)
                {
                    selDrawPos = drawPosG7;
                }
                if (currentSel == 8)
                {
                    selDrawPos = drawPosG8;
                }
                if (currentSel == 9)
                {
                    selDrawPos = drawPosG9;
                }
                XNAGame.GameInst.spriteBatch.Draw(texSelecteurEnabled, selDrawPos, null, Color.White);




                // In keyboard mode an Enter key glyph is drawn inside the frame at offset (96,
                // 23). For tile 1 that puts it at (496, 203).
                if (XNAGame.GameInst.KeyboardMode)
                {
                    XNAGame.GameInst.spriteBatch.Draw(XNAGame.GameInst.texKB_Enter, selDrawPos + new Vector2(96, 23), null, Color.White);
                }
            }
            else
            {
                // A trial-locked tile gets the disabled frame and no key hint, matching
                // HandleInput, which routes select on these tiles to the purchase screen.
                if (currentSel == 1)
                {
                    XNAGame.GameInst.spriteBatch.Draw(texSelecteurDisabled, drawPosG1, null, Color.White);
                }
                if (currentSel == 2)
                {
                    XNAGame.GameInst.spriteBatch.Draw(texSelecteurDisabled, drawPosG2, null, Color.White);
                }
                if (currentSel == 3)
                {
                    XNAGame.GameInst.spriteBatch.Draw(texSelecteurDisabled, drawPosG3, null, Color.White);
                }
                if (currentSel == 4)
                {
                    XNAGame.GameInst.spriteBatch.Draw(texSelecteurDisabled, drawPosG4, null, Color.White);
                }
                if (currentSel == 5)
                {
                    XNAGame.GameInst.spriteBatch.Draw(texSelecteurDisabled, drawPosG5, null, Color.White);
                }
                if (currentSel == 6)
                {
                    XNAGame.GameInst.spriteBatch.Draw(texSelecteurDisabled, drawPosG6, null, Color.White);
                }
                if (currentSel == 7)
                {
                    XNAGame.GameInst.spriteBatch.Draw(texSelecteurDisabled, drawPosG7, null, Color.White);
                }
                if (currentSel == 8)
                {
                    XNAGame.GameInst.spriteBatch.Draw(texSelecteurDisabled, drawPosG8, null, Color.White);
                }
                if (currentSel == 9)
                {
                    XNAGame.GameInst.spriteBatch.Draw(texSelecteurDisabled, drawPosG9, null, Color.White);
                }
            }

            XNAGame.GameInst.spriteBatch.End();
        }

        /// <summary>
        /// Pushes a GamePlayScreen for level 1 for the controlling player, then starts this
        /// screen's exit. PlayLevel2 to PlayLevel9 repeat this with their own level number.
        /// </summary>
        void PlayLevel1()
        {
                this.ScreenManager.AddScreen(new GamePlayScreen(1), ControllingPlayer.Value);
                this.ExitScreen();
        }

        void PlayLevel2()
        {
                    this.ScreenManager.AddScreen(new GamePlayScreen(2), ControllingPlayer.Value);
                    this.ExitScreen();
        }

        void PlayLevel3()
        {
            this.ScreenManager.AddScreen(new GamePlayScreen(3), ControllingPlayer.Value);
            this.ExitScreen();
        }

        void PlayLevel4()
        {
                    this.ScreenManager.AddScreen(new GamePlayScreen(4), ControllingPlayer.Value);
                    this.ExitScreen();
        }


        void PlayLevel5()
        {
                        this.ScreenManager.AddScreen(new GamePlayScreen(5), ControllingPlayer.Value);
                        this.ExitScreen();
        }

        void PlayLevel6()
        {
                            this.ScreenManager.AddScreen(new GamePlayScreen(6), ControllingPlayer.Value);
                            this.ExitScreen();
        }

        void PlayLevel7()
        {
                            this.ScreenManager.AddScreen(new GamePlayScreen(7), ControllingPlayer.Value);
                            this.ExitScreen();
           
        }


    void PlayLevel8()
    {
            this.ScreenManager.AddScreen(new GamePlayScreen(8), ControllingPlayer.Value);
            this.ExitScreen();
    }


    void PlayLevel9()
    {
            this.ScreenManager.AddScreen(new GamePlayScreen(9), ControllingPlayer.Value);
            this.ExitScreen();
    }

        void EditorLevel1()
        {
        }

        void EditorLevel2()
        {
        }

        void EditorLevel3()
        {
        }

        void EditorLevel4()
        {
        }


        void EditorLevel5()
        {
        }

        void EditorLevel6()
        {
        }

        void EditorLevel7()
        {
        }


        void EditorLevel8()
        {
        }


        void EditorLevel9()
        {
        }


        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {

        }

        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
           

        }

    }

}
