/*
 * Reads and writes a binary level file holding a three-dimensional grid of cube descriptions. The
 * writer's constructor emits a header integer. Write then stores the three grid sizes, a palette
 * of distinct cube types (five shorts each) and one short palette index per cell. Save flushes and
 * closes the file, so the calls must run constructor, Write, Save. The reader consumes the same
 * layout in the same order and rebuilds the grid by looking up each cell's index in the palette.
 */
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

    /// <summary>
    /// The folder path and file name are joined by plain concatenation, so the folder path needs
    /// its trailing separator. Any failure is rethrown as an IOException naming the path, including
    /// a truncated file or a cell index outside the palette.
    /// </summary>
    public DBXReader_LevelInGame(String pFolderPath, String levelFileName)
    {
        try
        {

            using BinaryReader binR = new BinaryReader(File.OpenRead(pFolderPath + levelFileName));
            // The leading integer written by the writer's constructor is consumed here, before the
            // sizes.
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

            // The loop nesting, with x outermost and z innermost, must match the order in which
            // the writer enumerates its index array.
            for (int x = 0; x < sizeX; x++)
                for (int y = 0; y < sizeY; y++)
                    for (int z = 0; z < sizeZ; z++)
                        blockMatrix[x, y, z] = types[binR.ReadInt16()];        
        }
        catch (Exception e)
        {
            throw new IOException("Niveau illisible : " + pFolderPath + levelFileName, e);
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

    /// <summary>
    /// Must be called after Write, because the file stays open until this disposes the writer.
    /// </summary>
    public void Save()
    {
        m_binW.Flush();
        m_binW.Dispose();
    }

    // Les tailles, la liste des types de cubes distincts, puis pour chaque case l'indice de son type.
    public void Write(CubeInfo[,,] blockMatrix)
    {
        System.Collections.Generic.List<CubeInfo> types = new System.Collections.Generic.List<CubeInfo>();
        short[,,] idxTypes = new short[blockMatrix.GetLength(0), blockMatrix.GetLength(1), blockMatrix.GetLength(2)];

        for (int x = 0; x < blockMatrix.GetLength(0); x++)
            for (int y = 0; y < blockMatrix.GetLength(1); y++)
                for (int z = 0; z < blockMatrix.GetLength(2); z++)
                {
                    // Distinct types are collected in first-seen order with List.IndexOf, so
                    // CubeInfo's equality decides which cells share an entry. Cells A, B, A give
                    // the palette [A, B] and the indices 0, 1, 0.
                    int idx = types.IndexOf(blockMatrix[x, y, z]);
                    if (idx == -1)
                    {
                        idx = types.Count;
                        types.Add(blockMatrix[x, y, z]);
                    }
                    idxTypes[x, y, z] = (short)idx;
                }

        m_binW.Write(blockMatrix.GetLength(0));
        m_binW.Write(blockMatrix.GetLength(1));
        m_binW.Write(blockMatrix.GetLength(2));
        m_binW.Write(types.Count);

        foreach (CubeInfo type in types)
        {
            m_binW.Write(type.frontCID);
            m_binW.Write(type.leftCID);
            m_binW.Write(type.topCID);
            m_binW.Write(type.rightCID);
            m_binW.Write(type.bottomCID);
        }

        // foreach over a rectangular array walks the last dimension fastest, which matches the x,
        // y, z nesting the reader loops in.
        foreach (short idx in idxTypes)
            m_binW.Write(idx);
    }
}
