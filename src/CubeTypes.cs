/// <summary>
/// Plans (z) de la matrice du niveau.
/// </summary>
public enum E_CubeType
{
    // Le plan des objets du niveau, celui du héros.
    OBJECT_CUBE_START_INDEX = 5,
}

/// <summary>
/// Cubes spéciaux (à partir de modConst.IDXSPECIALOFFSET) qui marquent un objet dans le niveau.
/// </summary>
public enum CubeIDs
{
    EnnLavaBall = modConst.IDXSPECIALOFFSET + 40,
    CubeCustom = modConst.IDXSPECIALOFFSET + 41,
}
