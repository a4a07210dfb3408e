/*
 * Checks, without opening the game, the geometry, model, file, input and identifier rules the game
 * relies on. RulesInGameTests then checks the few rules that need the shared running game from
 * GameFixture. Boite and Vide build the test data: a filled box of blocks, and a level matrix in
 * which every cell holds -1. File tests write into fresh temp folders and read back through the
 * matching reader.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

// Les règles sur lesquelles les parties reposent, sans jeu ouvert.
public class RulesTests
{
    [Fact]
    public void RectangleF_IntersectionEtMiroir()
    {
        RectangleF a = new RectangleF(0, 0, 2, 2);

        Assert.True(a.Intersects(new RectangleF(1, 1, 2, 2)));
        Assert.False(a.Intersects(new RectangleF(2, 0, 1, 1)));   // bords qui se touchent
        // (0, -3, 2, 2) ends at y -1, before a's top at 0.
        Assert.False(a.Intersects(new RectangleF(0, -3, 2, 2)));

        RectangleF inter;
        // Worked out: left max(0, 1) = 1, top max(0, 0.5) = 0.5, width min(2, 6) − 1 = 1, height
        // min(2, 1.5) − 0.5 = 1.
        Assert.True(RectangleF.Intersection(a, new RectangleF(1, 0.5f, 5, 1), out inter));
        Assert.Equal(new RectangleF(1, 0.5f, 1, 1), inter);
        // With no overlap, the out value is still set, to Empty.
        Assert.False(RectangleF.Intersection(a, new RectangleF(5, 5, 1, 1), out inter));
        Assert.Equal(RectangleF.Empty, inter);

        // The right edge of (1, 1, 2, 4) is 3, so the mirror starts at x -3 with the same size.
        Assert.Equal(new RectangleF(-3, 1, 2, 4), new RectangleF(1, 1, 2, 4).OriginFlipX());
    }

    static Model Boite(string name, int sizeX, int sizeY, int sizeZ)
    {
        List<Model.ModelBlockItem> items = new List<Model.ModelBlockItem>();
        // x runs from -1 to sizeX - 2, so minX is -1; the face CIDs are front 1, left 2, top 3,
        // right 4, bottom 5.
        for (int x = 0; x < sizeX; x++)
            for (int y = 0; y < sizeY; y++)
                for (int z = 0; z < sizeZ; z++)
                    items.Add(new Model.ModelBlockItem(x - 1, y, z, 1, 2, 3, 4, 5));
        return new Model(name, items, true);
    }

    [Fact]
    public void Model_BornesCloneSansUnCubeEtFlipY()
    {
        // 10 × 3 × 2 = 60 blocks, with x from -1 to 8 and y from 0 to 2.
        Model gasBar = Boite("GasBar", 10, 3, 2);
        Assert.Equal(-1, gasBar.minX);
        Assert.Equal(8, gasBar.maxX);
        Assert.Equal(2, gasBar.maxY);

        Model sans = gasBar.CloneSansUnCube(8, 2, 1);
        Assert.Equal(59, sans.ModelBlockItems().Count);
        Assert.DoesNotContain(sans.ModelBlockItems(), i => i.x == 8 && i.y == 2 && i.z == 1);
        // Coordinates that match nothing leave all 60 blocks, and cloning never changes the
        // source.
        Assert.Equal(60, gasBar.CloneSansUnCube(9999, 999, 9999).ModelBlockItems().Count);
        Assert.Equal(60, gasBar.ModelBlockItems().Count);

        Model flip = gasBar.CreateFlipY();
        // Flipped, y from 0 to 2 becomes -2 to 0, and top and bottom trade CIDs 3 and 5.
        Assert.Equal(-2, flip.minY);
        Assert.Equal(0, flip.maxY);
        Assert.All(flip.ModelBlockItems(), i => Assert.True(i.topCID == 5 && i.bottomCID == 3));
    }

    [Fact]
    public void ModelsDbx_EcritPuisRelu()
    {
        string dir = Directory.CreateTempSubdirectory().FullName + Path.DirectorySeparatorChar;
        // The third model is empty and not saveable; only the first two names are read back, in
        // order.
        List<Model> models = new List<Model> { Boite("bird11", 3, 2, 1), Boite("GasBar", 10, 3, 2), new Model("tmp", new List<Model.ModelBlockItem>(), false) };

        DBXWriter_Model writer = new DBXWriter_Model(dir);
        writer.Write(models);
        writer.Save();

        List<Model> lus = new DBXReader_Model(dir).models;
        Assert.Equal(new[] { "bird11", "GasBar" }, lus.ConvertAll(m => m.name));
        // Blocks compare as structs, field by field and in list order.
        Assert.Equal(models[1].ModelBlockItems(), lus[1].ModelBlockItems());
    }

    [Fact]
    public void NiveauDbx_EcritPuisRelu()
    {
        string dir = Directory.CreateTempSubdirectory().FullName + Path.DirectorySeparatorChar;
        // 200 × 4 × 3 cells: cube 4 on the y = 0 row, -1 everywhere else, plus one cube with five
        // distinct CIDs.
        CubeInfo[,,] level = new CubeInfo[200, 4, 3];
        for (int x = 0; x < 200; x++)
            for (int y = 0; y < 4; y++)
                for (int z = 0; z < 3; z++)
                    level[x, y, z] = new CubeInfo((short)(y == 0 ? 4 : -1));
        level[150, 2, 1] = new CubeInfo(1, 2, 3, 4, 5);

        DBXWriter_LevelInGame writer = new DBXWriter_LevelInGame(dir, "Level_1InGame.dbx");
        writer.Write(level);
        writer.Save();

        CubeInfo[,,] lu = new DBXReader_LevelInGame(dir, "Level_1InGame.dbx").blockMatrix;
        // Assert.Equal walks the two three-dimensional arrays cell by cell.
        Assert.Equal(level, lu);

        // Le fichier est refermé après la lecture.
        using (File.Open(dir + "Level_1InGame.dbx", FileMode.Open, FileAccess.ReadWrite, FileShare.None))
        {
        }

        // Un niveau tronqué ne passe pas pour un niveau lu.
        File.WriteAllBytes(dir + "Court.dbx", File.ReadAllBytes(dir + "Level_1InGame.dbx")[..40]);
        // Only the first 40 bytes are kept; ThrowsAny also accepts subclasses of IOException such
        // as EndOfStreamException.
        Assert.ThrowsAny<IOException>(() => new DBXReader_LevelInGame(dir, "Court.dbx"));
    }

    [Fact]
    public void InputState_ClavierPourLesBoutons()
    {
        InputState input = new InputState();
        PlayerIndex player;

        // Keyboard state given to input slot 0 answers for PlayerIndex.One, with Space standing
        // for button A.
        input.Update(0, new KeyboardState(Keys.Space), new GamePadState());
        Assert.True(input.IsNewButtonPress(Buttons.A, null, out player));
        Assert.Equal(PlayerIndex.One, player);
        Assert.True(input.IsMenuSelect(PlayerIndex.One, out player));
        // Only slot 0 received keys, so player Two sees no select.
        Assert.False(input.IsMenuSelect(PlayerIndex.Two, out player));

        // Tenue, la touche n'est plus un nouvel appui mais reste enfoncée.
        input.Update(0, new KeyboardState(Keys.Space), new GamePadState());
        Assert.False(input.IsNewButtonPress(Buttons.A, PlayerIndex.One, out player));
        Assert.True(input.IsButtonDown(Buttons.A, PlayerIndex.One));

        // Escape cancels and Left pushes the left stick fully left, but neither of them pauses; P
        // does.
        input.Update(0, new KeyboardState(Keys.Escape, Keys.Left), new GamePadState());
        Assert.True(input.IsMenuCancel(PlayerIndex.One, out player));
        Assert.Equal(-1, input.LeftThumbstick(PlayerIndex.One).X);
        Assert.False(input.IsPauseGame(PlayerIndex.One));

        input.Update(0, new KeyboardState(Keys.P), new GamePadState());
        Assert.True(input.IsPauseGame(PlayerIndex.One));
    }

    [Fact]
    public void MathH_SegmentsSurLaMemeLigneEtCercleDansLeRectangle()
    {
        // Deux segments verticaux sur x = 1, l'un loin au-dessus de l'autre : pas de contact.
        Assert.False(MathH.Intersects_bool(new Vector2(1, 0), new Vector2(1, 2), new Vector2(1, 5), new Vector2(1, 8)));
        // With no contact, Intersects returns Vector2.Zero rather than a flag.
        Assert.Equal(Vector2.Zero, MathH.Intersects(new Vector2(1, 0), new Vector2(1, 2), new Vector2(1, 5), new Vector2(1, 8)));
        // The segment from y 5 to y 8 stays outside the rectangle's y range of 0 to 2.
        Assert.False(MathH.IntersectsLineToRectangle_bool(new RectangleF(1, 0, 2, 2), new Vector2(1, 5), new Vector2(1, 8)));

        // Sur la même ligne, le second donné de droite à gauche : ils se chevauchent de 5 à 10.
        Assert.True(MathH.Intersects_bool(new Vector2(0, 0), new Vector2(10, 0), new Vector2(15, 0), new Vector2(5, 0)));
        // For overlapping collinear segments the point returned is (5, 0), the end of the overlap
        // nearest the first segment's start.
        Assert.Equal(new Vector2(5, 0), MathH.Intersects(new Vector2(0, 0), new Vector2(10, 0), new Vector2(15, 0), new Vector2(5, 0)));

        // A circle of radius 0.5 centred at (1, 1) lies inside the 2 × 2 rectangle at the origin.
        Assert.True(MathH.CircleRectangleCollide(new Vector2(1, 1), 0.5f, new RectangleF(0, 0, 2, 2)));
    }

    [Fact]
    public void Hero_RectangleDeCollisionCentreSurLaPosition()
    {
        Hero alex = new Hero(new Vector2(3, 4));
        RectangleF rect = alex.calculerHeroColRect();
        // The rectangle's centre is the position negated, (-3, -4), with y moved further down by
        // half of PIED_SIZE.
        Assert.Equal(-3f, rect.X + rect.Width / 2, 4);
        Assert.Equal(-4f - Hero.PIED_SIZE / 2, rect.Y + rect.Height / 2, 4);
    }

    [Fact]
    public void TempsDeNiveau_CentiemesSurDeuxChiffres()
    {
        // GetUninitializedObject skips GameLevel's constructor, so the private getScoreString can
        // be called without loading a level.
        GameLevel level = (GameLevel)RuntimeHelpers.GetUninitializedObject(typeof(GameLevel));
        MethodInfo getScoreString = typeof(GameLevel).GetMethod("getScoreString", BindingFlags.NonPublic | BindingFlags.Instance);
        // At 60 frames per second, 63 frames are 1 s plus 3/60 = 0.05 s, shown as 1.05; 60 frames
        // give 1.00, with both zeros kept.
        Assert.Equal("1.05", getScoreString.Invoke(level, new object[] { 63 }));
        Assert.Equal("1.00", getScoreString.Invoke(level, new object[] { 60 }));
    }

    [Fact]
    public void OptimizedCube_UneFaceCacheePuisMontree()
    {
        OptimizedCube cube = new OptimizedCube(OptimizedCube.SETUP[0], Vector3.One, Vector3.Zero);
        cube.ChangeCubeIDTop(1);
        // One visible face is two triangles, or six vertices; setting the id back to -1 removes
        // them.
        Assert.Equal(6, cube._verticesOther.Length);
        cube.ChangeCubeIDTop(-1);
        Assert.Empty(cube._verticesOther);

        OptimizedCube32 cube32 = new OptimizedCube32(OptimizedCube32.SETUP[0], Vector3.One, Vector3.Zero, 0, -1, -1, -1, -1);
        cube32.ChangeCubeIDLeft(1);
        Assert.Equal(6, cube32._verticesOther.Length);
    }

    [Fact]
    public void BatchSansTri_CopieLesCubesQuIlACompte()
    {
        OptimizedCube cube = new OptimizedCube(OptimizedCube.SETUP[0], Vector3.One, Vector3.Zero);
        List<OptimizedCube> cubes = new List<OptimizedCube>();
        // i <= 200000 adds 200001 references to one cube, yet the count stops at 200000 cubes of
        // six vertices each.
        for (int i = 0; i <= 200000; i++)
            cubes.Add(cube);
        Assert.Equal(200000 * 6, new BatchCubeDrawManager_NoSort(cubes, null).nbVertices);
    }

    [Fact]
    public void Identifiants_EgauxParLeursValeurs()
    {
        Pen pen = new Pen("p", new List<Pen.PenBlockItem>(), true);
        // The HashSet finds fresh instances, so these identifiers hash and compare by their
        // values, a null model included.
        HashSet<object> actions = new HashSet<object>
        {
            new PenActionIdentifier(1, 2, 3, 0, 5, pen, 1, 1, 1, 1, 1, false),
            new PaintActionIdentifier(1, 2, 3, 0, 1, 1, 1, 1, 1),
            new ModelActionIdentifier(1, 2, 3, 0, 5, null, true),
        };
        Assert.Contains(new PenActionIdentifier(1, 2, 3, 0, 5, pen, 1, 1, 1, 1, 1, false), actions);
        Assert.Contains(new PaintActionIdentifier(1, 2, 3, 0, 1, 1, 1, 1, 1), actions);
        Assert.Contains(new ModelActionIdentifier(1, 2, 3, 0, 5, null, true), actions);
        // Changing only the fourth argument, from 0 to 1, makes a different identifier.
        Assert.DoesNotContain(new PaintActionIdentifier(1, 2, 3, 1, 1, 1, 1, 1, 1), actions);
    }

    // Une matrice de niveau sans cube.
    internal static CubeInfo[,,] Vide(int sizeX, int sizeY, int sizeZ)
    {
        CubeInfo[,,] level = new CubeInfo[sizeX, sizeY, sizeZ];
        for (int x = 0; x < sizeX; x++)
            for (int y = 0; y < sizeY; y++)
                for (int z = 0; z < sizeZ; z++)
                    level[x, y, z] = new CubeInfo(-1);
        return level;
    }

    [Fact]
    public void BlockMatrix_DeuxMoitiesCompletesEtCaseVideSansFace()
    {
        CubeInfo[,,] level = Vide(4, 3, 2);
        level[1, 2, 1] = new CubeInfo(BlockMatrix.CID_GRIS);
        level[3, 2, 1] = new CubeInfo(BlockMatrix.CID_GRIS);

        // Each half built from the same level still holds the cube at (1, 2, 1).
        BlockMatrix moitie1 = new BlockMatrix(level, false, 0, BlockMatrix.FLAG_PART1OF2);
        BlockMatrix moitie2 = new BlockMatrix(level, false, 0, BlockMatrix.FLAG_PART2OF2);
        Assert.True(moitie1.matrix[1, 2, 1].existe);
        Assert.True(moitie2.matrix[1, 2, 1].existe);

        // Peindre une case vide ne la remplit pas.
        moitie1.PaintSide(0, 0, 0, BlockMatrix.IDX_DRAW_FRONT, 3);
        Assert.False(moitie1.matrix[0, 0, 0].existe);

        // The matrix for the 32 variant is sized with M_SIZE_Z layers and holds one cube, id 1, at
        // (0, 0, 0).
        CubeInfo32[,,] matrix32 = new CubeInfo32[4, 2, BlockMatrix32.M_SIZE_Z];
        for (int x = 0; x < 4; x++)
            for (int y = 0; y < 2; y++)
                for (int z = 0; z < BlockMatrix32.M_SIZE_Z; z++)
                    matrix32[x, y, z] = new CubeInfo32(-1);
        matrix32[0, 0, 0] = new CubeInfo32(1);
        BlockMatrix32 bloc32 = new BlockMatrix32(matrix32, false, 0, false);
        bloc32.PaintSide(1, 0, 0, BlockMatrix32.IDX_DRAW_FRONT, 7);
        Assert.False(bloc32.matrix[1, 0, 0].existe);
        // Painting the empty neighbour leaves the front of the only listed cube at 1.
        Assert.Equal(1, bloc32.lst[0].idxFront);
    }
}

// Les règles qui demandent le jeu ouvert (son, modèles, dossier du contenu).
[Collection("Jeu")]
public class RulesInGameTests
{
    /// <summary>
    /// These tests use the shared GameFixture because they need the running game's content and
    /// editor data.
    /// </summary>
    readonly GameFixture g;

    public RulesInGameTests(GameFixture fixture)
    {
        g = fixture;
    }

    static Model UnCube(string name)
    {
        // One block at the origin, with every face CID set to 1.
        return new Model(name, new List<Model.ModelBlockItem> { new Model.ModelBlockItem(0, 0, 0, 1, 1, 1, 1, 1) }, true);
    }

    [Fact]
    public void EditorData_LesModelesSauvesSontRelus()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        EditorData editor = new EditorData(dir);
        editor.AddModel(UnCube("essai"));
        try
        {
            editor.Save();
            // A second EditorData on the same folder reads the saved file; the finally block
            // removes the model and saves again even when the check fails.
            Assert.Contains(new EditorData(dir).Models, m => m.name == "essai");
        }
        finally
        {
            editor.Models.RemoveAll(m => m.name == "essai");
            editor.Save();
        }
    }

    [Fact]
    public void EnnScie_VersLaDroiteTrouveSonDepart()
    {
        CubeInfo[,,] level = RulesTests.Vide(8, 3, 3);
        // Two cells on the same row carry a rightCID value, one at x 5 and one at x 2.
        level[5, 1, 1].rightCID = 4700;
        level[2, 1, 1].rightCID = 4710;

        // The saw needs EnnModel_Scie from the shared editor data; it is set for construction only
        // and cleared again.
        g.Game.editorData.EnnModel_Scie = UnCube("Enn_Scie");
        EnnScie scie = new EnnScie(g.Game.cubeTexture, new Vector3(5, 1, 1), level);
        scie.Unload();
        g.Game.editorData.EnnModel_Scie = null;

        // The saw built at x 5 finds its start at x 2 and clears that cell, and its rayon of 3
        // matches the distance between the two cells.
        Assert.Equal(new Vector3(2, 1, 1), scie.PositionStart);
        Assert.False(level[2, 1, 1].existe);
        Assert.Equal(3, scie.rayon);
    }

    // Les écrans que le menu n'ouvre pas : leur première image et leur déchargement.
    [Fact]
    public void ChoixDuNiveauEtGalerie_DessinesPuisDecharges()
    {
        // When this test runs first in the collection, the intro screen is still on top.
        if (g.Top is IntroScreen)
            g.Press(Keys.Enter);
        foreach (GameScreen ecran in new GameScreen[] { new Flappy_Wrecker.PlayLevelSelectMenuScreen(1, null), new GalleryScreen(1) })
        {
            g.Screens.AddScreen(ecran, PlayerIndex.One);
            // Frame runs one update and one draw with the screen on top, then RemoveScreen takes
            // it off.
            g.Frame();
            g.Screens.RemoveScreen(ecran);
        }
    }
}
