/*
 * Spatial grid of spike sectors, each covering 10 by 10 cells of the level matrix. AddPic routes
 * each spike to its sector, while Initialize, gererCollision and Draw visit every sector in turn.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;


public class EnnPicManager
{
    public const int SECTOR_SIZE_X = 10;
    public const int SECTOR_SIZE_Y = 10;

    public EnnPicSector[,] sectors;

    public int sectorCountX;
    public int sectorCountY;

    public EnnPicManager(int matrixSizeX, int matrixSizeY)
    {
        // The +1 counts cell index matrixSize itself; a size of 25 gives ceil(26/10) = 3 sectors,
        // covering cells 0 to 29.
        sectorCountX = (int)Math.Ceiling((float)(matrixSizeX + 1) / SECTOR_SIZE_X); // sectors count
        sectorCountY = (int)Math.Ceiling((float)(matrixSizeY + 1) / SECTOR_SIZE_Y);

        sectors = new EnnPicSector[sectorCountX, sectorCountY];

        for (int i = 0; i < sectorCountX; i++)
        {
            for (int j = 0; j < sectorCountY; j++)
            {
                sectors[i, j] = new EnnPicSector(i, j);
            }
        }
    }


    public void Initialize()
    {
        for (int i = 0; i < sectorCountX; i++)
        {
            for (int j = 0; j < sectorCountY; j++)
            {
                sectors[i, j].Initialize();
            }
        }
    }

    public void AddPic(int x, int y)
    {
        // Integer division picks the sector, so x 25 goes to sector 2; coordinates outside the
        // grid raise an index exception.
        int sectorNumX = x / SECTOR_SIZE_X;
        int sectorNumY = y / SECTOR_SIZE_Y;
        sectors[sectorNumX, sectorNumY].AddPic(x, y);
    }

    public bool gererCollision(HeroManager hero, RectangleF heroRect)
    {
        // Sectors receive this rectangle from the hero; the heroRect argument is not passed on.
        RectangleF heroShortRect = hero.calculerHeroColRect_PourPic();

        for (int i = 0; i < sectorCountX; i++)
        {
            for (int j = 0; j < sectorCountY; j++)
            {
                sectors[i, j].gererCollision(hero, heroShortRect);
            }
        }
        // The result is false in every case.
        return false;
    }

    public void Draw(GraphicsDevice device, BasicEffect cubeEffect, Matrix view, Matrix projection)
    {
        for (int i = 0; i < sectorCountX; i++)
        {
            for (int j = 0; j < sectorCountY; j++)
            {
                sectors[i, j].Draw(device, cubeEffect, view, projection);
            }
        }
    }
}
