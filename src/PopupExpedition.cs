/*
 * Shows the gold cost of an expedition search and starts a search when enough resources are held.
 * The honor tier is read in Awake, and the cost is derived from its price through UnionManager. On
 * Search the code checks item space, then action points, then gold, each with its own message,
 * before it shows a wait popup, sends the match request and logs analytics.
 */
using UnityEngine;

public class PopupExpedition : PopupBase
{
   private UILabel _costLabel;

   private DesignHonor _designHonor;

   void Awake()
   {
      // The tier is read once, from the honor points held at Awake; InitPopup and Message reuse it
      // for the cost.
      _designHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
      _costLabel = transform.Find("Search").Find("Cost").GetComponent<UILabel>();
   }

   public void InitPopup()
   {
      int cost = UnionManager.CalcUnionValue(_designHonor._worldExplorePrice, DesignUnionLevel.FunctionType.Expedition_Cost);
      _costLabel.text = string.Format("{0:N0}", cost);

      // The cost label turns red when gold is short and white otherwise.
      if (Global.Instance._GameData._gold < cost)
      {
         _costLabel.color = Color.red;
      }
      else
      {
         _costLabel.color = Color.white;
      }

      Tutorial.CheckTutorial(DesignTutorial.Group.Expedition);
   }

   public override void Message(UIButton btn)
   {
      if (btn.gameObject.name.Equals("Search"))
      {
         // Recomputed the same way as in InitPopup. The order of the checks below decides which
         // message is shown first.
         int cost = UnionManager.CalcUnionValue(_designHonor._worldExplorePrice, DesignUnionLevel.FunctionType.Expedition_Cost);

         if (Global.Instance._GameData.isItemFull(0))
         {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 62203);
            return;
         }

         // The needed count comes from the game config EXPLOREWORLD_NEEDTICKET, converted with
         // Convert.ToInt32.
         if (Global.Instance._GameData._actionPoint < System.Convert.ToInt32(TableManager.Instance.GetGameConfig("EXPLOREWORLD_NEEDTICKET")))
         {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 62201);
            return;
         }

         if (Global.Instance._GameData._gold < cost)
         {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 62202);
            return;
         }

         // The wait popup is shown before the match request is sent.
         PopupManager.Instance.Show<PopupInteractionWait>(PopupManager.PopupType.InteractionWait, Define.PopupAnimation.None, false);

         WWWExpeditionMatching www = WebConnector.Instance.Add<WWWExpeditionMatching>();
         www._inputParam._reqCount = 1;
         www._reqButton = btn;
         www.Req();

         // Read again here only to build the analytics label from the tier's name and sub name.
         DesignHonor designHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);

         AnalyticsIntegration.Instance.LogRetention("expedition", string.Format("{0} {1}", TableManager.String(designHonor._name), TableManager.String(designHonor._subName)));
      }
      else if (btn.gameObject.name.Equals("Close"))
      {
         PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
      }
   }
}
