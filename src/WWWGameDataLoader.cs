/*
 * Queues the full set of game data requests in one fixed order, each added as a new component on
 * this loader's GameObject, then hands the list to the base loader.
 */
using System.Linq;
using UnityEngine;

public class WWWGameDataLoader : WWWLoader
{
    public WWWGameDataLoader()
    { }
    /// <summary>
    /// Adds the loader to WebConnector's loader list once; the Contains check keeps repeated Awake
    /// calls from adding a duplicate.
    /// </summary>
    void Awake()
    {
        if (WebConnector.Instance._WWWLoader.Contains(this) == false)
            WebConnector.Instance._WWWLoader.Add(this);
    }

    public override void Init()
    {
        this.AddData();

        base.Init();
    }

    /// <summary>
    /// Rebuilds the list on each call, with requests in the same order every time: options,
    /// tutorial and scenario, inventory, world and town, shop, events and other user state. Clear
    /// only empties the list, so components added by an earlier call stay on the GameObject.
    /// </summary>
    public override void AddData()
    {
        _LoadDataList.Clear();

        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetPopularMonster>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWSchedule>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetOption>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetTutorial>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetGuide>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetScenario>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetMission>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetRumor>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetCharacter>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetItem>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetMonster>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetWorld>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetDungeon>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetTown>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetPub>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetMonthly>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetStorage>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetPvpMyRank>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetDungeonEvent>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetGeneralStore>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetIndustry>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetGachaCharacterFreeTime>());

        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetAds>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetShopBuyCount>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetTID>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetLoginEvent>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetUnion>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetDimensionCube>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetTicketWorldCamp>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetUserOption>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetDungeonCloseAds>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetMonsterEvent>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWEventRandomboxOpenList>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetCityInfo>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetGuardpost>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetRegistration>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetNewEssence>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWExpeditionQuickSettingGet>());

        _LoadDataList.Add(base.gameObject.AddComponent<WWWEnchantItemFailList>());
        _LoadDataList.Add(base.gameObject.AddComponent<WWWGetSuppressor>());

    }
}
