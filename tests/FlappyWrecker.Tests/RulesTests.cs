using System.Collections.Generic;
using System.IO;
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
        Assert.False(a.Intersects(new RectangleF(0, -3, 2, 2)));

        RectangleF inter;
        Assert.True(RectangleF.Intersection(a, new RectangleF(1, 0.5f, 5, 1), out inter));
        Assert.Equal(new RectangleF(1, 0.5f, 1, 1), inter);
        Assert.False(RectangleF.Intersection(a, new RectangleF(5, 5, 1, 1), out inter));
        Assert.Equal(RectangleF.Empty, inter);

        Assert.Equal(new RectangleF(-3, 1, 2, 4), new RectangleF(1, 1, 2, 4).OriginFlipX());
    }

    static Model Boite(string name, int sizeX, int sizeY, int sizeZ)
    {
        List<Model.ModelBlockItem> items = new List<Model.ModelBlockItem>();
        for (int x = 0; x < sizeX; x++)
            for (int y = 0; y < sizeY; y++)
                for (int z = 0; z < sizeZ; z++)
                    items.Add(new Model.ModelBlockItem(x - 1, y, z, 1, 2, 3, 4, 5));
        return new Model(name, items, true);
    }

    [Fact]
    public void Model_BornesCloneSansUnCubeEtFlipY()
    {
        Model gasBar = Boite("GasBar", 10, 3, 2);
        Assert.Equal(-1, gasBar.minX);
        Assert.Equal(8, gasBar.maxX);
        Assert.Equal(2, gasBar.maxY);

        Model sans = gasBar.CloneSansUnCube(8, 2, 1);
        Assert.Equal(59, sans.ModelBlockItems().Count);
        Assert.DoesNotContain(sans.ModelBlockItems(), i => i.x == 8 && i.y == 2 && i.z == 1);
        Assert.Equal(60, gasBar.CloneSansUnCube(9999, 999, 9999).ModelBlockItems().Count);
        Assert.Equal(60, gasBar.ModelBlockItems().Count);

        Model flip = gasBar.CreateFlipY();
        Assert.Equal(-2, flip.minY);
        Assert.Equal(0, flip.maxY);
        Assert.All(flip.ModelBlockItems(), i => Assert.True(i.topCID == 5 && i.bottomCID == 3));
    }

    [Fact]
    public void ModelsDbx_EcritPuisRelu()
    {
        string dir = Directory.CreateTempSubdirectory().FullName + Path.DirectorySeparatorChar;
        List<Model> models = new List<Model> { Boite("bird11", 3, 2, 1), Boite("GasBar", 10, 3, 2), new Model("tmp", new List<Model.ModelBlockItem>(), false) };

        DBXWriter_Model writer = new DBXWriter_Model(dir);
        writer.Write(models);
        writer.Save();

        List<Model> lus = new DBXReader_Model(dir).models;
        Assert.Equal(new[] { "bird11", "GasBar" }, lus.ConvertAll(m => m.name));
        Assert.Equal(models[1].ModelBlockItems(), lus[1].ModelBlockItems());
    }

    [Fact]
    public void NiveauDbx_EcritPuisRelu()
    {
        string dir = Directory.CreateTempSubdirectory().FullName + Path.DirectorySeparatorChar;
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
        Assert.Equal(level, lu);
    }

    [Fact]
    public void InputState_ClavierPourLesBoutons()
    {
        InputState input = new InputState();
        PlayerIndex player;

        input.Update(0, new KeyboardState(Keys.Space), new GamePadState());
        Assert.True(input.IsNewButtonPress(Buttons.A, null, out player));
        Assert.Equal(PlayerIndex.One, player);
        Assert.True(input.IsMenuSelect(PlayerIndex.One, out player));
        Assert.False(input.IsMenuSelect(PlayerIndex.Two, out player));

        // Tenue, la touche n'est plus un nouvel appui mais reste enfoncée.
        input.Update(0, new KeyboardState(Keys.Space), new GamePadState());
        Assert.False(input.IsNewButtonPress(Buttons.A, PlayerIndex.One, out player));
        Assert.True(input.IsButtonDown(Buttons.A, PlayerIndex.One));

        input.Update(0, new KeyboardState(Keys.Escape, Keys.Left), new GamePadState());
        Assert.True(input.IsMenuCancel(PlayerIndex.One, out player));
        Assert.Equal(-1, input.LeftThumbstick(PlayerIndex.One).X);
        Assert.False(input.IsPauseGame(PlayerIndex.One));

        input.Update(0, new KeyboardState(Keys.P), new GamePadState());
        Assert.True(input.IsPauseGame(PlayerIndex.One));
    }
}
