/// <summary>
/// Shared enumerations for game actions, animal animations and states, item and equipment kinds,
/// camera states, popups, sounds and tutorial steps. Trailing num members count the values before
/// them and can size per-value arrays, as CamState.numStates sizes CamControl's saved camera poses.
/// </summary>
public enum ActionType
{
    undef,
    enterBox,
    leaveBox,
    animalAccepted,
    animalAdopted,
    giveFood,
    giveWater,
    giveLitter,
    giveSnack,
    giveMedication,
    strokeAnimal,
    tapAnimal,
    decoInteraction,
    sweepBox,
    cleanBox,
    finishedDay,
    buyDeco,
    heal,
    clickTransporter,
    giveDeco,
    closeAnimalStats,
    inventoryTabDeco,
    inventoryTabMed,
    inventoryTabStd,
    closeShop,
    closeAchievements,
    give3food,
    collectAchievement,
    levelUp,
    startNewDay,
    adoptionDenied,
    earnMoney,
    tutorialDone,
    clockoutAllowed,
    closeTutor,
    closeMap,
    buyStoreWithCoins,
    closeLevelup,
    /// <summary>
    /// numActions equals the count of the actions listed above it.
    /// </summary>
    numActions
}

public enum AnimalActionType
{
    ready,
    idle,
    sleep,
    eat,
    drink,

    special1,
    special2,
    special3
}

public enum AnimalState
{
    ready,
    touch1,
    touch2,
    feed,

    strokeIn,
    strokeLoop,
    strokeOut,

    idle1,
    idle2,
    idle3,

    sleep,
    eat,
    drink,
    deco1,
    deco2,
    deco3,

    move,
    
    moveIn,
    target,
    therapy1,
    
    /// <summary>
    /// numStates counts the members above it, and undef sits after it so it falls outside that
    /// count.
    /// </summary>
    numStates,
    undef,
}

public enum AnimalType
{
    none,
    all,
    squirrel,
    skunk,
    marmot,
    wolf,
    raccoon,
    bear,
    owl,
    deer,
    beaver,
    eagle,
    numTypes
}

public enum BoxEquipmentType
{
    undef,
    water,
    food,
    litter,
    sleep,
    deco,
    bucket,
    hose
}

public enum ButtonType
{
    undef,
    std,
    popup,
    off
}

/// <summary>
/// CamControl indexes savedPositions by the state cast to int, so any state added before numStates
/// gets its own saved pose.
/// </summary>
public enum CamState
{
    free,
    box,
    stroke,
    transporter,
    numStates
}

public enum Direction
{
    left,
    top,
    right,
    bottom,
    alpha
}

public enum ItemFlurryType
{
    undef,
    Standard1,
    Standard2,
    Standard3,
    Extra1,
    Extra2,
    Extra3,
    Extra4,
    Extra5,
    Extra6,
    Extra7,
    Extra8,
}

public enum ItemType
{
    undef,
    water,
    food,
    litter,
    snack,
    hose,
    broom,
    sponge,
    injection,
    ointment,
    pill,
    bandage,
    deco_food,
    deco_water,
    deco_sleep,
    deco_std,
    midwifery,
    numItemTypes
}

public enum MoveStyle
{
    standard,
    short1
}

public enum PopupType
{
    animalStats,
    adoption,
    decoShop,
    decoShopPopup,
    achievements,
    tutor,
    store,
    box_store,
    clockout,
    map,
    levelup,
    undef
}

public enum Season
{
    undef,
    easter,
    halloween,
    christmas,
    valentine,
    carnival
}

public enum SoundType
{
    btnStd,
    btnTab,
    btnStoreItem,
    btnClipboard,
    btnYes,
    btnBuy,
    btnClose,
    /// <summary>
    /// CamControl plays btnPortal when a delivery vehicle is tapped.
    /// </summary>
    btnPortal,
    diamonds,
    coins,
    numSoundTypes
}

public enum TutorialAction
{
    none,
    startFirstTransporter,
    startSecondTransporter,
    forceRequestSquirrel,
    endTutorial
}

public enum TutorialTarget
{
    none,
    box,
    tabFood,
    btnShop,
    btnAchievements,
    btnZoo,
    btnTransporter,
    btnBack,
    btnClockout,
    btnMap,
    clipboard
}
