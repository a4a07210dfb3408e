using System;
using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;




public class DBXReader_LevelInGame
{
    public CubeInfo[,,] blockMatrix;

    public DBXReader_LevelInGame(String pFolderPath, String levelFileName)
    {
        try
        {

            BinaryReader binR = new BinaryReader(File.OpenRead(pFolderPath + levelFileName));
            int ExpectedColumnCount = binR.ReadInt32();

            int sizeX = binR.ReadInt32();
            int sizeY = binR.ReadInt32();
            int sizeZ = binR.ReadInt32();
            int nbTypes = binR.ReadInt32();

            CubeInfo[] types = new CubeInfo[nbTypes];
            for (int i = 0; i < nbTypes; i++)
                types[i] = new CubeInfo(binR.ReadInt16(),
                    binR.ReadInt16(), binR.ReadInt16(), binR.ReadInt16(), binR.ReadInt16());

            blockMatrix = new CubeInfo[sizeX, sizeY, sizeZ];

            for (int x = 0; x < sizeX; x++)
                for (int y = 0; y < sizeY; y++)
                    for (int z = 0; z < sizeZ; z++)
                        blockMatrix[x, y, z] = types[binR.ReadInt16()];        
        }
        catch
        {
        }
    }
}

public class DBXWriter_LevelInGame
{
    public const int ExpectedColumnCount = 6;
    BinaryWriter m_binW;

    public DBXWriter_LevelInGame(String pFolderPath, String levelFileName)
    {        
        m_binW = new BinaryWriter(File.Create(Path.Combine(pFolderPath, levelFileName)));
        m_binW.Write(ExpectedColumnCount);
    }

    public void Save()
    {
        m_binW.Flush();
        m_binW.Dispose();
    }

    public void Write(CubeInfo[,,] blockMatrix)
    {
    }
}
