/*
 * Holds a large set of in-memory lookup collections of Design* records, plus a few integer
 * counters and limits, all grouped on one TableManager instance. The parameterless constructor
 * gives every field a starting value: each collection is new and empty, and each number gets a
 * fixed constant. Most record types are reachable through more than one collection, such as a
 * primary dictionary keyed by int next to lists, lists-per-key dictionaries or nested
 * dictionaries. Nothing here fills or links these collections, so after construction every lookup
 * misses and every enumeration yields nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class TableManager
{
    /// <summary>
    /// Public and typed as a List of the nested TableManager.TableLoadDelegate type, so any caller
    /// can add, remove, clear or even replace the whole list. The constructor gives it an empty
    /// list, so it holds no delegates until something adds them, and a List keeps them in the order
    /// they were added.
    /// </summary>
    public List<TableManager.TableLoadDelegate> _tableLoadList;
    /// <summary>
    /// Shares its value type with the dictionary two fields below and the string-keyed one after
    /// it. These are separate Dictionary instances, so an entry added to one is not visible through
    /// the others unless it is added to each.
    /// </summary>
    private Dictionary<int, DesignLanguage> _dicDesignCommonLanguage;
    /// <summary>
    /// String keys use the default comparer, which is ordinal and case-sensitive, so keys that
    /// differ only in case are separate entries. A null key makes Add, the indexer and TryGetValue
    /// throw ArgumentNullException.
    /// </summary>
    private Dictionary<string, DesignGameConfig> _dicDesignGameConfig;
    /// <summary>
    /// Public List, so outside code can change or replace it. Unlike the dictionaries, it allows
    /// the same record more than once and keeps insertion order.
    /// </summary>
    public List<DesignGuildVote> _lstGuildVote;
    private Dictionary<int, DesignLanguage> _dicDesignLanguage;
    /// <summary>
    /// Third index over DesignLanguage, keyed by string rather than int; the same case-sensitive,
    /// no-null-key rules of Dictionary apply.
    /// </summary>
    private Dictionary<string, DesignLanguage> _dicDesignLanguageKey;
    /// <summary>
    /// Primary int-keyed monster table. Reading a missing key with the indexer throws
    /// KeyNotFoundException, so on a freshly constructed instance TryGetValue or ContainsKey is the
    /// non-throwing way to probe.
    /// </summary>
    private Dictionary<int, DesignMonster> _dicDesignMonster;
    /// <summary>
    /// Holds the same record type as the dictionary above but as an ordered List, which permits
    /// duplicates and needs a scan to find one entry. Nothing here keeps the two in step.
    /// </summary>
    private List<DesignMonster> _lstDesignMonster;
    /// <summary>
    /// Maps an int key to a List of monsters. A key that is absent and a key whose list is empty
    /// are different states, so code reading it has to handle both a failed lookup and an empty
    /// result.
    /// </summary>
    private Dictionary<int, List<DesignMonster>> _dicDesignMonsterFromAttribute;
    /// <summary>
    /// Two-level dictionary: outer int key, then an inner Dictionary&lt;int, DesignMonster&gt;.
    /// Although the name ends in "List", the inner level is a dictionary, so each inner key holds
    /// exactly one monster and a second Add with the same inner key throws ArgumentException.
    /// Reaching a record takes two lookups, and either one can miss.
    /// </summary>
    private Dictionary<int, Dictionary<int, DesignMonster>> _dicDesignMonsterFromItemIdToMonsterList;
    private Dictionary<int, DesignMonsterCondition> _dicDesignMonsterCondition;
    private Dictionary<int, DesignMonsterConditionPenalty> _dicDesignMonsterConditionPenalty;
    /// <summary>
    /// Named like a dictionary but declared as a List, so there is no keyed lookup: finding an
    /// entry means scanning, and duplicates are allowed. The same holds for the other List fields
    /// with a _dic prefix in this class.
    /// </summary>
    private List<DesignMonsterConditionFeedback> _dicDesignMonsterConditionFeedback;
    private Dictionary<int, DesignMonsterNature> _dicDesignMonsterNature;
    private Dictionary<int, DesignMonsterSize> _dicDesignMonsterSize;
    private Dictionary<int, DesignMonsterType> _dicDesignMonsterType;
    private Dictionary<int, DesignMonsterGrade> _dicDesignMonsterGrade;
    private Dictionary<int, DesignCamp> _dicDesignCamp;
    private Dictionary<int, DesignCharacter> _dicDesignCharacter;
    private Dictionary<int, DesignCharacterCombine> _dicDesignCharacterCombine;
    private Dictionary<int, DesignCharacterGrade> _dicDesignCharacterGrade;
    private Dictionary<int, DesignCharacterJob> _dicDesignCharacterJob;
    /// <summary>
    /// A flat List of job grades, kept alongside the two-level dictionary on the next line that
    /// indexes the same record type by two int keys.
    /// </summary>
    private List<DesignCharacterJobGrade> _dicDesignCharacterJobGrade;
    /// <summary>
    /// Reaching one DesignCharacterJobGrade takes an outer int lookup and then an inner int lookup;
    /// if the outer key is missing there is no inner dictionary to read at all.
    /// </summary>
    private Dictionary<int, Dictionary<int, DesignCharacterJobGrade>> _dicDesignCharacterJobGradeByJobGrade;
    private Dictionary<int, DesignCharacterPromotion> _dicDesignCharacterPromotion;
    private Dictionary<int, DesignCharacterUpgradePrice> _dicDesignCharacterUpgradePrice;
    private Dictionary<int, DesignScheduleSeason> _dicDesignScheduleSeason;
    private Dictionary<int, DesignWorld> _dicDesignWorld;
    /// <summary>
    /// Maps an int key to a List of worlds, so one key can yield many DesignWorld records in list
    /// order, while the primary world table above holds only one per key.
    /// </summary>
    private Dictionary<int, List<DesignWorld>> _dicDesignWorldSameGroup;
    private Dictionary<int, Dictionary<int, DesignWorld>> _dicDesignWorldFromExploreType;
    private Dictionary<int, DesignWorldType> _dicDesignWorldType;
    private Dictionary<int, DesignWorldGroup> _dicDesignWorldGroup;
    private Dictionary<int, DesignCharacterGacha> _dicDesignCharacterGacha;
    /// <summary>
    /// Each int key maps to a List of gacha-group entries. The two following fields have the same
    /// shape for monster and item gacha groups, but they are independent dictionaries with
    /// different value types.
    /// </summary>
    private Dictionary<int, List<DesignCharacterGachaGroup>> _dicDesignCharacterGachaGroup;
    private Dictionary<int, List<DesignMonsterGachaGroup>> _dicDesignMonsterGachaGroup;
    private Dictionary<int, List<DesignItemGachaGroup>> _dicDesignItemGachaGroup;
    private Dictionary<int, DesignCharacterRecruit> _dicDesignCharacterRecruit;
    private Dictionary<int, DesignHonor> _dicDesignHonor;
    private Dictionary<int, DesignHonorPoint> _dicDesignHonorPoint;
    private Dictionary<int, DesignIntimacy> _dicDesignIntimacy;
    /// <summary>
    /// One of four List&lt;DesignExplore&gt; fields (item, monster, dungeon, special dungeon). Each
    /// is paired with a two-level dictionary whose innermost values are DesignWorld, not
    /// DesignExplore, so those indexes lead from an int key to worlds.
    /// </summary>
    private List<DesignExplore> _dicDesignExploreItem;
    /// <summary>
    /// Outer int key, then an inner int-keyed dictionary of DesignWorld; the same outer and inner
    /// key types recur in the monster, dungeon and special-dungeon variants below.
    /// </summary>
    private Dictionary<int, Dictionary<int, DesignWorld>> _dicDesignExploreItemFromItemIdToWorldList;
    private List<DesignExplore> _dicDesignExploreMonster;
    private Dictionary<int, Dictionary<int, DesignWorld>> _dicDesignExploreMonsterFromMonsterIdToWorldList;
    private List<DesignExplore> _dicDesignExploreDungeon;
    private Dictionary<int, Dictionary<int, DesignWorld>> _dicDesignExploreDungeonFromDungeonIdToWorldList;
    private List<DesignExplore> _dicDesignExploreSpecialDungeon;
    private Dictionary<int, Dictionary<int, DesignWorld>> _dicDesignExploreSpecialDungeonFromDungeonIdToWorldList;
    private Dictionary<int, DesignItem> _dicDesignItem;
    /// <summary>
    /// Ordered List twin of the int-keyed item dictionary above; it has the same duplicate and scan
    /// properties as the monster list.
    /// </summary>
    private List<DesignItem> _lstDesignItem;
    /// <summary>
    /// Three levels: int, then int, then a List&lt;DesignItem&gt;. A caller needs two successful
    /// dictionary lookups before reaching the list, and that list may itself be empty.
    /// </summary>
    private Dictionary<int, Dictionary<int, List<DesignItem>>> _dicDesignItemFromDetailType;
    /// <summary>
    /// Items indexed by a string key; string matching is exact and case-sensitive, and only one
    /// item can be stored per key string.
    /// </summary>
    private Dictionary<string, DesignItem> _dicDesignItemByName;
    private Dictionary<int, DesignItemGrade> _dicDesignItemGrade;
    /// <summary>
    /// Two int keys lead to one DesignItemType; there is no flat single-key item-type table in this
    /// class.
    /// </summary>
    private Dictionary<int, Dictionary<int, DesignItemType>> _dicDesignItemTypeByType;
    private Dictionary<int, DesignCharacterFunction> _dicDesignCharacterFunction;
    private Dictionary<int, DesignDungeon> _dicDesignDungeon;
    private Dictionary<int, List<DesignDungeon>> _dicDesignDungeonFromAttribute;
    private Dictionary<int, Dictionary<int, DesignDungeon>> _dicDesignDungeonFromResourceType;
    private Dictionary<int, Dictionary<int, DesignDungeon>> _dicDesignDungeonFromRelicType;
    private Dictionary<int, Dictionary<int, DesignDungeon>> _dicDesignDungeonCloseFromItemIdToDungeonList;
    private Dictionary<int, Dictionary<int, DesignDungeon>> _dicDesignDungeonExpeditionFromItemIdToDungeonList;
    private Dictionary<int, DesignDungeonTechTree> _dicDesignDungeonTechTree;
    private Dictionary<int, DesignDungeonGrade> _dicDesignDungeonGrade;
    /// <summary>
    /// Keyed by the nested enum DesignDungeonStat.StatType. An enum value with no entry is simply
    /// absent, and each present value maps to a List of stats.
    /// </summary>
    private Dictionary<DesignDungeonStat.StatType, List<DesignDungeonStat>> _dicDesignDungeonStat;
    private Dictionary<int, DesignDungeonState> _dicDesignDungeonState;
    /// <summary>
    /// Outer and inner int keys lead to a DesignDungeonExtend.
    /// </summary>
    private Dictionary<int, Dictionary<int, DesignDungeonExtend>> _dicDesignDungeonExtend;
    private Dictionary<int, DesignTown> _dicDesignTown;
    /// <summary>
    /// Plain int set to 1 by the constructor rather than left at the default of 0.
    /// </summary>
    private int _lastTownId;
    /// <summary>
    /// Plain int that the constructor sets to 9999999, well inside the int range of 2147483647.
    /// </summary>
    private int _firstAgitId;
    /// <summary>
    /// Groups towns under an int key, as Lists; the primary town table above holds one town per
    /// key.
    /// </summary>
    private Dictionary<int, List<DesignTown>> _dicDesignTownByGrade;
    /// <summary>
    /// Both this limit and the next are mutable ints, not constants. The constructor sets them to 3
    /// and 2, and any code in the class can change them.
    /// </summary>
    private int _maxFacility;
    private int _maxAgitFacility;
    private Dictionary<int, DesignPub> _dicDesignPub;
    private Dictionary<int, DesignFacility> _dicDesignFacility;
    /// <summary>
    /// Outer key is the nested enum DesignFacility.BuildType, inner key an int.
    /// </summary>
    private Dictionary<DesignFacility.BuildType, Dictionary<int, DesignFacility>> _dicDesignFacilityByBuildType;
    private Dictionary<int, Dictionary<int, DesignFacility>> _dicDesignFacilityByGrade;
    private Dictionary<int, Dictionary<int, DesignFacility>> _dicDesignFacilityByProductionType;
    private Dictionary<int, Dictionary<int, DesignFacility>> _dicDesignFacilityFromItemIdToFacilityList;
    private Dictionary<int, DesignFacilityState> _dicDesignFacilityState;
    /// <summary>
    /// List of facility levels beside a Dictionary&lt;int, int&gt; on the next line; the second
    /// maps one int to another, not to a record.
    /// </summary>
    private List<DesignFacilityLevel> _dicDesignFacilityLevel;
    private Dictionary<int, int> _dicDesignFacilityLevelForMaxLevel;
    private Dictionary<int, DesignProduction> _dicDesignProduction;
    private Dictionary<int, List<DesignProduction>> _dicDesignProductionByType;
    private Dictionary<int, Dictionary<int, DesignFacility>> _dicDesignProductionFromItemIdToFacilityList;
    private Dictionary<int, DesignAdventurer> _dicDesignAdventurer;
    /// <summary>
    /// Each int key maps to a List of adventurers, so several DesignAdventurer records can share
    /// one key.
    /// </summary>
    private Dictionary<int, List<DesignAdventurer>> _dicDesignAdventurerEachFacility;
    private Dictionary<int, DesignAttribute> _dicDesignAttribute;
    private Dictionary<int, DesignResourceType> _dicDesignResourceType;
    private Dictionary<int, Dictionary<int, DesignDungeon>> _dicDesignResourceTypeFromItemIdToDungeonList;
    private Dictionary<int, DesignRelicType> _dicDesignRelicType;
    private Dictionary<int, Dictionary<int, DesignDungeon>> _dicDesignRelicTypeFromItemIdToDungeonList;
    /// <summary>
    /// The inner key is a byte, so it only covers 0 to 255. Casting a larger int with an explicit
    /// (byte) cast in an unchecked context wraps around; for example, 256 becomes 0 and 300 becomes
    /// 44, which then address a different entry.
    /// </summary>
    private Dictionary<int, Dictionary<byte, DesignSkill>> _dicDesignSkill;
    private Dictionary<int, DesignFightFunction> _dicDesignFightFunction;
    private Dictionary<int, DesignFightRandomSeed> _dicDesignFightRandomSeed;
    /// <summary>
    /// Holds bare strings in a List. Membership tests with Contains scan the whole list and compare
    /// strings exactly, including case.
    /// </summary>
    private List<string> _dicDesignProhibitedWords;
    private Dictionary<int, DesignMailBox> _dicDesignMailBox;
    private Dictionary<int, DesignRumor> _dicDesignRumor;
    /// <summary>
    /// Keyed by byte, like the ranking-mode dictionary on the next line, so each allows at most 256
    /// distinct keys.
    /// </summary>
    private Dictionary<byte, DesignRumorSchedule> _dicDesignRumorSchedule;
    private Dictionary<byte, DesignRankingMode> _dicDesignRankingMode;
    private Dictionary<int, DesignRankingReward> _dicDesignRankingReward;
    private Dictionary<int, Dictionary<int, DesignRankingReward>> _dicDesignRankingRewardFromItemIdToRankingRewardList;
    private Dictionary<int, DesignShop> _dicDesignShop;
    private Dictionary<int, Dictionary<int, DesignShop>> _dicDesignShopFromItemIdToShopList;
    private Dictionary<int, DesignShopIAP> _dicDesignShopIAP;
    /// <summary>
    /// Outer int key, then a byte key from 0 to 255, leading to one DesignShopMonthly.
    /// </summary>
    private Dictionary<int, Dictionary<byte, DesignShopMonthly>> _dicDesignShopMonthly;
    private Dictionary<int, DesignDungeonEvent> _dicDesignDungeonEvent;
    private Dictionary<int, DesignNation> _dicDesignNation;
    private Dictionary<int, DesignBossMonster> _dicDesignBossMonster;
    private Dictionary<int, Dictionary<int, DesignBossMonster>> _dicDesignBossMonsterFromItemIdToBossList;
    private Dictionary<int, DesignBossMonsterFightMoney> _dicDesignBossMonsterFightMoney;
    private Dictionary<int, DesignGeneralStore> _dicDesignGeneralStore;
    private Dictionary<int, DesignIndustry> _dicDesignIndustry;
    private Dictionary<int, DesignIndustryPromotion> _dicDesignIndustryPromotion;
    private Dictionary<int, DesignSkillEffect> _dicDesignSkillEffect;
    /// <summary>
    /// Two int keys lead to a DesignTutorial, in the same two-level shape as the scenario table
    /// further down.
    /// </summary>
    private Dictionary<int, Dictionary<int, DesignTutorial>> _dicDesignTutorial;
    private Dictionary<int, DesignGuide> _dicDesignGuide;
    private Dictionary<int, DesignMissionGroup> _dicDesignMissionGroup;
    private Dictionary<int, DesignMission> _dicDesignMission;
    private Dictionary<int, Dictionary<int, DesignScenario>> _dicDesignScenario;
    /// <summary>
    /// Values here are Lists of ints, not records. Turning them into records needs another lookup,
    /// and the int list can be empty or repeat a value.
    /// </summary>
    private Dictionary<int, List<int>> _dicDesignScenarioWorld;
    /// <summary>
    /// Same shape as the line above, kept in a separate dictionary.
    /// </summary>
    private Dictionary<int, List<int>> _dicDesignScenarioOtherWorld;
    private Dictionary<int, DesignEssenceProduction> _dicDesignEssenceProduction;
    private Dictionary<int, Dictionary<int, DesignEssenceProduction>> _dicDesignEssenceProductionFromItemIdToEssenceProductionList;
    /// <summary>
    /// Character and monster enchant tables share a shape: an int key, then a byte key from 0 to
    /// 255.
    /// </summary>
    private Dictionary<int, Dictionary<byte, DesignCharacterEnchant>> _dicDesignCharacterEnchant;
    private Dictionary<int, Dictionary<byte, DesignMonsterEnchant>> _dicDesignMonsterEnchant;
    private Dictionary<string, DesignAds> _dicAds;
    /// <summary>
    /// Four levels deep: string, then string, then int, then int, down to a DesignAdsZone. Each
    /// level can miss, so a full lookup needs four successful steps. Both string levels use exact,
    /// case-sensitive matching.
    /// </summary>
    private Dictionary<string, Dictionary<string, Dictionary<int, Dictionary<int, DesignAdsZone>>>> _dicAdsZone;
    /// <summary>
    /// Indexed by string like the ads table above it, with the same key rules.
    /// </summary>
    private Dictionary<string, DesignAchievement> _dicAchievement;
    private Dictionary<int, DesignDimension> _dicDesignDimension;
    private Dictionary<int, Dictionary<int, DesignDimension>> _dicDesignDimensionFromItemIdToDimensionList;
    private Dictionary<int, DesignDimensionAdvantage> _dicDesignDimensionAdvantage;
    /// <summary>
    /// A short, so its range is -32768 to 32767. The constructor sets it to 1. In an unchecked
    /// context, adding 1 to 32767 wraps it to -32768.
    /// </summary>
    private short _lastDiemnsionAdvantageFailCount;
    private Dictionary<int, DesignDimensionEvent> _dicDesignDimensionEvent;
    private Dictionary<int, DesignLoginEvent> _dicDesignLoginEvent;
    private Dictionary<int, DesignUnion> _dicDesignUnion;
    private Dictionary<int, DesignUnionLevel> _dicDesignUnionLevel;
    private Dictionary<int, DesignCube> _dicDesignCube;
    private Dictionary<int, Dictionary<int, DesignCube>> _dicDesignCubeFromItemIdToCubeList;
    private Dictionary<int, DesignWorldCamp> _dicDesignWorldCamp;
    private Dictionary<int, DesignWorldCampLevel> _dicDesignWorldCampLevel;
    /// <summary>
    /// Int key, then a byte level key. The dictionary on the next line stores one byte per int key,
    /// so any value it holds is capped at 255.
    /// </summary>
    private Dictionary<int, Dictionary<byte, DesignItemEnchant>> _dicDesignItemEnchant;
    private Dictionary<int, byte> _maxItemEnchantLevel;
    private Dictionary<int, DesignItemMagic> _dicDesignItemMagic;
    /// <summary>
    /// Another List despite the _dic prefix; finding one range means scanning in insertion order.
    /// </summary>
    private List<DesignItemMagicRange> _dicDesignItemMagicRange;
    /// <summary>
    /// Each int key maps to a List of matching entries.
    /// </summary>
    private Dictionary<int, List<DesignRankingMatching>> _dicDesignRankingMatching;
    /// <summary>
    /// Both event lists keep insertion order and allow duplicates. The randombox field after them
    /// is, despite its name, a Dictionary keyed by int.
    /// </summary>
    private List<DesignMonsterEvent> _designMonsterEventList;
    private List<DesignMonsterEventGroup> _designMonsterEventGroupList;
    private Dictionary<int, DesignRandomboxEvent> _randomboxEventList;
    private Dictionary<int, DesignOtherWorld> _dicDesignOtherWorldList;
    private Dictionary<int, DesignOtherWorldTile> _dicDesignOtherWorldTileList;
    /// <summary>
    /// Groups tiles under an int key as Lists, while the next field nests them in two int-keyed
    /// dictionary levels.
    /// </summary>
    private Dictionary<int, List<DesignOtherWorldTile>> _dicDesignOtherWorldTileListFromWorldId;
    private Dictionary<int, Dictionary<int, DesignOtherWorldTile>> _dicDesignOtherWorldTileListFromGuardPostIdToOtherWorldTileList;
    private Dictionary<int, DesignCity> _designCityList;
    private Dictionary<int, DesignLordLevel> _designLordLevelList;
    private Dictionary<int, DesignGuardPost> _designGuardPostList;
    private Dictionary<int, Dictionary<int, DesignGuardPost>> _designGuardPostListFromItemIdToGuardPostList;
    /// <summary>
    /// The inner key is a short, from -32768 to 32767, leading to a DesignGuardPostLevel.
    /// </summary>
    private Dictionary<int, Dictionary<short, DesignGuardPostLevel>> _designGuardPostLevelList;
    private Dictionary<int, DesignGuardPostType> _designGuardPostTypeList;
    private Dictionary<int, DesignFort> _designFortList;
    /// <summary>
    /// Fort records are indexed two ways through separate nested dictionaries, this one and the
    /// next, both with int outer and inner keys.
    /// </summary>
    private Dictionary<int, Dictionary<int, DesignFort>> _designFortFromItemIdToFortList;
    private Dictionary<int, Dictionary<int, DesignFort>> _designFortFromMonsterIdToFortList;
    private Dictionary<int, DesignMonsterParty> _designMonsterPartyList;
    private Dictionary<int, DesignNewEssenceProduction> _dicNewEssenceProduction;
    private Dictionary<int, Dictionary<int, DesignNewEssenceProduction>> _dicNewEssenceProductionFromItemIdToNewEssenceProductionList;
    /// <summary>
    /// Outer key is the enum DesignOtherWorld.WorldID, followed by two byte levels, so reaching one
    /// DesignHonorVestiture takes three lookups.
    /// </summary>
    private Dictionary<DesignOtherWorld.WorldID, Dictionary<byte, Dictionary<byte, DesignHonorVestiture>>> _dicDesignHonorVestiture;
    /// <summary>
    /// Same value type as the world camp level dictionary above but a separate instance; writes to
    /// one are not seen through the other.
    /// </summary>
    private Dictionary<int, DesignWorldCampLevel> _dicDesignWorldCampLevel_old;
    private Dictionary<int, DesignAgitColors> _designAgitColors;
    /// <summary>
    /// These three ints all start at 99999999 in the constructor.
    /// </summary>
    private int _firstAgitColorLook;
    private int _firstAgitColorPattern;
    private int _firstAgitColorCOA;
    private Dictionary<int, DesignAgitFacility> _designAgitFacility;
    /// <summary>
    /// Public string-to-string map, as is the next field; outside code can read, change or replace
    /// either one directly.
    /// </summary>
    public Dictionary<string, string> _designAdjustFirstTimeExperience;
    public Dictionary<string, string> _designAdjustRetention;

    /// <summary>
    /// Assigns every field declared above, in declaration order, and takes no arguments. Each step
    /// either creates a new empty collection or stores a constant, and no step reads another field,
    /// so the order of these assignments has no effect on the result. Nothing is loaded here; the
    /// instance starts out empty.
    /// </summary>
    public TableManager()
    {
        // Every collection below is a fresh object per instance, so two TableManager instances
        // never share a list or dictionary created here.
        this._tableLoadList = new List<TableManager.TableLoadDelegate>();
        this._dicDesignCommonLanguage = new Dictionary<int, DesignLanguage>();
        this._dicDesignGameConfig = new Dictionary<string, DesignGameConfig>();
        this._lstGuildVote = new List<DesignGuildVote>();
        this._dicDesignLanguage = new Dictionary<int, DesignLanguage>();
        this._dicDesignLanguageKey = new Dictionary<string, DesignLanguage>();
        this._dicDesignMonster = new Dictionary<int, DesignMonster>();
        this._lstDesignMonster = new List<DesignMonster>();
        this._dicDesignMonsterFromAttribute = new Dictionary<int, List<DesignMonster>>();
        this._dicDesignMonsterFromItemIdToMonsterList = new Dictionary<int, Dictionary<int, DesignMonster>>();
        this._dicDesignMonsterCondition = new Dictionary<int, DesignMonsterCondition>();
        this._dicDesignMonsterConditionPenalty = new Dictionary<int, DesignMonsterConditionPenalty>();
        this._dicDesignMonsterConditionFeedback = new List<DesignMonsterConditionFeedback>();
        this._dicDesignMonsterNature = new Dictionary<int, DesignMonsterNature>();
        this._dicDesignMonsterSize = new Dictionary<int, DesignMonsterSize>();
        this._dicDesignMonsterType = new Dictionary<int, DesignMonsterType>();
        this._dicDesignMonsterGrade = new Dictionary<int, DesignMonsterGrade>();
        this._dicDesignCamp = new Dictionary<int, DesignCamp>();
        this._dicDesignCharacter = new Dictionary<int, DesignCharacter>();
        this._dicDesignCharacterCombine = new Dictionary<int, DesignCharacterCombine>();
        this._dicDesignCharacterGrade = new Dictionary<int, DesignCharacterGrade>();
        this._dicDesignCharacterJob = new Dictionary<int, DesignCharacterJob>();
        this._dicDesignCharacterJobGrade = new List<DesignCharacterJobGrade>();
        this._dicDesignCharacterJobGradeByJobGrade = new Dictionary<int, Dictionary<int, DesignCharacterJobGrade>>();
        this._dicDesignCharacterPromotion = new Dictionary<int, DesignCharacterPromotion>();
        this._dicDesignCharacterUpgradePrice = new Dictionary<int, DesignCharacterUpgradePrice>();
        this._dicDesignScheduleSeason = new Dictionary<int, DesignScheduleSeason>();
        this._dicDesignWorld = new Dictionary<int, DesignWorld>();
        this._dicDesignWorldSameGroup = new Dictionary<int, List<DesignWorld>>();
        this._dicDesignWorldFromExploreType = new Dictionary<int, Dictionary<int, DesignWorld>>();
        this._dicDesignWorldType = new Dictionary<int, DesignWorldType>();
        this._dicDesignWorldGroup = new Dictionary<int, DesignWorldGroup>();
        this._dicDesignCharacterGacha = new Dictionary<int, DesignCharacterGacha>();
        this._dicDesignCharacterGachaGroup = new Dictionary<int, List<DesignCharacterGachaGroup>>();
        this._dicDesignMonsterGachaGroup = new Dictionary<int, List<DesignMonsterGachaGroup>>();
        this._dicDesignItemGachaGroup = new Dictionary<int, List<DesignItemGachaGroup>>();
        this._dicDesignCharacterRecruit = new Dictionary<int, DesignCharacterRecruit>();
        this._dicDesignHonor = new Dictionary<int, DesignHonor>();
        this._dicDesignHonorPoint = new Dictionary<int, DesignHonorPoint>();
        this._dicDesignIntimacy = new Dictionary<int, DesignIntimacy>();
        this._dicDesignExploreItem = new List<DesignExplore>();
        this._dicDesignExploreItemFromItemIdToWorldList = new Dictionary<int, Dictionary<int, DesignWorld>>();
        this._dicDesignExploreMonster = new List<DesignExplore>();
        this._dicDesignExploreMonsterFromMonsterIdToWorldList = new Dictionary<int, Dictionary<int, DesignWorld>>();
        this._dicDesignExploreDungeon = new List<DesignExplore>();
        this._dicDesignExploreDungeonFromDungeonIdToWorldList = new Dictionary<int, Dictionary<int, DesignWorld>>();
        this._dicDesignExploreSpecialDungeon = new List<DesignExplore>();
        this._dicDesignExploreSpecialDungeonFromDungeonIdToWorldList = new Dictionary<int, Dictionary<int, DesignWorld>>();
        this._dicDesignItem = new Dictionary<int, DesignItem>();
        this._lstDesignItem = new List<DesignItem>();
        this._dicDesignItemFromDetailType = new Dictionary<int, Dictionary<int, List<DesignItem>>>();
        this._dicDesignItemByName = new Dictionary<string, DesignItem>();
        this._dicDesignItemGrade = new Dictionary<int, DesignItemGrade>();
        this._dicDesignItemTypeByType = new Dictionary<int, Dictionary<int, DesignItemType>>();
        this._dicDesignCharacterFunction = new Dictionary<int, DesignCharacterFunction>();
        this._dicDesignDungeon = new Dictionary<int, DesignDungeon>();
        this._dicDesignDungeonFromAttribute = new Dictionary<int, List<DesignDungeon>>();
        this._dicDesignDungeonFromResourceType = new Dictionary<int, Dictionary<int, DesignDungeon>>();
        this._dicDesignDungeonFromRelicType = new Dictionary<int, Dictionary<int, DesignDungeon>>();
        this._dicDesignDungeonCloseFromItemIdToDungeonList = new Dictionary<int, Dictionary<int, DesignDungeon>>();
        this._dicDesignDungeonExpeditionFromItemIdToDungeonList = new Dictionary<int, Dictionary<int, DesignDungeon>>();
        this._dicDesignDungeonTechTree = new Dictionary<int, DesignDungeonTechTree>();
        this._dicDesignDungeonGrade = new Dictionary<int, DesignDungeonGrade>();
        this._dicDesignDungeonStat = new Dictionary<DesignDungeonStat.StatType, List<DesignDungeonStat>>();
        this._dicDesignDungeonState = new Dictionary<int, DesignDungeonState>();
        this._dicDesignDungeonExtend = new Dictionary<int, Dictionary<int, DesignDungeonExtend>>();
        this._dicDesignTown = new Dictionary<int, DesignTown>();
        // Non-zero start: code that reads this before anything updates it sees 1, not 0.
        this._lastTownId = 1;
        this._firstAgitId = 9999999;
        this._dicDesignTownByGrade = new Dictionary<int, List<DesignTown>>();
        // Both facility limits get fixed starting numbers here, 3 for this field and 2 for the
        // next.
        this._maxFacility = 3;
        this._maxAgitFacility = 2;
        this._dicDesignPub = new Dictionary<int, DesignPub>();
        this._dicDesignFacility = new Dictionary<int, DesignFacility>();
        this._dicDesignFacilityByBuildType = new Dictionary<DesignFacility.BuildType, Dictionary<int, DesignFacility>>();
        this._dicDesignFacilityByGrade = new Dictionary<int, Dictionary<int, DesignFacility>>();
        this._dicDesignFacilityByProductionType = new Dictionary<int, Dictionary<int, DesignFacility>>();
        this._dicDesignFacilityFromItemIdToFacilityList = new Dictionary<int, Dictionary<int, DesignFacility>>();
        this._dicDesignFacilityState = new Dictionary<int, DesignFacilityState>();
        this._dicDesignFacilityLevel = new List<DesignFacilityLevel>();
        this._dicDesignFacilityLevelForMaxLevel = new Dictionary<int, int>();
        this._dicDesignProduction = new Dictionary<int, DesignProduction>();
        this._dicDesignProductionByType = new Dictionary<int, List<DesignProduction>>();
        this._dicDesignProductionFromItemIdToFacilityList = new Dictionary<int, Dictionary<int, DesignFacility>>();
        this._dicDesignAdventurer = new Dictionary<int, DesignAdventurer>();
        this._dicDesignAdventurerEachFacility = new Dictionary<int, List<DesignAdventurer>>();
        this._dicDesignAttribute = new Dictionary<int, DesignAttribute>();
        this._dicDesignResourceType = new Dictionary<int, DesignResourceType>();
        this._dicDesignResourceTypeFromItemIdToDungeonList = new Dictionary<int, Dictionary<int, DesignDungeon>>();
        this._dicDesignRelicType = new Dictionary<int, DesignRelicType>();
        this._dicDesignRelicTypeFromItemIdToDungeonList = new Dictionary<int, Dictionary<int, DesignDungeon>>();
        this._dicDesignSkill = new Dictionary<int, Dictionary<byte, DesignSkill>>();
        this._dicDesignFightFunction = new Dictionary<int, DesignFightFunction>();
        this._dicDesignFightRandomSeed = new Dictionary<int, DesignFightRandomSeed>();
        this._dicDesignProhibitedWords = new List<string>();
        this._dicDesignMailBox = new Dictionary<int, DesignMailBox>();
        this._dicDesignRumor = new Dictionary<int, DesignRumor>();
        this._dicDesignRumorSchedule = new Dictionary<byte, DesignRumorSchedule>();
        this._dicDesignRankingMode = new Dictionary<byte, DesignRankingMode>();
        this._dicDesignRankingReward = new Dictionary<int, DesignRankingReward>();
        this._dicDesignRankingRewardFromItemIdToRankingRewardList = new Dictionary<int, Dictionary<int, DesignRankingReward>>();
        this._dicDesignShop = new Dictionary<int, DesignShop>();
        this._dicDesignShopFromItemIdToShopList = new Dictionary<int, Dictionary<int, DesignShop>>();
        this._dicDesignShopIAP = new Dictionary<int, DesignShopIAP>();
        this._dicDesignShopMonthly = new Dictionary<int, Dictionary<byte, DesignShopMonthly>>();
        this._dicDesignDungeonEvent = new Dictionary<int, DesignDungeonEvent>();
        this._dicDesignNation = new Dictionary<int, DesignNation>();
        this._dicDesignBossMonster = new Dictionary<int, DesignBossMonster>();
        this._dicDesignBossMonsterFromItemIdToBossList = new Dictionary<int, Dictionary<int, DesignBossMonster>>();
        this._dicDesignBossMonsterFightMoney = new Dictionary<int, DesignBossMonsterFightMoney>();
        this._dicDesignGeneralStore = new Dictionary<int, DesignGeneralStore>();
        this._dicDesignIndustry = new Dictionary<int, DesignIndustry>();
        this._dicDesignIndustryPromotion = new Dictionary<int, DesignIndustryPromotion>();
        this._dicDesignSkillEffect = new Dictionary<int, DesignSkillEffect>();
        this._dicDesignTutorial = new Dictionary<int, Dictionary<int, DesignTutorial>>();
        this._dicDesignGuide = new Dictionary<int, DesignGuide>();
        this._dicDesignMissionGroup = new Dictionary<int, DesignMissionGroup>();
        this._dicDesignMission = new Dictionary<int, DesignMission>();
        this._dicDesignScenario = new Dictionary<int, Dictionary<int, DesignScenario>>();
        this._dicDesignScenarioWorld = new Dictionary<int, List<int>>();
        this._dicDesignScenarioOtherWorld = new Dictionary<int, List<int>>();
        this._dicDesignEssenceProduction = new Dictionary<int, DesignEssenceProduction>();
        this._dicDesignEssenceProductionFromItemIdToEssenceProductionList = new Dictionary<int, Dictionary<int, DesignEssenceProduction>>();
        this._dicDesignCharacterEnchant = new Dictionary<int, Dictionary<byte, DesignCharacterEnchant>>();
        this._dicDesignMonsterEnchant = new Dictionary<int, Dictionary<byte, DesignMonsterEnchant>>();
        this._dicAds = new Dictionary<string, DesignAds>();
        this._dicAdsZone = new Dictionary<string, Dictionary<string, Dictionary<int, Dictionary<int, DesignAdsZone>>>>();
        this._dicAchievement = new Dictionary<string, DesignAchievement>();
        this._dicDesignDimension = new Dictionary<int, DesignDimension>();
        this._dicDesignDimensionFromItemIdToDimensionList = new Dictionary<int, Dictionary<int, DesignDimension>>();
        this._dicDesignDimensionAdvantage = new Dictionary<int, DesignDimensionAdvantage>();
        // The literal 1 fits the short field without a cast because it is a constant within the
        // short range.
        this._lastDiemnsionAdvantageFailCount = 1;
        this._dicDesignDimensionEvent = new Dictionary<int, DesignDimensionEvent>();
        this._dicDesignLoginEvent = new Dictionary<int, DesignLoginEvent>();
        this._dicDesignUnion = new Dictionary<int, DesignUnion>();
        this._dicDesignUnionLevel = new Dictionary<int, DesignUnionLevel>();
        this._dicDesignCube = new Dictionary<int, DesignCube>();
        this._dicDesignCubeFromItemIdToCubeList = new Dictionary<int, Dictionary<int, DesignCube>>();
        this._dicDesignWorldCamp = new Dictionary<int, DesignWorldCamp>();
        this._dicDesignWorldCampLevel = new Dictionary<int, DesignWorldCampLevel>();
        this._dicDesignItemEnchant = new Dictionary<int, Dictionary<byte, DesignItemEnchant>>();
        this._maxItemEnchantLevel = new Dictionary<int, byte>();
        this._dicDesignItemMagic = new Dictionary<int, DesignItemMagic>();
        this._dicDesignItemMagicRange = new List<DesignItemMagicRange>();
        this._dicDesignRankingMatching = new Dictionary<int, List<DesignRankingMatching>>();
        this._designMonsterEventList = new List<DesignMonsterEvent>();
        this._designMonsterEventGroupList = new List<DesignMonsterEventGroup>();
        this._randomboxEventList = new Dictionary<int, DesignRandomboxEvent>();
        this._dicDesignOtherWorldList = new Dictionary<int, DesignOtherWorld>();
        this._dicDesignOtherWorldTileList = new Dictionary<int, DesignOtherWorldTile>();
        this._dicDesignOtherWorldTileListFromWorldId = new Dictionary<int, List<DesignOtherWorldTile>>();
        this._dicDesignOtherWorldTileListFromGuardPostIdToOtherWorldTileList = new Dictionary<int, Dictionary<int, DesignOtherWorldTile>>();
        this._designCityList = new Dictionary<int, DesignCity>();
        this._designLordLevelList = new Dictionary<int, DesignLordLevel>();
        this._designGuardPostList = new Dictionary<int, DesignGuardPost>();
        this._designGuardPostListFromItemIdToGuardPostList = new Dictionary<int, Dictionary<int, DesignGuardPost>>();
        this._designGuardPostLevelList = new Dictionary<int, Dictionary<short, DesignGuardPostLevel>>();
        this._designGuardPostTypeList = new Dictionary<int, DesignGuardPostType>();
        this._designFortList = new Dictionary<int, DesignFort>();
        this._designFortFromItemIdToFortList = new Dictionary<int, Dictionary<int, DesignFort>>();
        this._designFortFromMonsterIdToFortList = new Dictionary<int, Dictionary<int, DesignFort>>();
        this._designMonsterPartyList = new Dictionary<int, DesignMonsterParty>();
        this._dicNewEssenceProduction = new Dictionary<int, DesignNewEssenceProduction>();
        this._dicNewEssenceProductionFromItemIdToNewEssenceProductionList = new Dictionary<int, Dictionary<int, DesignNewEssenceProduction>>();
        this._dicDesignHonorVestiture = new Dictionary<DesignOtherWorld.WorldID, Dictionary<byte, Dictionary<byte, DesignHonorVestiture>>>();
        // Creates a second, distinct dictionary of the same type as the world camp level table
        // assigned earlier.
        this._dicDesignWorldCampLevel_old = new Dictionary<int, DesignWorldCampLevel>();
        this._designAgitColors = new Dictionary<int, DesignAgitColors>();
        // The three colour fields below get the same starting number.
        this._firstAgitColorLook = 99999999;
        this._firstAgitColorPattern = 99999999;
        this._firstAgitColorCOA = 99999999;
        this._designAgitFacility = new Dictionary<int, DesignAgitFacility>();
        // Both public string maps start empty; until something adds entries, a lookup by indexer
        // throws KeyNotFoundException.
        this._designAdjustFirstTimeExperience = new Dictionary<string, string>();
        this._designAdjustRetention = new Dictionary<string, string>();
    }
}
