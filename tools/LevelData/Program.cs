/*
 * Builds solid box models and a flat level grid, then writes both into the folder given as the
 * first argument. Main fills a model list through Boite and saves it with the model writer, then
 * fills a 200x16x12 cube array and saves it as the level file.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Les données de niveau du jeu, en formes de cubes simples, écrites avec DBXWriter_Model et
/// DBXWriter_LevelInGame.
/// </summary>
static class LevelDataProgram
{
    const short CID_GRIS = BlockMatrix.CID_GRIS;
    const short CID_JAUNE = BlockMatrix.CID_JAUNE;

    static void Main(string[] args)
    {
        // args[0] is required, so an empty argument list throws before any folder or file is
        // created.
        string folder = args[0];
        System.IO.Directory.CreateDirectory(folder);

        List<Model> models = new List<Model>();
        models.Add(Boite("EnnTuyau_Haut", -2, 2, 0, 29, -1, 1, CID_GRIS));
        models.Add(Boite("EnnTuyau_Bas", -2, 2, -30, -1, -1, 1, CID_GRIS));
        foreach (string name in new string[] { "bird11", "bird12", "brid21", "bird22", "brid31", "bird32" })
            models.Add(Boite(name, -4, 4, -3, 3, -1, 0, CID_JAUNE));
        models.Add(Boite("bulldozer", -5, 4, -4, 3, -2, 2, CID_JAUNE));
        models.Add(Boite("GasBar", 0, 9, 0, 2, 0, 1, CID_JAUNE));

        DBXWriter_Model writerM = new DBXWriter_Model(folder);
        writerM.Write(models);
        writerM.Save();

        // 200 de large (deux moitiés de 100), le sol sur les deux premières rangées.
        CubeInfo[,,] level = new CubeInfo[200, 16, 12];
        for (int x = 0; x < 200; x++)
            for (int y = 0; y < 16; y++)
                for (int z = 0; z < 12; z++)
                    level[x, y, z] = new CubeInfo(y < 2 && z >= 1 && z <= 9 ? CID_GRIS : (short)-1);

        DBXWriter_LevelInGame writerL = new DBXWriter_LevelInGame(folder, "Level_1InGame.dbx");
        writerL.Write(level);
        writerL.Save();
    }

    // Un pavé plein de cubes.
    static Model Boite(string name, int minX, int maxX, int minY, int maxY, int minZ, int maxZ, short cid)
    {
        List<Model.ModelBlockItem> items = new List<Model.ModelBlockItem>();
        // Both bounds are inclusive, so the -2..2, 0..29, -1..1 box gives 5×30×3 = 450 cubes.
        for (int x = minX; x <= maxX; x++)
            for (int y = minY; y <= maxY; y++)
                for (int z = minZ; z <= maxZ; z++)
                    items.Add(new Model.ModelBlockItem(x, y, z, cid, cid, cid, cid, cid));
        return new Model(name, items, true);
    }
}
