/*
 * Builds the camp tab of the search report: a scroll grid holds one hidden row per world, and
 * Refresh fills in the rows that have camp report data. Init picks the row keys from the stored
 * camp reports when any exist, and otherwise from the inventory's completed world camps. Refresh
 * throws those rows away and rebuilds them from the report data only. It then calls
 * AddReportResultItem for each report, which finds its row by the camp's world ID, shows it and
 * adds one item card per result. Init must run before Refresh, because both use the prefabs and
 * grid found there.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace SearchReportView
{
    class ReportCampView : ReportView
    {
        private GameObject _prefabReportItem;
        private GameObject _prefabItemCard;
        private UIScrollView _scrollView;
        private UIGrid _grid;

        private List<WorldCamp> _reportWorldCamp;
        /// <summary>
        /// Row objects keyed by world ID. AddReportResultItem looks a report's row up here, so a
        /// report whose world has no key gets no visible row.
        /// </summary>
        private Dictionary<int, GameObject> _reportObjectList = new Dictionary<int, GameObject>();

        public override void Init(string name, Transform tap, Transform root, PopupBase parentForm)
        {
            base.Init(name, tap, root, parentForm);

            _reportWorldCamp = Global.Instance.GetInventory().GetCompleteWorldCampList();

            _prefabReportItem = ResManager.GetObject("Prefab/Object/", "Prefab_SearchReportCampItem");
            _prefabItemCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

            _scrollView = root.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();


            if (Global.Instance._searchReportDataManager.CountCampReport > 0)
            {
                var iter = Global.Instance._searchReportDataManager._campReportDataList;
                foreach (var element in iter)
                {
                    GameObject reportItem = NGUITools.AddChild(_grid.gameObject, _prefabReportItem);
                    reportItem.name = "World " + element.Key + " Report";
                    // Rows start hidden, and only AddReportResultItem turns one on, so a row with
                    // no matching report stays invisible.
                    reportItem.SetActive(false);

                    _reportObjectList.Add(element.Key, reportItem);
                }
            }
            else
            {
                // Dictionary.Add throws on a repeated key, so two completed camps with the same
                // _worldId would stop Init here.
                foreach (WorldCamp worldCamp in _reportWorldCamp)
                {
                    GameObject reportItem = NGUITools.AddChild(_grid.gameObject, _prefabReportItem);
                    reportItem.name = "World " + worldCamp._worldId + " Report";
                    reportItem.SetActive(false);

                    _reportObjectList.Add(worldCamp._worldId, reportItem);
                }
            }   // if~else
        }   // public override void Init(string name, Transform tap, Transform root, PopupBase parentForm)

        public override void Refresh()
        {
            // With no camp reports, the rows built by Init are left as they are.
            if (Global.Instance._searchReportDataManager.CountCampReport == 0)
                return;

            // The lookup and the grid's children are reset together, so no old row from Init or an
            // earlier Refresh can still be matched.
            _reportObjectList.Clear();
            Util.RemoveChild(_grid.transform, true);

            var iter = Global.Instance._searchReportDataManager._campReportDataList;
            foreach (var element in iter)
            {
                GameObject reportItem = NGUITools.AddChild(_grid.gameObject, _prefabReportItem);
                reportItem.name = "World " + element.Key + " Report";
                reportItem.SetActive(false);

                _reportObjectList.Add(element.Key, reportItem);
            }


            SearchReportDataManager _searchReportDataManager = Global.Instance._searchReportDataManager;
            var iter2 = _searchReportDataManager._campReportDataList;
            foreach (var element in iter2)
            {
                ReportWorldCamp2ParamOutput outputParam = element.Value;

                // Matching is by outputParam._camp._worldId, not by the dictionary key: a report
                // filed under key 5 whose camp is in world 5 fills the row named "World 5 Report".
                GameObject reportItem = AddReportResultItem(outputParam);
                if (null == reportItem)
                    continue;
            }

            // Reposition runs once, after every row has its final active state.
            _grid.Reposition();
        }


        public GameObject AddReportResultItem(ReportWorldCamp2ParamOutput outputParam)
        {
            UILabel label = null;

            GameObject reportObj = null;
            if (false == _reportObjectList.TryGetValue(outputParam._camp._worldId, out reportObj))
                return null;


            DesignWorld worldDesign = TableManager.Instance.GetWorld(outputParam._camp._worldId);
            DesignWorldCamp campDesign = TableManager.Instance.GetDesignWorldCamp(outputParam._camp._campId);
            reportObj.SetActive(true);


            label = reportObj.transform.Find("LocationLabel").GetComponent<UILabel>();
            // The label reads "world name - camp name", and then string table entry 51268,
            // formatted with the result count, is appended.
            label.text = string.Format("{0} - {1}", TableManager.String(worldDesign._name), TableManager.String(campDesign._name));
            label.text += string.Format(TableManager.String(51268), outputParam._resultCount);


            UIGrid itemGrid = reportObj.transform.Find("ItemPosition").Find("Grid").GetComponent<UIGrid>();

            foreach (ItemReportTownPramOutPutData temp in outputParam._resultItemList)
            {
                GameObject itemCard = NGUITools.AddChild(itemGrid.gameObject, _prefabItemCard);

                ItemCard card2 = itemCard.GetComponent<ItemCard>();

                Item item = new Item();
                item._designId = temp._designId;
                item._count = temp._count;
                // Every result card is built with _isCondition set to true; only the design ID,
                // count and rumor flag come from the report.
                item._isCondition = true;
                item._isRumor = temp._isRumor;

                card2.setCard(item, BaseCard.CardType.Item_Explore);
            }
            itemGrid.Reposition();

            return null;
        }
    }
}
