/// <summary>
/// Gathers string message keys as const fields, so each value is copied into calling code at
/// compile time and changing one means rebuilding the code that uses it. Most keys come in pairs: a
/// base value and a partner containing Player. Player is appended in most partners but leads in
/// PlayerMenu, and DialyMission1 and DialyMission2 have no partner. Values usually repeat their
/// field names, but not always (kaipingPlay holds kaipingPlayer), so callers must match on the
/// value, never on the name.
/// </summary>
public class MessageID
{
    /// <summary>
    /// In these pairs the second value ends in Player, while the field name ends in Play.
    /// </summary>
    public const string kaiping = "kaiping";

    public const string kaipingPlay = "kaipingPlayer";

    public const string jiankang = "jiankang";

    public const string jiankangPlay = "jiankangPlayer";

    public const string menu = "Menu";

    public const string PlayMenu = "PlayerMenu";

    /// <summary>
    /// Spin and shop keys, each with its Player partner.
    /// </summary>
    public const string DailySpin = "DailySpin";

    public const string DailySpinPlay = "DailySpinPlayer";

    public const string IapSpin = "IapSpin";

    public const string IapSpinPlayer = "IapSpinPlayer";

    public const string BuyFlags = "BuyFlags";

    public const string BuyFlagsPlayer = "BuyFlagsPlayer";

    public const string Endless = "Endless";

    public const string EndlessPlayer = "EndlessPlayer";

    public const string Special = "Specia";

    public const string SpecialPlayer = "SpecialPlayer";

    /// <summary>
    /// Each daily mission has a parent key plus one key per tier (Nom, Hard, Veteran), and only the
    /// tier keys have Player partners.
    /// </summary>
    public const string DialyMission1 = "DialyMission1";

    public const string DialyMission1_Nom = "DialyMission1_Nom";

    public const string DialyMission1_NomPlayer = "DialyMission1_NomPlayer";

    public const string DialyMisssion1_Hard = "DialyMisssion1_Hard";

    public const string DialyMisssion1_HardPlayer = "DialyMisssion1_HardPlayer";

    public const string DialyMisssion1_Veteran = "DialyMisssion1_Veteran";

    public const string DialyMisssion1_VeteranPlayer = "DialyMisssion1_VeteranPlayer";

    public const string DialyMission2 = "DialyMission2";

    public const string DialyMission2_Nom = "DialyMission2_Nom";

    public const string DialyMission2_NomPlayer = "DialyMission2_NomPlayer";

    public const string DialyMisssion2_Hard = "DialyMisssion2_Hard";

    public const string DialyMisssion2_HardPlayer = "DialyMisssion2_HardPlayer";

    public const string DialyMisssion2_Veteran = "DialyMisssion2_Veteran";

    public const string DialyMisssion2_VeteranPlayer = "DialyMisssion2_VeteranPlayer";

    /// <summary>
    /// Regular missions add Complete and Failed keys for each tier, and each of those keys has its
    /// own Player partner.
    /// </summary>
    public const string Mission = "Mission";

    public const string MissionPlayer = "MissionPlayer";

    public const string Mission_Nom = "Mission_Nom";

    public const string Mission_NomComplete = "Mission_NomComplete";

    public const string Mission_NomCompletePlayer = "Mission_NomCompletePlayer";

    public const string Mission_NomFailed = "Mission_NomFailed";

    public const string Mission_NomFailedPlayer = "Mission_NomFailedPlayer";

    public const string Mission_NomPlayer = "Mission_NomPlayer";

    public const string Mission_Hard = "Mission_Hard";

    public const string Mission_HardComplete = "Mission_HardComplete";

    public const string Mission_HardCompletePlayer = "Mission_HardCompletePlayer";

    public const string Mission_HardFailed = "Mission_HardFailed";

    public const string Mission_HardFailedPlayer = "Mission_HardFailedPlayer";

    public const string Mission_HardPlayer = "Mission_HardPlayer";

    public const string Mission_Veteran = "Mission_Veteran";

    public const string Mission_VeteranComplete = "Mission_VeteranComplete";

    public const string Mission_VeteranCompletePlayer = "Mission_VeteranCompletePlayer";

    public const string Mission_VeteranFailed = "Mission_VeteranFailed";

    public const string Mission_VeteranFailedPlayer = "Mission_VeteranFailedPlayer";

    public const string Mission_VeteranPlayer = "Mission_VeteranPlayer";

    public const string DialyReward = "DialyReward";

    public const string DialyRewardPlayer = "DialyRewardPlayer";

    public const string Upgrades = "Upgrades";

    public const string UpgradesPlayer = "UpgradesPlayer";

    /// <summary>
    /// Purchase keys come in Money and Gold variants for tanks, flamethrower and repair, and each
    /// is paired with a Player key.
    /// </summary>
    public const string MoneyBuyTank = "MoneyBuyTank";

    public const string MoneyBuyTankPlayer = "MoneyBuyTankPlayer";

    public const string GoldBuyTank = "GoldBuyTank";

    public const string GoldBuyTankPlayer = "GoldBuyTankPlayer";

    public const string BuyFlamethrowerMoney = "BuyFlamethrowerMoney";

    public const string BuyFlamethrowerMoneyPlayer = "BuyFlamethrowerMoneyPlayer";

    public const string BuyFlamethrowerGold = "BuyFlamethrowerGold";

    public const string BuyFlamethrowerGoldPlayer = "BuyFlamethrowerGoldPlayer";

    public const string BuyRepairMoney = "BuyRepairMoney";

    public const string BuyRepairMoneyPlayer = "BuyRepairMoneyPlayer";

    public const string BuyRepairGold = "BuyRepairGold";

    public const string BuyRepairGoldPlayer = "BuyRepairGoldPlayer";
}
