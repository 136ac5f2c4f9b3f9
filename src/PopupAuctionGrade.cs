/*
 * Multi-select grade filter: an All button plus seven grade buttons, each toggled on or off, with
 * the result handed to the auction popup on OK. InitPopup receives the caller's flags and replays
 * them through UpdateList, which flips a flag, keeps the All flag in line with the seven grades
 * and repaints every button. Message maps a "ButtonN" name to grade N-1 and passes it to
 * UpdateList.
 */
using UnityEngine;

public class PopupAuctionGrade : PopupBase 
{
    private UISprite[] _btnSprite = new UISprite[(int)PopupAuctionGrade.eGrade.max];
    private UIButton[] _btn = new UIButton[(int)PopupAuctionGrade.eGrade.max];
    private UILabel[] _btnLabel = new UILabel[(int)PopupAuctionGrade.eGrade.max];
    /// <summary>
    /// _toggle[i] true means grade i is selected; index 0 is All.
    /// </summary>
    private bool[] _toggle = new bool[(int)PopupAuctionGrade.eGrade.max];

    public enum eGrade
    {
        all = 0,
        normal,
        high,
        special,
        rare,
        legend,
        immortal,
        myth,
        max,
    };

    public void InitPopup(bool[] toggle)
    {
        for (int i = 0; i < (int)PopupAuctionGrade.eGrade.max; ++i)
        {
            _btnSprite[i] = transform.FindChild("Filter1").FindChild("Button" + (i + 1).ToString()).GetComponent<UISprite>();
            _btn[i] = _btnSprite[i].GetComponent<UIButton>();

            _btnLabel[i] = _btnSprite[i].transform.FindChild("StaticLabel").GetComponent<UILabel>();
            // Stored inverted because UpdateList flips a flag before painting, so replaying a
            // grade through it lands back on the caller's value.
            _toggle[i] = !toggle[i];
        }


        bool bAll = true;
        for(int i=0; i<(int)PopupAuctionGrade.eGrade.max; ++i)
        {
            if (!toggle[i])
            {
                bAll = false;
                break;
            }
        }
        
        // When All was on, or every flag was on, All is set off here so that the single
        // UpdateList(all) flips it on and copies on to every grade. Otherwise each grade 1 to 7
        // goes through UpdateList once, restoring its flag while All is recalculated at each step.
        if (toggle[0] || bAll)
        {
            _toggle[0] = false;
            UpdateList(PopupAuctionGrade.eGrade.all);
        }
        else
        {
            for (int i = 1; i < (int)PopupAuctionGrade.eGrade.max; ++i )
                UpdateList((PopupAuctionGrade.eGrade)System.Enum.Parse(typeof(PopupAuctionGrade.eGrade), i.ToString()));
        }
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("OK"))
        {
            GameObject go = PopupManager.Instance.GetPopup(PopupManager.PopupType.Auction);

            if (null != go)
            {
                PopupAuction script = go.GetComponent<PopupAuction>();
                // Passes the _toggle array itself, not a copy.
                script.UpdateGrade(_toggle);
            }
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Substring(0, 6).Equals("Button"))
        {
            string str = btn.gameObject.name.Substring(6);
            int grade = int.Parse(str);
            grade--;

            PopupAuctionGrade.eGrade e = (PopupAuctionGrade.eGrade)System.Enum.Parse(typeof(PopupAuctionGrade.eGrade), grade.ToString());

            UpdateList(e);
        }
    }

    public void UpdateList(PopupAuctionGrade.eGrade grade)
    {
        // All flips itself and forces every grade to its new state, so all grades end up on or all
        // off.
        if (grade == PopupAuctionGrade.eGrade.all)
        {
            _toggle[(int)PopupAuctionGrade.eGrade.all] = !_toggle[(int)PopupAuctionGrade.eGrade.all];
            for (int i = 1; i < (int)PopupAuctionGrade.eGrade.max; ++i)
            {
                _toggle[i] = _toggle[(int)PopupAuctionGrade.eGrade.all];
            }
        }
        else
        {
            _toggle[(int)grade] = !_toggle[(int)grade];
        }


        // isFalse is true when any grade 1 to 7 is off; the next loop checks the same condition
        // into isTrue.
        bool isFalse = false;
        for (int i = 1; i < (int)PopupAuctionGrade.eGrade.max; ++i)
        {
            if (!_toggle[i])
            {
                isFalse = true;
                break;
            }
        }
        bool isTrue = false;
        for (int i = 1; i < (int)PopupAuctionGrade.eGrade.max; ++i)
        {
            if (!_toggle[i])
            {
                isTrue = true;
                break;
            }
        }

        // All turns on once every grade is on, and off when some grade is off; turning grade 4 off
        // while All is on turns All off too.
        if (!_toggle[(int)PopupAuctionGrade.eGrade.all] && !isFalse)
        {
            _toggle[(int)PopupAuctionGrade.eGrade.all] = true;
        }
        else if (_toggle[(int)PopupAuctionGrade.eGrade.all] && isTrue)
        {
            _toggle[(int)PopupAuctionGrade.eGrade.all] = false;
        }



        // Selected buttons turn blue with white labels, the others gray with gray labels.
        for (int i = 0; i < (int)PopupAuctionGrade.eGrade.max; ++i )
        {
            if (_toggle[i])
            {
                _btnSprite[i].spriteName = "bigbt01-blue";
                _btn[i].normalSprite = "bigbt01-blue";
                _btnLabel[i].color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            }
            else
            {
                _btnSprite[i].spriteName = "bigbt01-gray";
                _btn[i].normalSprite = "bigbt01-gray";
                _btnLabel[i].color = new Color(0.706f, 0.706f, 0.706f, 1.0f);
            }
        }
    }
}
