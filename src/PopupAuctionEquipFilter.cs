/*
 * Edits a working copy of the shared auction equipment filter (price range, upgrade range and
 * enchant choice) and writes it back only when OK is pressed. InitPopup copies the global filter
 * into _changeFilter, wires each input's onChange to its OnSubmit handler and paints the controls
 * through UpdateFilterInfo. Each submit handler parses its field into _changeFilter, turns that
 * range on and repaints. The enable toggles and enchant buttons arrive through Message. Close
 * drops the working copy, while OK clamps each max up to its min, copies the result into the
 * global filter and asks the open auction popup to refresh.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupAuctionEquipFilter : PopupBase 
{
    private UIButton _btnEnablePrice;
    private UIInput _minPriceInput;
    private UIInput _maxPriceInput;
    private UIButton _btnEnableUpgrade;
    private UIInput _minUpgradeInput;
    private UIInput _maxUpgradeInput;

    /// <summary>
    /// Working copy edited by every handler; the global filter is untouched until OK copies this
    /// back, so Close discards all edits.
    /// </summary>
    private AuctionFilter _changeFilter = new AuctionFilter();
    /// <summary>
    /// Holds the enchant buttons in the order All, Only, No. UpdateEnchantFilter indexes this list
    /// by the EnchantFilter enum's integer value, so this order must line up with the enum.
    /// </summary>
    private List<UIButton> _enchantFilter = new List<UIButton>();

    public void InitPopup()
    {
        // The copy must happen before the UpdateFilterInfo call at the end, since every label is
        // painted from _changeFilter.
        _changeFilter.Copy(Global.Instance._GameData._auctionFilter);

        EventDelegate btnSubmit;

        Transform from = transform.Find("PriceFilter");
        _btnEnablePrice = from.Find("EnablePrice").GetComponent<UIButton>();

        UIInput minPrice = from.Find("MinimumPrice").GetComponent<UIInput>();
        minPrice.defaultText = TableManager.String(54335);
        // Clearing first keeps a repeated InitPopup from stacking a second handler on the same
        // input.
        minPrice.onChange.Clear();
        // The handler is bound by its method name as a string, so renaming OnSubmitMinPrice also
        // requires changing this string.
        btnSubmit = new EventDelegate(this, "OnSubmitMinPrice");
        minPrice.onChange.Add(btnSubmit);
        _minPriceInput = minPrice;

        UIInput maxPrice = from.Find("MaximumPrice").GetComponent<UIInput>();
        maxPrice.defaultText = TableManager.String(54336);
        maxPrice.onChange.Clear();
        btnSubmit = new EventDelegate(this, "OnSubmitMaxPrice");
        maxPrice.onChange.Add(btnSubmit);
        _maxPriceInput = maxPrice;


        from = transform.Find("UpgradeFilter");
        _btnEnableUpgrade = from.Find("EnableUpgrade").GetComponent<UIButton>();

        UIInput minUpgrade = from.Find("MinimumUpgrade").GetComponent<UIInput>();
        minUpgrade.defaultText = TableManager.String(54338);
        minUpgrade.onChange.Clear();
        btnSubmit = new EventDelegate(this, "OnSubmitMinUpgrade");
        minUpgrade.onChange.Add(btnSubmit);
        _minUpgradeInput = minUpgrade;

        UIInput maxUpgrade = from.Find("MaximumUpgrade").GetComponent<UIInput>();
        maxUpgrade.defaultText = TableManager.String(54339);
        maxUpgrade.onChange.Clear();
        btnSubmit = new EventDelegate(this, "OnSubmitMaxUpgrade");
        maxUpgrade.onChange.Add(btnSubmit);
        _maxUpgradeInput = maxUpgrade;


        // The enchant buttons sit under EnchantFilter/BG; their names are also the ones Message
        // matches.
        from = transform.Find("EnchantFilter").Find("BG");
        _enchantFilter.Add(from.Find("EnchantAll").GetComponent<UIButton>());
        _enchantFilter.Add(from.Find("EnchantOnly").GetComponent<UIButton>());
        _enchantFilter.Add(from.Find("EnchantNo").GetComponent<UIButton>());


        UpdateFilterInfo();
    }

    /// <summary>
    /// An enabled range shows its stored numbers, while a disabled one shows the same placeholder
    /// strings set as defaultText, so a disabled range reads as empty.
    /// </summary>
    public void UpdateFilterInfo()
    {
        if ( _changeFilter._enablePrice )
        {
            _minPriceInput.label.text = _changeFilter._minPrice.ToString();
            _maxPriceInput.label.text = _changeFilter._maxPrice.ToString();
        }
        else
        {
            _minPriceInput.label.text = TableManager.String(54335);
            _maxPriceInput.label.text = TableManager.String(54336);
        }
        if (_changeFilter._enableUpgrade)
        {
            _minUpgradeInput.label.text = _changeFilter._minUpgrade.ToString();
            _maxUpgradeInput.label.text = _changeFilter._maxUpgrade.ToString();
        }
        else
        {
            _minUpgradeInput.label.text = TableManager.String(54338);
            _maxUpgradeInput.label.text = TableManager.String(54339);
        }

        UpdateEnableButton();

        UpdateEnchantFilter();
    }

    private void UpdateEnableButton()
    {
        // Blue marks an enabled range and gray a disabled one; only the normal-state sprite is set
        // here.
        _btnEnablePrice.normalSprite = ( _changeFilter._enablePrice ? "bigbt01-blue" : "bigbt01-gray");
        _btnEnableUpgrade.normalSprite = (_changeFilter._enableUpgrade ? "bigbt01-blue" : "bigbt01-gray");
    }

    private void UpdateEnchantFilter()
    {
        UIButton button = null;
        // Walks the enum from All while its integer value is below 3, lighting the button whose
        // value equals the selected filter and graying the other two.
        for (AuctionFilter.EnchantFilter index = AuctionFilter.EnchantFilter.All; (int)index < 3; ++index)
        {
            button = _enchantFilter[(int)index];
            if( _changeFilter._enchantFilter == index )
            {
                button.normalSprite = "bigbt01-blue";
            }
            else
            {
                button.normalSprite = "bigbt01-gray";
            }
        }
    }

    /// <summary>
    /// An empty or non-numeric entry only zeroes _minPrice, without enabling the range or
    /// repainting. A parsed value above the current max also raises max: with the range off, max is
    /// 0, so typing 500 stores min 500, writes "500" into the max label, and OnSubmitMaxPrice then
    /// stores max 500.
    /// </summary>
    public void OnSubmitMinPrice()
    {
        string str = _minPriceInput.label.text;

        if (string.IsNullOrEmpty(str))
        {
            _changeFilter._minPrice = 0;
        }
        else
        {
            long min = 0;

            if (!long.TryParse(str, out min))
            {
                _changeFilter._minPrice = 0;
            }
            else
            {
                if (min > _changeFilter._maxPrice)
                {
                    _changeFilter._minPrice = min;

                    _maxPriceInput.label.text = _changeFilter._minPrice.ToString();

                    OnSubmitMaxPrice();
                }
                else
                    _changeFilter._minPrice = min;

                // Any valid min turns the price filter on, even if it was toggled off.
                _changeFilter._enablePrice = true;

                UpdateFilterInfo();
            }
        }

        // Writes the displayed text back into the input's value so the field holds what the label
        // shows after any repaint above.
        _minPriceInput.value = _minPriceInput.label.text;
    }

    /// <summary>
    /// Same parse as the min handler but with no check against min; a max below min stays as
    /// entered until OK raises it.
    /// </summary>
    public void OnSubmitMaxPrice()
    {
        string str = _maxPriceInput.label.text;

        if (string.IsNullOrEmpty(str))
        {
            _changeFilter._maxPrice = 0;
        }
        else
        {
            long max = 0;

            if (!long.TryParse(str, out max))
            {
                _changeFilter._maxPrice = 0;
            }
            else
            {
                _changeFilter._maxPrice = max;
                _changeFilter._enablePrice = true;

                UpdateFilterInfo();
            }
        }

        _maxPriceInput.value = _maxPriceInput.label.text;
    }

    /// <summary>
    /// Mirrors OnSubmitMinPrice for the upgrade range, including raising max to min when min is
    /// larger.
    /// </summary>
    public void OnSubmitMinUpgrade()
    {
        string str = _minUpgradeInput.label.text;

        if (string.IsNullOrEmpty(str))
        {
            _changeFilter._minUpgrade = 0;
        }
        else
        {
            // Upgrade levels are bytes, so only 0 to 255 parse; "300" or "-1" fails TryParse and
            // resets the min to 0.
            byte min = 0;

            if (!byte.TryParse(str, out min))
            {
                _changeFilter._minUpgrade = 0;
            }
            else
            {
                if (min > _changeFilter._maxUpgrade)
                {
                    _changeFilter._minUpgrade = min;

                    _maxUpgradeInput.label.text = _changeFilter._minUpgrade.ToString();

                    OnSubmitMaxUpgrade();
                }
                else
                    _changeFilter._minUpgrade = min;

                _changeFilter._enableUpgrade = true;

                UpdateFilterInfo();
            }
        }

        _minUpgradeInput.value = _minUpgradeInput.label.text;
    }

    /// <summary>
    /// Like OnSubmitMaxPrice, this does no comparison with min; OK raises max if it is lower.
    /// </summary>
    public void OnSubmitMaxUpgrade()
    {
        string str = _maxUpgradeInput.label.text;

        if (string.IsNullOrEmpty(str))
        {
            _changeFilter._maxUpgrade = 0;
        }
        else
        {
            byte max = 0;

            if (!byte.TryParse(str, out max))
            {
                _changeFilter._maxUpgrade = 0;
            }
            else
            {
                _changeFilter._maxUpgrade = max;
                _changeFilter._enableUpgrade = true;

                UpdateFilterInfo();
            }
        }

        _maxUpgradeInput.value = _maxUpgradeInput.label.text;
    }

    /// <summary>
    /// Routes every button in the popup by its GameObject name.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("OK"))
        {
            // Clamping before saving keeps the stored filter from having max below min; min 800
            // with max 200 is saved as 800 and 800.
            if (_changeFilter._maxPrice < _changeFilter._minPrice)
                _changeFilter._maxPrice = _changeFilter._minPrice;

            if (_changeFilter._maxUpgrade < _changeFilter._minUpgrade)
                _changeFilter._maxUpgrade = _changeFilter._minUpgrade;

            // This is the only place the working copy reaches the shared filter.
            Global.Instance._GameData._auctionFilter.Copy(_changeFilter);

            // The auction list refreshes only if its popup script is found; the filter is saved
            // either way.
            PopupAuction script = PopupManager.Instance.GetPopupScript<PopupAuction>(PopupManager.PopupType.Auction);

            if (script != null)
            {
                script.UpdateEquipFilter();
            }

            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }

        else if (btn.gameObject.name.Equals("EnablePrice"))
        {
            // Turning a range off also zeroes both bounds, so turning it back on shows 0 to 0
            // until new values are entered.
            _changeFilter._enablePrice = !_changeFilter._enablePrice;

            if (!_changeFilter._enablePrice)
            {
                _changeFilter._minPrice = 0;
                _changeFilter._maxPrice = 0;
            }

            UpdateFilterInfo();
        }

        else if (btn.gameObject.name.Equals("EnableUpgrade"))
        {
            _changeFilter._enableUpgrade = !_changeFilter._enableUpgrade;

            if ( !_changeFilter._enableUpgrade )
            {
                _changeFilter._minUpgrade = 0;
                _changeFilter._maxUpgrade = 0;
            }

            UpdateFilterInfo();
        }

        else if (btn.gameObject.name.Equals("EnchantAll"))
        {
            // An enchant choice repaints only the three enchant buttons; the price and upgrade
            // labels are left as they are.
            _changeFilter._enchantFilter = AuctionFilter.EnchantFilter.All;

            UpdateEnchantFilter();
        }

        else if (btn.gameObject.name.Equals("EnchantOnly"))
        {
            _changeFilter._enchantFilter = AuctionFilter.EnchantFilter.OnlyEnchant;

            UpdateEnchantFilter();
        }

        else if (btn.gameObject.name.Equals("EnchantNo"))
        {
            _changeFilter._enchantFilter = AuctionFilter.EnchantFilter.NotEnchant;

            UpdateEnchantFilter();
        }
    }
}
