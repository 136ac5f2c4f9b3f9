/*
 * Drives a development popup that collects numbers or text and turns them into test actions.
 * InitPopup records which action the popup serves and shows either the single field or part of the
 * nine-field set. Message then reads those same fields when OK is pressed. For most actions the
 * parsed values fill the input parameters of a request object taken from WebConnector, followed by
 * Req, while tutorial reset and the two guest logins act locally instead. InitPopup must run
 * before Message, because it is the only place the field references and the chosen action are
 * assigned.
 */
using UnityEngine;

/// <summary>
/// Holds one action choice and the field references, and nothing here resets them, so reusing an
/// instance for another action means calling InitPopup again.
/// </summary>
public class PopupDevelopTestInput : PopupBase
{
    /// <summary>
    /// Decides both which fields InitPopup shows and which branch of Message handles OK. None
    /// matches no branch, so OK on a None popup only closes it.
    /// </summary>
    public enum InputType
    {
        None,
        HonorChange,
        TutorialReset,
        MissionReset,
        WorldClose,
        AddItem,
        AddCharacter,
        SetUnion,
        UnionReset,
        AddAllCharacter,
        AddMonster,
        AddAllMonster,
        GuestLogin,
        GuestLoginLocal,
        TestTurn,
        OpenTile,
        ScenarioReset,
        AttachSanctum,
        MissionComplete,
    }

    /// <summary>
    /// Starts as None, so an OK press before InitPopup falls through every branch to the final
    /// close without touching any field.
    /// </summary>
    private InputType _inputType = InputType.None;
    /// <summary>
    /// Single text field used by the one-value actions such as HonorChange, MissionReset,
    /// GuestLogin, OpenTile and MissionComplete. InitPopup hides it only in the multi-field
    /// branches and otherwise leaves its active state as it found it.
    /// </summary>
    private UIInput _input;
    /// <summary>
    /// Parent of _input1 to _input9. It is hidden up front and shown again only by the multi-field
    /// branches of InitPopup.
    /// </summary>
    private GameObject _inputSet;
    /// <summary>
    /// Fields of the set, read in order as value1 to value9 in Message. How many are shown depends
    /// on the action: two for SetUnion and AttachSanctum, four for AddItem, and all nine for the
    /// character and monster actions.
    /// </summary>
    private UIInput _input1;
    private UIInput _input2;
    private UIInput _input3;
    private UIInput _input4;
    private UIInput _input5;
    private UIInput _input6;
    private UIInput _input7;
    private UIInput _input8;
    private UIInput _input9;

    /// <summary>
    /// Must be called once before any button press. Children are found by fixed paths, so a missing
    /// or renamed Input, InputSet or Input1 to Input9 child makes the GetComponent call here fail.
    /// </summary>
    public void InitPopup(InputType type)
    {
        _inputType = type;

        _input = transform.FindChild("Input").GetComponent<UIInput>();
        _inputSet = transform.FindChild("InputSet").gameObject;
        _input1 = transform.FindChild("InputSet/Input1").GetComponent<UIInput>();
        _input2 = transform.FindChild("InputSet/Input2").GetComponent<UIInput>();
        _input3 = transform.FindChild("InputSet/Input3").GetComponent<UIInput>();
        _input4 = transform.FindChild("InputSet/Input4").GetComponent<UIInput>();
        _input5 = transform.FindChild("InputSet/Input5").GetComponent<UIInput>();
        _input6 = transform.FindChild("InputSet/Input6").GetComponent<UIInput>();
        _input7 = transform.FindChild("InputSet/Input7").GetComponent<UIInput>();
        _input8 = transform.FindChild("InputSet/Input8").GetComponent<UIInput>();
        _input9 = transform.FindChild("InputSet/Input9").GetComponent<UIInput>();

        // Hides the set by default so the single-input actions, which match none of the branches
        // below, show only _input. Each multi-field branch re-enables it.
        _inputSet.gameObject.SetActive(false);
        // AddItem shows the first four fields (item id, count, enchant and magic), matching what
        // its branch in Message reads, and hides the single field and fields five to nine.
        if (_inputType == InputType.AddItem)
        {
            _inputSet.gameObject.SetActive(true);
            _input.gameObject.SetActive(false);

            _input1.gameObject.SetActive(true);
            _input2.gameObject.SetActive(true);
            _input3.gameObject.SetActive(true);
            _input4.gameObject.SetActive(true);

            _input5.gameObject.SetActive(false);
            _input6.gameObject.SetActive(false);
            _input7.gameObject.SetActive(false);
            _input8.gameObject.SetActive(false);
            _input9.gameObject.SetActive(false);
        }
        else if (_inputType == InputType.AddCharacter)
        {
            // AddCharacter, AddAllCharacter, AddMonster and AddAllMonster each show all nine
            // fields, because Message requires every one of them to be filled for these actions.
            _inputSet.gameObject.SetActive(true);
            _input.gameObject.SetActive(false);

            _input1.gameObject.SetActive(true);
            _input2.gameObject.SetActive(true);
            _input3.gameObject.SetActive(true);
            _input4.gameObject.SetActive(true);
            _input5.gameObject.SetActive(true);
            _input6.gameObject.SetActive(true);
            _input7.gameObject.SetActive(true);
            _input8.gameObject.SetActive(true);
            _input9.gameObject.SetActive(true);
        }
        else if (_inputType == InputType.AddAllCharacter)
        {
            // Same nine-field layout as AddCharacter. These four branches are identical, so a
            // layout change must be repeated in each of them.
            _inputSet.gameObject.SetActive(true);
            _input.gameObject.SetActive(false);

            _input1.gameObject.SetActive(true);
            _input2.gameObject.SetActive(true);
            _input3.gameObject.SetActive(true);
            _input4.gameObject.SetActive(true);
            _input5.gameObject.SetActive(true);
            _input6.gameObject.SetActive(true);
            _input7.gameObject.SetActive(true);
            _input8.gameObject.SetActive(true);
            _input9.gameObject.SetActive(true);
        }
        else if (_inputType == InputType.AddMonster)
        {
            _inputSet.gameObject.SetActive(true);
            _input.gameObject.SetActive(false);

            _input1.gameObject.SetActive(true);
            _input2.gameObject.SetActive(true);
            _input3.gameObject.SetActive(true);
            _input4.gameObject.SetActive(true);
            _input5.gameObject.SetActive(true);
            _input6.gameObject.SetActive(true);
            _input7.gameObject.SetActive(true);
            _input8.gameObject.SetActive(true);
            _input9.gameObject.SetActive(true);
        }
        else if (_inputType == InputType.AddAllMonster)
        {
            _inputSet.gameObject.SetActive(true);
            _input.gameObject.SetActive(false);

            _input1.gameObject.SetActive(true);
            _input2.gameObject.SetActive(true);
            _input3.gameObject.SetActive(true);
            _input4.gameObject.SetActive(true);
            _input5.gameObject.SetActive(true);
            _input6.gameObject.SetActive(true);
            _input7.gameObject.SetActive(true);
            _input8.gameObject.SetActive(true);
            _input9.gameObject.SetActive(true);
        }
        else if (_inputType == InputType.SetUnion)
        {
            // SetUnion shows only the first two fields, target id and current value. Both may be
            // left blank, since Message substitutes defaults for them.
            _inputSet.gameObject.SetActive(true);
            _input.gameObject.SetActive(false);

            _input1.gameObject.SetActive(true);
            _input2.gameObject.SetActive(true);
            _input3.gameObject.SetActive(false);
            _input4.gameObject.SetActive(false);
            _input5.gameObject.SetActive(false);
            _input6.gameObject.SetActive(false);
            _input7.gameObject.SetActive(false);
            _input8.gameObject.SetActive(false);
            _input9.gameObject.SetActive(false);
        }
        else if (_inputType == InputType.AttachSanctum)
        {
            // AttachSanctum uses the same two-field layout, but Message takes its first field as
            // raw text rather than parsing it.
            _inputSet.gameObject.SetActive(true);
            _input.gameObject.SetActive(false);

            _input1.gameObject.SetActive(true);
            _input2.gameObject.SetActive(true);
            _input3.gameObject.SetActive(false);
            _input4.gameObject.SetActive(false);
            _input5.gameObject.SetActive(false);
            _input6.gameObject.SetActive(false);
            _input7.gameObject.SetActive(false);
            _input8.gameObject.SetActive(false);
            _input9.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Dispatches on the pressed button's GameObject name: Close just closes, OK runs the branch
    /// for _inputType and then closes, and any other name does nothing. The parsing branches call
    /// int.Parse or byte.Parse, which throw on text that is not a number in range, so such input
    /// leaves the method before the closing call.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("OK"))
        {
            // Honor points are sent only when TableManager finds a DesignHonor for that point
            // value. A value with no honor entry sends nothing but still closes the popup.
            if (_inputType == InputType.HonorChange)
            {
                // The length check keeps a blank field away from int.Parse. As in every
                // single-field branch, blank input sends nothing and still reaches the close at
                // the end.
                if (_input.value.Length > 0)
                {
                    int value = int.Parse(_input.value);
                    // A negative entry such as -3 parses, fails this check, and sends nothing.
                    if (value >= 0)
                    {
                        DesignHonor design = TableManager.Instance.GetDesignHonorByPoint(value);
                        if (design != null)
                        {
                            WWWTestHonorChange www = WebConnector.Instance.Add<WWWTestHonorChange>();
                            www._inputParam._honorPoint = value;
                            www.Req();
                        }
                    }
                }
            }
            else if (_inputType == InputType.TutorialReset)
            {
                if (_input.value.Length > 0)
                {
                    int value = int.Parse(_input.value);
                    if (value >= 0)
                    {
                        // Resets locally with no request. The number is cast straight to
                        // DesignTutorial.Group, and a C# enum cast does not check that the value
                        // names a member.
                        Tutorial.ResetTutorial((DesignTutorial.Group)value);
                    }
                }
            }
            else if (_inputType == InputType.MissionReset)
            {
                if (_input.value.Length > 0)
                {
                    int value = int.Parse(_input.value);
                    if (value >= 0)
                    {
                        WWWMissionReset www = WebConnector.Instance.Add<WWWMissionReset>();
                        // MissionReset and MissionComplete build the same WWWMissionReset request
                        // and differ only in _isTestComplete, which is false here and true in
                        // MissionComplete.
                        www._inputParam._isTestComplete = false;
                        www._inputParam._missionID = value;
                        www.Req();
                    }
                }
            }
            else if (_inputType == InputType.WorldClose)
            {
                if (_input.value.Length > 0)
                {
                    int value = int.Parse(_input.value);
                    // Any nonnegative world id is sent as it is, with no table lookup, unlike
                    // HonorChange and OpenTile.
                    if (value >= 0)
                    {
                        WWWTestCloseWorld www = WebConnector.Instance.Add<WWWTestCloseWorld>();
                        www._inputParam._worldId = value;
                        www.Req();
                    }
                }
            }
            else if (_inputType == InputType.AddItem)
            {
                // If either of the first two fields is blank, nothing is parsed or sent.
                if (_input1.value.Length > 0 && _input2.value.Length > 0)
                {
                    int value1 = int.Parse(_input1.value);
                    int value2 = int.Parse(_input2.value);
                    // Example: the fields 1001, 5, blank and 2 give value1 1001, value2 5, value3
                    // 0 and value4 2.
                    int value3 = _input3.value.Length > 0 ? int.Parse(_input3.value) : 0;
                    int value4 = _input4.value.Length > 0 ? int.Parse(_input4.value) : 0;

                    // Item id and count must both be at least 1, while enchant and magic are sent
                    // as parsed, or as 0 when left blank.
                    if (value1 > 0 && value2 > 0)
                    {
                        WWWTestAddItem www = WebConnector.Instance.Add<WWWTestAddItem>();
                        www._inputParam._designItemId = value1;
                        www._inputParam._count = value2;
                        www._inputParam._enchant = value3;
                        www._inputParam._magic = value4;
                        www.Req();
                    }
                }
            }
            else if (_inputType == InputType.AddCharacter)
            {
                // All nine fields must hold text, so one blank field skips the whole request.
                // Fields one to three parse as int and fields four to nine as byte, so those six
                // accept only 0 to 255.
                if (_input1.value.Length > 0 && _input2.value.Length > 0 && _input3.value.Length > 0 && _input4.value.Length > 0 &&
                    _input5.value.Length > 0 && _input6.value.Length > 0 && _input7.value.Length > 0 && _input8.value.Length > 0 && _input9.value.Length > 0)
                {
                    int value1 = int.Parse(_input1.value);
                    int value2 = int.Parse(_input2.value);
                    int value3 = int.Parse(_input3.value);
                    byte value4 = byte.Parse(_input4.value);
                    byte value5 = byte.Parse(_input5.value);
                    byte value6 = byte.Parse(_input6.value);
                    byte value7 = byte.Parse(_input7.value);
                    byte value8 = byte.Parse(_input8.value);
                    byte value9 = byte.Parse(_input9.value);

                    // Id, grade and level must be positive. For example, grade 0 stops the request
                    // even when every other field is valid.
                    if (value1 > 0 && value2 > 0 && value3 > 0 && value4 >= 0 && value5 >= 0 && value6 >= 0 && value7 >= 0 && value8 >= 0 && value9 >= 0)
                    {
                        // Parameters are filled in field order: id, grade, level, enchant, then
                        // skills one to five.
                        WWWTestAddCharacter www = WebConnector.Instance.Add<WWWTestAddCharacter>();
                        www._inputParam._designCharacterId = value1;
                        www._inputParam._grade = value2;
                        www._inputParam._level = value3;
                        www._inputParam._enchant = value4;
                        www._inputParam._skill1 = value5;
                        www._inputParam._skill2 = value6;
                        www._inputParam._skill3 = value7;
                        www._inputParam._skill4 = value8;
                        www._inputParam._skill5 = value9;
                        www.Req();
                    }
                }
            }
            else if (_inputType == InputType.AddAllCharacter)
            {
                if (_input1.value.Length > 0 && _input2.value.Length > 0 && _input3.value.Length > 0 && _input4.value.Length > 0 &&
                    _input5.value.Length > 0 && _input6.value.Length > 0 && _input7.value.Length > 0 && _input8.value.Length > 0 && _input9.value.Length > 0)
                {
                    int value1 = int.Parse(_input1.value);
                    int value2 = int.Parse(_input2.value);
                    int value3 = int.Parse(_input3.value);
                    byte value4 = byte.Parse(_input4.value);
                    byte value5 = byte.Parse(_input5.value);
                    byte value6 = byte.Parse(_input6.value);
                    byte value7 = byte.Parse(_input7.value);
                    byte value8 = byte.Parse(_input8.value);
                    byte value9 = byte.Parse(_input9.value);

                    if (value1 > 0 && value2 > 0 && value3 > 0 && value4 >= 0 && value5 >= 0 && value6 >= 0 && value7 >= 0 && value8 >= 0 && value9 >= 0)
                    {
                        // Same parsing and checks as AddCharacter, but the values go into a
                        // WWWTestChar request instead.
                        WWWTestChar www = WebConnector.Instance.Add<WWWTestChar>();
                        www._inputParam._designCharacterId = value1;
                        www._inputParam._grade = value2;
                        www._inputParam._level = value3;
                        www._inputParam._enchant = value4;
                        www._inputParam._skill1 = value5;
                        www._inputParam._skill2 = value6;
                        www._inputParam._skill3 = value7;
                        www._inputParam._skill4 = value8;
                        www._inputParam._skill5 = value9;
                        www.Req();
                    }
                }
            }
            else if (_inputType == InputType.AddMonster)
            {
                if (_input1.value.Length > 0 && _input2.value.Length > 0 && _input3.value.Length > 0 && _input4.value.Length > 0 &&
                    _input5.value.Length > 0 && _input6.value.Length > 0 && _input7.value.Length > 0 && _input8.value.Length > 0 && _input9.value.Length > 0)
                {
                    int value1 = int.Parse(_input1.value);
                    int value2 = int.Parse(_input2.value);
                    int value3 = int.Parse(_input3.value);
                    byte value4 = byte.Parse(_input4.value);
                    byte value5 = byte.Parse(_input5.value);
                    byte value6 = byte.Parse(_input6.value);
                    byte value7 = byte.Parse(_input7.value);
                    byte value8 = byte.Parse(_input8.value);
                    byte value9 = byte.Parse(_input9.value);

                    if (value1 > 0 && value2 > 0 && value3 > 0 && value4 >= 0 && value5 >= 0 && value6 >= 0 && value7 >= 0 && value8 >= 0 && value9 >= 0)
                    {
                        // Monster version of the same nine-field flow, sent as WWWTestAddMonster.
                        // The parameter names match the character requests, including
                        // _designCharacterId.
                        WWWTestAddMonster www = WebConnector.Instance.Add<WWWTestAddMonster>();
                        www._inputParam._designCharacterId = value1;
                        www._inputParam._grade = value2;
                        www._inputParam._level = value3;
                        www._inputParam._enchant = value4;
                        www._inputParam._skill1 = value5;
                        www._inputParam._skill2 = value6;
                        www._inputParam._skill3 = value7;
                        www._inputParam._skill4 = value8;
                        www._inputParam._skill5 = value9;
                        www.Req();
                    }
                }
            }
            else if (_inputType == InputType.AddAllMonster)
            {
                if (_input1.value.Length > 0 && _input2.value.Length > 0 && _input3.value.Length > 0 && _input4.value.Length > 0 &&
                    _input5.value.Length > 0 && _input6.value.Length > 0 && _input7.value.Length > 0 && _input8.value.Length > 0 && _input9.value.Length > 0)
                {
                    int value1 = int.Parse(_input1.value);
                    int value2 = int.Parse(_input2.value);
                    int value3 = int.Parse(_input3.value);
                    byte value4 = byte.Parse(_input4.value);
                    byte value5 = byte.Parse(_input5.value);
                    byte value6 = byte.Parse(_input6.value);
                    byte value7 = byte.Parse(_input7.value);
                    byte value8 = byte.Parse(_input8.value);
                    byte value9 = byte.Parse(_input9.value);

                    if (value1 > 0 && value2 > 0 && value3 > 0 && value4 >= 0 && value5 >= 0 && value6 >= 0 && value7 >= 0 && value8 >= 0 && value9 >= 0)
                    {
                        // Identical to AddMonster except that the request type is WWWTestMon.
                        WWWTestMon www = WebConnector.Instance.Add<WWWTestMon>();
                        www._inputParam._designCharacterId = value1;
                        www._inputParam._grade = value2;
                        www._inputParam._level = value3;
                        www._inputParam._enchant = value4;
                        www._inputParam._skill1 = value5;
                        www._inputParam._skill2 = value6;
                        www._inputParam._skill3 = value7;
                        www._inputParam._skill4 = value8;
                        www._inputParam._skill5 = value9;
                        www.Req();
                    }
                }
            }
            else if (_inputType == InputType.SetUnion)
            {
                // Blank fields fall back to defaults rather than blocking the request: target id 0
                // and current value -1. With only the first field set to 7, the request carries
                // target 7 and value -1, and this branch always sends.
                int value1 = 0;
                int value2 = -1;
                if (_input1.value.Length > 0)
                {
                    value1 = int.Parse(_input1.value);
                }
                if (_input2.value.Length > 0)
                {
                    value2 = int.Parse(_input2.value);
                }

                WWWTestUnion www = WebConnector.Instance.Add<WWWTestUnion>();
                www._inputParam._targetId = value1;
                www._inputParam._curValue = value2;
                www.Req();
            }
            else if (_inputType == InputType.UnionReset)
            {
                // UnionReset reads the single field, not the set, because InitPopup leaves the set
                // hidden for it. A blank field sends target id 0.
                int value1 = 0;
                if (_input.value.Length > 0)
                {
                    value1 = int.Parse(_input.value);
                }

                WWWTestUnion www = WebConnector.Instance.Add<WWWTestUnion>();
                www._inputParam._targetId = value1;
                // Reuses WWWTestUnion with the reset flag set, while _curValue is not assigned in
                // this branch.
                www._inputParam._isReset = true;
                www.Req();
            }
            else if (_inputType == InputType.GuestLogin)
            {
                if (_input.value.Length > 0)
                {
                    // Guest login proceeds only when the current scene is a LoginScene; in any
                    // other scene the text is ignored and the popup just closes.
                    LoginScene login = SceneDirector.GetCurScene() as LoginScene;
                    if (login != null)
                    {
                        // The entered text is stored whole and unparsed as Global.GuestID before
                        // the guest login starts.
                        Global.GuestID = _input.value;
                        LoginManager.Instance.Login(ConnectParamInput.LoginType.Guest);
                    }
                }
            }
            else if (_inputType == InputType.GuestLoginLocal)
            {
                if (_input.value.Length > 0)
                {
                    LoginScene login = SceneDirector.GetCurScene() as LoginScene;
                    if (login != null)
                    {
                        Global.GuestID = _input.value;
                        // Differs from GuestLogin only by this call, which replaces WebConnector's
                        // connection info before Login is called.
                        WebConnector.Instance.setConnectInfo(false, "localhost:{0}/", 47598);
                        LoginManager.Instance.Login(ConnectParamInput.LoginType.Guest);
                    }
                }
            }
            else if (_inputType == InputType.TestTurn)
            {
                if (_input.value.Length > 0)
                {
                    int value = int.Parse(_input.value);
                    // Any nonnegative number is sent as _turn, with no further lookup.
                    if (value >= 0)
                    {
                        WWWTestTurn www = WebConnector.Instance.Add<WWWTestTurn>();
                        www._inputParam._turn = value;
                        www.Req();
                    }
                }

            }
            else if (_inputType == InputType.OpenTile)
            {
                if (_input.value.Length > 0)
                {
                    int value = int.Parse(_input.value);
                    if (value >= 0)
                    {
                        // The request object is created before the world lookup, and the lookup
                        // supplies the city id that the request also carries.
                        WWWTestTile www = WebConnector.Instance.Add<WWWTestTile>();

                        DesignOtherWorld world = TableManager.Instance.getOtherWorld(value);
                        if (world == null)
                        {
                            // An id with no DesignOtherWorld returns here, skipping both Req and
                            // the closing call at the end, so the popup stays open.
                            return;
                        }

                        www._inputParam._worldId = value;
                        www._inputParam._cityId = world._cityID;
                        www.Req();
                    }
                }

            }
            else if (_inputType == InputType.ScenarioReset)
            {
                if (_input.value.Length > 0)
                {
                    int value = int.Parse(_input.value);
                    if (value >= 0)
                    {
                        WWWScenarioReset www = WebConnector.Instance.Add<WWWScenarioReset>();
                        // Any nonnegative number is sent as the scenario group, with no table
                        // check.
                        www._inputParam._group = value;
                        www.Req();
                    }
                }
            }
            else if (_inputType == InputType.AttachSanctum)
            {
                // AttachSanctum never blocks. The first field goes unparsed into _userkey and
                // stays empty when blank, and the second becomes the world id, 0 when blank.
                string value1 = string.Empty;
                int value2 = 0;
                if (_input1.value.Length > 0)
                {
                    value1 = _input1.value;
                }
                if (_input2.value.Length > 0)
                {
                    value2 = int.Parse(_input2.value);
                }

                WWWTestAttachSanctum www = WebConnector.Instance.Add<WWWTestAttachSanctum>();
                www._inputParam._userkey = value1;
                www._inputParam._worldId = value2;
                www.Req();
            }
            else if (_inputType == InputType.MissionComplete)
            {
                if (_input.value.Length > 0)
                {
                    int value = int.Parse(_input.value);
                    if (value >= 0)
                    {
                        WWWMissionReset www = WebConnector.Instance.Add<WWWMissionReset>();
                        // Same request as MissionReset, with the completion flag set to true.
                        www._inputParam._isTestComplete = true;
                        www._inputParam._missionID = value;
                        www.Req();
                    }
                }
            }

            // Reached after every OK branch except the early return in OpenTile and a parse
            // exception, so the popup closes whether or not a request was sent.
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
    }
}
