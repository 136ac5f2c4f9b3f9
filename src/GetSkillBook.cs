/*
 * Spawns a skill-book acquisition prefab under this object, sets its label from the string table
 * and fills an item card with the obtained item.
 */
using UnityEngine;

public class GetSkillBook : MonoBehaviour
{
	public enum eType : int
	{
		greet = 53572,
		missCatch,
		greet_failed,
		missCatch_failed,
	};

	public void setType(eType type, Item getItem)
	{
		GameObject objBook = NGUITools.AddChild (gameObject, ResManager.GetObject ("Prefab/", "Prefab_SkillBookGet"));

		UILabel label = objBook.transform.FindChild ("Info").FindChild ("Position").FindChild ("Label").GetComponent<UILabel> ();	
		ItemCard card = NGUITools.AddChild (objBook.transform.FindChild ("Info").FindChild ("Position").FindChild ("ItemPosition").gameObject, ResManager.GetObject ("Prefab/Object/", "Prefab_ItemCard")).GetComponent<ItemCard> ();

		// The enum value is used directly as the string table id, so members after greet take
		// consecutive ids.
		label.text = TableManager.String ((int)type);
		card.setCard( getItem, BaseCard.CardType.Item_Normal , false, null );
	}
}
