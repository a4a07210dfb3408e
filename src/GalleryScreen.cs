using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using Microsoft.Xna.Framework.Input;

/// <summary>
/// Shows the level's block matrix in 3D. The sticks move modelPosition, and the camera follows it
/// from 20 units back on Z.
/// </summary>
class GalleryScreen : GameScreen
{
    ContentManager content;
    SpriteFont gameFont;
    float pauseAlpha;

    int currentLevelNum;

    GraphicsDeviceManager graphics;
    SpriteBatch spriteBatch;
    Texture2D cubeTexture;
    Texture2D girlTexture;

    BasicEffect cubeEffect;
    DepthStencilState depthBufferState;

    float rotation = 0f;
    float worldRotX = 0f;
    float worldRotY = 0f;
    float worldRotZ = 0f;

    float aspectRatio;

    private BatchCubeDrawManager _cubesDrawManager;
    private BatchCubeDrawManager _girlDrawManager;

    Vector2 playerPosition = new Vector2(100, 100);
    Vector2 enemyPosition = new Vector2(100, 100);
    Random random = new Random();

    List<OptimizedCube> lst = new List<OptimizedCube>();

    BlockMatrix blockMatrix;

    bool m_showControls = true;
    Texture2D texMenuGalleryButtons;

    //Nouvelle
    Vector3 cameraPosition = new Vector3(40.0f, 0f, -100f);
    Vector3 modelPosition = new Vector3(-35f, 105f, -155f);
    ContentManager m_cmGirl;

    public GalleryScreen(int levelNum)
    {
        this.currentLevelNum = levelNum;

        TransitionOnTime = TimeSpan.FromSeconds(1.5);
        TransitionOffTime = TimeSpan.FromSeconds(0.5);

        // The matrix is built from the generated contour. Its cube list is copied into lst, so lst
        // keeps the cubes that existed at construction.
        blockMatrix = new BlockMatrix(this.genererCubeInfoContour(), false, OptimizedCube.SETUPTYPE_GAMECUBE, BlockMatrix.FLAG_GALLERY);
        lst.AddRange(blockMatrix.lst);

        depthBufferState = new DepthStencilState();
        depthBufferState.DepthBufferEnable = true;
    }

    /// <summary>
    /// Builds a 150 x 210 x 12 grid that is filled near the outer edges and empty further in. min
    /// is the distance to the nearest edge, and each step in from the edge fills one less layer.
    /// Example: at x=3, y=100, min=3 and z=11-3=8, so layers 3 to 11 get CubeInfo(4). At the edge,
    /// all 12 layers are filled. From 12 cells in, z=-1 and no layer is filled.
    /// </summary>
    private CubeInfo[,,] genererCubeInfoContour()
    {
        CubeInfo[,,] matrixBuilder = new CubeInfo[150, 210, 12];

        int maxZ = 12;

        for (int x = 0; x < 150; x++)
        {
            for (int y = 0; y < 210; y++)
            {
                //On trouve la valeur minimal possible... 
                int min = x;
                if (y < x) min = y;
                // 149 and 209 are the last indices of the first two dimensions, so they must
                // change along with the array size.
                if ((149 - x) < min) min = (149 - x);
                if ((209 - y) < min) min = (209 - y);

                //Z sera le point relatif du contour, Z=11 si on est juste au bord, sinon Z=-1 si on est à plus de 11 cubes du bord
                int z = -1;
                if (min < maxZ)
                {
                    z = (maxZ - 1) - min;
                }

                //intacte, dommage léger, dommage moyen, dommage grand, destruction
                for (int zCO = 0; zCO < maxZ; zCO++)
                {
                    // This holds for zCO >= 11 - z, so the filled layers are always the highest
                    // indices, ending at zCO = 11.
                    if (z >= (maxZ - 1) - zCO) matrixBuilder[x, y, zCO] = new CubeInfo(4);
                    else matrixBuilder[x, y, zCO] = new CubeInfo(-1);
                }
            }
        }
        return matrixBuilder;
    }
    
    //[2017-05] Le cube rouge de Flappy Wrecker
    private List<OptimizedCube> GenererCubeGirl()
    {
        List<OptimizedCube> lst = new List<OptimizedCube>();

        //                                             dim 0 =indice ,1=rouge,2 orange, 3 jaune, 4 gris? ,5 destruction
        lst.Add(new OptimizedCube(OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GIRL], new Vector3(75, 100, 50), new Vector3(-25, 0, 53)));

        return lst;
    }

    //Chargement du tout
    public override void LoadContent()
    {
        //Base
        if (content == null) content = new ContentManager(ScreenManager.Game.Services, XNAGame.CONTENTNAME);
        // A new manager is created on each load. UnloadContent unloads and disposes it.
        m_cmGirl = new ContentManager(ScreenManager.Game.Services, XNAGame.CONTENTNAME);

        //Dessins
        gameFont = content.Load<SpriteFont>("gamefont");
        texMenuGalleryButtons = content.Load<Texture2D>("m//menuGalleryButtons");

        //Donnée de cube
        spriteBatch = new SpriteBatch(XNAGame.GameInst.GraphicsDevice);
        cubeTexture = content.Load<Texture2D>("cubes");
        aspectRatio = XNAGame.GameInst.GraphicsDevice.Viewport.AspectRatio;
        cubeEffect = new BasicEffect(XNAGame.GameInst.GraphicsDevice);


        _girlDrawManager = new BatchCubeDrawManager(this.GenererCubeGirl(), girlTexture);
        // This must follow the load of cubeTexture, because the manager receives that texture.
        _cubesDrawManager = this.CreateCubeDrawManager(false);

        //Attendre un peu parce que peut être un petit interval depuis les dernier load...
        ScreenManager.Game.ResetElapsedTime();
    }
    public override void UnloadContent()
    {
        content.Unload();
        cubeTexture.Dispose();
        m_cmGirl.Unload();
        m_cmGirl.Dispose();
        spriteBatch.Dispose();
        cubeEffect.Dispose();
    }

    public BatchCubeDrawManager CreateCubeDrawManager(bool newFirstZToDraw)
    {
        return new BatchCubeDrawManager(blockMatrix.lst, cubeTexture);
    }

    public override void Update(GameTime gameTime, InputState inputState, bool otherScreenHasFocus, bool coveredByOtherScreen)
    {
        // Passing false keeps the base class from transitioning this screen off when covered. The
        // real flag still drives pauseAlpha, which moves by 1/32 per update, so a full fade takes
        // 32 updates.
        base.Update(gameTime, inputState, otherScreenHasFocus, false);

        // Gradually fade in or out depending on whether we are covered by the pause screen.
        if (coveredByOtherScreen)
            pauseAlpha = Math.Min(pauseAlpha + 1f / 32, 1);
        else
            pauseAlpha = Math.Max(pauseAlpha - 1f / 32, 0);
    }

    public override void HandleInput(InputState input)
    {
        if (input == null)
            throw new ArgumentNullException("input");

        // Look up inputs for the active player profile.
        int i = (int)ControllingPlayer.Value;
        KeyboardState keyboardState = input.CurrentKeyboardStates[i];

        GamePadState gamepadState = input.CurrentGamePadStates[i];

        // The game pauses either if the user presses the pause button, or if
        // they unplug the active gamepad. This requires us to keep track of
        // whether a gamepad was ever plugged in, because we don't want to pause
        // on PC if they are playing with a keyboard and have no gamepad at all!
        bool gamePadDisconnected = !gamepadState.IsConnected &&
                                   input.GamePadWasConnected[i];

        //Déplacement.

        Vector2 leftThumb = input.LeftThumbstick_Gallery(ControllingPlayer.Value);
        Vector2 rightThumb = input.RightThumbstick_Gallery(ControllingPlayer.Value);

        float deplacementSpeed = 2;

        // The camera looks toward +Z with Y up, so screen right is -X. Negating X makes pushing
        // the stick right move the view right.
        modelPosition.X += leftThumb.X * -deplacementSpeed;
        modelPosition.Y += leftThumb.Y * deplacementSpeed;
        modelPosition.Z += rightThumb.Y * deplacementSpeed;

        // Forward travel is capped at Z = 60. There is no lower limit.
        if (modelPosition.Z > 60) modelPosition.Z = 60;

        cameraPosition = new Vector3(modelPosition.X, modelPosition.Y, modelPosition.Z - 20);
        Matrix view = Matrix.CreateLookAt(
    cameraPosition,
    modelPosition,
   Vector3.Up);
        Matrix projection = Matrix.CreatePerspectiveFieldOfView(
        MathHelper.PiOver4,
        aspectRatio,
        1.0f, 1000.0f);



        // Each new press flips the controls panel, so holding the button does not make it flicker.
        if (input.IsNewButtonPress_Gallery_ControlsVisible(ControllingPlayer.Value))
        {
            m_showControls = !m_showControls;
        }
    }

    /// <summary>
    /// Bounds are inclusive, taken from each dimension's upper index. For example, z may be 0 to
    /// 11.
    /// </summary>
    private bool isInValidRange(int x, int y, int z)
    {
        return x >= 0 && x <= blockMatrix.matrix.GetUpperBound(0) && y >= 0 && y <= blockMatrix.matrix.GetUpperBound(1) && z >= 0 && z <= blockMatrix.matrix.GetUpperBound(2);
    }

    // This method draws this screen. It does not get called when the game is paused.
    //	C'est ici que tout est dessiner en dimension.
    //J'y ajoute Art
    public override void Draw(GameTime gameTime)
    {
        XNAGame.GameInst.GraphicsDevice.Clear(Color.CornflowerBlue);
        // Set on every frame because SpriteBatch.Begin later in Draw replaces the device depth
        // state. Without this, the next frame's cubes would draw with no depth test.
        XNAGame.GameInst.GraphicsDevice.DepthStencilState = depthBufferState;


        cubeEffect.World = Matrix.CreateRotationX(worldRotX) *
                    Matrix.CreateRotationY(worldRotY) *
                    Matrix.CreateRotationZ(worldRotZ);


        // Rebuilt from modelPosition on every frame, so the view matches the latest input.
        cameraPosition = new Vector3(modelPosition.X, modelPosition.Y, modelPosition.Z - 20);
        Matrix view = Matrix.CreateLookAt(
    cameraPosition,
    modelPosition,
   Vector3.Up);
        Matrix projection = Matrix.CreatePerspectiveFieldOfView(
        MathHelper.PiOver4,
        aspectRatio,
        1.0f, 1000.0f);

        cubeEffect.TextureEnabled = true;
        cubeEffect.EnableDefaultLighting();

        // Dessin du cube rouge de Flappy-Wrecker à part, pour mieux garder une sélection limite en listb séparé
        _girlDrawManager.Draw(XNAGame.GameInst.GraphicsDevice, cubeEffect, view, projection);
        _cubesDrawManager.Draw(XNAGame.GameInst.GraphicsDevice, cubeEffect, view, projection);
        //Panel de controls
        if (m_showControls)
        {
            XNAGame.GameInst.spriteBatch.Begin();
            // The origin is at the texture's full width, so its right edge is anchored at x =
            // 1152, y = 72.
            XNAGame.GameInst.spriteBatch.Draw(texMenuGalleryButtons, new Vector2(1152, 72), null, Color.White, 0f, new Vector2(texMenuGalleryButtons.Width, 0), 1f, SpriteEffects.None, 1f);
            XNAGame.GameInst.spriteBatch.End();
        }

        base.Draw(gameTime);
    }
}

/******************************************************

Classe qui servira pour l'enregistrement des actions sur le cubeModel dans l'editeur

*********************************************************/
public class ModelActionIdentifier
{
    /// <summary>
    /// Records one edit on a cube cell. It is compared by value so it can be used as a key or
    /// looked up in collections.
    /// </summary>
    int x;
    int y;
    int z;
    int firstValidZ;
    int lastValidZ;
    Model Model;
    bool isDelete;

    public ModelActionIdentifier(int x,int y,int z,int firstValidZ,int lastValidZ,Model Model,bool isDelete)
    {
        this.x = x;
        this.y = y;
        this.z = z;
        this.firstValidZ = firstValidZ;
        this.lastValidZ = lastValidZ;
        this.Model = Model;
        this.isDelete = isDelete;
    }

    #region Valeur "identifier"
    //Equals qui comparera ce qui a besoin d'être comparé pour identifier l'objet
    public override bool Equals(object other)
    {
        // A null or any other type returns false.
        if (!(other is ModelActionIdentifier)) return false;
        return this.EqualsCore((ModelActionIdentifier)other);
    }

    public override int GetHashCode()
    {
        // Only x, y and z are hashed. Equal objects always share them, so this stays consistent
        // with EqualsCore.
        return System.HashCode.Combine(x, y, z);
    }

    private bool EqualsCore(ModelActionIdentifier other)
    {
        // Model is compared with ==, which is a reference comparison unless the type overloads it.
        return (this.x == other.x && this.y == other.y && this.z == other.z && this.firstValidZ == other.firstValidZ && this.lastValidZ == other.lastValidZ && this.Model == other.Model && this.isDelete == other.isDelete);
    }
    #endregion
}
