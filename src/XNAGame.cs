/*
 * Game class that sets up the window, graphics device and shared state, loads menu and gameplay
 * textures, and hands frame-by-frame work to the screen manager component. The constructor
 * publishes the instance through GameInst, builds the CID_xFlipped lookup table, creates the
 * editor data and configures a 1280x720 windowed back buffer with a fixed time step. Initialize
 * lets the base class initialize components and run LoadContent, then creates the audio manager
 * and sprite batch, loads fonts and textures through a separate ContentManager, and queues the
 * background and intro screens. Update and Draw defer to the components, with Draw clearing to
 * black first.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;

    /// <summary>
    /// This is the main type for your game.
    /// </summary>
    public class XNAGame : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Static handle to the running game, set at the start of the constructor. Other classes
        /// reach the graphics device, audio manager and editor data through it, so they must not
        /// run before an XNAGame has been constructed.
        /// </summary>
        public static XNAGame GameInst;

        /// <summary>
        /// Content root shared by the built-in Content manager and the extra ContentManager created
        /// in Initialize.
        /// </summary>
        public const string CONTENTNAME = "CC";

        // En mode d'essai, la partie de l'oiseau s'arrête à ce score.
        public const int TRIAL_NB_CLASSIC_POINT = 10;

        private GraphicsDeviceManager graphics;

        public ScreenManager screenManager;

        /// <summary>
        /// Loaded through Content in LoadContent, which the base Initialize call runs before the
        /// rest of Initialize.
        /// </summary>
        private static readonly string[]  preloadAssets =
            {
                "gradient"
            };



        public GameLevel CurrentGameLevel;
        public EditorData editorData;

        public int m_debug_msHandleInput;
        public int m_debug_msDraw;
        public int m_debug_msGirlBefore;
        public int m_debug_msWorldBefore;
        public int m_debug_msPowerUpBefore;
        public int m_debug_msHeroBefore;
        public int m_debug_msWorldAfter;




        public Girl3DSetup girl3DSetup;

        public AudioManager AudioManager;

        //MENUS
        public Texture2D texMenuFee1;
        public Texture2D texMenuFee2;
        public Texture2D texMenuPauseBack;
        public Texture2D texMenuPauseResume;
        public Texture2D texMenuPauseSave;
        public Texture2D texMenuPauseQuit;
        public Texture2D texLoading;

        public Texture2D texSky;
        public Texture2D texSkyRed;
        public Texture2D texBoiteScore;

        public Texture2D texMenuMort;
        public Texture2D texMenuMortBulldozer;
        public Texture2D texMenuTrialOverBird;
        public Texture2D texMenuTrialOverBulldozer;
        public Texture2D texButtonA;

        public Texture2D levelComplete_Back;
        public Texture2D levelComplete_Best_Front;
        public Texture2D levelComplete_NotBest_Front;

        public Texture2D cubeTexture;
        public Texture2D heroTexture;
        public Texture2D texKittyMode;
        public Texture2D texGoddessMode;

        public SpriteFont hitTheRoad;

        public SpriteBatch spriteBatch;

        /// <summary>
        /// POS_X_MODE is the row stride of CID_xFlipped, so the table holds 50 rows of 100 entries.
        /// </summary>
        public const int POS_X_MODE = 100;
        public const int POS_Y_MODE = 60;
        /// <summary>
        /// Maps an ID i + j*100 to i + flip(j)*100, keeping the column i and changing only the row;
        /// filled by initTableConversionFlipX.
        /// </summary>
        public short[] CID_xFlipped = new short[POS_X_MODE * 50];

        StorageDevice m_storageDevice;
        bool m_storageDeviceDiscarded;
        StorageContainer m_storageContainer;

        public GameSavedData SavedData;

        public Texture2D texKB_A;
        public Texture2D texKB_ArrowDown;
        public Texture2D texKB_ArrowLeft;
        public Texture2D texKB_ArrowRight;
        public Texture2D texKB_Arrows;
        public Texture2D texKB_ArrowUp;
        public Texture2D texKB_BackSpace;
        public Texture2D texKB_Control;
        public Texture2D texKB_D;
        public Texture2D texKB_Enter;
        public Texture2D texKB_Esc;
        public Texture2D texKB_F1;
        public Texture2D texKB_F2;
        public Texture2D texKB_F3;
        public Texture2D texKB_S;
        public Texture2D texKB_Shift;
        public Texture2D texKB_Space;
        public Texture2D texKB_Tab;
        public Texture2D texKB_W;
        public Texture2D texKB_WASD;

        public bool KeyboardMode;

        public bool IsSteam;

        public XNAGame()
        {
            // Assigned first, so the instance is reachable while the rest of construction runs.
            GameInst = this;

            this.readConfig();

            // Built here so the table is complete before any level or screen can read it.
            initTableConversionFlipX();
            this.girl3DSetup = new Girl3DSetup();

            Content.RootDirectory = CONTENTNAME;

            // Created before Initialize, so the laser timings that EnnLaserGroup reads through
            // editorData exist before any screen is added.
            editorData = new EditorData(modConst.EDITOR_FOLDER);

            // The manager is created in the constructor so the framework can build the device from
            // these preferences before Initialize runs; the preferred settings must therefore also
            // be set here.
            graphics = new GraphicsDeviceManager(this);

            graphics.PreferredDepthStencilFormat = DepthFormat.Depth24Stencil8;

            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;

            // Checks whether the default adapter lists a 1280x720 mode. Whatever this chooses is
            // overwritten two lines below, so the game always starts windowed.
            bool supported = false;
            foreach (DisplayMode mode in GraphicsAdapter.DefaultAdapter.SupportedDisplayModes)
            {
                if (mode.Width == 1280 && mode.Height == 720)
                {
                    supported = true;
                }
            }
            if (supported)
            {
                graphics.IsFullScreen = true;
            }
            else
            {
                graphics.IsFullScreen = false;
            }
            graphics.IsFullScreen = false;

            // With a fixed time step and vertical sync, Update runs at the target rate (60 per
            // second by default) and presentation waits for the display's refresh.
            this.IsFixedTimeStep = true;
            this.graphics.SynchronizeWithVerticalRetrace = true;

            //XNA
            screenManager = new ScreenManager(this);
            // Added as components so that base.Update and base.Draw drive the screen manager; the
            // gamer services component is what makes Guide, used by IsTrialMode, available.
            Components.Add(screenManager);
            Components.Add(new GamerServicesComponent(this));
            
        }

        void readConfig()
        {
        }

        public bool IsTrialMode()
        { 
            return Guide.IsTrialMode;
		}

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // base.Initialize initializes the components and calls LoadContent, so the device and
            // the preloaded assets exist before the loads below.
            base.Initialize();

            // Created only after base.Initialize. EnnLaserGroup fetches its alarm sound from this
            // manager, so a laser group constructed before this point would find no manager.
            this.AudioManager = new AudioManager();

            spriteBatch = new SpriteBatch(GraphicsDevice);

            // A separate manager on the same root: assets loaded here are cached apart from
            // Content and are not released if Content is unloaded.
            ContentManager contentManager = new ContentManager(Services, CONTENTNAME);

            hitTheRoad = contentManager.Load<SpriteFont>("HitTheRoad");
            this.texMenuFee1 = contentManager.Load<Texture2D>(@"m\curseurFEE_1");
            this.texMenuFee2 = contentManager.Load<Texture2D>(@"m\curseurFEE_2");
            this.texMenuPauseBack = contentManager.Load<Texture2D>(@"m\menuPauseBack");
            this.texMenuPauseSave = contentManager.Load<Texture2D>(@"m\menuPauseSave");

            cubeTexture = contentManager.Load<Texture2D>("cubes");
            this.heroTexture = contentManager.Load<Texture2D>(@"HeroTSET");
            this.texMenuPauseResume = contentManager.Load<Texture2D>(@"m\menuPauseResumeEN");
            this.texMenuPauseQuit = contentManager.Load<Texture2D>(@"m\menuPauseQuitEN");
            this.texLoading = contentManager.Load<Texture2D>(@"m//menuLoadingEN");

            this.texSky = contentManager.Load<Texture2D>(@"m//sky");
            this.texSkyRed = contentManager.Load<Texture2D>(@"m//skyRed");
            this.texBoiteScore = contentManager.Load<Texture2D>(@"m//boiteScore");

            this.texMenuMort = contentManager.Load<Texture2D>(@"m//menuMort");
            this.texMenuMortBulldozer = contentManager.Load<Texture2D>(@"m//menuMortBulldozer");
            this.texMenuTrialOverBird = contentManager.Load<Texture2D>(@"m//MenuTrialOverBird");
            this.texMenuTrialOverBulldozer = contentManager.Load<Texture2D>(@"m//MenuTrialOverBulldozer");
            this.texButtonA = contentManager.Load<Texture2D>(@"m//ButtonA");

            // The background screen is added before the intro screen.
            this.screenManager.AddScreen(new BackgroundScreen(), null);

            this.screenManager.AddScreen(new IntroScreen(), null);
        }

        


        /// <summary>
        /// Runs the game loop on this already-constructed instance.
        /// </summary>
        public void StartGameFromEditor()
        {
            this.Run();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            foreach (string asset in preloadAssets)
            {
                this.Content.Load<object>(asset);
            }
        }

        public StorageDevice StorageDevice
        {
            get { return m_storageDevice; }
            set { m_storageDevice = value; }
        }

        public bool StorageDeviceDiscarded
        {
            get { return m_storageDeviceDiscarded; }
            set { m_storageDeviceDiscarded = value; }
        }

        public StorageContainer StorageContainer
        {
            get { return m_storageContainer; }
            set { m_storageContainer = value; }
        }

        /// <summary>
        /// For each of the 100 columns and 50 rows, picks a replacement row j_flip, defaulting to j
        /// itself, and writes the flipped ID into CID_xFlipped. For example, column 3, row 5 maps
        /// to row 8, so entry 503 holds 803, while row 13 is not listed and maps to itself.
        /// </summary>
        private void initTableConversionFlipX()
        {
            for (int i = 0; i < POS_X_MODE; i++)
            {
                for (int j = 0; j < 50; j++)
                {
                    short j_flip = (short)j;

                    if (j == 0)
                        j_flip = 0;
                    else if (j == 4)
                        j_flip = 4;
                    else if (j == 5)
                        j_flip = 8;
                    else if (j == 11)
                        j_flip = 13;
                    else if (j == 19)
                        j_flip = 16;
                    else if (j == 39)
                        j_flip = 30;
                    else if (j == 41)
                        j_flip = 32;
                    else if (j == 40)
                        j_flip = 31;
                    else if (j == 23)
                        j_flip = 23;
                    else if (j == 45)
                        j_flip = 45;
                    else if (j == 29)
                        j_flip = 28;
                    else if (j == 18)
                        j_flip = 17;
                    else if (j == 36)
                        j_flip = 34;
                    else if (j == 38)
                        j_flip = 35;
                    else if (j == 37)
                        j_flip = 33;
                    else if (j == 22)
                        j_flip = 20;
                    else if (j == 44)
                        j_flip = 42;
                    else if (j == 28)
                        j_flip = 29;
                    else if (j == 16)
                        j_flip = 19;
                    else if (j == 30)
                        j_flip = 39;
                    else if (j == 31)
                        j_flip = 40;
                    else if (j == 32)
                        j_flip = 41;
                    else if (j == 24)
                        j_flip = 25;
                    else if (j == 20)
                        j_flip = 22;
                    else if (j == 42)
                        j_flip = 44;
                    else if (j == 26)
                        j_flip = 27;
                    else if (j == 17)
                        j_flip = 18;
                    else if (j == 34)
                        j_flip = 36;
                    else if (j == 33)
                        j_flip = 37;
                    else if (j == 35)
                        j_flip = 38;
                    else if (j == 25)
                        j_flip = 24;
                    else if (j == 21)
                        j_flip = 21;
                    else if (j == 43)
                        j_flip = 43;
                    else if (j == 27)
                        j_flip = 26;
                    else if (j == 46)
                        j_flip = 46;
                    else if (j == 3)
                        j_flip = 1;
                    else if (j == 8)
                        j_flip = 5;
                    else if (j == 14)
                        j_flip = 14;
                    else if (j == 1)
                        j_flip = 3;
                    else if (j == 9)
                        j_flip = 9;
                    else if (j == 6)
                        j_flip = 7;
                    else if (j == 12)
                        j_flip = 12;
                    else if (j == 2)
                        j_flip = 2;
                    else if (j == 10)
                        j_flip = 10;
                    else if (j == 7)
                        j_flip = 6;

                    // Index and value share the i + row*100 layout, so a value can itself be used
                    // as an index into the table.
                    CID_xFlipped[i + (j * POS_X_MODE)] = (short)(i + (j_flip * POS_X_MODE));
                }
            }
        }

        /// <summary>
        /// Loads an image file into a new render target whose color is premultiplied by alpha. The
        /// file is decoded into a temporary texture, which is drawn once writing only RGB with
        /// source-alpha blending over black, then again writing only alpha with One/Zero blending.
        /// Example: a pixel (200, 100, 0) with alpha 128 ends as about (100, 50, 0) with alpha 128.
        /// The caller owns and must dispose the returned target, and FileMode.Open throws if the
        /// file is missing.
        /// </summary>
        public Texture2D LoadTextureStream(string filename)
        {
            Texture2D tmp = null;
            RenderTarget2D render = null;
            using (Stream stream = new FileStream(filename, FileMode.Open))
            {
                tmp = Texture2D.FromStream(this.GraphicsDevice, stream);
            }

            render = new RenderTarget2D(GraphicsDevice, tmp.Width, tmp.Height);

            // Drawing targets the new render target until SetRenderTarget(null) restores the back
            // buffer below.
            GraphicsDevice.SetRenderTarget(render);
            GraphicsDevice.Clear(Color.Black);

            BlendState blendColor = new BlendState();
            // In the color pass, destination factor Zero discards the black clear and SourceAlpha
            // multiplies each channel by the pixel's alpha; alpha itself is not written.
            blendColor.ColorWriteChannels = ColorWriteChannels.Red | ColorWriteChannels.Green | ColorWriteChannels.Blue;
            blendColor.AlphaDestinationBlend = Blend.Zero;
            blendColor.ColorDestinationBlend = Blend.Zero;
            blendColor.AlphaSourceBlend = Blend.SourceAlpha;
            blendColor.ColorSourceBlend = Blend.SourceAlpha;

            SpriteBatch sprite = new SpriteBatch(GraphicsDevice);

            sprite.Begin(SpriteSortMode.Immediate, blendColor);
            sprite.Draw(tmp, new Rectangle(0, 0, tmp.Width, tmp.Height), Color.White);
            sprite.End();

            BlendState blendAlpha = new BlendState();
            // The alpha pass writes only the alpha channel, copied unchanged with factors One and
            // Zero, so the premultiplied RGB from the first pass is kept.
            blendAlpha.ColorWriteChannels = ColorWriteChannels.Alpha;
            blendAlpha.AlphaDestinationBlend = Blend.Zero;
            blendAlpha.ColorDestinationBlend = Blend.Zero;
            blendAlpha.AlphaSourceBlend = Blend.One;
            blendAlpha.ColorSourceBlend = Blend.One;

            sprite.Begin(SpriteSortMode.Immediate, blendAlpha);
            sprite.Draw(tmp, new Rectangle(0, 0, tmp.Width, tmp.Height), Color.White);
            sprite.End();

            GraphicsDevice.SetRenderTarget(null);

            // The temporary texture, sprite batch and blend states are disposed; only the render
            // target is returned.
            tmp.Dispose();
            sprite.Dispose();
            blendColor.Dispose();
            blendAlpha.Dispose();

            return (render);
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // All per-frame logic runs in the components, chiefly the screen manager.
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            // Clearing happens before base.Draw so the components draw over a black frame.
            graphics.GraphicsDevice.Clear(Color.Black);

            base.Draw(gameTime);
        }
    }
