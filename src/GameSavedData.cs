/*
 * Keeps the highest score in a file in the game's storage container. Load reads the score back,
 * and SaveScore raises it and rewrites the file only when a higher score comes in. Any exception
 * while opening, reading or writing is swallowed, so a missing file leaves bestScore at its
 * current value, which is 0 for a new instance.
 */
using System.IO;

public class GameSavedData
{
    private const string FILE_NAME = "Flappy Wrecker.sd";

    public int bestScore;

    //ctor
    public GameSavedData()
    {

    }

    public void Load()
    {
        try
        {
            Stream f = XNAGame.GameInst.StorageContainer.OpenFile(FILE_NAME, FileMode.Open);
            BinaryReader br = new BinaryReader(f);

            try
            {
                bestScore = br.ReadInt32();
            }
            finally
            {
                br.Close();
            }
        }
        catch
        {
        }
    }

    public void Save()
    {
        try
        {
            Stream f = XNAGame.GameInst.StorageContainer.OpenFile(FILE_NAME, FileMode.Create);
            BinaryWriter bw = new BinaryWriter(f);

            try
            {
                // The same value is written ten times, and Load reads only the first Int32.
                for (int i = 0; i < 10; i++)
                {
                    bw.Write(bestScore);
                }

                bw.Flush();
            }
            finally
            {
                bw.Close();
            }
        }
        catch
        {
        }
    }

    public void SaveScore(int score)
    {
        if (score > bestScore)
        {
            bestScore = score;
            Save();
        }
    }
}
