/*
 * Loads the pen list from the folder it is given and the model list from a LevelData folder under
 * the content root. It then copies specific named models into their own fields and fills a table
 * of laser timings. InitGasBarModels must be called after construction, because it reads
 * GasBarModel and needs a cube texture. Save writes both lists back to the same two folders.
 * AddPen and AddModel swap out any entry that has the same non-empty name.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public class EditorData
{
    public List<Pen> Pens;
    public List<Model> Models;
    public Model PowerUpModel_Gas;
    public Model PowerUpModel_RL_Base;
    public Model PowerUpModel_RL_Flag;
    public Model PowerUpModel_RL_Cannon;
    public Model PowerUpModel_RL_Rocket;
    public Model EnnModel_Rocket;
    public Model EnnModel_RocketFast;
    public Model EnnModel_LavaBall;
    public Model EnnModel_Scie;
    public Model EnnModel_Pic;
    public Model Enn_LanceRocket_Attache;
    public Model Enn_LanceRocket;
    public Model Enn_Laser;
    public Model Enn_LaserBase_On;
    public Model Enn_LaserBase_Off;
    public Model Enn_Tuyau_Haut;
    public Model Enn_Tuyau_Bas;
    public Model EnnBird_11;
    public Model EnnBird_12;
    public Model EnnBird_21;
    public Model EnnBird_22;
    public Model EnnBird_31;
    public Model EnnBird_32;
    public Model Bulldozer;
    
    public Model GasBarModel;
    /// <summary>
    /// Filled by InitGasBarModels. Slots 1 to 60 hold managers and slot 0 stays null.
    /// </summary>
    public BatchCubeDrawManage_InGame[] GasBarDrawManagers;
    
    /// <summary>
    /// Indexed [i, j, k] with i &lt; 10 and j, k &lt; 9. Every entry is (k + 1) times a step chosen
    /// from i and j in the constructor, and a few entries of [9, 2, *] are overwritten.
    /// </summary>
    public int[,,] LaserTimings = new int[10,9,9];
    
    
    private string folderPath;
    private string modelsFolderPath;
    

	public EditorData(string folderPath)
	{
	    this.folderPath = folderPath;
        DBXReader_Pen reader = new DBXReader_Pen(folderPath);
        Pens = reader.pens;
        // The trailing separator is kept because the reader and the writer both receive this
        // folder string as it is. Save writes models here, not to the folder passed in.
        modelsFolderPath = System.IO.Path.Combine(System.AppContext.BaseDirectory, XNAGame.GameInst.Content.RootDirectory, "LevelData") + System.IO.Path.DirectorySeparatorChar;
        DBXReader_Model readerM = new DBXReader_Model(modelsFolderPath);
        Models = readerM.models;
        // Each model name is compared, case-sensitively, with every literal below. If two models
        // share a name, the later one in the list wins. If a name is absent, its field stays null.
        for (int i = 0; i < Models.Count; i++)
        {
            if (Models[i].name == "PowerUpModel")
            {
                PowerUpModel_Gas = Models[i];
            }
            if (Models[i].name == "RL_Base")
            {
                PowerUpModel_RL_Base = Models[i];
            }
            if (Models[i].name == "RL_Flag")
            {
                PowerUpModel_RL_Flag = Models[i];
            }
            if (Models[i].name == "RL_Cannon")
            {
                PowerUpModel_RL_Cannon = Models[i];
            }
            if (Models[i].name == "RL_Rocket")
            {
                PowerUpModel_RL_Rocket = Models[i];
            }
            if (Models[i].name == "Enn_Rocket")
            {
                EnnModel_Rocket = Models[i];
            }
	        if (Models[i].name == "Enn_RocketFast")
	        {
		        EnnModel_RocketFast = Models[i];
	        }
	        if (Models[i].name == "EnnLavaBall")
	        {
		        EnnModel_LavaBall = Models[i];
	        }
	        if (Models[i].name == "Enn_Scie")
	        {
		        EnnModel_Scie = Models[i];
	        }
	        if (Models[i].name == "Enn_Pic")
	        {
		        EnnModel_Pic = Models[i];
	        }
			if (Models[i].name == "Enn_LanceRocket")
			{
			    Enn_LanceRocket = Models[i];
			}
			if (Models[i].name == "Enn_LanceRocket_Attache")
			{
			    Enn_LanceRocket_Attache = Models[i];
			}
			if (Models[i].name == "Enn_Laser")
			{
			    Enn_Laser = Models[i];
			}
			if (Models[i].name == "Enn_LaserBase_On")
			{
			    Enn_LaserBase_On = Models[i];
			}
			if (Models[i].name == "Enn_LaserBaseOff")
			{
			    Enn_LaserBase_Off = Models[i];
			}
			if (Models[i].name == "GasBar")
			{
				GasBarModel = Models[i];
			}
			if (Models[i].name == "EnnTuyau_Haut")
			{
				Enn_Tuyau_Haut = Models[i];
			}
			if (Models[i].name == "EnnTuyau_Bas")
			{
				Enn_Tuyau_Bas = Models[i];
			}
			if (Models[i].name == "bird11")
			{
				EnnBird_11 = Models[i];
			}
			if (Models[i].name == "bird12")
			{
				EnnBird_12 = Models[i];
			}

			if (Models[i].name == "brid21")
			{
				EnnBird_21 = Models[i];
			}
			if (Models[i].name == "bird22")
			{
				EnnBird_22 = Models[i];
			}
			

			if (Models[i].name == "brid31")
			{
				EnnBird_31 = Models[i];
			}
			if (Models[i].name == "bird32")
			{
				EnnBird_32 = Models[i];
			}
			
			if (Models[i].name == "bulldozer")
			{
				Bulldozer = Models[i];
			}
        }


		// The step starts at 50 and later checks override it, so order matters. For [4, 3, k] the
		// step is 75, but k == 8 then becomes 78, giving [4, 3, 7] = 8 × 75 = 600 and [4, 3, 8] =
		// 9 × 78 = 702. For i == 5 every j uses 60.
		for (int i = 0; i < 10; i++)
		{
			for (int j = 0; j < 9; j++)
			{
				for (int k = 0; k < 9; k++)
				{
					int decal = 50;
					if (i == 4 && j == 0)
					{
						decal = 60;
					}
					if (i == 4 && j == 1)
					{
						decal = 57;
					}
					if (i == 4 && j == 2)
					{
						decal = 60;
					}
					if (i == 4 && j == 3)
					{
						decal = 75;
					}
					if (i == 4 && j == 3 && k == 8)
					{
						decal = 78;
					}
					if (i == 5)
					{
						decal = 60;
					}
					if (i == 7 && j == 0)
					{
						decal = 90;
					}
					if (i == 8)
					{
						if (j == 0)
						{
						    decal = 30;
						}
						if (j == 1)
						{
							decal = 110;
						}
						if (j == 2)
						{
							decal = 54;
						}
					}
					if (i == 9)
					{
						if (j == 0)
						{
						    decal = 85;
						}
						if (j == 1)
						{
							decal = 65;
						}
						if (j == 2)
						{
							decal = 180;
						}
					}
					LaserTimings[i, j, k] = (k + 1) * decal;
				}
			}
		}
		// These run after the loop and replace only the first five entries of [9, 2, *]. Later
		// entries keep (k + 1) × 180, so [9, 2, 5] = 1080 still follows 780.
		LaserTimings[9, 2, 0] = 40;
		LaserTimings[9, 2, 1] = 320;
		LaserTimings[9, 2, 2] = 460;
		LaserTimings[9, 2, 3] = 600;
		LaserTimings[9, 2, 4] = 780;
	}
	public void InitGasBarModels(Texture2D texCube)
	{
		GasBarDrawManagers = buildGasBarDrawManagers(texCube);
	}
	/// <summary>
	/// Builds a chain of clones from index 60 down to 1. Each clone is taken from the one above it
	/// and given the next coordinate triple. idy cycles 0 to 2, idz steps through 0 to 1 after each
	/// idy wrap, and idx rises after each idz wrap. So index 59 gets (0,0,0), 58 gets (0,1,0), 56
	/// gets (0,0,1), 53 gets (1,0,0) and index 1 gets (9,1,1). Index 0 is never filled.
	/// </summary>
	private BatchCubeDrawManage_InGame[] buildGasBarDrawManagers(Texture2D texCube)
	{
		Model[] modelsGasBar = new Model[61];
		int idx = 0;
		int idy = 0;
		int idz = 0;
		modelsGasBar[60] = this.GasBarModel.CloneSansUnCube(9999, 999, 9999);
		for (int i = 59; i > 0; i--)
		{
		    modelsGasBar[i] = modelsGasBar[i + 1].CloneSansUnCube(idx, idy, idz);
			idy++;
			if (idy > 2)
			{
				idy = 0;
				idz++;
				if (idz > 1)
				{
					idz = 0;
					idx++;
				}
			}
		}
		BatchCubeDrawManage_InGame[] Managers = new BatchCubeDrawManage_InGame[61];
		// Index 0 is skipped, matching the unfilled model slot. Each model gets shadows computed
		// and is meshed at 1/8 scale around the origin.
		for (int i = 1; i <= 60; i++)
		{
			OptimizedModelMatrix optMatrix = new OptimizedModelMatrix(modelsGasBar[i]);
			optMatrix.CalculerOmbres();
			Vector3 scaling = new Vector3(1f / 8f, 1f / 8f, 1f / 8f);
			List<OptimizedCube> lstOptCubeTemp = optMatrix.GenererListeCubeOptimize(OptimizedCube.SETUP[OptimizedCube.SETUPTYPE_GAMECUBE], scaling, new Vector3(0, 0, 0));
			Managers[i] = new BatchCubeDrawManage_InGame(lstOptCubeTemp, texCube);
		}

		return Managers;
	}
	
    /// <summary>
    /// Writes pens before models, each to the folder it was loaded from.
    /// </summary>
    public void Save()
    {
        DBXWriter_Pen writer = new DBXWriter_Pen(folderPath);
        writer.Write(Pens);
        writer.Save();
        DBXWriter_Model writerM = new DBXWriter_Model(modelsFolderPath);
        writerM.Write(Models);
        writerM.Save();
    }

    /// <summary>
    /// The list is walked backwards so RemoveAt does not skip the next element. Every earlier pen
    /// with the same name is removed and the new one is appended at the end. An empty name skips
    /// the removal, so several unnamed pens can coexist.
    /// </summary>
    public void AddPen(Pen newPen)
    {
        if (newPen.name != "")
        {
            for (int i = Pens.Count - 1; i >= 0; i--)
            {
                if (Pens[i].name == newPen.name)
                {
                    Pens.RemoveAt(i);
                }
            }
        }
        Pens.Add(newPen);
    }
    /// <summary>
    /// Same replace-by-name rule as AddPen, applied to the model list.
    /// </summary>
    public void AddModel(Model newModel)
    {
        if (newModel.name != "")
        {
            for (int i = Models.Count - 1; i >= 0; i--)
            {
                if (Models[i].name == newModel.name)
                {
                    Models.RemoveAt(i);
                }
            }
        }
        Models.Add(newModel);
    }

    /// <summary>
    /// Members are numbered implicitly from 0 in declaration order. Inserting or reordering members
    /// therefore changes the numeric value of every member after that point.
    /// </summary>
    public enum TypeOmbre
    {
        Aucune,
        Gauche,
        Haut,
        Droite,
        Bas,
        BasGauche,
        GaucheHaut,
        HautDroite,
        DroiteBas,
        GaucheDroite,
        HautBas,
        BasGaucheHaut,
        GaucheHautDroite,
        HautDroiteBas,
        DroiteBasGauche,
        Tous,

        CoinGauche,
        CoinHaut,
        CoinDroite,
        CoinBas,
        CoinGaucheHaut,
        CoinHautDroite,
        CoinDroiteBas,
        CoinBasGauche,
        CoinGaucheDroite,
        CoinHautBas,
        CoinGaucheHautDroite,
        CoinHautDroiteBas,
        CoinDroiteBasGauche,
        CoinBasGaucheHaut,
        CoinGauche_LigneDroite,
        CoinGauche_LigneHaut,
        CoinGauche_LigneHautDroite,
        CoinHaut_LigneDroite,
        CoinHaut_LigneBas,
        CoinHaut_LigneDroiteBas,
        CoinDroite_LigneBas,
        CoinDroite_LigneGauche,
        CoinDroite_LigneBasGauche,
        CoinBas_LigneGauche,
        CoinBas_LigneHaut,
        CoinBas_LigneGaucheHaut,
        CoinGaucheHaut_LigneDroite,
        CoinHautDroite_LigneBas,
        CoinDroiteBas_LigneGauche,
        CoinBasGauche_LigneHaut,

        CoinTous,
    }
}
