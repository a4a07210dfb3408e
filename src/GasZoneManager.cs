/*
 * Splits a level grid into 10 by 10 sectors of gas zones and passes each call on to them.
 * AddGasZone routes one cell to its sector, while Initialize, collision handling and drawing loop
 * over every sector. Draw turns off depth writes around the sector draws and then puts back the
 * device's previous depth state.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

public class GasZoneManager
{
    public const int SECTOR_SIZE_X = 10;
    public const int SECTOR_SIZE_Y = 10;
    public GasZoneSector[,] sectors;
    public int sectorCountX = 0;
    public int sectorCountY = 0;

    Effect effect;

    DepthStencilState depthBufferState;
    DepthStencilState bkDSS;

    public GasZoneManager(int matrixSizeX, int matrixSizeY)
    {
        this.effect = XNAGame.GameInst.Content.Load<Effect>("ColoredEffect");

        this.depthBufferState = new DepthStencilState();
        this.depthBufferState.DepthBufferWriteEnable = false;

        // The +1 lets a coordinate equal to the matrix size still land in a sector: a size of 30
        // gives ceil(31 / 10) = 4 sectors, so x = 30 maps to sector 3.
        this.sectorCountX = (int)Math.Ceiling((matrixSizeX + 1) / (float)SECTOR_SIZE_X);
        this.sectorCountY = (int)Math.Ceiling((matrixSizeY + 1) / (float)SECTOR_SIZE_Y);

        sectors = new GasZoneSector[sectorCountX, sectorCountY];
        for (int x = 0; x < sectorCountX; x++)
            for (int y = 0; y < sectorCountY; y++)
                sectors[x, y] = new GasZoneSector(x, y);
    }

    public void Initialize()
    {
        for (int x = 0; x < sectorCountX; x++)
            for (int y = 0; y < sectorCountY; y++)
            {
                sectors[x, y].Initialize();
            }
    }

    public void AddGasZone(int x, int y)
    {
        // Integer division picks the sector, so cell (25, 7) goes to sector (2, 0).
        int sx = x / SECTOR_SIZE_X;
        int sy = y / SECTOR_SIZE_Y;
        sectors[sx, sy].AddGasZone(x, y);
    }

    public bool gererCollision(HeroManager hero, RectangleF heroRect)
    {
        for (int x = 0; x < sectorCountX; x++)
            for (int y = 0; y < sectorCountY; y++)
            {
                sectors[x, y].gererCollision(hero, heroRect);
            }

        return false;
    }

    public void Draw(GraphicsDevice device,
        BasicEffect cubeEffect, Matrix view, Matrix projection)
    {
        // The previous state is saved so that later draws get depth writing back. The sectors
        // render with the effect loaded in the constructor.
        bkDSS = device.DepthStencilState; 
        XNAGame.GameInst.GraphicsDevice.DepthStencilState = this.depthBufferState;
        for (int x = 0; x < sectorCountX; x++)
            for (int y = 0; y < sectorCountY; y++)
            {
                sectors[x, y].Draw(device, effect, view, projection);
            }
        XNAGame.GameInst.GraphicsDevice.DepthStencilState = bkDSS;
    }
}
