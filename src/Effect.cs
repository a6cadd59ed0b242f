/// <summary>
/// Lists every potion effect, from movement and vision changes through Create effects to winning or
/// losing; None comes first, so a default Effect value means no effect.
/// </summary>
public enum Effect
{
    None,
    Haste,
    Slow,
    VisionIncrease,
    VisionDecrease,
    Blindness,
    Inversion,
    Reverse,
    SenseIngredient,
    DetectUndead,
    Lure,
    Freeze,
    Paralysis,
    Invisibility,
    Hiccups,
    Compass,
    Teleport,
    Nausea,
    Delusion,
    Banishment,
    CreateGreenTea,
    CreatePurple,
    CreateMud,
    CreatePeculiarSalve,
    CreateCrystal,
    CreateSlime,
    CreateAsh,
    CreateSoothingEssence,
    CreatePeculiarEssence,
    CreateDisgustingEssence,
    NightTime,
    WinGame,
    LoseGame
}
