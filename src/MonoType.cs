/// <summary>
/// The item type tabs; MonoController maps each to its type id.
/// </summary>
public enum MonoType
{
    TX,
    TC,
    KW,
    GW,
    SC,
    LJ,
    JY,
    HD,
}

/// <summary>
/// The chest type tabs; MonoController maps each to its type id.
/// </summary>
public enum BxType
{
    ZL,
    FS,
}
