/*
 * Lists event random boxes for a check time, each with a cooldown and a preview of its rewards.
 * InitPopup adds one button per box named by its id, and stores each box's "select" highlight in
 * _selectList. It then selects the first box, fills the labels, and lets Update refresh them about
 * once a second. UpdateBox measures the time since the most recent recorded open, capped at one
 * day, stores it in _distTime, and labels each box as opened, waiting or ready. Message checks an
 * open against that state and then sends a free open request or, for a moonstone-priced box, shows
 * a purchase popup; OpenCash sends the cash open request for the selected box.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupEventBox : PopupBase
{
   DateTime _checkTime;

   /// <summary>
   /// Box table rows keyed by box id; UpdateBox and Message match these keys against
   /// _randomboxEventOpenList.
   /// </summary>
   Dictionary<int, DesignRandomboxEvent> _list = new Dictionary<int, DesignRandomboxEvent>();

   UIScrollView _scrollView = null;
   UIGrid _grid = null;

   ItemCardToolTip _itemToolTip;

   UILabel _label = null;

   /// <summary>
   /// Maps a box id to its "select" highlight child. UpdateBox reaches that box's Icon, AfterIcon
   /// and Label through this child's parent.
   /// </summary>
   Dictionary<int, GameObject> _selectList = new Dictionary<int, GameObject>();

   CheckConsumeRandomboxEvent _checkConsume;

   GameObject _normalBoxOpen = null;
   GameObject _cashBoxOpen = null;

   UILabel _cashLabel = null;

   /// <summary>
   /// Update does nothing until InitPopup has finished.
   /// </summary>
   bool _isInit = false;

   int _remainCount = 0;
   /// <summary>
   /// Elapsed time from the last UpdateBox call. Message compares each box's _coolTime in minutes
   /// against it, so it can be up to about a second old.
   /// </summary>
   TimeSpan _distTime;

   /// <summary>
   /// 0 means no box is selected, and both open handlers in Message return at once.
   /// </summary>
   int _lastId = 0;

   /// <summary>
   /// -1 marks the first Update, which always refreshes.
   /// </summary>
   int prevSeconds = -1;

   public void InitPopup(DateTime checkTime)
   {
      _checkTime = checkTime;

      _list = TableManager.Instance.getBoxEvent(_checkTime);

      UIScrollView boxScrollView = transform.FindChild("BoxScrollView").GetComponent<UIScrollView>();
      UIGrid boxGrid = boxScrollView.transform.FindChild("Grid").GetComponent<UIGrid>();

      GameObject eventBox = ResManager.GetObject("Prefab/Object/", "Prefab_EventBox");

      // The first id in the dictionary's enumeration order becomes the initial selection. With an
      // empty list it stays 0, and SelectBox(0) returns without selecting.
      int selectFirst = 0;
      foreach (KeyValuePair<int, DesignRandomboxEvent> pair in _list)
      {
         GameObject boxObj = NGUITools.AddChild(boxGrid.gameObject, eventBox);
         // The id as name lets Message parse it back from the clicked Icon's parent.
         boxObj.gameObject.name = string.Format("{0}", pair.Value._id);

         UILabel label = boxObj.transform.FindChild("Label").GetComponent<UILabel>();
         // Left empty here; UpdateBox fills it.
         label.text = string.Empty;
         
         _selectList.Add(pair.Value._id, boxObj.transform.FindChild("select").gameObject);

         SceneDirector.BuildButtonMessage(boxObj, this, "Message");

         if (selectFirst == 0)
         {
            selectFirst = pair.Value._id;
         }
      }

      boxGrid.Reposition();

      boxScrollView.ResetPosition();

      _scrollView = transform.FindChild("RewardScrollView").GetComponent<UIScrollView>();
      _grid = _scrollView.transform.FindChild("Grid").GetComponent<UIGrid>();

      _itemToolTip = gameObject.AddComponent<ItemCardToolTip>();
      // Raises the tooltip's panel depth by the popup panel's depth plus 5, so it draws above this
      // popup.
      _itemToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 5;

      _label = transform.FindChild("BoxCountLabel").GetComponent<UILabel>();

      _checkConsume = transform.FindChild("Condition").FindChild("ConsumeCondition").GetComponent<CheckConsumeRandomboxEvent>();

      _normalBoxOpen = transform.Find("BoxOpen").gameObject;
      _cashBoxOpen = transform.Find("NoResource").gameObject;

      _cashLabel = _cashBoxOpen.transform.Find("MoonstoneOpen").Find("Label").GetComponent<UILabel>();

      // SelectBox needs _grid, _scrollView, _checkConsume, both open buttons and _cashLabel found
      // first. UpdateBox then fills the labels before Update starts.
      SelectBox(selectFirst);
      
      UpdateBox();

      _isInit = true;
   }

   void Update()
   {
      if (!_isInit) return;

      // Refreshes at most once per whole second of Time.time. Example: with prevSeconds at 12, a
      // time of 12.9 skips and 13.1 refreshes.
      if (prevSeconds == -1 || 1 <= (int)Math.Truncate(Time.time) - prevSeconds)
      {
         prevSeconds = (int)Math.Truncate(Time.time);
      }
      else
      {
         return;
      }

      UpdateBox();
   }

   public void UpdateBox()
   {
      // Time is taken as UTC plus 9 hours, starting one day back. If there are no opens, or only
      // older ones, the elapsed time is 24 hours.
      DateTime lastDate = DateTime.UtcNow.AddHours(9).AddDays(-1);

      foreach (KeyValuePair<int, DesignRandomboxEvent> pair in _list)
      {
         if (!Global.Instance._GameData._randomboxEventOpenList.ContainsKey(pair.Key))
            continue;

         RandomboxEventPramOutPutData _randomboxEventOpenData;
         Global.Instance._GameData._randomboxEventOpenList.TryGetValue(pair.Key, out _randomboxEventOpenData);

         // The latest open time among opened boxes wins. Example: an open 30 minutes ago gives an
         // elapsed time of 30 minutes for every box.
         if (lastDate < _randomboxEventOpenData._openTime)
         {
            lastDate = _randomboxEventOpenData._openTime;
         }
      }

      DateTime now = DateTime.UtcNow.AddHours(9);

      TimeSpan dist = now - lastDate;

      _distTime = dist;

      int openCount = 0;
      foreach (KeyValuePair<int, DesignRandomboxEvent> pair in _list)
      {
         bool isOpen = false;

         if (Global.Instance._GameData._randomboxEventOpenList.ContainsKey(pair.Key))
         {
            ++openCount;
            isOpen = true;
         }

         GameObject boxSelect;
         _selectList.TryGetValue(pair.Key, out boxSelect);

         // Relies on _selectList holding every key of _list, which InitPopup ensures.
         UILabel label = boxSelect.transform.parent.FindChild("Label").GetComponent<UILabel>();

         if (isOpen)
         {  
            boxSelect.transform.parent.Find("Icon").gameObject.SetActive(false);
            boxSelect.transform.parent.Find("AfterIcon").gameObject.SetActive(true);
            label.text = string.Format(TableManager.String(100309));
         }
         else
         {
            boxSelect.transform.parent.Find("Icon").gameObject.SetActive(true);
            boxSelect.transform.parent.Find("AfterIcon").gameObject.SetActive(false);

            // Example: _coolTime 60 with 45.5 minutes elapsed shows 14. Under a minute left shows
            // 1 because of Math.Max.
            if (pair.Value._coolTime > dist.TotalMinutes)
            {
               label.text = string.Format(TableManager.String(100310), Math.Max(1, (int)(pair.Value._coolTime - dist.TotalMinutes)));
            }
            else
            {
               label.text = string.Format(TableManager.String(100308));
            }
         }
      }

      // Remaining is the count of boxes not yet opened; the label shows it over the total.
      _remainCount = Math.Max(0, _list.Count - openCount);

      _label.text = string.Format(TableManager.String(100306), _remainCount, _list.Count);
   }

   public override void Message(UIButton btn)
   {
      // 닫기
      if (btn.gameObject.name.Equals("No") ||
          btn.gameObject.name.Equals("Close"))
      {
         // After closing, a storage count request is sent.
         PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
         // 즉시 갱신
         WWWGetStorageCount www = WebConnector.Instance.Add<WWWGetStorageCount>();
         www.Req();
      }
      else if (btn.gameObject.name.Equals("Icon"))
      {
         // The clicked Icon's parent is named by box id.
         int boxId = int.Parse(btn.transform.parent.name);

         SelectBox(boxId);
      }
      else if (btn.gameObject.name.Equals("BoxOpen"))
      {
         // Both open paths reject in the same order: no selection, box already opened (53675),
         // then a missing row or an unfinished cooldown by _distTime (53676).
         if (0 >= _lastId) return;

         if(Global.Instance._GameData._randomboxEventOpenList.ContainsKey(_lastId))
         {
            InstanceMsg.Instance.AddMsg(53675, InstanceMsg.Position.Top);
            return;
         }

         DesignRandomboxEvent randomBoxEvent = TableManager.Instance.getBoxEvent(_lastId);

         // The row is looked up again by id from TableManager, not from _list.
         if (randomBoxEvent == null || randomBoxEvent._coolTime > _distTime.TotalMinutes)
         {
            InstanceMsg.Instance.AddMsg(53676, InstanceMsg.Position.Top);
            return;
         }

         // Only the free path checks consumption, through the checker that SelectBox set up for
         // _lastId.
         if (_checkConsume.check() != CheckConsume.eResult.result_Completed)
         {
            InstanceMsg.Instance.AddMsg(53503, InstanceMsg.Position.Top);
            return;
         }

         // Sends _isCashOpen false with the clicked button; OpenCash sends the same fields with
         // true and no button.
         WWWEventRandomboxOpen www = WebConnector.Instance.Add<WWWEventRandomboxOpen>();
         www._inputParam._checkTime = _checkTime;
         www._inputParam._checkTimeDouble = Util.gettimeof64bit(_checkTime);
         www._inputParam._boxId = _lastId;
         www._inputParam._isCashOpen = false;
         www._reqButton = btn;
         www.Req();
      }
      else if (btn.gameObject.name.Equals("MoonstoneOpen"))
      {
         if (0 >= _lastId) return;

         if (Global.Instance._GameData._randomboxEventOpenList.ContainsKey(_lastId))
         {
            InstanceMsg.Instance.AddMsg(53675, InstanceMsg.Position.Top);
            return;
         }

         DesignRandomboxEvent randomBoxEvent = TableManager.Instance.getBoxEvent(_lastId);

         if (randomBoxEvent == null || randomBoxEvent._coolTime > _distTime.TotalMinutes)
         {
            InstanceMsg.Instance.AddMsg(53676, InstanceMsg.Position.Top);
            return;
         }

         // The moonstone path shows a purchase popup with the box's moonstone price instead of
         // sending a request. OpenCash is the method here that sends the cash variant.
         PopupBuySell popupBuySell = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open);
         popupBuySell.InitPopup(PopupBuySell.eType.OpenEventBoxCash, randomBoxEvent._openMoonstone, 2);
      }
   }

   public void SelectBox(int id)
   {
      if(!_list.ContainsKey(id))
         return;

      GameObject boxSelect;
      // Turns off the previous box's highlight; on the first call _lastId is 0 and is not found.
      if (_selectList.ContainsKey(_lastId))
      {
         _selectList.TryGetValue(_lastId, out boxSelect);
         boxSelect.SetActive(false);
      }

      _lastId = id;

      // Removes the previous box's reward cards before new ones are added.
      Util.RemoveChild(_grid.transform, true);

      DesignRandomboxEvent randomBoxEvent;
      _list.TryGetValue(_lastId, out randomBoxEvent);

      // Exactly one open control is shown: the free one when the price is 0, the moonstone one
      // when it is above 0.
      _normalBoxOpen.SetActive(randomBoxEvent._openMoonstone == 0 ? true : false);
      _cashBoxOpen.SetActive(randomBoxEvent._openMoonstone > 0 ? true : false);

      // The price is shown with group separators, for example 1500 as 1,500.
      _cashLabel.text = string.Format("{0:N0}", randomBoxEvent._openMoonstone);

      GameObject itemCardObject = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

      foreach (DesignRandomboxEvent.RandomItem randomItem in randomBoxEvent._randomItemList)
      {
         GameObject go = NGUITools.AddChild(_grid.gameObject, itemCardObject);

         ItemCard itemCard = go.GetComponent<ItemCard>();

         // This Item is built only to feed the card with the reward's id and count.
         Item dumy = new Item();
         dumy._designId = randomItem._itemId;
         dumy._count = randomItem._itemCount;
         dumy._isCondition = true;

         itemCard.setCard(dumy, BaseCard.CardType.Item_Normal);     
      }

      _grid.Reposition();
      _scrollView.ResetPosition();

      // The checker is re-initialised per selection, so check() in Message refers to the box in
      // _lastId.
      _checkConsume.init(randomBoxEvent, this);

      _selectList.TryGetValue(_lastId, out boxSelect);
      boxSelect.SetActive(true);
   }

   public void OpenCash()
   {
      WWWEventRandomboxOpen www = WebConnector.Instance.Add<WWWEventRandomboxOpen>();
      www._inputParam._checkTime = _checkTime;
      www._inputParam._checkTimeDouble = Util.gettimeof64bit(_checkTime);
      www._inputParam._boxId = _lastId;
      www._inputParam._isCashOpen = true;
      www.Req();
   }
}
