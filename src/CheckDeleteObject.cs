/*
 * Runs a set of warning checks on the objects about to be deleted. It collects a check type for
 * each one that fires and either opens a confirmation popup listing them or, when none fire, calls
 * the delegate with true right away. Each check walks the list and stops at the first object that
 * triggers it. The checks read PVP party slots from Global.Instance._GameData and compare grades
 * against an optional pivot object.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckDeleteObject : MonoBehaviour
{
	public enum eCheckType
	{
		none = 0, 
        enchantCharacter = 103302,	                    //강화 레벨 1이상
        enchantSkillCharacter = 103303,                 //스킬 강화 1이상
        overGrade = 103304,                             //현재 selecte object보다 더 높은 grade 거르기.
        equipItem = 103305,                             //아이템 장착 유닛 거르기
        enchantMonster = 103306,                        //몬스터 강화 1 이상
        enchantSkillMonster = 103307,                   //몬스터 스킬 강화 1 이상
        pvpPartyCharacter = 103308,                     //PVP 등록 캐릭터 경고
        pvpPartyMonster = 103309,                       //PVP 등록 몬스터 경고
        size = 103310,                                  //개수
	}

	public CheckDeleteObject()
	{
		
	}

	/// <summary>
	/// Checks run in a fixed order, so the popup receives the warnings in that order: PVP
	/// character, PVP monster, grade, character enchant, monster enchant, character skill enchant,
	/// monster skill enchant, equipped items.
	/// </summary>
	public static void Check(List<BaseObject> deleteObjectList, BaseObject pivotObject, PopupDeleteObjectConfirm.ConfirmDeleage del)
	{
		// Holds boxed eCheckType values, because InitPopup receives them as an object array.
		List<object> objectList = new List<object>();

        //pvp 파티 캐릭터 
        if(checkPvpPartyCharacter(deleteObjectList))
        {
            objectList.Add(eCheckType.pvpPartyCharacter);
        }

        //pvp 파티 몬스터
        if (checkPvpPartyMonster(deleteObjectList))
        {
            objectList.Add(eCheckType.pvpPartyMonster);
        }

        //grade check
        if (checkOverGrade(deleteObjectList, pivotObject))
        {
            objectList.Add(eCheckType.overGrade);
        }

        //checkEnchantCharacter
        if(checkEnchantCharacter(deleteObjectList))
        {
            objectList.Add(eCheckType.enchantCharacter);
        }

        //checkEnchantMonster
        if (checkEnchantMonster(deleteObjectList) )
        {
            objectList.Add(eCheckType.enchantMonster);
        }

        //checkEnchantSkillCharacter
        if(checkEnchantSkillCharacter(deleteObjectList))
        {
            objectList.Add(eCheckType.enchantSkillCharacter);
        }

        //checkEnchantSkillMonster
        if (checkEnchantSkillMonster(deleteObjectList))
        {
            objectList.Add(eCheckType.enchantSkillMonster);
        }

        //check equip item
        if (checkEquipItem(deleteObjectList))
        {
            objectList.Add(eCheckType.equipItem);
        }

        // An empty deleteObjectList makes every check return false, so the delegate runs at once
        // without a popup.
        if (objectList.Count > 0)
		{
			PopupDeleteObjectConfirm popup = PopupManager.Instance.Show<PopupDeleteObjectConfirm>(PopupManager.PopupType.DeleteObjectConfirm, Define.PopupAnimation.Open, true);
			popup.InitPopup(del, objectList.ToArray());
		}
		else
		{
			//warning~~ 없다!
			del(true);
		}
	}


    //pvp Monster check
    static private bool checkPvpPartyMonster(List<BaseObject> deleteObjectList)
    {
        // Only the monster's _idx matched against _monsterIdx1 counts here.
        bool isWarn = false;
        for (int i = 0; i < deleteObjectList.Count; i++)
        {
            Monster tempMonster = deleteObjectList[i] as Monster;
            if (tempMonster != null)
            {
                if (isWarn == false)
                {
                    isWarn = (Global.Instance._GameData._pvpParty._monsterIdx1 == tempMonster._idx);
                }
            }

            if (isWarn)
            {
                break;
            }
        }
        return isWarn;
    }

    //pvp chracter check
    static private bool checkPvpPartyCharacter(List<BaseObject> deleteObjectList)
    {
        bool isWarn = false;
        for (int i = 0; i < deleteObjectList.Count; i++)
        {
            Character tempCharacter = deleteObjectList[i] as Character;
            if (tempCharacter != null)
            {
                if (isWarn == false)
                {
                    // Any character whose _idx equals one of the five PVP party character slots
                    // triggers the warning; the chain of isWarn checks stops comparing once one
                    // slot matches.
                    isWarn = (Global.Instance._GameData._pvpParty._characterIdx1 == tempCharacter._idx);
                }

                if (isWarn == false)
                {
                    isWarn = (Global.Instance._GameData._pvpParty._characterIdx2 == tempCharacter._idx);
                }

                if (isWarn == false)
                {
                    isWarn = (Global.Instance._GameData._pvpParty._characterIdx3 == tempCharacter._idx);
                }

                if (isWarn == false)
                {
                    isWarn = (Global.Instance._GameData._pvpParty._characterIdx4 == tempCharacter._idx);
                }

                if(isWarn == false)
                {
                    isWarn = (Global.Instance._GameData._pvpParty._characterIdx5 == tempCharacter._idx);
                }
            }
          
            if (isWarn)
            {
                break;
            }

        }
        return isWarn;
    }


    static private bool checkOverGrade(List<BaseObject> deleteObjectList, BaseObject pivotObject)
    {
        bool isWarn = false;
        for (int i = 0; i < deleteObjectList.Count; i++)
        {
            // Only applies when the pivot is a Character, and only Character entries are compared;
            // a null or non-Character pivot never warns.
            if (pivotObject != null && pivotObject is Character)
            {
                Character tempCharater = deleteObjectList[i] as Character;
                Character compareCharacter = pivotObject as Character;

                if(tempCharater != null && compareCharacter != null )
                {
                    // The comparison is strict: a grade equal to the pivot's does not warn, but a
                    // grade of 5 against a pivot of 4 does.
                    isWarn = (tempCharater._grade > compareCharacter._grade);
                } 
            }
            if (isWarn)
            {
                break;
            }
        }
        return isWarn;
    }


    static private bool checkEnchantCharacter(List<BaseObject> deleteObjectList)
    {
        bool isWarn = false;
        for (int i = 0; i < deleteObjectList.Count; i++)
        {
            Character tempCharater = deleteObjectList[i] as Character;
            if (tempCharater != null)
            {
                // isWarn may be reset to false by a later entry, but the break right after means
                // the first true result is kept.
                isWarn = (deleteObjectList[i]._enchantLevel > 0);
            }
            
            if(isWarn)
            {
                break;
            }
        }
        return isWarn;
    }

    static private bool checkEnchantMonster(List<BaseObject> deleteObjectList)
    {
        bool isWarn = false;
        for (int i = 0; i < deleteObjectList.Count; i++)
        {
            // Only Monster entries are tested; characters in the same list are ignored by this
            // check.
            Monster tempCharater = deleteObjectList[i] as Monster;
            if (tempCharater != null)
            {
                isWarn = (deleteObjectList[i]._enchantLevel > 0);
            }

            if (isWarn)
            {
                break;
            }
        }
        return isWarn;
    }
    

    static private bool checkEnchantSkillMonster(List<BaseObject> deleteObjectList)
    {
        bool isWarn = false;
        for (int i = 0; i < deleteObjectList.Count; i++)
        {
            Monster tempCharater = deleteObjectList[i] as Monster;
            if (tempCharater != null)
            {
                // Any one of the five skill enchant levels above zero is enough to warn.
                if(tempCharater._skill1EnchantLevel > 0)
                {
                    isWarn = true;
                }
                if(tempCharater._skill2EnchantLevel > 0)
                {
                    isWarn = true;
                }
                if(tempCharater._skill3EnchantLevel > 0)
                {
                    isWarn = true;
                }
                if(tempCharater._skill4EnchantLevel > 0)
                {
                    isWarn = true;
                }
                if(tempCharater._skill5EnchantLevel > 0)
                {
                    isWarn = true;
                }
            }

            if (isWarn)
            {
                break;
            }
        }
        return isWarn;
    }


    static private bool checkEnchantSkillCharacter(List<BaseObject> deleteObjectList)
    {
        bool isWarn = false;
        for (int i = 0; i < deleteObjectList.Count; i++)
        {
            // Mirrors the monster skill check but reads the Character fields.
            Character tempCharater = deleteObjectList[i] as Character;
            if (tempCharater != null)
            {
                if (tempCharater._skill1EnchantLevel > 0)
                {
                    isWarn = true;
                }
                if (tempCharater._skill2EnchantLevel > 0)
                {
                    isWarn = true;
                }
                if (tempCharater._skill3EnchantLevel > 0)
                {
                    isWarn = true;
                }
                if (tempCharater._skill4EnchantLevel > 0)
                {
                    isWarn = true;
                }
                if (tempCharater._skill5EnchantLevel > 0)
                {
                    isWarn = true;
                }
            }

            if (isWarn)
            {
                break;
            }
        }



        return isWarn;
    }

    static private bool checkEquipItem(List<BaseObject> deleteObjectList)
    {
        bool isWarn = false;
        for (int i = 0; i < deleteObjectList.Count; i++)
        {
            Character tempCharater = deleteObjectList[i] as Character;
            if(tempCharater != null)
            {
                // A slot counts as equipped only when it is non-null and its _designId is
                // positive, so a present slot with _designId 0 does not warn.
                if(tempCharater._itemSlot1 != null && 0 < tempCharater._itemSlot1._designId)
                {
                    isWarn = true;
                }
                if (tempCharater._itemSlot2 != null && 0 < tempCharater._itemSlot2._designId)
                {
                    isWarn = true;
                }
                if (tempCharater._itemSlot3 != null && 0 < tempCharater._itemSlot3._designId)
                {
                    isWarn = true;
                }
                if (tempCharater._itemSlot4 != null && 0 < tempCharater._itemSlot4._designId)
                {
                    isWarn = true;
                }
                if (tempCharater._itemSlot5 != null && 0 < tempCharater._itemSlot5._designId)
                {
                    isWarn = true;
                }
            }

            if(isWarn)
            {
                break;
            }
        }
        return isWarn;
    }

}
